using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using AldaBex;
using EvbeRel.Repositories;
using EvbeRel.Work;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWLicenceService.Hubs;
using Utils.API;
using VelvaVo;
using VelvaVo.Donnees;
using static PowerWeight.Tests.Helpers.ServiceProcessEnMarche;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Le client WCF de Power-Weight (PW.ServiceProcess) contre le service VelvaVo démarré comme au OnStart, sur 127.0.0.1
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightWcfTests : IDisposable
    {
        /// <summary>
        /// Created for each test in the constructor and disposed in Dispose, so each test gets its
        /// own service.
        /// </summary>
        private readonly ServiceProcessEnMarche processus;
        /// <summary>
        /// Null until Demarre runs. Every test calls Demarre before using it.
        /// </summary>
        private PW.ServiceProcess.VelvaVoServiceCommunicationClient client;

        public PowerWeightWcfTests()
        {
            BaseDeTest.Creer();
            processus = new ServiceProcessEnMarche();
        }

        public void Dispose()
        {
            processus.Dispose();
        }

        /// <summary>
        /// Starts the service in the given mode and takes the client it exposes.
        /// </summary>
        private void Demarre(ModeApplication mode)
        {
            processus.Demarre(mode);
            client = processus.Client;
        }

        [Fact]
        public void ClientWCF_Authentification_PoidsDeLIndicateur_PeseeSaisieEtSonResultat()
        {
            PontDemo(41);
            Assert.True(Repo<workEntities, PAActivite>.addElement(new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true }));
            Demarre(ModeApplication.Demo);

            // sans authentification, le service refuse
            Assert.False(client.IndicateurDemoEcriturePoidsBrut(41, 4560, 0, 10));
            Assert.True(client.AuthentificationClientWCF("Power-Weight"));
            // After authenticating, the same write is expected to succeed.
            Assert.True(Attendre(() => client.IndicateurDemoEcriturePoidsBrut(41, 4560, 0, 10)));
            // le poids de l'indicateur (contrat de message, DataIndicateur) et le pont (DataPont)
            var indicateurLu = new PW.ServiceProcess.DataIndicateur();
            // Keeps reading until the indicator shows the 4560 that was written.
            Assert.True(Attendre(() => client.IndicateurLecture(41, ref indicateurLu) && indicateurLu.Brut == 4560));
            Assert.Equal(PW.ServiceProcess.IndicateurUnitePoids.kilogramme, indicateurLu.UnitePoids);
            var pontLu = new PW.ServiceProcess.DataPont();
            Assert.True(client.PontLecture(41, ref pontLu));
            // The bridge's designation is read back through its data contract.
            Assert.Equal("PONT 41", pontLu.Designation);

            // une pesée au poids saisi : son ResultatPesage et la pesée enregistrée
            var saisie = new FHPesees { Type = 1, Poids1 = 12340, DateHeure1 = DateTime.Now, PMPointPassage1_Id = 41, FGVehicule_Id = "AB-123-CD" };
            PW.ServiceProcess.ResultatPesage resultat = client.PesageAvecSaisiePoids(saisie, "VRAC", new PW.ServiceProcess.DataImpression[0], new PW.ServiceProcess.DataAction[0]);
            Assert.True(resultat.Authentification && resultat.EnregistrementEnBaseDeDonnees);
            // The row found through the returned FHMouvement_Id holds the entered weight of 12340.
            Assert.Equal(12340, Repository<FHPesees>.GetFirstOrDefault(w => w.Id == resultat.FHMouvement_Id.Value).Poids1);
        }

        [Fact]
        public void EcranDePesee_ValiderEnregistreLEntreePuisLaSortieAuPoidsDuPont()
        {
            PontDemo(31);
            Assert.True(Repo<workEntities, PAActivite>.addElement(new PAActivite { Id = "VRAC", Designation = "Vrac", Actif = true }));
            Demarre(ModeApplication.Demo);
            Assert.True(client.AuthentificationClientWCF("Power-Weight"));
            Assert.True(Attendre(() => client.IndicateurDemoEcriturePoidsBrut(31, 8250, 0, 10)));
            var lu = new PW.ServiceProcess.DataIndicateur();
            Assert.True(Attendre(() => client.IndicateurLecture(31, ref lu) && lu.Brut == 8250));

            // l'écran de pesée : le pont choisi, l'activité, puis Valider (FUniPeseeViewModel.Pesage)
            var ecran = new PW.Frames.LorriraFramesViewModel.FUniPeseeViewModel
            {
                SelectedPontViewModel = new PMPont { Id = 31 },
                FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "VRAC" }, FGVehicule_Id = "EF-456-GH" }
            };
            // The screen's error message is passed as the failure text of the assert.
            Assert.True(Attendre(() => ecran.Pesage(client)), ecran.MessageErreur);
            FHPesees ecrite = Repository<FHPesees>.GetFirstOrDefault(w => w.FGVehicule_Id == "EF-456-GH");
            // The entry weight is the 8250 set on the demo indicator, not a typed value.
            Assert.Equal(8250, ecrite.Poids1);
            Assert.Equal(31, ecrite.PMPointPassage1_Id);

            // la sortie du même véhicule, à vide : sa pesée en attente complétée, brut, tare et net
            Assert.True(Attendre(() => client.IndicateurDemoEcriturePoidsBrut(31, 3100, 0, 10)));
            Assert.True(Attendre(() => client.IndicateurLecture(31, ref lu) && lu.Brut == 3100));
            // A new entries view model lists the entry that was just written. Setting the vehicle
            // and refreshing then selects it.
            ecran.FUniPeseesEntreeViewModel = new PW.Frames.LorriraFramesViewModel.FUniPeseesEntreeViewModel(null, ecran, false);
            ecran.FGVehicule = new FGVehicule { Id = "EF-456-GH" };
            ecran.RefreshFUniPeseeEntreesViewModelCollection(null);
            Assert.Equal(ecrite.Id, ecran.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee.Id);
            ecran.FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "VRAC" } };
            // le pont est réservé le temps du message de la pesée précédente
            Assert.True(Attendre(() => ecran.Pesage(client)), ecran.MessageErreur);
            FHPesees complete = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == ecrite.Id);
            // The exit weight is 3100. PoidsBrut holds the 8250 entry weight and PoidsTare the
            // 3100 exit weight, so the net is 3100 − 8250 = −5150.
            Assert.Equal(3100, complete.Poids2);
            Assert.Equal(8250, complete.PoidsBrut);
            Assert.Equal(3100, complete.PoidsTare);
            // calcul du net par défaut (mode 0) : Poids2 - Poids1, négatif pour un apport
            Assert.Equal(-5150, complete.PoidsNet);
        }

        [Fact]
        public void ClientWCF_EtatDUneBarriere_ParSonContratDeMessage()
        {
            // The Modbus peer listens on a port of its own and is disposed after the test.
            using (var barriere = new PairModbus())
            {
                using (var db = new workEntities())
                {
                    // The link points at the peer's port on loopback, with a timeout of 1500.
                    var liaison = new PMLiaison { Id = 51, Type = 0, Protocole = 2, AdresseIp = "127.0.0.1", PortTCP = barriere.Port, TimeOut = 1500 };
                    db.PMLiaison.Add(liaison);
                    db.PMBarriere.Add(new PMBarriere { Id = 51, Designation = "BARRIERE 51", Actif = true, Type = 0, NoStation = 1, PMLiaison = liaison,
                        PMPointPassage = new PMPont { Id = 51, Designation = "PONT 51", Actif = true, SensPassage = 0 } });
                    db.SaveChanges();
                }
                barriere.EcrireMots(0x31, 0x0021); // fermée, mode automatique
                // The service is started only after the barrier, its link and its bridge are
                // saved.
                Demarre(ModeApplication.Inconnu);

                int etat = -1;
                Assert.True(client.AuthentificationClientWCF("Power-Weight"));
                Assert.True(Attendre(() => client.BarriereLectureEtat(51, ref etat)));
                // The words written above are read back as state 0.
                Assert.Equal(0, etat);
                // An unknown barrier id returns false.
                Assert.False(client.BarriereLectureEtat(99, ref etat));
            }
        }
    }
}
