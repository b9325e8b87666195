using EvbeRel.ENUMS;
using System.IO;

namespace EvbeRel.API
{
    public static class FileApi
    {
        public static bool IsFileinUse(FileInfo file)
        {

            FileStream stream = null;
            try
            {
                if (file.Exists) stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);

            }
            catch (IOException)
            {
                PopupApi.ShowModal(PopupType.Avertissement
                   , false
                   , Messages.getMessage(29204)
                   , Messages.getMessage(29205)
                   , PopupSize.Little);
                return true; //the file is unavailable because it is:
                             //still being written to
                             //or being processed by another thread
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return false; // file is not locked
        }
        public static bool IsFileinUse(string file)
        {

            FileStream stream = null;
            try
            {
                if (System.IO.File.Exists(file)) stream = System.IO.File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                PopupApi.ShowModal(PopupType.Avertissement
                    , false
                    , Messages.getMessage(29204)
                    , Messages.getMessage(29205)
                    , PopupSize.Little);
                return true; //the file is unavailable because it is:
                             //still being written to
                             //or being processed by another thread
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return false; // file is not locked
        }

    }
}
