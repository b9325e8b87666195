/*
 * Drives the weighing, tare, supervision and weighing-detail view models directly and checks the
 * rows they leave in the database. Each test gets a database recreated by BaseDeTest.Creer and a
 * fresh ServiceProcessEnMarche, which Dispose stops. Tests that need the service call Demarre, or
 * PontEnMarche when they also need a demo bridge showing a known weight. After writing rows
 * directly through the repositories, the tests dispose the shared workEntities context before the
 * view models read. Calls whose outcome depends on the running service's readings are wrapped in
 * Attendre.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using AldaBex;
using EvbeRel.ENUMS;
using EvbeRel.Repositories;
using EvbeRel.Work;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PW.Frames.LorriraFramesModel;
using PW.Frames.LorriraFramesViewModel;
using PWLicenceService.Hubs;
using Utils.API;
using VelvaVo;
using VelvaVo.Donnees;
using static PowerWeight.Tests.Helpers.ServiceProcessEnMarche;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Power-Weight's weighing, supervision and weighing-detail view models as their views drive them, without WPF:
    /// the manual weight entry and the supervision's states against VelvaVo's WCF service started in-process on 127.0.0.1
    /// (as PowerWeightWcfTests starts it), the rebuild of autonomous weighings and the operator's tickets on the database,
    /// the weight-reading loops when the screen is left.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightEcransPesageTests : IDisposable
    {
        /// <summary>
        /// Created by the constructor and disposed with the test, so each test has its own process.
        /// </summary>
        private readonly ServiceProcessEnMarche processus;
        /// <summary>
        /// Set only by Demarre; tests that never start the service leave it null.
        /// </summary>
        private PW.ServiceProcess.VelvaVoServiceCommunicationClient client;

        public PowerWeightEcransPesageTests()
        {
            // Recreates the test database first, then disposes the shared context so later reads
            // go through a new one.
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            processus = new ServiceProcessEnMarche();
        }

        public void Dispose()
        {
            processus.Dispose();
        }

        /// <summary>The licence service, then VelvaVo as its OnStart starts it; Power-Weight's client opened and authenticated</summary>
        private void Demarre()
        {
            processus.Demarre(ModeApplication.Demo);
            client = processus.Client;
            // Fails the test at once if the client cannot authenticate as Power-Weight, before any
            // weighing call.
            Assert.True(client.AuthentificationClientWCF("Power-Weight"));
        }

        [Fact]
        public void SaisieManuelle_PesageAvecSaisiePoids_EntreePuisSortie_AvecLesFichiersDeLOperateur()
        {
            // The activity must exist before the weighing refers to it by Id. The context is
            // disposed so the service and the view model see the new row.
            Assert.True(Repo<workEntities, PAActivite>.addElement(new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true }));
            TrameAppManager<workEntities>.disposeContext();
            Demarre();

            // the operator's files on the weighing (as the activity's search bars put them), then the weight typed in
            var ecran = new FUniPeseeViewModel { FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "VRAC" } } };
            // The third party set on the weighing; both its Id and its designation end up on the
            // saved row.
            ecran.SetObjectOnPesee(new FGTiers { Id = "T1", Designation = "Tiers 1" }, ecran.FHPesees);
            // The product is given by type and designation only, which yields
            // FGProduit_Designation "Gravats".
            ecran.SetObjectOnPesee(typeof(FGProduit), ecran.FHPesees, "Gravats");
            ecran.FHPesees.FGVehicule_Id = "GH-789-IJ";
            DateTime entree = DateTime.Now.AddMinutes(-10);
            // 12340 entered with a time ten minutes ago; MessageErreur becomes the failure text if
            // the call returns false.
            Assert.True(ecran.PesageSaisiePoids(client, 12340, entree, null), ecran.MessageErreur);
            // Looked up by plate, the field that singles out the new row here.
            FHPesees ecrite = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == "GH-789-IJ");
            Assert.Equal(12340, ecrite.Poids1);
            // Type 1 is the row the pending-entry list finds in the exit step below.
            Assert.Equal(1, ecrite.Type);
            Assert.Equal("T1", ecrite.FGTiers_Id);
            Assert.Equal("Tiers 1", ecrite.FGTiers_Designation);
            Assert.Equal("Gravats", ecrite.FGProduit_Designation);
            Assert.Equal("VRAC", ecrite.PAActivite?.Id);
            // The screen's own weighing is reset after saving, so the next entry starts empty.
            Assert.Null(ecran.FHPesees.Poids1);

            // the exit of the same vehicle, typed in: its pending entry completed, the files kept
            TrameAppManager<workEntities>.disposeContext();
            // The pending-entries list is built by hand, with no view, and with the screen as its
            // owner.
            ecran.FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, ecran, false);
            ecran.FGVehicule = new FGVehicule { Id = "GH-789-IJ" };
            // Reloads the pending entries for the plate set just above; the saved entry must come
            // out selected.
            ecran.RefreshFUniPeseeEntreesViewModelCollection(null);
            Assert.Equal(ecrite.Id, ecran.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee.Id);
            // A fresh weighing for the exit with none of the files set again, yet the completed
            // row still carries T1.
            ecran.FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "VRAC" } };
            // Exit 3100 against the entry's 12340: the completed row takes 12340 as gross and 3100
            // as tare.
            Assert.True(ecran.PesageSaisiePoids(client, 3100, DateTime.Now, null), ecran.MessageErreur);
            FHPesees complete = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == ecrite.Id);
            Assert.Equal(3100, complete.Poids2);
            Assert.Equal(12340, complete.PoidsBrut);
            Assert.Equal(3100, complete.PoidsTare);
            Assert.Equal("T1", complete.FGTiers_Id);
        }

        /// <summary>A bridge whose demo indicator reads <paramref name="poids"/>, VelvaVo started and reading it</summary>
        private void PontEnMarche(int id, decimal poids)
        {
            PontDemo(id);
            Demarre();
            Assert.True(Attendre(() => client.IndicateurDemoEcriturePoidsBrut(id, poids, 0, 10)));
            var lu = new PW.ServiceProcess.DataIndicateur();
            // Waits until a reading through the service shows exactly poids, so each test starts
            // with the bridge already reading the expected weight.
            Assert.True(Attendre(() => client.IndicateurLecture(id, ref lu) && lu.Brut == poids));
        }

        [Fact]
        public void PeseeEnAttenteChoisieParSaCarte_ValiderEnregistreSaSortie()
        {
            // A pending entry (Type 1, first weight only) stored together with its activity, for
            // bridge 61 to complete.
            var entree = new FHPesees { Type = 1, Poids1 = 14200, DateHeure1 = DateTime.Now.AddMinutes(-20), FGVehicule_Id = "ST-678-UV",
                PAActivite = new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true } };
            Assert.True(Repo<workEntities, FHPesees>.addElement(entree));
            TrameAppManager<workEntities>.disposeContext();
            PontEnMarche(61, 5300);

            // its card clicked: the activity's files are rebuilt for it, and their search bar reloads the pending entries
            // as ClearActiviteFichier does (that view model is WPF-typed)
            var ecran = new FUniPeseeViewModel { SelectedPontViewModel = new PMPont { Id = 61 } };
            ecran.FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, ecran, false);
            // Stands in for the view's reload: each time the screen's weighing is replaced, the
            // pending entries are loaded again.
            ecran.PropertyChanged += (s, e) => { if (e.PropertyName == "FHPesees") ecran.InitFUniPeseeEntreesViewModelCollection(); };
            // Single requires the stored entry to be the only pending one; selecting it is what
            // the card click does.
            ecran.FUniPeseesEntreeViewModel.Selection(ecran.FUniPeseesEntreeViewModel.PeseesEnAttente.Single());
            Assert.True(Attendre(() => ecran.Pesage(client)), ecran.MessageErreur);
            // The exit weight is the bridge's 5300, read through the service rather than typed.
            Assert.Equal(5300, Repository<FHPesees>.GetFirstOrDefault(w => w.Id == entree.Id).Poids2);
        }

        [Fact]
        public void PriseTare_LaTareDuVehiculeDeLaBarreEstEnregistree()
        {
            Assert.True(Repo<workEntities, FGVehicule>.addElement(new FGVehicule { Id = "WX-901-YZ", Actif = true }));
            TrameAppManager<workEntities>.disposeContext();
            PontEnMarche(62, 7400);

            // the screen's constructor builds its WPF-typed search bar: its tare taken without it
            var ecran = (FUniPriseTareViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FUniPriseTareViewModel));
            ecran.SelectedPontViewModel = new PMPont { Id = 62 };
            // the vehicle as the search bar finds it, in its own context (SearchBarViewModel.getData)
            ecran.FGVehicule = new workEntities().FGVehicule.First(w => w.Id == "WX-901-YZ");
            Assert.True(Attendre(() => ecran.PriseTare(client)), ecran.MessageErreur);
            // The vehicle's stored tare is the bridge's 7400.
            Assert.Equal(7400, Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == "WX-901-YZ").Tare);

            // its indicator out of service: no weight, and the bridge is given back to its process
            var pont = (VelvaVo.GroupesPeripheriques.Pont)VelvaVo.GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripherique<VelvaVo.GroupesPeripheriques.Pont>(62);
            // Single requires bridge 62 to have exactly one indicator, which is switched off here.
            pont.AMKGroupePeripherique.Peripherique.OfType<ElroVex.Indicateur>().Single().Actif = false;
            Assert.True(Attendre(() => client.PrisePoidsImmobilite(62).ReservationRessourcePont));
            // Asked again outside Attendre: the reservation flag must still be true on a later
            // call.
            Assert.True(client.PrisePoidsImmobilite(62).ReservationRessourcePont);
        }

        [Fact]
        public void Supervision_LEtatDuPontSuitLaLecture_AussiEnTuileReduite()
        {
            PontEnMarche(71, 4560);

            // Loads the bridges into Groupes; bridge 71 must appear there exactly once.
            var supervision = new FUniSupervisionViewModel();
            supervision.LoadMaterials();
            EtatPont pont = supervision.Groupes.OfType<EtatPont>().Single(w => w.Id == 71);
            var signales = new List<string>();
            // Records every notification, so the test checks that the state raised them and did
            // not merely change.
            pont.PropertyChanged += (s, e) => signales.Add(e.PropertyName);
            // Each turn calls Lecture once, until the state shows 4560.
            Assert.True(Attendre(() => { supervision.Lecture(client); return pont.Poids == 4560; }));
            Assert.Contains("Poids", signales);
            Assert.False(pont.HorsService);
            Assert.False(pont.ErreurCommunication);

            // dragged to the reduced tiles, the same state goes on following the readings: out of service
            supervision.Deplacer(pont, true);
            Assert.Empty(supervision.Groupes);
            Assert.Same(pont, supervision.GroupesMini.Single());
            // The out-of-service flag is set through the service, and the moved state must pick it
            // up on later readings.
            Assert.True(client.PontHorsService(71, true));
            Assert.True(Attendre(() => { supervision.Lecture(client); return pont.HorsService; }));
            Assert.Contains("HorsService", signales);
        }

        [Fact]
        public void ReconstructionPeseesAutonomes_LaPeseeCompleteEstEnregistree()
        {
            // Two Type 4 weighings of the same plate, 25 minutes apart, with DSD1 11 and 12.
            var autonome1 = new FHPesees { Type = 4, DSD1 = 11, Poids1 = 15200, DateHeure1 = DateTime.Now.AddMinutes(-30), FGVehicule_Id = "KL-012-MN" };
            var autonome2 = new FHPesees { Type = 4, DSD1 = 12, Poids1 = 6100, DateHeure1 = DateTime.Now.AddMinutes(-5), FGVehicule_Id = "KL-012-MN" };
            Assert.True(Repo<workEntities, FHPesees>.addElement(autonome1));
            Assert.True(Repo<workEntities, FHPesees>.addElement(autonome2));

            // the complete weighing the rebuild screen makes of the two, validated in the weighing detail it opens
            var complete = new FHPesees
            {
                Type = 2, FGVehicule_Id = "KL-012-MN",
                DSD1 = autonome1.DSD1, Poids1 = autonome1.Poids1, DateHeure1 = autonome1.DateHeure1,
                DSD2 = autonome2.DSD1, Poids2 = autonome2.Poids1, DateHeure2 = autonome2.DateHeure1, DateHeure = autonome2.DateHeure1,
                PoidsBrut = 15200, PoidsTare = 6100, PoidsNet = -9100
            };
            // The first weighing becomes the first pass and the second becomes the second pass.
            // The net passed in is Poids2 − Poids1 = 6100 − 15200 = −9100, and the reconstruction
            // action must store it.
            Assert.True(FUniPeseeViewModel.AjoutPesee(DetailActions.LORRIRA_RECONSTRUCTION_PESEES, complete));
            TrameAppManager<workEntities>.disposeContext();
            // Filtered on Type 2 and the plate, so neither of the two Type 4 rows is picked.
            FHPesees ecrite = Repo<workEntities, FHPesees>.findElement(w => w.Type == 2 && w.FGVehicule_Id == "KL-012-MN");
            Assert.Equal(12, ecrite.DSD2);
            Assert.Equal(6100, ecrite.Poids2);
            // The test sets neither number, so both come from AjoutPesee on the database the
            // constructor recreated.
            Assert.True(ecrite.Numero > 0);
            Assert.Equal(1, ecrite.NumeroJournalier);

            // a weighing only looked at is not added
            Assert.False(FUniPeseeViewModel.AjoutPesee(DetailActions.Consulter, new FHPesees { Type = 2, FGVehicule_Id = "OP-345-QR" }));
            TrameAppManager<workEntities>.disposeContext();
            Assert.Null(Repo<workEntities, FHPesees>.findElement(w => w.FGVehicule_Id == "OP-345-QR"));
        }

        [Fact]
        public void Impressions_LesTicketsOperateurDeLActivitePourCeTypeDePesee()
        {
            var activite = new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true };
            // Only this row is a Type 0 ticket for weighing type 1 with PeseeOperateur set. The
            // next three differ from it in PeseeOperateur, Type and TypePesee respectively.
            activite.PAActivite_Impression.Add(new PAActivite_Impression { Type = 0, TypePesee = 1, TypeImprimante = 1, NbEdition = 2, PeseeOperateur = true, QRCode = "Q1" });
            activite.PAActivite_Impression.Add(new PAActivite_Impression { Type = 0, TypePesee = 1, TypeImprimante = 0, PeseeOperateur = false });
            activite.PAActivite_Impression.Add(new PAActivite_Impression { Type = 2, TypePesee = 1, TypeImprimante = 0 });
            activite.PAActivite_Impression.Add(new PAActivite_Impression { Type = 0, TypePesee = 2, TypeImprimante = 0, NbEdition = 1, PeseeOperateur = true });
            Assert.True(Repo<workEntities, PAActivite>.addElement(activite));

            // Activity VRAC and weighing type 1; the 7 comes back as PMBorne_Id.
            PW.ServiceProcess.DataImpression ticket = FUniPeseeViewModel.Impressions("VRAC", 1, 7).Single();
            Assert.Equal(1, ticket.TypeImprimante);
            Assert.Equal(2, ticket.NbEdition);
            Assert.Equal(7, ticket.PMBorne_Id);
            // The Id given to the configuration row when the activity was saved ties the ticket to
            // that row.
            Assert.Equal(activite.PAActivite_Impression.First(w => w.QRCode == "Q1").Id, ticket.pAActiviteImpression_Id);
            // No configuration has TypePesee 3, so the list is empty.
            Assert.Empty(FUniPeseeViewModel.Impressions("VRAC", 3, 7));
        }

        [Fact]
        public void LaLectureDuPoidsSArreteQuandLEcranEstQuitte()
        {
            // no service here: each turn fails to connect and waits, until the screen is left
            var ecran = new FUniPeseeViewModel();
            // With no service each turn fails to connect; starting a second reading must end the
            // first.
            Task premiere = ecran.LectureContinue();
            Task seconde = ecran.LectureContinue();
            Assert.True(premiere.Wait(10000), "a second reading ends the first");
            Assert.False(seconde.IsCompleted);
            // Leaving the screen ends the remaining loop.
            ecran.EcranVisible(false);
            Assert.True(seconde.Wait(10000));
            // Coming back clears Stop; the screen is then left again so no loop outlives the test.
            ecran.EcranVisible(true);
            Assert.False(ecran.Stop);
            ecran.EcranVisible(false);

            var supervision = new FUniSupervisionViewModel();
            Task lecture = supervision.StartTask();
            // Still running after 1.5 s, because the supervision loop runs until StopTask.
            Assert.False(lecture.Wait(1500));
            supervision.StopTask();
            Assert.True(lecture.Wait(10000));
        }
    }
}
