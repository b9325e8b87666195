using EvbeRel.MVVM;
using EvbeRel.Work;
using System.Collections.Generic;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesModel
{
    /// <summary>
    /// État d'un pont ou d'un point d'accès de la supervision (DataContext de ses tuiles), mis à jour à chaque lecture
    /// du service process (FUniSupervisionViewModel.Lecture)
    /// </summary>
    public abstract class EtatGroupe : Notify
    {
        public int Id { get; protected set; }

        private string _Designation;
        public string Designation
        {
            get { return _Designation; }
            set { _Designation = value; Raise("Designation"); }
        }

        private bool _HorsService;
        public bool HorsService
        {
            get { return _HorsService; }
            set { _HorsService = value; Raise("HorsService"); }
        }

        private string _EtapeEnCours;
        public string EtapeEnCours
        {
            get { return _EtapeEnCours; }
            set { _EtapeEnCours = value; Raise("EtapeEnCours"); }
        }

        /// <summary>Met le groupe hors service, ou de nouveau en service (PontActivity)</summary>
        public ICommand BasculerHorsService { get; set; }
    }

    /// <summary>Un pont : son indicateur, son détecteur de radioactivité (voies 1, 2, 1+2) et les messages de ses bornes</summary>
    public class EtatPont : EtatGroupe
    {
        public PMPont PMPont { get; private set; }

        public EtatPont(PMPont pont)
        {
            PMPont = pont;
            Id = pont.Id;
            Designation = pont.Designation;
        }

        private decimal? _Poids;
        public decimal? Poids
        {
            get { return _Poids; }
            set { _Poids = value; Raise("Poids"); }
        }

        private bool _Immobilite;
        public bool Immobilite
        {
            get { return _Immobilite; }
            set { _Immobilite = value; Raise("Immobilite"); }
        }

        private bool _ErreurCommunication;
        public bool ErreurCommunication
        {
            get { return _ErreurCommunication; }
            set { _ErreurCommunication = value; Raise("ErreurCommunication"); }
        }

        private string _BorneMessage;
        public string BorneMessage
        {
            get { return _BorneMessage; }
            set { _BorneMessage = value; Raise("BorneMessage"); }
        }

        public List<ValeurVoieRadioactiviteModel> Radioactivite { get; } = new List<ValeurVoieRadioactiviteModel>
        {
            new ValeurVoieRadioactiviteModel { TitreVoie = "1" },
            new ValeurVoieRadioactiviteModel { TitreVoie = "2" },
            new ValeurVoieRadioactiviteModel { TitreVoie = "1+2" }
        };

        /// <summary>Mise à zéro de l'indicateur (MAZ)</summary>
        public ICommand MiseAZero { get; set; }

        /// <summary>Pesée sur ce pont (Pesee)</summary>
        public ICommand Pesee { get; set; }
    }

    /// <summary>Un point d'accès : sa barrière et ses feux</summary>
    public class EtatPointAcces : EtatGroupe
    {
        public PMPointAcces PMPointAcces { get; private set; }

        public DataAcces Acces { get; } = new DataAcces();

        public EtatPointAcces(PMPointAcces pointAcces)
        {
            PMPointAcces = pointAcces;
            Id = pointAcces.Id;
            Designation = pointAcces.Designation;
        }
    }
}
