using System.Data.SQLite;
using System.IO;

namespace PW.Api
{
    /// <summary>
    /// Sauvegarde de la base (écran de maintenance)
    /// </summary>
    public static class BaseDeDonneesApi
    {
        /// <summary>
        /// Copie de la base SQLite par la sauvegarde de SQLite : la copie tient aussi les écritures encore dans le journal WAL
        /// </summary>
        public static void SauvegarderSQLite(string connectionString, string fichier)
        {
            File.Delete(fichier);
            using (SQLiteConnection source = new SQLiteConnection(connectionString))
            using (SQLiteConnection copie = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = fichier }.ToString()))
            {
                source.Open();
                copie.Open();
                source.BackupDatabase(copie, "main", "main", -1, null, 0);
            }
        }
    }
}
