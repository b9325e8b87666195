/*
 * Returns the product version read from the file-version resource of the running assembly's file
 * on disk.
 */
using System.Diagnostics;
using System.Reflection;
using System.Resources;

namespace EvbeRel
{
    public static class Version
    {
        public static string getVersion() {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
            return fvi.ProductVersion;
        }
    }
}
