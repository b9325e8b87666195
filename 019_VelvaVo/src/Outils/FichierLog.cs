using System;
using System.IO;
using System.Reflection;

namespace VelvaVo
{
    /// <summary>
    /// Fichier log du service (VelvaVo.log à côté de l'exe), écrit quand le fichier VelvaVo.log.actif existe
    /// </summary>
    public static class FichierLog
    {
        public static string nomFichier { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "VelvaVo.log");

        public static string nomFichierLogActif { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "VelvaVo.log.actif");

        private static readonly object verrou = new object();

        /// <summary>
        /// Ecrire un message dans le fichier log (archivé sous un nom daté au-delà d'un méga-octet)
        /// </summary>
        public static void ecrireMessageFichierLog(string mess1, string mess2 = "")
        {
            if (!File.Exists(nomFichierLogActif))
                return;
            try
            {
                lock (verrou)
                {
                    if (File.Exists(nomFichier) && new FileInfo(nomFichier).Length >= 1048576)
                        File.Move(nomFichier, nomFichier.Replace(".log", "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log"));
                    DateTime d = DateTime.Now;
                    File.AppendAllText(nomFichier, string.Format("{0};{1};{2}", d.ToString("dd/MM/yyyy HH:mm:ss.fff"), mess1, mess2) + Environment.NewLine);
                }
            }
            catch (Exception) { }
        }
    }
}
