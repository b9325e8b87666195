/*
 * Hosts the export service in-process with OWIN WebApp.Start on a free loopback port and drives it
 * through a SignalR hub proxy. Each test adds models and a pack through the hub, inserts weighings
 * into the fresh database, then triggers an export. It then checks the output: CSV, Excel, PDF or
 * SPE files in a temp folder, a message sent to a local SMTP server, or a file sent to a local FTP
 * server. xUnit builds a new instance per test, so each test gets its own server, connection and
 * folder through the constructor and Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using EvbeRel.Work;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWExportModel.Models;
using PWExportService.Apis;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Le service d'export (Startup et hub BaseHub de PWExportService) sur 127.0.0.1, joint par le client SignalR 2.4.2
    /// comme VelvaVo (en-tête Name) ; base SQLite neuve avec des pesées ; fichiers écrits dans un dossier temporaire.
    /// Le magasin des modèles et packs (RWExportFiles) est dans le dossier du service : ici celui des tests.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The folder of the assembly holding RWExportFiles, where the service keeps its Models,
        /// Packs and Config stores.
        /// </summary>
        private static readonly string DossierService = Path.GetDirectoryName(typeof(RWExportFiles).Assembly.Location);
        private readonly int port;
        private readonly IDisposable serveur;
        private readonly HubConnection connexion;
        private readonly IHubProxy hub;
        /// <summary>
        /// The random name gives every test instance a folder no other test uses, which the "folder
        /// does not exist" assertions rely on.
        /// </summary>
        private readonly string dossier = Path.Combine(Path.GetTempPath(), "pw-export-" + Guid.NewGuid().ToString("N"));

        static ExportTests()
        {
            // Runs once, before the first test, so stores left by a previous run do not add
            // models, packs or mail configs to the GetAll results.
            foreach (string magasin in new[] { "Models", "Packs", "Config" })
                if (Directory.Exists(Path.Combine(DossierService, magasin)))
                    Directory.Delete(Path.Combine(DossierService, magasin), true);
        }

        public ExportTests()
        {
            port = PairTcpScript.PortLibre();
            // WebApp.Start<TStartup>(string) is built by reflection because Startup is reached by
            // name from the service assembly; the returned IDisposable stops the server in
            // Dispose.
            serveur = (IDisposable)typeof(WebApp).GetMethod("Start", new[] { typeof(string) })
                .MakeGenericMethod(typeof(RWExportFiles).Assembly.GetType("PWExportService.Startup")).Invoke(null, new object[] { "http://127.0.0.1:" + port });
            BaseDeTest.Creer();
            connexion = new HubConnection("http://127.0.0.1:" + port);
            // The Name header is how the hub identifies this client; the last test looks for
            // "TestExport" in SignalRUser._Users.
            connexion.Headers.Add("Name", "TestExport");
            hub = connexion.CreateHubProxy("baseHub");
            // Waiting on Start keeps hub calls from being sent before the connection is up.
            connexion.Start().Wait();
        }

        public void Dispose()
        {
            connexion.Stop(TimeSpan.FromSeconds(2));
            serveur.Dispose();
        }

        /// <summary>
        /// The random suffix makes each model name, and so each output file name, unique; DateField
        /// names DateHeure as the date column, which the weekly period test relies on.
        /// </summary>
        private static Model Modele(string nom) => new Model
        {
            Id = Guid.NewGuid(),
            Name = nom + " " + Guid.NewGuid().ToString("N").Substring(0, 6),
            TypeRef = "FHPesees",
            Fields = new List<Field>
            {
                new Field { Column = "Numero", Text = "Numéro", Type = "int", Length = 10 },
                new Field { Column = "FGVehicule_Id", Text = "Véhicule", Type = "string", Length = 20 },
                new Field { Column = "Poids1", Text = "Poids", Type = "decimal", Length = 12 },
            },
            DateField = new Field { Column = "DateHeure", Type = "DateTime" },
        };

        /// <summary>
        /// Modèles et pack ajoutés par le hub ; le pack exporte chaque modèle dans son format vers le dossier du test
        /// </summary>
        private Pack Pack(Func<Model, ModelOutput> sortie, params Model[] modeles)
        {
            // Each pack writes into this test's folder only.
            var pack = new Pack
            {
                Id = Guid.NewGuid(),
                Name = "Pack " + Guid.NewGuid().ToString("N"),
                Models = modeles.Select(sortie).ToList(),
                Files = new OutputFile { Files = new List<FileBase> { new FileBase { Path = dossier, Crush = true } } },
            };
            // Models are sent before the pack that refers to them.
            foreach (Model modele in modeles)
                hub.Invoke("AddModel", modele).Wait();
            hub.Invoke("AddPack", pack).Wait();
            return pack;
        }

        private static ModelOutput Sortie(Model modele, string output, string period = "Aucun") => new ModelOutput(modele) { Output = output, Period = period };

        private static FHPesees Pesee(string vehicule, DateTime date)
        {
            var pesee = new FHPesees { Type = 1, FGVehicule_Id = vehicule, Poids1 = 12340.5m, DateHeure = date, DateHeure1 = date };
            // Assigns Numero before the insert; the CSV, FTP and SPE assertions compare against
            // it.
            pesee.AffectationNumero();
            using (var ctx = new workEntities()) { ctx.FHPesees.Add(pesee); ctx.SaveChanges(); }
            return pesee;
        }

        /// <summary>
        /// Asks the hub to run the named pack with one (entity type, selector string) filter and
        /// waits for its bool result; false is expected when nothing was exported.
        /// </summary>
        private bool Exporter(Pack pack, string filtre) =>
            hub.Invoke<bool>("WaitSyncOneFilter", pack.Name, new List<Tuple<string, string>> { Tuple.Create("FHPesees", filtre) }).Result;

        /// <summary>
        /// Headers such as "Numéro" only compare equal if decoded with code page 1252, the encoding
        /// used here for every read.
        /// </summary>
        private string Lire(string fichier) => File.ReadAllText(Path.Combine(dossier, fichier), Encoding.GetEncoding(1252));

        [Fact]
        public void ModeleEtPack_AjoutesParLeHub_RetrouvesApresRedemarrage()
        {
            Model modele = Modele("Pesées");
            Pack pack = Pack(m => Sortie(m, "CSV"), modele);

            // A new RWExportFiles, built through its non-public constructor, stands in for a
            // restart: it can only return what the hub's calls persisted.
            var relu = ((RWExportFiles)Activator.CreateInstance(typeof(RWExportFiles), true)).GetAll();
            Assert.Equal(modele.Name, relu.Models.Single(w => w.Id == modele.Id).Name);
            Assert.Equal(3, relu.Models.Single(w => w.Id == modele.Id).Fields.Count);
            Assert.Equal(modele.Id, relu.Packs.Single(w => w.Id == pack.Id).Models.Single().Id);
            // The store's Get<Pack> accepts the pack Id here and the pack Name in the tests below.
            Assert.Equal(pack.Name, RWExportFiles.Get().Get<Pack>(pack.Id.ToString()).Name);
        }

        [Fact]
        public void WaitSyncOneFilter_EcritLaPeseeEnCsvEtEnExcel()
        {
            Model csv = Modele("Pesées CSV"), excel = Modele("Pesées Excel");
            // The reference comparison sends the first model to CSV and the second to Excel.
            Pack pack = Pack(m => Sortie(m, m == csv ? "CSV" : "Excel"), csv, excel);
            FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);
            // A second weighing that the Id filter must leave out of both files.
            Pesee("ZZ-999-ZZ", DateTime.Now);

            Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));

            string[] lignes = Lire(csv.Name + ".csv").Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // One header line of the field texts joined by ";", then one row; 12340.5m is
            // concatenated with the current culture, so the expectation follows the same decimal
            // separator.
            Assert.Equal(new[] { "Numéro;Véhicule;Poids", pesee.Numero + ";AB-123-CD;" + 12340.5m }, lignes);
            using (ZipArchive xlsx = ZipFile.OpenRead(Path.Combine(dossier, excel.Name + ".xlsx")))
            {
                // An .xlsx is a zip; the text of every entry under "xl/" is concatenated so the
                // vehicle ids can be searched as plain text.
                string contenu = string.Concat(xlsx.Entries.Where(w => w.FullName.StartsWith("xl/")).Select(w => new StreamReader(w.Open()).ReadToEnd()));
                Assert.Contains("AB-123-CD", contenu);
                Assert.DoesNotContain("ZZ-999-ZZ", contenu);
            }
            // A successful export sets the pack's LastSync.
            Assert.NotEqual(DateTime.MinValue, RWExportFiles.Get().Get<Pack>(pack.Name).LastSync);
        }

        [Fact]
        public void SortiePdf_FaitUnFichierPdf()
        {
            Model modele = Modele("Pesées PDF");
            Pack pack = Pack(m => Sortie(m, "PDF"), modele);
            FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);

            Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));

            // Read as text only to check the "%PDF" header and that the vehicle id appears in the
            // content.
            string pdf = File.ReadAllText(Path.Combine(dossier, modele.Name + ".pdf"), Encoding.GetEncoding(1252));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("AB-123-CD", pdf);
        }

        [Fact]
        public void SortiePdf_ChampSansLongueur_FaitUnFichierPdf()
        {
            Model modele = Modele("Pesées PDF sans longueur");
            // FGVehicule_Id loses its Length; the PDF output must still be produced.
            modele.Fields[1].Length = null;
            Pack pack = Pack(m => Sortie(m, "PDF"), modele);
            FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);

            Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));
            Assert.Contains("AB-123-CD", File.ReadAllText(Path.Combine(dossier, modele.Name + ".pdf"), Encoding.GetEncoding(1252)));
        }

        [Fact]
        public void PackAvecMail_EnvoieLeFichierAuServeurSmtp()
        {
            using (var smtp = new PairSmtp(25))
            {
                // The SMTP settings go to the service through AddEMailConfig before the pack is
                // run.
                hub.Invoke("AddEMailConfig", new Config { Id = Guid.NewGuid(), Name = "Config", SMTPServeur = "127.0.0.1", SMTPPort = 25, SMTPUser = "export@pesage.fr", SMTPPassword = "secret" }).Wait();
                Model modele = Modele("Pesees mail");
                Pack pack = Pack(m => Sortie(m, "CSV"), modele);
                // Without Files the pack has only the mail output; ChangedPack sends this change,
                // since Pack() has already added the pack.
                pack.Files = null;
                pack.EMails = new List<OutputMail> { new OutputMail { To = new List<EMailBase> { new EMailBase { Email = "compta@client.fr" } }, Subject = "Pesees du jour", Body = "Ci-joint" } };
                hub.Invoke("ChangedPack", pack).Wait();
                FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);

                Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));

                string message = smtp.Messages.Single();
                Assert.Contains("RCPT TO:<compta@client.fr>", message);
                Assert.Contains("Subject: Pesees du jour", message);
                Assert.Contains(modele.Name + ".csv", message);
                // With only a mail output, the test expects no folder to be left on disk after the
                // export.
                Assert.False(Directory.Exists(dossier));
            }
        }

        [Fact]
        public void PackAvecFtp_DeposeLeFichierSurLeServeurFtp()
        {
            using (var ftp = new PairFtp())
            {
                hub.Invoke("AddEMailConfig", new Config { Id = Guid.NewGuid(), Name = "Config", FTPServer = "127.0.0.1", FTPPort = ftp.Port, FTPUser = "pesage", FTPPassword = "secret", FTPPath = "/export" }).Wait();
                Model modele = Modele("Pesées FTP");
                Pack pack = Pack(m => Sortie(m, "CSV"), modele);
                // UseFtp is a string flag; ChangedPack sends it after the pack was added.
                pack.UseFtp = "True";
                hub.Invoke("ChangedPack", pack).Wait();
                FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);

                Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));

                Assert.Equal("pesage", ftp.Utilisateur);
                // Files are keyed by the FTPPath folder followed by the output file name, and the
                // test decodes them with code page 1252.
                Assert.Contains(pesee.Numero + ";AB-123-CD;", Encoding.GetEncoding(1252).GetString(ftp.Fichiers["/export/" + modele.Name + ".csv"]));
            }
        }

        [Fact]
        public void FormatSpe_DuGreffonPWExportSpe()
        {
            Model modele = Modele("Pesées SPE");
            Pack pack = Pack(m => Sortie(m, "SPE"), modele);
            FHPesees pesee = Pesee("AB-123-CD", new DateTime(2026, 3, 4, 5, 6, 7));

            Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));

            // "SPE" must appear among the export types the store lists.
            Assert.Contains("SPE", RWExportFiles.Get().GetAll().ExportTypes);
            string ligne = Lire(modele.Name + ".csv").Trim();
            Assert.Contains("; DPWS; ", ligne);
            // The SPE format still writes a .csv file, with "; "-separated fields ending in the
            // number and the DateTime's ToString text.
            Assert.EndsWith("; " + pesee.Numero + "; " + new DateTime(2026, 3, 4, 5, 6, 7), ligne);
        }

        [Fact]
        public void FiltreSurUneColonneInconnue_RienNestExporte_LeServiceContinue()
        {
            Model modele = Modele("Pesées");
            Pack pack = Pack(m => Sortie(m, "CSV"), modele);
            FHPesees pesee = Pesee("AB-123-CD", DateTime.Now);

            // A selector on a column that does not exist returns false and leaves no folder; the
            // next call shows the service still answers and exports.
            Assert.False(Exporter(pack, "Inconnue|Equal|1"));
            Assert.False(Directory.Exists(dossier));

            Assert.True(Exporter(pack, "Id|Equal|" + pesee.Id));
            Assert.Contains("AB-123-CD", Lire(modele.Name + ".csv"));
        }

        [Fact]
        public void FiltreDuModeleIllisible_LeModeleNExportePasToutesLesPesees()
        {
            Model modele = Modele("Pesées filtre illisible");
            modele.Filter = "Inconnue|Equal|1";
            Pack pack = Pack(m => Sortie(m, "CSV"), modele);
            Pesee("AB-123-CD", DateTime.Now);

            // With no request filter and the model's own filter unreadable, the call is expected
            // to fail rather than export every weighing.
            Assert.False(hub.Invoke<bool>("WaitSyncOneFilter", pack.Name, new List<Tuple<string, string>>()).Result);
            Assert.False(Directory.Exists(dossier));
        }

        [Fact]
        public void PeriodeHebdomadaire_ExporteLaSemaineDerniereJusquAuDimanche()
        {
            DateTime lundi = DateTime.Now.Date, dimanche = DateTime.Now.Date;
            // Moves both dates to the Monday and Sunday of last week.
            DateApi.getSemaineDerniere(ref lundi, ref dimanche);
            Model modele = Modele("Pesées semaine");
            Pack pack = Pack(m => Sortie(m, "CSV", "Hebdomadaire"), modele);
            Pesee("AA-LUN-DI", lundi.AddHours(8));
            Pesee("BB-DIM-AN", dimanche.AddHours(15));
            Pesee("CC-APR-ES", dimanche.AddDays(1).AddHours(10));
            // Two weighings fall inside the week (Monday 8:00, Sunday 15:00); the others fall on
            // the Monday after at 10:00 and at 14:00 on the day before the Monday.
            Pesee("DD-AVA-NT", lundi.AddHours(-10));

            // Calls the timer callback directly with the stored pack instead of waiting for the
            // scheduled period.
            TaskGenerator.TimerCallBackMathod(RWExportFiles.Get().Get<Pack>(pack.Name));

            string csv = Lire(modele.Name + ".csv");
            Assert.Contains("AA-LUN-DI", csv);
            Assert.Contains("BB-DIM-AN", csv);
            Assert.DoesNotContain("CC-APR-ES", csv);
            Assert.DoesNotContain("DD-AVA-NT", csv);
        }

        [Fact]
        public void TypesApi_ExpressionGeneriqueDUnePropriete()
        {
            // getExpressionGenerique is cast to the typed lambda before compiling.
            var expression = (System.Linq.Expressions.Expression<Func<FHPesees, string>>)TypesApi.getExpressionGenerique<FHPesees>("FGVehicule_Id");
            Assert.Equal("AB-123-CD", expression.Compile()(new FHPesees { FGVehicule_Id = "AB-123-CD" }));
        }

        [Fact]
        public void UtilisateurDuHub_RetireASaDeconnexion()
        {
            // Connecting with the Name header registers a user tied to this connection id.
            Assert.Contains(SignalRUser._Users, w => w.Name == "TestExport" && w.UserContext.ConnectionId == connexion.ConnectionId);
            string id = connexion.ConnectionId;

            connexion.Stop(TimeSpan.FromSeconds(2));

            // Removal happens on the server after the disconnect, so the list is polled for up to
            // 50 × 100 ms.
            for (int n = 0; n < 50 && SignalRUser._Users.Any(w => w.UserContext.ConnectionId == id); n++)
                Thread.Sleep(100);
            Assert.DoesNotContain(SignalRUser._Users, w => w.UserContext.ConnectionId == id);
        }
    }
}
