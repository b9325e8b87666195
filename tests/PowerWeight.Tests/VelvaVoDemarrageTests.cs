/*
 * Runs the VelvaVo start-up end to end: each test seeds a fresh SQLite database, may start a
 * licence service on loopback, then calls lancementService and checks the WCF host, the apports
 * and transfer-dock HTTP listeners, and the pesée rows written to the database. Demarre must come
 * after the seeding and after DemarreServiceLicence, because it needs the licence port. ClientWCF
 * records each channel factory it opens, and Dispose aborts them, stops the service, resets the
 * shared singletons and flags, and stops the licence service last. The two transfer-dock tests
 * drive GestionQuaiTransfert directly without calling Demarre, and the immatriculation test does
 * the same with GestionApport.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Transactions;
using AldaBex;
using EvbeRel.Work;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWLicenceService.Hubs;
using Utils.API;
using VelvaVo;
using VelvaVo.Donnees;
using VelvaVo.Gestion;
using VelvaVo.WCF;
using static PowerWeight.Tests.Helpers.PairTcpScript;
using static PowerWeight.Tests.Helpers.ServiceProcessEnMarche;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Le démarrage du service VelvaVo (lancementService, comme OnStart) contre un PWLicenceService en marche sur 127.0.0.1 :
    /// hôte WCF net.tcp, écouteurs HTTP des apports et du quai de transfert ; base SQLite neuve, périphériques des lignes PM* du test.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class VelvaVoDemarrageTests : IDisposable
    {
        /// <summary>
        /// One static client for the whole class; the 60-second timeout bounds how long a listener
        /// that never answers can block a test, since Get and Post wait synchronously.
        /// </summary>
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        /// <summary>
        /// Handle returned by ServiceLicences.Demarrer; it stays null in tests that never start a
        /// licence service, hence the null-conditional dispose.
        /// </summary>
        private IDisposable licence;
        private ServiceVelvaVo service;
        /// <summary>
        /// Every factory opened by ClientWCF is kept here so Dispose can abort it, including the
        /// unauthenticated ones a test never closes.
        /// </summary>
        private readonly System.Collections.Generic.List<ChannelFactory<IVelvaVoServiceCommunication>> fabriques = new System.Collections.Generic.List<ChannelFactory<IVelvaVoServiceCommunication>>();

        public VelvaVoDemarrageTests()
        {
            BaseDeTest.Creer();
            // Each test takes a newly chosen free port, so it does not share this port with an
            // earlier test.
            Reglage("PortGestionProcessAutonomes", PortLibre());
            Reglage("UrlLicence", "127.0.0.1");
            // The password is read by reflection from the PWLicenceService assembly's own
            // Settings.Default (GetValue(null) reads the static property), so both sides use the
            // same value.
            Reglage("TaskUserPassword", ((ApplicationSettingsBase)typeof(PWHub).Assembly.GetType("PWLicenceService.Properties.Settings")
                .GetProperty("Default").GetValue(null))["TaskUserPassword"]);
            // Empty prefixes leave the HTTP listeners inactive; a test that needs one sets its
            // prefix before Demarre or GetInstance.
            Reglage("PrefixeHTTPApport", "");
            Reglage("PrefixeHTTPQuaiTransfert", "");
            Reglage("UrlApportImmatriculation", "");
        }

        public void Dispose()
        {
            foreach (var fabrique in fabriques)
                fabrique.Abort();
            // service is null when the test never reached Demarre.
            service?.debugStop();
            // le service ne démarre qu'une fois par process : la licence Inconnue d'un test ne retire pas les bornes aux suivants
            VelvaVo.GroupesPeripheriques.GestionGroupesPeripheriques.pesageAutomatiqueAutorise = true;
            // Disposing the singleton lets the next test's GetInstance build a new instance from
            // that test's prefix.
            GestionQuaiTransfert.GetInstance().Dispose();
            // The licence service stops only after the VelvaVo service that connected to it.
            licence?.Dispose();
        }

        /// <summary>
        /// Le service de licences en marche (licence sans clé, ou de démonstration) ; le port qu'il écoute
        /// </summary>
        private int DemarreServiceLicence(ModeApplication mode)
        {
            // The port is chosen by ServiceLicences.Demarrer and comes back through the out
            // parameter.
            licence = ServiceLicences.Demarrer(out int port, mode);
            return port;
        }

        private void Demarre(int portLicence, int portWCF)
        {
            Reglage("PortLicence", portLicence);
            // The test at the start asserts the WCF host address carries portWCF, so the host port
            // comes from this "host:port" value.
            Reglage("UrlProcessPrincipal", "127.0.0.1:" + portWCF);
            service = new ServiceVelvaVo();
            // la base est faite : les scripts UPDATE à côté de VelvaVo.dll, que le démarrage déplacerait dans ARCHIVE, restent aux autres tests
            string update = Path.Combine(Path.GetDirectoryName(typeof(ServiceVelvaVo).Assembly.Location), "UPDATE");
            // The rename back sits in finally, so UPDATE returns to its place even when
            // lancementService throws.
            Directory.Move(update, update + ".tests");
            try
            {
                service.lancementService(false);
            }
            finally
            {
                Directory.Move(update + ".tests", update);
            }
        }

        private IVelvaVoServiceCommunication ClientWCF(int portWCF)
        {
            // No security on net.tcp; the address path must match the one the service hosts, or
            // Open fails.
            var fabrique = new ChannelFactory<IVelvaVoServiceCommunication>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://127.0.0.1:" + portWCF + "/VelvaVoServiceCommunication/ServiceVelvaVo"));
            fabriques.Add(fabrique);
            // Transaction.Current is captured before the channel opens and put back afterwards, so
            // the caller's ambient transaction is the one in effect when the proxy is returned.
            Transaction ambiante = Transaction.Current;
            IVelvaVoServiceCommunication canal = fabrique.CreateChannel();
            ((ICommunicationObject)canal).Open();
            Transaction.Current = ambiante;
            return canal;
        }

        private static PMPont Pont(workEntities db, int id)
        {
            // The pont is added to the caller's context but not saved; the caller's SaveChanges
            // persists it together with whatever refers to it.
            var pont = new PMPont { Id = id, Designation = "PONT " + id, Actif = true, SensPassage = 0 };
            db.PMPont.Add(pont);
            return pont;
        }

        private static string Get(string url)
        {
            // GetStringAsync throws on a non-success status, and .Result wraps that in an
            // AggregateException, which fails the test.
            return http.GetStringAsync(url).Result;
        }

        private static string Post(string url, string json)
        {
            // Unlike Get, the status code is not checked: the body is returned whatever the
            // response status.
            return http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void Demarrage_LicenceDemo_WCF_Authentification_PoidsDuPont_PeseeSaisie()
        {
            // Indicator 11 owns pont 11, and the test writes and reads that same id over WCF
            // below.
            using (var db = new workEntities())
            {
                var indicateur = new PMIndicateur { Id = 11, Designation = "IND 11", Type = 0 };
                indicateur.PMPont.Add(Pont(db, 11));
                db.PMIndicateur.Add(indicateur);
                db.PAActivite.Add(new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true });
                db.SaveChanges();
            }
            int portWCF = PortLibre();
            // Demo mode, so the demo-indicator write call has an indicator to act on.
            Demarre(DemarreServiceLicence(ModeApplication.Demo), portWCF);
            Assert.Contains("net.tcp://127.0.0.1:" + portWCF + "/", ServiceVelvaVo.LectureInfosHoteServiceWCF());

            IVelvaVoServiceCommunication wcf = ClientWCF(portWCF);
            // Authentication is per session: the second client below, never authenticated, gets
            // false for the same call.
            Assert.True(wcf.AuthentificationClientWCF("Tests"));
            // le poids du pont : l'indicateur de démonstration (une fois le pont construit par la tâche du service)
            Assert.True(Attendre(() => wcf.IndicateurDemoEcriturePoidsBrut(11, 4560, 0, 10)));
            // une autre session, sans authentification : l'appel est refusé
            Assert.False(ClientWCF(portWCF).IndicateurDemoEcriturePoidsBrut(11, 4560, 0, 10));
            // data is filled through ref; the condition is retried until the read succeeds and the
            // brut equals the 4560 written just before.
            DataIndicateur data = null;
            Assert.True(Attendre(() => wcf.IndicateurPoidsVolee(11, ref data) && data.Brut == 4560));

            // une pesée d'entrée au poids saisi
            var saisie = new FHPesees { Type = 1, Poids1 = 12340, DateHeure1 = DateTime.Now, PMPointPassage1_Id = 11, FGVehicule_Id = "AB-123-CD" };
            // Both trailing arguments are passed as null.
            ResultatPesage resultat = wcf.PesageAvecSaisiePoids(saisie, "VRAC", null, null);
            Assert.True(resultat.Authentification && resultat.EnregistrementEnBaseDeDonnees);
            // Value throws if the result carries no movement id, which fails the test.
            FHPesees enregistree = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == resultat.FHMouvement_Id.Value);
            Assert.Equal(12340, enregistree.Poids1);
            Assert.Equal(1, enregistree.Type);
            Assert.Equal("VRAC", enregistree.PAActivite.Id);
        }

        [Fact]
        public void Apports_OuvrirBarriere_OuvreLaBarriereConfiguree_IdInconnuRepondFaux_EtatLuEnWCF()
        {
            using (var pair = new PairModbus())
            {
                using (var db = new workEntities())
                {
                    // The link points at the PairModbus fake on loopback with a 1500 timeout;
                    // Protocole is kept as the value the code under test expects.
                    var liaison = new PMLiaison { Id = 21, Type = 0, Protocole = 2, AdresseIp = "127.0.0.1", PortTCP = pair.Port, TimeOut = 1500 };
                    db.PMLiaison.Add(liaison);
                    db.PMBarriere.Add(new PMBarriere { Id = 21, Designation = "BARRIERE 21", Actif = true, Type = 0, NoStation = 1, PMLiaison = liaison, PMPointPassage = Pont(db, 21) });
                    db.SaveChanges();
                }
                pair.EcrireMots(0x31, 0x0021); // fermée, mode automatique
                int portHTTP = PortLibre(), portWCF = PortLibre();
                Reglage("PrefixeHTTPApport", "http://127.0.0.1:" + portHTTP + "/");
                // Unknown licence mode; Dispose re-enables pesageAutomatiqueAutorise for the tests
                // that follow.
                Demarre(DemarreServiceLicence(ModeApplication.Inconnu), portWCF);
                string url = "http://127.0.0.1:" + portHTTP + "/";

                // The root answers "true", and an unknown barrier id (99) answers "false" at once.
                Assert.Contains("\"true\"", Get(url));
                Assert.Contains("\"false\"", Get(url + "ouvrirbarriere/99"));
                // Barrier 21 is retried until it answers "true"; then the fake's register 0x33
                // must hold the word the service wrote.
                Assert.True(Attendre(() => Get(url + "ouvrirbarriere/21").Contains("\"true\"")));
                Assert.Equal(0x0004, pair.Lire(0x33));

                // l'état de la barrière connu du service : fermée
                IVelvaVoServiceCommunication wcf = ClientWCF(portWCF);
                int etat = -1;
                // Before authentication the state read is refused; after it, barrier 21 reads 0
                // (closed, as seeded) and unknown id 99 is still refused.
                Assert.False(wcf.BarriereLectureEtat(21, ref etat));
                Assert.True(wcf.AuthentificationClientWCF("Tests"));
                Assert.True(wcf.BarriereLectureEtat(21, ref etat));
                Assert.Equal(0, etat);
                Assert.False(wcf.BarriereLectureEtat(99, ref etat));
            }
        }

        [Fact]
        public void Apports_ImmatriculationLueEnvoyeeEnJson()
        {
            // The fake answers every request with the single scripted response, 200 with an empty
            // JSON object.
            using (var pair = new PairHttp(Tuple.Create(200, "{}")))
            {
                // A free port in the prefix makes the new instance Active, unlike the one built
                // with an empty prefix.
                Reglage("PrefixeHTTPApport", "http://127.0.0.1:" + PortLibre() + "/");
                Reglage("UrlApportImmatriculation", pair.Url + "immatriculation");
                // l'instance qu'un point d'accès d'un autre test a faite sans préfixe (inactive) ne sert pas ici
                GestionApport.GetInstance().Dispose();
                GestionApport apport = GestionApport.GetInstance();
                try
                {
                    Assert.True(apport.Active);
                    // The plate is sent padded with spaces; the asserted body carries it trimmed.
                    apport.SendImmatriculation(" AB-123-CD ");
                    // The request list is read under the same lock as the count, since it is
                    // filled from the fake's own thread.
                    Assert.True(Attendre(() => { lock (pair.Requetes) return pair.Requetes.Count == 1; }));
                    PairHttp.Requete requete = pair.Requetes[0];
                    Assert.Equal("POST", requete.Methode);
                    Assert.EndsWith("immatriculation", requete.Chemin);
                    Assert.Equal("{\"Immatriculation\":\"AB-123-CD\"}", requete.Corps);
                }
                finally
                {
                    // Disposing in finally frees the listener even when an assertion fails.
                    apport.Dispose();
                }
            }
        }

        [Fact]
        public void QuaiTransfert_PositionnerBenne_HautDeQuai_FinChargement_CumulEtLot_BennePleineAEnlever()
        {
            using (var db = new workEntities())
            {
                db.FGProduit.Add(new FGProduit { Id = "BOIS", Designation = "Bois", Actif = true });
                // Delta of 500 below the maximum load: with tare 2000 and PTAC 10000 the bin
                // becomes full at 10000 - 2000 - 500 = 7500 kg.
                db.PGQuaiTransfert.Add(new PGQuaiTransfert { Id = 1, DeltaSeuilMaxBenne = 500, AcquittementPeseeEntree = true });
                db.PMEmplacement.Add(new PMEmplacement { Id = "E1", Designation = "QUAI 1", Etat = 1 });
                db.FGBenne.Add(new FGBenne { Id = "B1", Tare = 2000, PTAC = 10000, CumulPoids = 0 });
                db.FGVehicule.Add(new FGVehicule { Id = "AB-123-CD", Tare = 12000 });
                db.SaveChanges();
            }
            // Must run before GetInstance: the bin's site asserted below as SITE1 comes from this
            // initialisation.
            VelvaVo.Parametrage.Parametres.Initialisation(); // comme au démarrage du service : le site courant
            int portHTTP = PortLibre();
            Reglage("PrefixeHTTPQuaiTransfert", "http://127.0.0.1:" + portHTTP + "/");
            GestionQuaiTransfert quai = GestionQuaiTransfert.GetInstance();
            Assert.True(quai.Active && quai.acquittementPeseeEntree);
            string url = "http://127.0.0.1:" + portHTTP + "/";

            Assert.Contains("\"true\"", Post(url + "positionnerBenne", "{\"Emplacement\":\"E1\",\"Benne\":\"B1\"}"));
            // Unknown emplacement E9 is refused, and bin B1 stays at E1.
            Assert.Contains("\"false\"", Post(url + "positionnerBenne", "{\"Emplacement\":\"E9\",\"Benne\":\"B1\"}"));
            Assert.Equal("SITE1", Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B1").V_Site.Id);
            Assert.Contains("\"true\"", Post(url + "etatBenne", "{\"Benne\":\"B1\",\"Etat\":\"1\"}"));

            // un camion pesé en entrée (brut 20 000, tare du véhicule 12 000) vient vider son bois en haut de quai
            var pesee = new FHPesees { Type = 1, Poids1 = 20000, PoidsBrut = 20000, DateHeure1 = DateTime.Now, FGVehicule_Id = "AB-123-CD", FGProduit_Id = "BOIS" };
            Assert.True(Repository<FHPesees>.Add(pesee));
            // Item1 is the success flag; the slot E1 goes from state 1 to 2 and the bin is linked
            // to the pesée while loading.
            Assert.True(quai.ProcessusHautDeQuai(pesee.Id, null).Item1);
            Assert.Equal(2, Repository<PMEmplacement>.GetFirstOrDefault(w => w.Id == "E1").Etat);
            FGBenne benne = Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B1");
            Assert.Equal(pesee.Id, benne.FHPesees_Id);
            // pendant le chargement, l'état de la benne ne change pas ; plus aucun emplacement libre
            Assert.Contains("\"false\"", Post(url + "etatBenne", "{\"Benne\":\"B1\",\"Etat\":\"0\"}"));
            // A second haut-de-quai for the same pesée fails because E1, the only emplacement, is
            // busy.
            Assert.False(quai.ProcessusHautDeQuai(pesee.Id, null).Item1);

            Assert.Contains("\"true\"", Post(url + "finChargement", "{\"Emplacement\":\"E1\"}"));
            benne = Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B1");
            // Net added = brut 20000 - vehicle tare 12000 = 8000, and the link to the pesée is
            // cleared.
            Assert.Equal(8000, benne.CumulPoids);
            Assert.Null(benne.FHPesees_Id);
            Assert.Equal(4, benne.Etat); // 8 000 >= 10 000 - 2 000 - 500 : à enlever
            FHLotPeseesBenne lot = Repository<FHLotPeseesBenne>.GetFirstOrDefault(w => w.Id == benne.FHLotPeseesBenne_Id.Value);
            Assert.Equal(8000, lot.FGBenne_CumulPoids);
            Assert.Equal("BOIS", lot.FGProduit_Id);
            // The lot detail for this pesée records the same 8000 net, and E1 returns to state 1.
            Assert.Equal(8000, Repository<FHLotPeseesBenneDetail>.GetFirstOrDefault(w => w.FHPesees_Guid == pesee.Id).PoidsNet);
            Assert.Equal(1, Repository<PMEmplacement>.GetFirstOrDefault(w => w.Id == "E1").Etat);
        }

        [Fact]
        public void QuaiTransfert_BasDeQuai_EnlevementBenne_PuisPeseeDeSortie_EcartSignale_BenneRemiseAVide()
        {
            Guid idLot;
            using (var db = new workEntities())
            {
                db.PAActivite.Add(new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true });
                db.FGBadge.Add(new FGBadge { Id = "BADGE1", Actif = true });
                // Output control with a 200 kg tolerance on the net weight.
                db.PGQuaiTransfert.Add(new PGQuaiTransfert { Id = 1, ControleEnSortie = true, DeltaPoidsNetControleEnSortie = 200 });
                var emplacement = new PMEmplacement { Id = "E1", Designation = "QUAI 1", Etat = 1 };
                db.PMEmplacement.Add(emplacement);
                var lot = new FHLotPeseesBenne { FGBenne_Id = "B1", FGBenne_CumulPoids = 8000 };
                db.FHLotPeseesBennes.Add(lot);
                idLot = lot.Id;
                db.FGBenne.Add(new FGBenne { Id = "B1", Tare = 2000, PTAC = 10000, CumulPoids = 8000, Etat = 4, PMEmplacement = emplacement, FHLotPeseesBenne_Id = lot.Id });
                // B2 is the empty bin the truck brings; it has no emplacement yet.
                db.FGBenne.Add(new FGBenne { Id = "B2", Tare = 2000, PTAC = 10000 });
                db.SaveChanges();
            }
            GestionQuaiTransfert quai = GestionQuaiTransfert.GetInstance();

            // le camion qui apporte la benne vide B2 est pesé en entrée, puis enlève la benne pleine B1 en bas de quai
            var resultat = new ResultatPesage();
            // Entry at 14000 kg, identified only by the badge; this movement becomes the exit
            // weighing later.
            VelvaVo.Processus.Pesage.PesageAvecSaisiePoids(new FHPesees { Type = 1, Poids1 = 14000, DateHeure1 = DateTime.Now, FGBadge_Id = "BADGE1" }, "VRAC", ref resultat, null, null);
            Assert.True(resultat.EnregistrementEnBaseDeDonnees);
            var acces = new VelvaVo.Historiques.Acces(VelvaVo.Historiques.Acces.ETypeAcces.Entree, Repository<FGBadge>.GetFirstOrDefault(w => w.Id == "BADGE1"));
            // The access carries B2 as the bin brought in; lifting B2 itself is refused because
            // its state is not the one for a bin to remove, while B1 (state 4) is accepted.
            Assert.True(acces.setFGBenne("B2", false, false));
            Assert.False(quai.EnlevementBenne(acces, "B2", false)); // une benne qui n'est pas à enlever
            Assert.True(quai.EnlevementBenne(acces, "B1", false));

            // The swap: B1 leaves E1, B2 takes E1, and B1's lot is closed with E1 recorded on it.
            Assert.Null(Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B1").PMEmplacement);
            Assert.Equal("E1", Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B2").PMEmplacement.Id);
            FHLotPeseesBenne clos = Repository<FHLotPeseesBenne>.GetFirstOrDefault(w => w.Id == idLot);
            Assert.NotNull(clos.DateHeureFin);
            Assert.Equal("E1", clos.PMEmplacement_Id);
            // The entry movement now carries B1 as the bin taken away.
            FHPesees sortie = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == resultat.FHMouvement_Id.Value);
            Assert.Equal("B1", sortie.FGBenne_Id);

            // pesée de sortie : 8 500 kg nets pour un cumul de 8 000, au-delà des 200 kg admis
            sortie.Type = 2;
            sortie.Poids2 = 22500;
            sortie.DateHeure2 = DateTime.Now;
            sortie.PoidsBrut = 22500;
            sortie.PoidsTare = 14000;
            sortie.PoidsNet = 8500;
            resultat = new ResultatPesage();
            VelvaVo.Processus.Pesage.PesageAvecSaisiePoids(sortie, "VRAC", ref resultat, null, null);
            Assert.True(resultat.EnregistrementEnBaseDeDonnees);

            FGBenne b1 = Repository<FGBenne>.GetFirstOrDefault(w => w.Id == "B1");
            // After the exit weighing B1 is emptied: cumul 0, state 0, no lot, and an alarm naming
            // B1 exists.
            Assert.Equal(0, b1.CumulPoids);
            Assert.Equal(0, b1.Etat);
            Assert.Null(b1.FHLotPeseesBenne_Id);
            Assert.Contains(Repository<FHAlarmeProcess>.Get(), a => a.Description != null && a.Description.Contains("B1"));
        }

        [Fact]
        public void Demarrage_SansServiceDeLicence_SArreteEtLeDit()
        {
            // The active-log marker file exists only during this test; finally deletes it.
            string actif = FichierLog.nomFichierLogActif;
            File.WriteAllText(actif, "");
            try
            {
                // The log's current length is the start point, so only lines written by this
                // start-up are read.
                long debut = File.Exists(FichierLog.nomFichier) ? new FileInfo(FichierLog.nomFichier).Length : 0;
                int portWCF = PortLibre();
                // The licence port is a free port with nothing listening, so the connection to the
                // licence service fails.
                Demarre(PortLibre(), portWCF);

                Assert.DoesNotContain("net.tcp://", ServiceVelvaVo.LectureInfosHoteServiceWCF());
                using (var client = new TcpClient())
                    Assert.ThrowsAny<SocketException>(() => client.Connect(IPAddress.Loopback, portWCF));
                string log;
                // ReadWrite sharing lets the file be opened while the logger may still hold it for
                // writing.
                using (var lecture = new FileStream(FichierLog.nomFichier, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    lecture.Seek(debut, SeekOrigin.Begin);
                    log = new StreamReader(lecture).ReadToEnd();
                }
                Assert.Contains("startErreur;2-PWLicenceApiExt.Connect error", log);
            }
            finally
            {
                File.Delete(actif);
            }
        }
    }
}
