using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace GartaVia
{
    public static class FichierLog
    {
        #region MEMBRES STATIQUES

        /// <summary>
        /// Nom du fichier log
        /// </summary>
        public static string nomFichier { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "GartaVia.log");

        /// <summary>
        /// Répertoire de la DLL en cours
        /// </summary>
        public static string repertoire { get; private set; } = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

        /// <summary>
        /// Nom du fichier indiquant que le fichier log doit être actif
        /// </summary>
        public static string nomFichierLogActif { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "GartaVia.log.actif");

        #endregion

        #region METHODES STATIQUES

        /// <summary>
        /// Ecrire un message dans le fichier Log, Attention !!! on ne locke pas le fichier
        /// mais s'il existe déjà un writestream en cours sur ce fichier, les variables de type string sont écrites à la suite des précédentes sans détection de fin de ligne
        /// car je ne suis pas sûr que sous Delphi, le multi thread fonctionne correctement
        /// </summary>
        /// <param name="mess1">Message à écrire dans le fichier Log</param>
        /// <return>rien</return>
        public static void EcrireMessageFichierLog(string mess1, string mess2 = "")
        {
            if (logActif())
            {
                try
                {
                    StreamWriter sw = null;
                    try
                    {
                        FileInfo fichierInfo = new FileInfo(nomFichier);
                        if (fichierInfo.Length >= 1048576) // 1 méga
                        {
                            string nomArchive = nomFichier.Replace(".log", "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_" + System.DateTime.Now.ToString("HHmmss")) + ".log";
                            System.IO.File.Move(nomFichier, nomArchive);
                        }
                    }
                    catch (Exception) { }

                    try
                    {
                        sw = new System.IO.StreamWriter(nomFichier, true);
                        DateTime d = System.DateTime.Now;
                        string ms = "." + d.Millisecond.ToString("000");
                        sw.WriteLine("{0};{1};{2}", d.ToString("dd/MM/yyyy HH:mm:ss") + ms, mess1, mess2);
                        sw.Close();
                        sw = null;
                    }
                    finally { if (sw != null) { sw.Close(); } }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Verifier la présence du fichier permettant le log
        /// </summary>
        /// <return>TRUE si le fichier log doit être actif</return>
        public static bool logActif()
        {
            bool retour = false;
            try
            {
                retour = System.IO.File.Exists(nomFichierLogActif);
            }
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Transformer tout ou partie d'un tableau de byte en chaine de caractères hexadécimalesx
        /// </summary>
        /// <param name=all>True=tous; Fasle=seuqlement les caractères considérés comme spéciaux</param>
        /// <param name=array>tableau de byte à convertir</param>
        /// <param name=len>longueur du tableau à convertir</param>
        /// <param name=start>longueur d'octets à ignorer au début de array</param>
        public static string ToHexString(bool all, byte[] array, int len, int start = 0)
        {
            string retour = "";
            try
            {
                for (int i = start; i < len + start; i++)
                {
                    if ((i >= 0) && (i < array.Length))
                    {
                        bool itsOK = false;
                        if (all) { itsOK = true; }
                        else
                        {
                            if ((array[i] < 32) || (array[i] > 125)) { itsOK = true; }
                        }
                        if (itsOK)
                        {
                            retour = retour + "<" + array[i].ToString("X2") + ">";
                        }
                        else retour = retour + System.Text.Encoding.ASCII.GetString(array, i, 1);
                    }
                }
            }
            catch (Exception) { }
            return retour;
        }

        #endregion
    };
}
