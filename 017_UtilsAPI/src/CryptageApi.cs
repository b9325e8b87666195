using System;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utils.API
{
    /// <summary>
    /// Cryptage des chaînes de connexion du fichier .config de l'application et des fichiers (licence AldaBex)
    /// </summary>
    public static class CryptageApi
    {
        /// <summary>
        /// Algorithme de cryptage des chaînes de connexion
        /// </summary>
        public enum CryptoEnum
        {
            Aes = 0
        }
        public static Configuration config;
        private static readonly byte[] SALT1 = Encoding.ASCII.GetBytes("PowerWeight.Utils.CryptageApi");
        private static SymmetricAlgorithm Algorithme()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes("EvbeRel", SALT1, 1000))
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }
        public static string Encrypt(string text)
        {
            using (SymmetricAlgorithm aes = Algorithme())
            using (ICryptoTransform transform = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }
        public static string Decrypt(string crypt)
        {
            using (SymmetricAlgorithm aes = Algorithme())
            using (ICryptoTransform transform = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(crypt.Trim());
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }
        /// <summary>
        /// Charge le fichier .config de l'exécutable (exePath + ".config")
        /// </summary>
        public static Configuration getConfig(string exePath)
        {
            config = ConfigurationManager.OpenExeConfiguration(exePath);
            return config;
        }
        public static ConnectionStringSettings getConnectionString(string name)
        {
            return config?.ConnectionStrings.ConnectionStrings[name];
        }
        /// <summary>
        /// Type de la connexion du fournisseur (providerName du .config), par ex. System.Data.SqlClient : SqlConnection
        /// </summary>
        public static Type getProvider(string providerName)
        {
            return DbProviderFactories.GetFactory(providerName).CreateConnection().GetType();
        }
        /// <summary>
        /// Vrai si le .config chargé contient toutes les chaînes de connexion nommées
        /// </summary>
        public static bool CryptConfig(string[] connectionStringsName)
        {
            return config != null && connectionStringsName.All(w => getConnectionString(w) != null);
        }
        /// <summary>
        /// Crypte dans le .config les chaînes de connexion nommées encore en clair et l'enregistre
        /// </summary>
        public static void configurationBuild(string[] connectionStringsName, CryptoEnum cryptoEnum = CryptoEnum.Aes)
        {
            bool modifie = false;
            foreach (ConnectionStringSettings settings in connectionStringsName.Select(getConnectionString))
            {
                try { Decrypt(settings.ConnectionString); }
                catch (Exception) { settings.ConnectionString = Encrypt(settings.ConnectionString); modifie = true; }
            }
            // enregistré seulement si une chaîne a été cryptée (Mono réécrit un .config vide sinon)
            if (modifie)
            {
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("connectionStrings");
            }
        }
    }
}
