/*
 * Tests the VelvaVo autonomous mode by playing both roles in one run: a ProcessPrincipal created
 * in a second AppDomain holds its own settings, licence and SignalR hub, while the test domain
 * acts as the secondary on pont 2, both on the connection string from BaseDeTest.Creer. The main
 * test has the secondary read the principal's licence and clock, switch to autonomous mode when
 * the hub stops, come back when it restarts, and then lets the principal merge the two autonomous
 * pesées. Other tests cover reconstruction errors, automatic export through a started
 * PWExportService, a zero-tare vehicle, and TacheRNDTS against a PairHttp fake. Dispose recreates
 * the database and re-runs GestionModeAutonome.Initialisation so the next test starts from the
 * current settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Work;
using GartaVia.RNDTS;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWExportModel.Models;
using PWExportService.Apis;
using Utils.API;
using VelvaVo.Api;
using VelvaVo.Historiques;
using VelvaVo.ModeAutonome;
using VelvaVo.RegistresDechets;
using VelvaVo.SignalR.Serveur;
using static PowerWeight.Tests.Helpers.PairTcpScript;
using static PowerWeight.Tests.Helpers.ServiceProcessEnMarche;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// VelvaVo (019) : le mode autonome (process principal dans son propre AppDomain, donc ses propres statiques comme
    /// son propre service ; process secondaire dans celui des tests), la reconstruction des pesées autonomes, le déclenchement
    /// de l'export après une pesée (PWExportService démarré sur 127.0.0.1) et la tâche RNDTS.
    /// Les deux process partagent la base de test ; le secondaire est celui dont le poste (localhost) est l'UrlServiceAutonome
    /// du pont 2, autre que son UrlProcessPrincipal (127.0.0.1) ; le principal a UrlProcessPrincipal = localhost.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class VelvaVoModeAutonomeTests : IDisposable
    {
        /// <summary>
        /// Chosen once when the class is first used; the principal's hub listens on it and the
        /// secondary's PortGestionProcessAutonomes points at it.
        /// </summary>
        private static readonly int PortPrincipal = PortLibre();
        /// <summary>
        /// Resolved by reflection on each access; inside the principal's AppDomain it returns that
        /// domain's own Settings.Default. The indexer changes values in memory only and does not
        /// save them.
        /// </summary>
        private static ApplicationSettingsBase Reglages => (ApplicationSettingsBase)typeof(GestionModeAutonome).Assembly
            .GetType("VelvaVo.Properties.Settings").GetProperty("Default").GetValue(null);
        /// <summary>
        /// Passed to the principal so both AppDomains open the same SQLite database.
        /// </summary>
        private readonly string connexion;

        public VelvaVoModeAutonomeTests()
        {
            connexion = BaseDeTest.Creer();
        }

        public void Dispose()
        {
            // Recreates the database and rebuilds the autonomous-mode role from the settings as
            // the test left them.
            BaseDeTest.Creer();
            GestionModeAutonome.Initialisation();
        }

        /// <summary>
        /// Deux ponts actifs ; le pont 2 a un process secondaire sur localhost ; un badge et son véhicule sans tare
        /// </summary>
        private static void Site()
        {
            using (var ctx = new workEntities())
            {
                ctx.PMPont.Add(new PMPont { Id = 1, Designation = "Pont 1", Actif = true });
                // Only pont 2 offers autonomous mode, with localhost as its station; the badge's
                // vehicle has no tare, so a first weighing is an entry.
                ctx.PMPont.Add(new PMPont { Id = 2, Designation = "Pont 2", Actif = true, ModeAutonomeDisponible = true, UrlServiceAutonome = "localhost" });
                ctx.FGBadge.Add(new FGBadge { Id = "B1", Actif = true, FGVehicule = new FGVehicule { Id = "AB-123-CD", Actif = true }, PAActivite = new PAActivite { Id = "PES", Designation = "Pesage" } });
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Une pesée du badge, comme l'enregistre le pont (Pesee de VelvaVo)
        /// </summary>
        private static Guid Peser(string badge, decimal poids, int pont)
        {
            // The failure message lists the process events recorded, to show why saving was
            // refused.
            var pesee = new Pesee(new workEntities().FGBadge.First(w => w.Id == badge));
            pesee.setPesee(1, poids, null, null, DateTime.Now, null, null);
            Assert.True(pesee.EnregistrementEnBaseDeDonnees(), string.Join(" | ", new workEntities().FHEvenementProcess.Select(e => e.Designation)));
            using (var ctx = new workEntities())
            {
                FHPesees p = ctx.FHPesees.First(w => w.Id == pesee.Id);
                // The pont is set afterwards in a separate context, as the Pesee is built without
                // one.
                p.PMPointPassage1_Id = pont;
                ctx.SaveChanges();
            }
            // Value throws if the pesée was saved without an id.
            return pesee.Id.Value;
        }

        /// <summary>
        /// Le process principal : sa base, son .config (UrlProcessPrincipal, port du hub), sa licence, son hub SignalR
        /// </summary>
        public class ProcessPrincipal : MarshalByRefObject
        {
            public void Demarrer(string connexion, int port)
            {
                // Static fields are per AppDomain, so the provider and connection string are set
                // again in the principal's domain.
                workEntities.Provider = paramsEntities.Provider = typeof(SQLiteConnection);
                workEntities.ConnectionString = paramsEntities.ConnectionString = connexion;
                // localhost as UrlProcessPrincipal gives this domain the principal role.
                Reglages["UrlProcessPrincipal"] = "localhost";
                Reglages["PortGestionProcessAutonomes"] = port;
                GestionModeAutonome.Initialisation();
                // The licence values are set directly without a licence service; the secondary
                // later expects these same Synchro mode, 2 ponts and 5 users.
                PWLicenceApi<PWLicenceApiExt>.New(null, 0, false).SetProperties(new Dictionary<string, object>
                {
                    { "ModeApplication", (long)ModeApplication.Synchro }, { "InitDay", DateTime.Today }, { "FluxActuel", 3L },
                    { "LimitationFlux", 100L }, { "NombreUtilisateurs", 5L }, { "NombrePonts", 2L }, { "NombreGroupesAcces", 1L },
                    { "NombreCameras", 0L }, { "NombrePortiquesRadioactivite", 0L }, { "NombreCamerasLAPI", 0L }, { "NombreTagRFID", 0L },
                });
                SignalRApp.Start();
            }

            /// <summary>
            /// These members run in the principal's domain; the test calls them through the
            /// remoting proxy.
            /// </summary>
            public bool ProcessGeneral => GestionModeAutonome.ProcessGeneral;
            public bool ProcessAutonomesConnectesInsuffisants => GestionModeAutonome.processAutonomesConnectesInsuffisants();
            public void Arreter() => SignalRApp.Stop();
            public void Redemarrer() => SignalRApp.Start();
            /// <summary>
            /// Principal weighings are always on pont 1.
            /// </summary>
            public Guid Peser(string badge, decimal poids) => VelvaVoModeAutonomeTests.Peser(badge, poids, 1);

            public bool Reconstruire()
            {
                // The task is disposed once a type-2 pesée appears or Attendre gives up after its
                // limit of 20.
                using (new TacheReconstructionPesees())
                    return Attendre(() => new workEntities().FHPesees.Any(w => w.Type == 2), 20);
            }
        }

        [Fact]
        public void Secondaire_LitLicenceEtHeure_PasseEnAutonome_PuisLePrincipalReconstruitLaPesee()
        {
            Site();
            // Mono : un assembly chargé d'abord dans un autre domaine manque ensuite à GetAssemblies() du domaine des tests,
            // où le serveur SignalR de remplacement cherche les hubs : les services aux hubs sont chargés avant
            GC.KeepAlive(new[] { typeof(RWExportFiles).Assembly, typeof(PWLicenceService.Hubs.PWHub).Assembly });
            // The new domain reuses the test domain's setup, so it loads the same test assemblies
            // and configuration.
            AppDomain domaine = AppDomain.CreateDomain("ProcessPrincipal", null, AppDomain.CurrentDomain.SetupInformation);
            var principal = (ProcessPrincipal)domaine.CreateInstanceAndUnwrap(typeof(ProcessPrincipal).Assembly.FullName, typeof(ProcessPrincipal).FullName);
            TacheBasculementModeAutonome tache = null;
            try
            {
                principal.Demarrer(connexion, PortPrincipal);
                // Before any secondary connects, the principal has the general role and too few
                // autonomous processes connected.
                Assert.True(principal.ProcessGeneral);
                Assert.True(principal.ProcessAutonomesConnectesInsuffisants);

                // le process secondaire démarre comme lancementService : rôle, licence du mode autonome, tâche de basculement
                // (UrlProcessPrincipal sous la forme "hôte:port" du service WCF : le hub reste sur PortGestionProcessAutonomes)
                Reglages["UrlProcessPrincipal"] = "127.0.0.1:8808";
                Reglages["PortGestionProcessAutonomes"] = PortPrincipal;
                GestionModeAutonome.Initialisation();
                Assert.False(GestionModeAutonome.ProcessGeneral);
                Assert.Equal(2, GestionModeAutonome.PointPassageId);
                PWLicenceApi<PWLicenceApiExt>.New(null, 443, true);
                var licence = (PWLicenceApiExt)PWLicenceApi.Get();
                // Loads the licence for autonomous mode; the asserts below show it is read from
                // the principal.
                licence.SetPropertiesModeAutonome();

                tache = new TacheBasculementModeAutonome();
                // The task has reached the principal once it reports the principal's clock, which
                // must be within a minute of local time.
                Assert.True(Attendre(() => tache.DateHeureProcessPrincipal != null, 20));
                Assert.True(Math.Abs((tache.DateHeureProcessPrincipal.Value - DateTime.Now).TotalMinutes) < 1);
                Assert.Equal(ModeApplication.Synchro, licence.ModeApplication);
                Assert.Equal(2, licence.NombrePonts);
                Assert.Equal(5, licence.NombreUtilisateurs);
                Assert.False(GestionModeAutonome.Actif);
                // Once the secondary's task is connected, the principal no longer reports too few
                // autonomous processes.
                Assert.True(Attendre(() => !principal.ProcessAutonomesConnectesInsuffisants, 10));
                // A separate client checks IsConnected on the same hub, then disconnects.
                var poste = new HubConnection("http://127.0.0.1:" + PortPrincipal);
                IHubProxy hubPoste = poste.CreateHubProxy("PWProcessAutonomeHub");
                poste.Start().Wait();
                Assert.True(hubPoste.Invoke<bool>("IsConnected").Result);
                poste.Stop();

                // le principal disparaît : le secondaire passe en mode autonome et pèse seul (pesée autonome, sans numéro)
                principal.Arreter();
                Assert.True(Attendre(() => GestionModeAutonome.Actif, 40));
                Guid entree = Peser("B1", 12000m, 2);
                FHPesees autonome = new workEntities().FHPesees.First(w => w.Id == entree);
                Assert.Equal((int)Pesee.ETypePesee.PeseeAutonome, autonome.Type);
                Assert.Equal(-1, autonome.Numero);

                // il revient : le secondaire quitte le mode autonome ; la sortie au principal est aussi autonome (badge en attente)
                principal.Redemarrer();
                Assert.True(Attendre(() => !GestionModeAutonome.Actif, 60));
                Guid sortie = principal.Peser("B1", 30000m);
                Assert.Equal((int)Pesee.ETypePesee.PeseeAutonome, new workEntities().FHPesees.First(w => w.Id == sortie).Type);

                // Entry 12000 on pont 2 and exit 30000 on pont 1 merge into one complete pesée:
                // net 30000 - 12000 = 18000, with a positive number.
                Assert.True(principal.Reconstruire());
                using (var ctx = new workEntities())
                {
                    FHPesees complete = ctx.FHPesees.Single(w => w.Type == 2 && !w.Annule);
                    Assert.Equal(12000m, complete.Poids1);
                    Assert.Equal(30000m, complete.Poids2);
                    Assert.Equal(30000m, complete.PoidsBrut);
                    Assert.Equal(12000m, complete.PoidsTare);
                    Assert.Equal(18000m, complete.PoidsNet);
                    Assert.Equal(2, complete.PMPointPassage1_Id);
                    Assert.Equal(1, complete.PMPointPassage2_Id);
                    Assert.Equal("B1", complete.FGBadge_Id);
                    Assert.Equal("PES", complete.PAActivite?.Id);
                    Assert.True(complete.Numero > 0);
                    // Every type-4 row is then cancelled, with no reconstruction error.
                    Assert.All(ctx.FHPesees.Where(w => w.Type == 4).ToList(), p => Assert.True(p.Annule && p.ErreurReconstruction == false));
                }
            }
            finally
            {
                // Cleanup order: stop the task, leave autonomous mode, stop the hub (it may
                // already be stopped, so errors are ignored), then unload the domain.
                tache?.Dispose();
                GestionModeAutonome.DesactivationManuelle();
                try { principal.Arreter(); } catch (Exception) { }
                AppDomain.Unload(domaine);
            }
        }

        /// <summary>
        /// Writes a raw type-4 row with number -1 directly, without going through Pesee.
        /// </summary>
        private static FHPesees Autonome(string vehicule, decimal poids, DateTime date)
        {
            var p = new FHPesees { Id = Guid.NewGuid(), Type = 4, Numero = -1, FGVehicule_Id = vehicule, Poids1 = poids, DateHeure1 = date, DateHeure = date };
            using (var ctx = new workEntities()) { ctx.FHPesees.Add(p); ctx.SaveChanges(); }
            return p;
        }

        [Fact]
        public void Reconstruction_PoidsNetTropFaibleOuSansSecondePesee_MarqueLErreur()
        {
            using (var ctx = new workEntities())
            {
                ctx.FGVehicule.Add(new FGVehicule { Id = "V1", Actif = true });
                ctx.FGVehicule.Add(new FGVehicule { Id = "V2", Actif = true });
                ctx.SaveChanges();
            }
            // Two V1 pesées 12000 and 12050 give a 50 kg net, too low, so both are marked.
            FHPesees faible1 = Autonome("V1", 12000m, DateTime.Now.AddMinutes(-30));
            FHPesees faible2 = Autonome("V1", 12050m, DateTime.Now.AddMinutes(-10));
            // The V2 pesées are 29 hours apart and are not paired: the 30-hour-old one is marked,
            // the 5-minute-old one stays unmarked.
            FHPesees seule = Autonome("V2", 15000m, DateTime.Now.AddHours(-30));
            FHPesees recente = Autonome("V2", 15000m, DateTime.Now.AddMinutes(-5));

            using (new TacheReconstructionPesees())
                Assert.True(Attendre(() => new workEntities().FHPesees.Count(w => w.ErreurReconstruction == true) == 3, 20));

            using (var ctx = new workEntities())
            {
                Assert.True(ctx.FHPesees.First(w => w.Id == faible1.Id).ErreurReconstruction);
                Assert.True(ctx.FHPesees.First(w => w.Id == faible2.Id).ErreurReconstruction);
                Assert.True(ctx.FHPesees.First(w => w.Id == seule.Id).ErreurReconstruction);
                Assert.Null(ctx.FHPesees.First(w => w.Id == recente.Id).ErreurReconstruction);
                // No complete pesée is built and none is cancelled.
                Assert.Equal(0, ctx.FHPesees.Count(w => w.Type == 2 || w.Annule));
            }
        }

        [Fact]
        public void Pesee_DeclencheLExportDuServiceDExport()
        {
            // A unique temporary folder, so the single-file assertion only sees this test's
            // export.
            string dossier = Path.Combine(Path.GetTempPath(), "pw-export15-" + Guid.NewGuid().ToString("N"));
            int port = PortLibre();
            // WebApp.Start<TStartup> is called by reflection because the Startup type is looked up
            // by name in the PWExportService assembly; the returned IDisposable stops the server.
            var serveur = (IDisposable)typeof(WebApp).GetMethod("Start", new[] { typeof(string) })
                .MakeGenericMethod(typeof(RWExportFiles).Assembly.GetType("PWExportService.Startup")).Invoke(null, new object[] { "http://127.0.0.1:" + port });
            try
            {
                // Unique model and pack names; the pack writes CSV into the temporary folder.
                var modele = new Model
                {
                    Id = Guid.NewGuid(), Name = "Pesées " + Guid.NewGuid().ToString("N"), TypeRef = "FHPesees",
                    Fields = new List<Field> { new Field { Column = "Id", Text = "Id", Type = "string", Length = 40 }, new Field { Column = "Poids1", Text = "Poids", Type = "decimal", Length = 12 } },
                    DateField = new Field { Column = "DateHeure", Type = "DateTime" },
                };
                var pack = new Pack
                {
                    Id = Guid.NewGuid(), Name = "VelvaVo " + Guid.NewGuid().ToString("N"),
                    Models = new List<ModelOutput> { new ModelOutput(modele) { Output = "CSV", Period = "Aucun" } },
                    Files = new OutputFile { Files = new List<FileBase> { new FileBase { Path = dossier, Crush = true } } },
                };
                var editeur = new HubConnection("http://127.0.0.1:" + port);
                editeur.Headers.Add("Name", "Editeur");
                IHubProxy hub = editeur.CreateHubProxy("baseHub");
                editeur.Start().Wait();
                // The database is recreated after the hub connection and before the model and pack
                // are added.
                BaseDeTest.Creer();
                hub.Invoke("AddModel", modele).Wait();
                hub.Invoke("AddPack", pack).Wait();
                editeur.Stop();

                Reglages["URLServiceExport"] = "http://127.0.0.1:" + port + "/";
                Reglages["ExportAutomatiqueActif"] = true;
                Reglages["ExportAutomatiquePeseeCompleteUniquement"] = false;
                Reglages["PackExportAutomatique"] = pack.Name;
                // Initialisation runs after the export settings are written, so it picks them up.
                GestionModeAutonome.Initialisation();
                using (var ctx = new workEntities())
                {
                    ctx.FGBadge.Add(new FGBadge { Id = "BX", Actif = true, FGVehicule = new FGVehicule { Id = "EX-1", Actif = true }, PAActivite = new PAActivite { Id = "PES", Designation = "Pesage" } });
                    ctx.SaveChanges();
                }

                Guid id = Peser("BX", 23456m, 1);

                // Checked without waiting: the export is expected to have completed by the time
                // Peser returns.
                Assert.True(new workEntities().FHPesees.First(w => w.Id == id).Exporte);
                string[] fichiers = Directory.GetFiles(dossier);
                Assert.Single(fichiers);
                string contenu = File.ReadAllText(fichiers[0]);
                Assert.Contains(id.ToString(), contenu);
                Assert.Contains("23456", contenu);
            }
            finally
            {
                // Only the automatic-export switch is reset; the other export settings stay at
                // this test's values.
                Reglages["ExportAutomatiqueActif"] = false;
                serveur.Dispose();
            }
        }

        [Fact]
        public void Pesee_VehiculeDeTareZero_PeseEnEntreeCommeLeBadge()
        {
            using (var ctx = new workEntities())
            {
                ctx.FGVehicule.Add(new FGVehicule { Id = "TZ-000-TZ", Actif = true, Tare = 0m });
                ctx.SaveChanges();
            }
            var pesee = new Pesee(new workEntities().FGVehicule.First(w => w.Id == "TZ-000-TZ"));
            // A tare of 0 is handled like no tare: the pesée is an entry and PoidsTare stays null.
            Assert.Equal(Pesee.ETypePesee.PeseeEntree, pesee.TypePesee);
            Assert.Null(pesee.PoidsTare);
        }

        [Fact]
        public void TacheRNDTS_ModificationIntrouvable_RenvoieLaPeseeEnAjout()
        {
            // la lecture puis la modification répondent 404 (le registre ne connaît plus la pesée), l'ajout 201
            using (var serveur = new PairHttp(Tuple.Create(404, "{}"), Tuple.Create(404, "{}"), Tuple.Create(201, "{\"id\":\"DND-16\",\"createdYearUtc\":\"2026\"}")))
            {
                // The RNDTS settings are per activity; this activity id is used only by this test.
                var parametrage = ParametrageRNDTS.GetInstance().GetParametrageActivite("RNDTS-16");
                parametrage.UrlBase = serveur.Url; parametrage.UserKey = "cle-16"; parametrage.IdEtablissement = "12345678900011"; parametrage.Actif = true;
                Guid id = Guid.NewGuid();
                using (var ctx = new workEntities())
                {
                    // The pesée is already known to the registry under DND-ANCIEN, with
                    // ExportRNDTS 4.
                    ctx.FHPesees.Add(new FHPesees { Id = id, Type = 2, Numero = 16, PAActivite = new PAActivite { Id = "RNDTS-16", Designation = "Déchets" }, FGSensMouvement_Sens = 1, PoidsNet = 4200m,
                        DateHeure = DateTime.Now, FGCodeNomenclatureDechet_Id = "20 03 01", FGCodeTraitementDechet_Id = "R3", ExportRNDTS = 4, IdRNDTS = "DND-ANCIEN", TypeRNDTS = 1, AnneeCreationRNDTS = 2026 });
                    ctx.SaveChanges();
                }

                // PairHttp answers in order: the first call uses the 404s and leaves ExportRNDTS
                // at 2; the second call gets the 201 and stores DND-16 with ExportRNDTS 3.
                TacheRNDTS.EcriturePesee(id);
                Assert.Equal(2, new workEntities().FHPesees.First(w => w.Id == id).ExportRNDTS);
                TacheRNDTS.EcriturePesee(id);
                FHPesees envoyee = new workEntities().FHPesees.First(w => w.Id == id);
                Assert.Equal(3, envoyee.ExportRNDTS);
                Assert.Equal("DND-16", envoyee.IdRNDTS);
                Assert.Equal("POST", serveur.Requetes.Last().Methode);
            }
        }

        [Fact]
        public void TacheRNDTS_EnvoieLesPeseesEnAttenteAuRegistre()
        {
            using (var serveur = new PairHttp(Tuple.Create(201, "{\"id\":\"DND-15\",\"createdYearUtc\":\"2026\"}")))
            {
                var parametrage = ParametrageRNDTS.GetInstance().GetParametrageActivite("RNDTS-15");
                parametrage.UrlBase = serveur.Url; parametrage.UserKey = "cle-15"; parametrage.IdEtablissement = "12345678900011"; parametrage.Actif = true;
                Guid id = Guid.NewGuid();
                using (var ctx = new workEntities())
                {
                    var p = new FHPesees { Id = id, Type = 2, Numero = 15, PAActivite = new PAActivite { Id = "RNDTS-15", Designation = "Déchets" }, FGSensMouvement_Sens = 1, PoidsNet = 4200m,
                        DateHeure = DateTime.Now, FGCodeNomenclatureDechet_Id = "20 03 01", FGCodeTraitementDechet_Id = "R3", ExportRNDTS = 1 };
                    ctx.FHPesees.Add(p);
                    ctx.SaveChanges();
                }

                // The task runs while this block is open and is disposed once the pesée reaches
                // ExportRNDTS 3 or the wait ends.
                using (new TacheRNDTS())
                    Assert.True(Attendre(() => new workEntities().FHPesees.First(w => w.Id == id).ExportRNDTS == 3, 20));

                FHPesees envoyee = new workEntities().FHPesees.First(w => w.Id == id);
                Assert.Equal("DND-15", envoyee.IdRNDTS);
                Assert.Equal(1, envoyee.TypeRNDTS);
                var requete = serveur.Requetes.Single();
                // A single POST went to the non-hazardous incoming-waste endpoint, with the
                // configured key and establishment number as headers.
                Assert.Equal("POST /api/public/v1/dechets-non-dangereux-entrants", requete.Methode + " " + requete.Chemin);
                Assert.Equal("cle-15", requete.Entetes["X-API-KEY"]);
                Assert.Equal("12345678900011", requete.Entetes["X-ETABLISSEMENT-NUMERO-IDENTIFICATION"]);
            }
        }
    }
}
