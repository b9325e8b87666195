using System;
using System.IO;
using System.Reflection;

namespace ElroVex
{
    public class FichierLog
    {
        // Statiques
        public static string repertoire { get; private set; } = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public static string nomFichierLogActif { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath),
                                                                        "ElroVex.log.actif");
        // Attributs
        public string nomFichier { get; private set; }

        /// <summary>
        /// Construit l'objet FichierLog
        /// </summary>
        /// <param name="idIndicateur">l'identifiant de l'indicateur associé au fichier de log</param>
        public FichierLog(int idIndicateur)
        {
            nomFichier = Path.Combine(repertoire, "ElroVex_" + idIndicateur.ToString() + ".log");
        }

        /// <summary>
        /// Ecrit un message dans le fichier de log si logActif() retourne vrai
        /// </summary>
        /// <param name="mess1"></param>
        /// <param name="mess2"></param>
        public void EcrireMessageFichierLog(string mess1, string mess2 = "")
        {
            if (logActif())
            {
                try
                {
                    StreamWriter fLog = null;
                    try
                    {
                        FileInfo infoFichierLog = new FileInfo(nomFichier);
                        // Si la taille du fichier est supérieure à 1 méga-octet
                        if (infoFichierLog.Length >= 1048576)
                        {
                            // On le renomme avec le jour et l'heure comme extension
                            string nomFichierArchive = nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmss")) + ".log";
                            File.Move(nomFichier, nomFichierArchive);
                        }
                    }
                    catch (Exception)
                    {
                        // On ne fait rien ... Pas d'affichage de message d'erreur pour ne pas perturber le programme
                    }
                    try
                    {
                        fLog = new StreamWriter(nomFichier, true);
                        DateTime dateHeure = DateTime.Now;
                        string millisecondes = "." + dateHeure.Millisecond.ToString("000");
                        fLog.WriteLine("{0};{1};{2}", dateHeure.ToString("dd/MM/yyyy HH:mm:ss") + millisecondes, mess1, mess2);
                        fLog.Close();
                        fLog = null;
                    }
                    finally
                    {
                        if (fLog != null) fLog.Close();
                    }
                }
                catch (Exception)
                {
                    // On ne fait rien ... Pas d'affichage de message d'erreur pour ne pas perturber le programme
                }
            }
        }

        /// <summary>
        /// Retourne vrai si le fichier spécifique ElroVex.log.actif existe
        /// </summary>
        /// <returns></returns>
        public static bool logActif()
        {
            bool retour = false;
            try
            {
                retour = File.Exists(nomFichierLogActif);
            }
            catch (Exception)
            {
                // Pas d'affichage de message d'erreur pour ne pas perturber le déroulement du programme
            }
            return retour;
        }

        /// <summary>
        /// Convertit en chaine de caractère les valeurs hexa d'un tableau d'octets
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
                    if (i >= 0 & i < array.Length)
                        retour += "<" + array[i].ToString("X2") + ">";
                }
            }
            catch (Exception)
            {
                // Pas d'affichage de message d'erreur pour ne pas perturber le déroulement du programme
            }
            return retour;
        }
    }
}
