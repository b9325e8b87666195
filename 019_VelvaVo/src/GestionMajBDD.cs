/*
 * Applies SQL update scripts left in an UPDATE folder beside the running assembly, then files each
 * script under ARCHIVE if it committed or ERREUR if it failed. majBDD finds the folder, creates
 * both subfolders if needed, sorts the scripts and passes them one by one to executeScript. Each
 * script runs in its own transaction on a connection chosen by its file name. Exceptions are
 * swallowed, so a failing move ends the loop silently.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VelvaVo
{
    /*
     * Classe permettant la MAJ de la base de données
     * */

    public static class GestionMajBDD
    {
        /*
         * Méthode permetant la mise à jour automatique de la base de donnée en fonction des fichiers .SQL déposés dans un répertoire d'update
         * Le répertoire UPDATE se trouve là où est hébergé le produit
         * Les fichiers doivent être du type paramsEntities_Insert.sql ordre d'execution par ordre alphabétique
         * */
        public static void majBDD()
        {
            try
            {
                // CodeBase is a URI, so LocalPath turns it into a file-system path before taking
                // its folder.
                string pathR = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string path = Path.Combine(pathR, "UPDATE");
                string pathSave = Path.Combine(path, "ARCHIVE");
                string pathErr = Path.Combine(path, "ERREUR");
                if (Directory.Exists(path))
                {
                    if (!Directory.Exists(pathErr))
                    {
                        Directory.CreateDirectory(pathErr);
                    }
                    if (!Directory.Exists(pathSave))
                    {
                        Directory.CreateDirectory(pathSave);
                    }
                    // TopDirectoryOnly keeps scripts already moved into ARCHIVE or ERREUR from
                    // running again.
                    var fileList = Directory.EnumerateFiles(path, "*.sql", SearchOption.TopDirectoryOnly).ToList();
                    // Default string ordering, so "10_a.sql" runs before "2_a.sql".
                    fileList.Sort();
                    foreach (string fichier in fileList)
                    {
                        // The result is ignored; the file is moved either way.
                        executeScript(fichier);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool executeScript(string fichier)
        {
            bool bRes = false;
            try
            {
                var wk1 = EvbeRel.Work.workEntities.ConnectionString;
                var wk2 = EvbeRel.Work.workEntities.Provider;
                // Case-insensitive: "maj_work.sql" keeps the work connection,
                // "paramsEntities_Insert.sql" switches to the params one.
                if (!Path.GetFileName(fichier).ToUpper().Contains("WORK"))
                {
                    var aa = EvbeRel.Param.paramsEntities.ConnectionString;
                    var bb = EvbeRel.Param.paramsEntities.Provider;
                    wk1 = aa; wk2 = bb;
                }
                // The connection is built by reflection from the provider value, with the
                // connection string as argument.
                using (DbConnection cnx = Activator.CreateInstance(wk2, wk1) as DbConnection)
                {
                    cnx.Open();
                    using (DbTransaction transaction = cnx.BeginTransaction())
                    using (DbCommand commande = cnx.CreateCommand())
                    {
                        commande.Transaction = transaction;
                        // The whole file is sent as one command.
                        commande.CommandText = File.ReadAllText(fichier);
                        commande.ExecuteNonQuery();
                        // If execution throws, Commit is skipped and disposing the transaction
                        // discards the changes.
                        transaction.Commit();
                    }
                }
                bRes = true;
            }
            catch (Exception)
            {
            }
            string destination = Path.Combine(Path.GetDirectoryName(fichier), bRes ? "ARCHIVE" : "ERREUR", Path.GetFileName(fichier));
            // Removes an earlier file of the same name so Move does not fail.
            File.Delete(destination);
            File.Move(fichier, destination);
            return bRes;
        }
    }
}
