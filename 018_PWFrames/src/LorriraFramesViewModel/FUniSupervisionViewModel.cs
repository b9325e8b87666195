using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Frames.LorriraFramesControls;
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
        public static FUniSupervisionViewModel Instance { get; private set; }

        public static List<PMPont> getPonts()
        {
            return PW.Api.PontPosteApi.filtrer(Repo<workEntities, PMPont>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList());
        }

        public static void RefreshListeFHPesees()
        {
            if (Instance != null) Instance.ChargerDernieresPesees();
        }

        public List<PMPont> Ponts { get; private set; } = new List<PMPont>();
        public List<PMPointAcces> PointsAcces { get; private set; } = new List<PMPointAcces>();
        public Dictionary<int, DataPont> EtatsPonts { get; } = new Dictionary<int, DataPont>();
        public Dictionary<int, DataIndicateur> Indicateurs { get; } = new Dictionary<int, DataIndicateur>();
        public Dictionary<int, DataAcces> DataAcces { get; } = new Dictionary<int, DataAcces>();
        public Dictionary<int, List<ValeurVoieRadioactiviteModel>> Radioactivite { get; } = new Dictionary<int, List<ValeurVoieRadioactiviteModel>>();

        private ObservableCollection<FHPesees> _DernieresPesees = new ObservableCollection<FHPesees>();
        public ObservableCollection<FHPesees> DernieresPesees
        {
            get { return _DernieresPesees; }
            set { _DernieresPesees = value; Raise("DernieresPesees"); }
        }

        private ObservableCollection<Groupe> _Groupes;
        public ObservableCollection<Groupe> Groupes
        {
            get { return _Groupes; }
            set { _Groupes = value; Raise("Groupes"); }
        }

        public ICommand OuvrirPesee { get; private set; }
        public ICommand OuvrirPoidsManuel { get; private set; }

        private bool Suspendu;
        private bool Arret;

        public FUniSupervisionViewModel()
        {
            Instance = this;
            OuvrirPesee = new BasicCommand(w => FenetrePesee());
            OuvrirPoidsManuel = new BasicCommand(w => FenetrePoidsManuel());
        }

        /// <summary>Ponts, points d'accès, leurs lectures et les dernières pesées</summary>
        public void LoadMaterials()
        {
            Ponts = getPonts();
            PointsAcces = Repo<workEntities, PMPointAcces>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList();
            foreach (PMPointAcces pointAcces in PointsAcces) DataAcces[pointAcces.Id] = new DataAcces();
            foreach (PMPont pont in Ponts)
                Radioactivite[pont.Id] = new List<ValeurVoieRadioactiviteModel>
                {
                    new ValeurVoieRadioactiviteModel { TitreVoie = "1" },
                    new ValeurVoieRadioactiviteModel { TitreVoie = "2" },
                    new ValeurVoieRadioactiviteModel { TitreVoie = "1+2" }
                };
            ChargerDernieresPesees();
            ChargerControles();
        }

        private void ChargerControles()
        {
            Groupes = new ObservableCollection<Groupe>(Ponts.Select(w => (Groupe)new Pont { DataContext = w })
                .Concat(PointsAcces.Select(w => (Groupe)new PointAcces { DataContext = w })));
        }

        public void ChargerDernieresPesees()
        {
            DernieresPesees = new ObservableCollection<FHPesees>(Repo<workEntities, FHPesees>.findElements(w => !w.Annule)
                .OrderByDescending(w => w.DateHeure).Take(50).ToList());
        }

        public void StartTask()
        {
            Arret = false;
            Task.Run(() =>
            {
                VelvaVoServiceCommunicationClient client = null;
                while (!Arret)
                {
                    if (!Suspendu)
                        try
                        {
                            if (client == null) client = FUniPeseeViewModel.NouveauClientWCF();
                            Lecture(client);
                        }
                        catch (Exception) { client = null; }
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

        /// <summary>Une lecture de tous les ponts et points d'accès</summary>
        public void Lecture(VelvaVoServiceCommunicationClient client)
        {
            foreach (PMPont pont in Ponts)
            {
                DataPont dataPont = new DataPont();
                if (client.PontLecture(pont.Id, ref dataPont)) EtatsPonts[pont.Id] = dataPont;
                PMIndicateur indicateur = FUniPeseeViewModel.IndicateurDuPont(pont.Id);
                DataIndicateur dataIndicateur = new DataIndicateur();
                if (indicateur != null && client.IndicateurLecture(indicateur.Id, ref dataIndicateur)) Indicateurs[pont.Id] = dataIndicateur;
                foreach (PMDetecteurRadioactivite detecteur in pont.PMDetecteurRadioactivite ?? new List<PMDetecteurRadioactivite>())
                {
                    DataDetecteurRadioactivite mesure = new DataDetecteurRadioactivite();
                    if (client.DetecteurRadioactiviteLectureMesure(detecteur.Id, ref mesure) && Radioactivite.ContainsKey(pont.Id))
                        MajRadioactivite(Radioactivite[pont.Id], mesure);
                }
            }
            foreach (PMPointAcces pointAcces in PointsAcces)
            {
                if (!DataAcces.ContainsKey(pointAcces.Id)) DataAcces[pointAcces.Id] = new DataAcces();
                DataAcces acces = DataAcces[pointAcces.Id];
                PMBarriere barriere = (pointAcces.PMBarriere ?? new List<PMBarriere>()).FirstOrDefault();
                if (barriere != null)
                {
                    int etat = 0;
                    acces.Barriere.Result = client.BarriereLectureEtat(barriere.Id, ref etat);
                    acces.Barriere.State = etat;
                }
                PMModuleES module = (pointAcces.PMModuleES ?? new List<PMModuleES>()).FirstOrDefault();
                if (module != null)
                {
                    int etat = 0;
                    acces.FeuEntree.Result = client.ModuleESLectureEtatFeuEntree(module.Id, ref etat);
                    acces.FeuEntree.State = etat;
                    etat = 0;
                    acces.FeuSortie.Result = client.ModuleESLectureEtatFeuSortie(module.Id, ref etat);
                    acces.FeuSortie.State = etat;
                }
            }
        }

        private static void MajRadioactivite(List<ValeurVoieRadioactiviteModel> voies, DataDetecteurRadioactivite mesure)
        {
            voies[0].ValeurBruitDeFond = mesure.BruitFondVoie1; voies[0].ValeurSeuil = mesure.SeuilVoie1; voies[0].ValeurMax = mesure.MesureMaxVoie1; voies[0].ValeurAlarme = mesure.AlarmeVoie1;
            voies[1].ValeurBruitDeFond = mesure.BruitFondVoie2; voies[1].ValeurSeuil = mesure.SeuilVoie2; voies[1].ValeurMax = mesure.MesureMaxVoie2; voies[1].ValeurAlarme = mesure.AlarmeVoie2;
            voies[2].ValeurBruitDeFond = mesure.BruitFondVoieSomme; voies[2].ValeurSeuil = mesure.SeuilVoieSomme; voies[2].ValeurMax = mesure.MesureMaxVoieSomme; voies[2].ValeurAlarme = mesure.AlarmeVoieSomme;
        }

        private void FenetrePesee()
        {
            FUniPeseeViewModel pesee = new FUniPeseeViewModel();
            pesee.Init();
            new FUniPeseeWindow(pesee).Show();
        }

        private void FenetrePoidsManuel()
        {
            new FUniSupervisionPoidsManuel().ShowDialog();
        }
    }
}
