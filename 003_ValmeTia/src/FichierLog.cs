using System;
using System.IO;
using System.Reflection;

namespace ValmeTia
{
    /// <summary>
    /// Permet de logger l'activité du contrôleur borne
    /// </summary>
    public class FichierLog
    {
        private static string _repertoire = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        /// <summary>
        /// Retourne le répertoire courant
        /// </summary>
        public static string repertoire { get { return _repertoire; } private set { } }

        private static string _nomFichierLogActif = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "ValmeTia.log.actif");
        /// <summary>
        /// Retourne le nom du fichier log actif (existence du fichier permettant de savoir si le log est actif)
        /// </summary>
        public static string nomFichierLogActif { get { return _nomFichierLogActif; } private set { } }

        /// <summary>
        /// Retourne le nom du fichier log
        /// </summary>
        public string nomFichier { get; private set; }

        /// <summary>
        /// Constructeur d'un nouveau fichier de log pour la borne voulue
        /// </summary>
        /// <param name="idBorne"></param>
        public FichierLog(int idBorne)
        {
            this.nomFichier = Path.Combine(_repertoire, "ValmeTia_" + idBorne.ToString() + ".log");
        }

        /// <summary>
        /// Permet d'écrire un message dans le fichier log
        /// </summary>
        /// <param name="mess1"></param>
        /// <param name="mess2"></param>
        public void EcrireMessageFichierLog(string mess1, string mess2 = "")
        {
            if (logActif())
            {
                try
                {
                    StreamWriter writer = null;

                    try
                    {
                        /* teste la taille du fichier log et archive le fichier si trop volumineux (1Mo) */
                        FileInfo infoFichier = new FileInfo(nomFichier);
                        if (infoFichier.Length >= 1048576)
                        {
                            string nomFichierDestination = nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss")) + ".log";
                            File.Move(nomFichier, nomFichierDestination);
                        }
                    }
                    catch (Exception) { }

                    try
                    {
                        /* écrit la ligne de log dans le fichier */
                        writer = new StreamWriter(nomFichier, true);
                        DateTime dt = DateTime.Now;
                        string ms = "." + dt.Millisecond.ToString("000");
                        writer.WriteLine("{0};{1};{2}", dt.ToString("dd/MM/yyyy HH:mm:ss") + ms, mess1, mess2);
                        writer.Close();
                        writer = null;

                    }
                    finally
                    {
                        if (writer != null) writer.Close();
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Test si le log est actif
        /// </summary>
        /// <returns></returns>
        public static bool logActif()
        {
            bool retour = false;
            try
            {
                retour = File.Exists(_nomFichierLogActif);
            }
            catch (Exception) { }
            
            return retour;
        }

        /// <summary>
        /// Retourne la chaine hexadécimale pour l'affichage dans le log
        /// </summary>
        /// <param name="array"></param>
        /// <param name="len"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static string ToHexString(byte[] array, int len, int start = 0)
        {
            string retour = "";
            try
            {
                for (int i = start; i < len + start; i++)
                {
                    if ((i >=0 ) && (i < array.Length))
                        retour += "<" + array[i].ToString("X2") + ">";
                }
            }
            catch (Exception) { }
            return retour;
        }

    }
}
