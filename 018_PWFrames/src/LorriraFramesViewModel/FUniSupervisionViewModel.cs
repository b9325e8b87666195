/*
 * Drives the supervision screen. LoadMaterials builds a tile for each active bridge and each
 * active access point, with its commands, and loads the latest weighings. StartTask then runs a
 * background loop that calls Lecture about once a second, updating each tile from the service
 * process client in either panel. SuspendTask pauses the reading and StopTask ends it. Instance
 * holds the last created view model, so other screens can refresh its weighings list. The expected
 * order is construction, LoadMaterials, then StartTask.
 */
using EvbeRel.Extended;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Frames.LorriraFramesModel;
using PW.Frames.LorriraFramesWindow;
using PW.ServiceProcess;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Supervision : lit chaque seconde par le service process l'état des ponts, de leur indicateur et de leur
    /// détecteur de radioactivité, et des points d'accès (barrière, feux) ; ouvre la pesée et la saisie du poids.
    /// </summary>
    public class FUniSupervisionViewModel : Notify
    {
        /// <summary>
        /// Set by the constructor; the last instance created replaces any earlier one.
        /// </summary>
        public static FUniSupervisionViewModel Instance { get; private set; }

        public static List<PMPont> getPonts()
        {
            // Active bridges in Id order, then passed through PontPosteApi.filtrer.
            return PW.Api.PontPosteApi.filtrer(Repo<workEntities, PMPont>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList());
        }

        public static void RefreshListeFHPesees()
        {
            // Does nothing until a supervision view model exists.
            if (Instance != null) Instance.ChargerDernieresPesees();
        }

        public List<PMPont> Ponts { get; private set; } = new List<PMPont>();
        public List<PMPointAcces> PointsAcces { get; private set; } = new List<PMPointAcces>();

        private ObservableCollection<FHPesees> _DernieresPesees = new ObservableCollection<FHPesees>();
        public ObservableCollection<FHPesees> DernieresPesees
        {
            get { return _DernieresPesees; }
            set { _DernieresPesees = value; Raise("DernieresPesees"); }
        }

        /// <summary>Les tuiles du panneau de gauche (Pont, PointAcces)</summary>
        public ObservableCollection<EtatGroupe> Groupes { get; } = new ObservableCollection<EtatGroupe>();

        /// <summary>Les tuiles réduites (PontMini, PointAccesMini), glissées depuis le panneau de gauche</summary>
        public ObservableCollection<EtatGroupe> GroupesMini { get; } = new ObservableCollection<EtatGroupe>();

        public ICommand OuvrirPesee { get; private set; }
        public ICommand OuvrirPriseTare { get; private set; }
        public ICommand OuvrirPoidsManuel { get; private set; }

        /// <summary>
        /// Suspendu, Arret and Lecteur are written by the UI and read by the background loop.
        /// Lecteur is the token of the current loop.
        /// </summary>
        private bool Suspendu;
        private bool Arret;
        private object Lecteur;

        public FUniSupervisionViewModel()
        {
            Instance = this;
            OuvrirPesee = new BasicCommand(w => FenetrePesee(null));
            OuvrirPriseTare = new BasicCommand(w => FenetrePriseTare());
            OuvrirPoidsManuel = new BasicCommand(w => FenetrePoidsManuel());
        }

        /// <summary>Ponts, points d'accès et leur état, les dernières pesées</summary>
        public void LoadMaterials()
        {
            Ponts = getPonts();
            PointsAcces = Repo<workEntities, PMPointAcces>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList();
            // Both panels are cleared, so after a reload every tile is back in the main panel.
            Groupes.Clear();
            GroupesMini.Clear();
            foreach (PMPont pont in Ponts)
            {
                EtatPont etat = new EtatPont(pont);
                // The command sends the opposite of the out-of-service state known from the last
                // read. Commande writes any exception to the console.
                etat.BasculerHorsService = new BasicCommand(w => Commande(client => client.PontHorsService(etat.Id, !etat.HorsService)));
                etat.MiseAZero = new BasicCommand(w => Commande(client => MiseAZero(client, etat)));
                etat.Pesee = new BasicCommand(w => FenetrePesee(etat.PMPont));
                Groupes.Add(etat);
            }
            foreach (PMPointAcces pointAcces in PointsAcces)
            {
                EtatPointAcces etat = new EtatPointAcces(pointAcces);
                etat.BasculerHorsService = new BasicCommand(w => Commande(client => client.PointAccesHorsService(etat.Id, !etat.HorsService)));
                Groupes.Add(etat);
            }
            ChargerDernieresPesees();
        }

        /// <summary>Une tuile glissée du panneau de gauche vers les tuiles réduites, ou l'inverse (Groupe : son DataContext)</summary>
        public void Deplacer(object etat, bool versMini)
        {
            EtatGroupe groupe = etat as EtatGroupe;
            // Remove returns false when the tile is not in the source panel, and the tile is then
            // not added, so it never ends up in both panels.
            if (groupe == null || !(versMini ? Groupes : GroupesMini).Remove(groupe)) return;
            (versMini ? GroupesMini : Groupes).Add(groupe);
        }

        public void ChargerDernieresPesees()
        {
            // The 50 most recent non-cancelled weighings, newest first. Replacing the collection
            // raises the change.
            DernieresPesees = new ObservableCollection<FHPesees>(Repo<workEntities, FHPesees>.findElements(w => !w.Annule)
                .OrderByDescending(w => w.DateHeure).Take(50).ToList());
        }

        /// <summary>Lecture de l'état des ponts et points d'accès chaque seconde, jusqu'à l'arrêt ou la lecture suivante</summary>
        public Task StartTask()
        {
            Arret = false;
            // Each call makes a new token. An earlier loop sees that its token differs and exits
            // after its current sleep, so only the latest loop keeps reading. Arret is reset so
            // the task can be started again after StopTask.
            object lecteur = Lecteur = new object();
            return Task.Run(() =>
            {
                VelvaVoServiceCommunicationClient client = null;
                while (!Arret && lecteur == Lecteur)
                {
                    // While suspended the loop still wakes every second but reads nothing.
                    if (!Suspendu)
                        try
                        {
                            // le client de la supervision sert aussi au QR code des badges (015, StacksMethods)
                            if (client == null) ProcessInstance.Process = client = FUniPeseeViewModel.NouveauClientWCF();
                            Lecture(client);
                        }
                        catch (Exception) { client = null; }
                    // The pause comes after the reading, so the interval is the reading time plus
                    // one second.
                    Thread.Sleep(1000);
                }
            });
        }

        public void SuspendTask(bool suspendre)
        {
            Suspendu = suspendre;
        }

        public void StopTask()
        {
            Arret = true;
        }

        /// <summary>Une lecture de tous les ponts et points d'accès : leur état suit la lecture</summary>
        public void Lecture(VelvaVoServiceCommunicationClient client)
        {
            // Tiles are read in both panels, wherever the user has moved them; the pass works on a
            // copied list.
            List<EtatGroupe> groupes = Groupes.Concat(GroupesMini).ToList();
            foreach (EtatPont pont in groupes.OfType<EtatPont>())
            {
                DataPont dataPont = new DataPont();
                // The state changes only when the read succeeds; otherwise the previous values
                // stay.
                if (client.PontLecture(pont.Id, ref dataPont) && dataPont != null)
                {
                    pont.HorsService = !dataPont.Actif;
                    pont.EtapeEnCours = dataPont.EtapeEnCours;
                }
                PMIndicateur indicateur = FUniPeseeViewModel.IndicateurDuPont(pont.Id);
                DataIndicateur dataIndicateur = new DataIndicateur();
                // On a communication error the weight is cleared and the error flag set. A bridge
                // without an indicator keeps its values as they were.
                if (indicateur != null && client.IndicateurLecture(indicateur.Id, ref dataIndicateur) && dataIndicateur != null && !dataIndicateur.ErreurCommunication)
                {
                    pont.ErreurCommunication = false;
                    pont.Poids = dataIndicateur.Brut;
                    pont.Immobilite = dataIndicateur.Immobilite;
                }
                else if (indicateur != null)
                {
                    pont.ErreurCommunication = true;
                    pont.Poids = null;
                }
                // A null detector collection is treated as empty.
                foreach (PMDetecteurRadioactivite detecteur in pont.PMPont.PMDetecteurRadioactivite ?? new List<PMDetecteurRadioactivite>())
                {
                    DataDetecteurRadioactivite mesure = new DataDetecteurRadioactivite();
                    if (client.DetecteurRadioactiviteLectureMesure(detecteur.Id, ref mesure) && mesure != null)
                        MajRadioactivite(pont.Radioactivite, mesure);
                }
                // un identifiant négatif : les messages en cours sur les bornes du pont
                DataBorne borne = new DataBorne();
                // Blank lines are dropped and the rest joined by newlines, so ["A", "", "B"]
                // becomes two lines.
                if (client.BorneLecture(-pont.Id, ref borne) && borne != null && borne.MessageAffiche != null)
                    pont.BorneMessage = string.Join(Environment.NewLine, borne.MessageAffiche.Where(w => !string.IsNullOrWhiteSpace(w)));
            }
            foreach (EtatPointAcces pointAcces in groupes.OfType<EtatPointAcces>())
            {
                DataPointAcces dataPointAcces = new DataPointAcces();
                if (client.PointAccesLecture(pointAcces.Id, ref dataPointAcces) && dataPointAcces != null)
                {
                    pointAcces.HorsService = !dataPointAcces.Actif;
                    pointAcces.EtapeEnCours = dataPointAcces.EtapeEnCours;
                }
                DataAcces acces = pointAcces.Acces;
                // Only the first barrier and the first I/O module of an access point are read.
                PMBarriere barriere = (pointAcces.PMPointAcces.PMBarriere ?? new List<PMBarriere>()).FirstOrDefault();
                if (barriere != null)
                {
                    int etat = 0;
                    // Result keeps whether the call succeeded, State the value read, or 0 if the
                    // call did not set it.
                    acces.Barriere.Result = client.BarriereLectureEtat(barriere.Id, ref etat);
                    acces.Barriere.State = etat;
                }
                PMModuleES module = (pointAcces.PMPointAcces.PMModuleES ?? new List<PMModuleES>()).FirstOrDefault();
                if (module != null)
                {
                    int etat = 0;
                    acces.FeuEntree.Result = client.ModuleESLectureEtatFeuEntree(module.Id, ref etat);
                    acces.FeuEntree.State = etat;
                    // Reset so the exit light starts from 0 and not from the entry light's value.
                    etat = 0;
                    acces.FeuSortie.Result = client.ModuleESLectureEtatFeuSortie(module.Id, ref etat);
                    acces.FeuSortie.State = etat;
                }
            }
        }

        /// <summary>Mise à zéro de l'indicateur d'un pont</summary>
        public static bool MiseAZero(VelvaVoServiceCommunicationClient client, EtatPont pont)
        {
            PMIndicateur indicateur = FUniPeseeViewModel.IndicateurDuPont(pont.Id);
            // Returns false when the bridge has no indicator.
            return indicateur != null && client.IndicateurMiseAZero(indicateur.Id);
        }

        /// <summary>
        /// Réédition du ticket d'une pesée sur une borne d'un pont (appelée par la liste des pesées, 015 StacksMethods) :
        /// une impression de ticket de pesée (Type 0, sur borne)
        /// </summary>
        public static bool ReeditionTicket(int pont, int borne, FHPesees fHPesees)
        {
            try
            {
                // Exceptions are written to the console and reported as false.
                return FUniPeseeViewModel.NouveauClientWCF().PontImpression(pont, fHPesees.Id, new DataImpression { Type = 0, TypeImprimante = 1, PMBorne_Id = borne, NbEdition = 1 });
            }
            catch (Exception e) { Console.WriteLine(e.Message); return false; }
        }

        private static void Commande(Func<VelvaVoServiceCommunicationClient, bool> commande)
        {
            // Each command uses a new client; its boolean result is ignored, and exceptions are
            // written to the console.
            try { commande(FUniPeseeViewModel.NouveauClientWCF()); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        private static void MajRadioactivite(List<ValeurVoieRadioactiviteModel> voies, DataDetecteurRadioactivite mesure)
        {
            // Indexes 0, 1 and 2 of the list take channel 1, channel 2 and the sum channel.
            voies[0].ValeurBruitDeFond = mesure.BruitFondVoie1; voies[0].ValeurSeuil = mesure.SeuilVoie1; voies[0].ValeurMax = mesure.MesureMaxVoie1; voies[0].ValeurAlarme = mesure.AlarmeVoie1;
            voies[1].ValeurBruitDeFond = mesure.BruitFondVoie2; voies[1].ValeurSeuil = mesure.SeuilVoie2; voies[1].ValeurMax = mesure.MesureMaxVoie2; voies[1].ValeurAlarme = mesure.AlarmeVoie2;
            voies[2].ValeurBruitDeFond = mesure.BruitFondVoieSomme; voies[2].ValeurSeuil = mesure.SeuilVoieSomme; voies[2].ValeurMax = mesure.MesureMaxVoieSomme; voies[2].ValeurAlarme = mesure.AlarmeVoieSomme;
        }

        // à part (fenêtres WPF)
        private void FenetrePesee(PMPont pont)
        {
            FUniPeseeViewModel pesee = new FUniPeseeViewModel();
            pesee.Init();
            // If the bridge is not among the weighing's bridges, the default selection is kept.
            if (pont != null) pesee.SelectedPontViewModel = pesee.PontViewModels.FirstOrDefault(w => w.Id == pont.Id) ?? pesee.SelectedPontViewModel;
            new FUniPeseeWindow(pesee).Show();
        }

        private void FenetrePriseTare()
        {
            new FUniPeseeWindow(new FUniPriseTareViewModel()).Show();
        }

        private void FenetrePoidsManuel()
        {
            // Opened as a modal dialog, unlike the weighing and tare windows.
            new FUniSupervisionPoidsManuel().ShowDialog();
        }
    }
}
