using System;
using System.Configuration;
using System.Data.Common;
using System.IO;

namespace EvbeRel.API
{
    public static class ConfigurationApi
    {
        /// <summary>
        /// Chaînes de connexion SQLite du .config de l'exécutable : un fichier de base donné en chemin relatif
        /// devient absolu (dossier de l'exécutable) ; le .config n'est enregistré que s'il a changé.
        /// Les chaînes déjà cryptées (CryptageApi) ne sont pas touchées.
        /// </summary>
        public static void DirectoryRelativeToAbsoluteForSQLiteConnectionStrings(string exeFileName, string[] connectionStringsName)
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(exeFileName);
            string directory = Path.GetDirectoryName(exeFileName);
            bool modifie = false;
            foreach (string name in connectionStringsName)
            {
                ConnectionStringSettings settings = configuration.ConnectionStrings.ConnectionStrings[name];
                if (settings == null || settings.ProviderName == null || !settings.ProviderName.Contains("SQLite"))
                    continue;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                try { builder.ConnectionString = settings.ConnectionString; }
                catch (ArgumentException) { continue; }
                if (builder.TryGetValue("Data Source", out object dataSource) && !Path.IsPathRooted(dataSource.ToString()) && dataSource.ToString() != ":memory:")
                {
                    builder["Data Source"] = Path.Combine(directory, dataSource.ToString());
                    settings.ConnectionString = builder.ConnectionString;
                    modifie = true;
                }
            }
            if (modifie)
            {
                configuration.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("connectionStrings");
            }
        }
    }
}
