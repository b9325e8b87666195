using System;
using System.IO;
using System.Reflection;

namespace NorreVel
{
    /// <summary>
    /// Permet de logger l'activité d'une liaison
    /// </summary>
    public class FichierLog
    {
        public static string repertoire { get; private set; } = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public static string nomFichierLogActif { get; private set; } = Path.Combine(repertoire, "NorreVel.log.actif");

        public string nomFichier { get; private set; }

        public FichierLog(string nomLiaison)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                nomLiaison = nomLiaison.Replace(c, '_');
            nomFichier = Path.Combine(repertoire, "NorreVel_" + nomLiaison + ".log");
        }

        /// <summary>
        /// Ecrit un message dans le fichier de log si logActif() retourne vrai
        /// </summary>
        public void EcrireMessageFichierLog(string mess1, string mess2 = "")
        {
            if (logActif())
            {
                try
                {
                    FileInfo infoFichierLog = new FileInfo(nomFichier);
                    if (infoFichierLog.Exists && infoFichierLog.Length >= 1048576)
                        File.Move(nomFichier, nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss")) + ".log");
                    DateTime dateHeure = DateTime.Now;
                    File.AppendAllText(nomFichier, dateHeure.ToString("dd/MM/yyyy HH:mm:ss") + "." + dateHeure.Millisecond.ToString("000") + ";" + mess1 + ";" + mess2 + Environment.NewLine);
                }
                catch (Exception)
                {
                    // Pas d'affichage de message d'erreur pour ne pas perturber le programme
                }
            }
        }

        /// <summary>
        /// Retourne vrai si le fichier NorreVel.log.actif existe
        /// </summary>
        public static bool logActif()
        {
            try
            {
                return File.Exists(nomFichierLogActif);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Convertit en chaine de caractère les valeurs hexa d'un tableau d'octets
        /// </summary>
        public static string ToHexString(byte[] array, int len, int start = 0)
        {
            string retour = "";
            for (int i = start; i < len + start; i++)
            {
                if (i >= 0 && i < array.Length)
                    retour += "<" + array[i].ToString("X2") + ">";
            }
            return retour;
        }
    }
}
