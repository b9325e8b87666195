/*
 * Tests against a new SQLite base built by BaseDeTest.Creer. The first test writes two weighings,
 * checks their numbering and reads them back through FHMouvement and the V_PeseeComplete view. The
 * second checks the seeded message texts. The last two call the private
 * VelvaVo.GestionMajBDD.executeScript through reflection to see which base a script goes to and
 * what happens when a script fails. The class belongs to BaseDeTest.Collection, so xUnit does not
 * run it alongside the other tests that share the base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    [Collection(BaseDeTest.Collection)]
    public class DatabaseTests
    {
        [Fact]
        public void BaseNeuve_PeseeEcriteEtRelueParLaChaineTableParType()
        {
            // A new base each time, so the weighing numbers below start from 1.
            BaseDeTest.Creer();
            using (var parametres = new paramsEntities())
                Assert.Equal("Français", parametres.PLangue.Single().Libelle);
            var ids = new List<Guid>();
            for (int n = 1; n <= 2; n++)
            {
                var pesee = new FHPesees { Type = 1, FGVehicule_Id = "AB-123-CD", Poids1 = 12340.5m, DateHeure = new DateTime(2024, 5, 6, 7, 8, 9) };
                // The number is assigned before the save; in a new base the loop gives
                // NumeroIdentity and Numero 1, then 2.
                pesee.AffectationNumero();
                using (var ctx = new workEntities()) { ctx.FHPesees.Add(pesee); ctx.SaveChanges(); }
                Assert.Equal(n, pesee.NumeroIdentity);
                Assert.Equal(n, pesee.Numero);
                ids.Add(pesee.Id);
            }
            using (var ctx = new workEntities())
            {
                // Find on the base set FHMouvement returns the derived FHPesees, so the weighing
                // is read back through its parent table.
                FHPesees relue = (FHPesees)ctx.FHMouvement.Find(ids[1]);
                Assert.Equal(2, relue.Numero);
                Assert.Equal(12340.5m, relue.Poids1);
                Assert.Equal("AB-123-CD", relue.FGVehicule_Id);
                // The view derives its columns from DateHeure: 2024-05-06 07:08:09 gives Annee
                // 2024 and Date 2024-05-06 at midnight.
                V_PeseeComplete vue = ctx.V_PeseeComplete.Single(w => w.Numero == 1);
                Assert.Equal(2024, vue.Annee);
                Assert.Equal(new DateTime(2024, 5, 6), vue.Date);
                // The seeded base also holds the site SITE1 and the ADMIN user.
                Assert.Equal("SITE1", ctx.PGParametre.Single().V_Site.Id);
                Assert.NotNull(ctx.Z_Utilisateur.Find("ADMIN"));
            }
        }

        [Fact]
        public void Messages_TexteSeme_EtBaseSansLaLangue()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            // Message 91001 has its seeded French text; id 1 has no text and gives "#undefined".
            Assert.Equal("Démarrage du service", Messages.getMessage(91001));
            Assert.Equal("#undefined", Messages.getMessage(1));
            using (var parametres = new paramsEntities())
                parametres.Database.ExecuteSqlCommand("DELETE FROM PMessage; DELETE FROM PLangue;");
            // VelvaVo.lancementService calls initMessages inside its try: the service starts without texts.
            Assert.Throws<NullReferenceException>(() => Messages.initMessages("FR"));
        }

        // installé sous un dossier dont le nom contient "work" (network, workspace...) : un script paramsEntities va à la base params
        [Fact]
        public void ScriptParams_SousUnDossierNetwork_VaDansLaBaseParams()
        {
            BaseDeTest.Creer();
            string dossier = Path.Combine(Path.GetTempPath(), "pw-network-" + Guid.NewGuid().ToString("N"));
            string update = Path.Combine(dossier, "UPDATE");
            Directory.CreateDirectory(Path.Combine(update, "ARCHIVE"));
            Directory.CreateDirectory(Path.Combine(update, "ERREUR"));
            // The directory name "pw-network-…" contains "work", which is the case the test
            // covers; both connection strings point to new files in that directory.
            string work = "Data Source=" + Path.Combine(dossier, "work.db");
            string param = "Data Source=" + Path.Combine(dossier, "params.db");
            workEntities.ConnectionString = work;
            paramsEntities.ConnectionString = param;
            // The file name names the context the script is meant for: paramsEntities.
            string script = Path.Combine(update, "009_paramsEntities.sql");
            File.WriteAllText(script, "CREATE TABLE Essai (Id int);");
            MethodInfo executeScript = typeof(VelvaVo.GestionMajBDD).GetMethod("executeScript", BindingFlags.NonPublic | BindingFlags.Static);
            // executeScript returns true when the script has run.
            Assert.True((bool)executeScript.Invoke(null, new object[] { script }));
            Func<string, long> essai = connexion =>
            {
                using (var c = new System.Data.SQLite.SQLiteConnection(connexion))
                {
                    c.Open();
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE name = 'Essai'";
                        return (long)cmd.ExecuteScalar();
                    }
                }
            };
            // The Essai table is in params.db and not in work.db, so the "work" in the folder name
            // did not send the script to the work base.
            Assert.Equal(1L, essai(param));
            Assert.Equal(0L, essai(work));
        }

        [Fact]
        public void ScriptEnErreur_AnnuleEtRangeDansERREUR()
        {
            // Creer returns the connection string; removing "Data Source=" leaves the base file,
            // and its directory holds UPDATE.
            string dossier = Path.GetDirectoryName(BaseDeTest.Creer().Substring("Data Source=".Length));
            // Building the base archived every .sql script that ships next to the test assembly:
            // the two counts are equal.
            Assert.Equal(Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(BaseDeTest).Assembly.Location), "UPDATE"), "*.sql").Length,
                Directory.GetFiles(Path.Combine(dossier, "UPDATE", "ARCHIVE")).Length);
            string script = Path.Combine(dossier, "UPDATE", "005_workEntities.sql");
            // The first statement is valid; the second fails because TableAbsente does not exist.
            File.WriteAllText(script, "CREATE TABLE Essai (Id int); INSERT INTO TableAbsente VALUES (1);");
            MethodInfo executeScript = typeof(VelvaVo.GestionMajBDD).GetMethod("executeScript", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.False((bool)executeScript.Invoke(null, new object[] { script }));
            // The failed script is moved into the ERREUR folder.
            Assert.True(File.Exists(Path.Combine(dossier, "UPDATE", "ERREUR", "005_workEntities.sql")));
            using (var ctx = new workEntities())
                Assert.Equal(0, ctx.Database.SqlQuery<long>("SELECT count(*) FROM sqlite_master WHERE name = 'Essai'").Single());
        }
    }
}
