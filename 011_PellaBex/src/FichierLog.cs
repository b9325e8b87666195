/*
 * Appends timestamped lines to one log file per detector id, kept in the folder of the running
 * assembly. Logging runs only while a marker file exists in that same folder, and every write
 * checks it, so logging can be switched on and off while the program runs. A file that reaches 1
 * MiB is renamed with a date and time suffix before the next line is written. ToHexString turns
 * raw bytes into readable text for these lines.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;

namespace PellaBex
{
    public class FichierLog
    {
        /// <summary>
        /// Folder of the executing assembly, taken from its CodeBase URI turned into a local path.
        /// </summary>
        public static string repertoire { get; private set; } = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public static string nomFichierLogActif { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "AMK_Radioactivite.log.actif");
        public string nomFichier { get; private set; }
        
        public FichierLog(int id)
        {
            // For example, id 3 gives PellaBex_3.log in that folder.
            nomFichier = Path.Combine(repertoire, "PellaBex_" + id.ToString() + ".log");
        }

        public void EcrireMessageFichierLog(string mess1, string mess2 = "")
        {
            // Every error in rotating or writing is swallowed, so logging never fails the caller.
            if (logActif())
            {
                try
                {
                    StreamWriter fichier = null;
                    try
                    {
                        FileInfo fi = new FileInfo(nomFichier);
                        // FileInfo.Length throws when the file does not exist yet; the catch lets
                        // the first write create it.
                        if (fi.Length >= 1 * 1024 * 1024)
                        {
                            // PellaBex_3.log becomes PellaBex_3_<yyyyMMdd>_<HHmmss>.log, and the
                            // next write starts a new file under the old name.
                            string nomNouveauFichier = nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss")) + ".log";
                            File.Move(nomFichier, nomNouveauFichier);
                        }
                    }
                    catch(Exception)
                    {}

                    try
                    {
                        fichier = new StreamWriter(nomFichier, true);
                        DateTime dt = DateTime.Now;
                        string strdt = "." + dt.Millisecond.ToString("000");
                        // Each line holds the date and time with milliseconds, then mess1 and
                        // mess2, separated by ';'.
                        fichier.WriteLine("{0};{1};{2}", dt.ToString("dd/MM/yyyy HH:mm:ss") + strdt, mess1, mess2);
                        fichier.Close();
                        fichier = null;
                    }
                    finally
                    {
                        if (fichier != null)
                            fichier.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static bool logActif()
        {
            bool actif = false;
            try
            {
                actif = File.Exists(nomFichierLogActif);
            }
            catch (Exception)
            {
            }
            return actif;
        }

        /// <summary>
        /// Converts len bytes from start and skips indices outside the array. With all false, bytes
        /// below 0x20 or above 0x7D appear as &lt;XX&gt;, so 'O','K',13 gives OK&lt;0D&gt;; with
        /// all true, every byte appears that way.
        /// </summary>
        public static string ToHexString(bool all, byte[] array, int len, int start = 0)
        {
            string resultat = "";
            try
            {
                for (int n = start; n < len + start; n++)
                {
                    if (n >= 0)
                    {
                        if (n < array.Length)
                        {
                            bool bHexa = false;
                            if (all)
                                bHexa = true;
                            else
                            {
                                if (((array[n] < 0x20) || (array[n] > 0x7d)))
                                    bHexa = true;
                            }

                            if (bHexa)
                                resultat += ("<" + array[n].ToString("X2") + ">");
                            else
                                resultat += (Encoding.ASCII.GetString(array, n, 1));

                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return resultat;
        }
    }
}
