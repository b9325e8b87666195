/*
 * Peripherique is the abstract base for every device. It holds the device's identity, link and
 * station number, a communication error state that raises loss or recovery flags when it changes,
 * optional task-control delegates, a heartbeat value and a map from relay actions to relay
 * numbers. Outside code sets and reads relay numbers through EcritureNoRelaisPourUnTypeAction and
 * LectureNoRelaisPourUnTypeAction. These send the listed actions to their own properties and every
 * other action to a private dictionary. Derived classes may also set the relay properties
 * directly. GroupePeripherique and its subclasses keep lists of these objects.
 */
using System;
using System.Collections.Generic;
using NorreVel;


namespace RalroTix
{
    /// <summary>
    /// Classe générique de la base des périphériques liés à RALVALIN_GestionPeripheriques
    /// </summary>
    public abstract class Peripherique
    {
        /// <summary>
        /// In this block only noRelaisSeuilBas has a default (relay 1); the other properties stay
        /// null until they are written by the write method or a derived class.
        /// </summary>
        public Int32? noRelaisSeuilBas { get; protected set; } = 1; // Relative au Pont
        public Int32? noRelaisFinPeseeEntree { get; protected set; } // Relative au Pont
        public Int32? noRelaisFinPeseeSortie { get; protected set; } // Relative au Pont
        public Int32? noRelaisFinPeseeAvecTare { get; protected set; } // Relative au Pont
        public Int32? noRelaisAccesAutoriseBadgeAcces { get; protected set; } // Relative au PointAcces
        public Int32? noRelaisAccesAutoriseBadgePesage { get; protected set; } // Relative au PointAcces
        
        /// <summary>
        /// The Borne relay numbers have no default and read as null until written.
        /// </summary>
        public Int32? noRelaisForcerOuvert { get; protected set; } // Relative à la Borne
        public Int32? noRelaisForcerFerme { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEnService { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEntreeValidationEntree { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEntreeValidationSortie { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEntreeAnnulation { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEntreeIdentificationEntree { get; protected set; } // Relative à la Borne
        public Int32? noRelaisEntreeIdentificationSortie { get; protected set; } // Relative à la Borne

        public virtual Boolean Actif { get; set; }
        public virtual Int32 Id { get; protected set; }
        public virtual String Libelle { get; private set; }
        public virtual ETypePeripherique TypePeripherique { get; protected set; }
        public virtual IEnumerable<TypePassageAutorise> TypePassageAutorise { get; set; }
        public virtual Liaison Liaison { get; protected set; }
        public virtual Int32 NoStation { get; protected set; }
        public Boolean EnCoursDUtilisation { get; set; }
        /// <summary>
        /// The ErreurCommunication setter sets these two flags only when the state changes. Each
        /// flag is cleared only by the opposite change or by outside code, so a raised flag stays
        /// true until one of those happens.
        /// </summary>
        public Boolean PerteCommunication { get; set; }
        public Boolean RepriseCommunication { get; set; }
        /// <summary>
        /// Assigning the current value changes no flag. Going from false to true raises
        /// PerteCommunication and clears RepriseCommunication. Going from true to false does the
        /// reverse. The backing field always ends up holding the last value assigned.
        /// </summary>
        public Boolean ErreurCommunication
        {
            get
            {
                return _ErreurCommunication;
            }
            set
            {
                if (value != _ErreurCommunication)
                {
                    if (value)
                    {
                        // Perte communication
                        PerteCommunication = true;
                        RepriseCommunication = false;
                    }
                    else
                    {
                        //Reprise communication
                        PerteCommunication = false;
                        RepriseCommunication = true;
                    }
                }
                _ErreurCommunication = value;
            }
        }
        /// <summary>
        /// The constructor leaves all three task-control delegates null, and nothing in this class
        /// calls them, so any caller must check for null before invoking.
        /// </summary>
        public Action SuspensionTache { get; set; }
        public Action RepriseTache { get; set; }
        public Func<Boolean> TacheSuspendue { get; set; }
        /// <summary>
        /// Mot de vie du Péripherique (Envoyé au serveur pour surveiller le bon fonctionment)
        /// mis à -1 à l'initilisation de l'objet pour ne pas dire au serveur qu'il fonctionne avant sa configuration validé
        /// </summary>
        public Int32 motDeVie { get; set; } = -1;

        /// <summary>
        /// The field starts true, so the constructor's assignment of true is not a change. A new
        /// device therefore starts in error with neither flag raised, and the first assignment of
        /// false reports a recovery.
        /// </summary>
        private Boolean _ErreurCommunication = true;

        public Peripherique(Int32 Id, String Libelle, Liaison Liaison, Int32 NoStation, Boolean Actif)
        {
            this.Liaison = Liaison;
            // A station number outside 0..9 falls back to 1. For example, 7 and 0 are kept, while
            // 12 and -3 both become 1.
            this.NoStation = (NoStation >= 0 && NoStation <= 9) ? NoStation : 1;
            this.Libelle = Libelle;
            this.Id = Id;
            this.Actif = Actif;
            EnCoursDUtilisation = false;
            ErreurCommunication = true;
            SuspensionTache = null;
            RepriseTache = null;
            TacheSuspendue = null;
        }

        /// <summary>
        /// These initialisers run before the constructor body even though they are written after
        /// it. A new device therefore starts with FinPesee on relay 2, PeseeEnCours on 4,
        /// AccesAutorise on 1 and AccesRefuse on 2.
        /// </summary>
        public Int32? noRelaisFinPesee { get; protected set; } = 2; // Relative au Pont
        public Int32? noRelaisPeseeEnCours { get; protected set; } = 4; // Relative au Pont
        public Int32? noRelaisAccesAutorise { get; protected set; } = 1; // Relative au PointAcces
        public Int32? noRelaisAccesRefuse { get; protected set; } = 2; // Relative au PointAcces
        /// <summary>
        /// Holds relay numbers for any ETypeActionRelais value that has no property of its own. A
        /// key exists only once that action has been written, and its value may be null.
        /// </summary>
        private Dictionary<ETypeActionRelais, Int32?> noRelaisAutresActions = new Dictionary<ETypeActionRelais, Int32?>(); // Les autres actions (feux, barrières...)

        /// <summary>
        /// Stores the relay number in the property that matches the action, and puts any other
        /// action in noRelaisAutresActions. For example, writing (SeuilBas, 3) replaces the default
        /// 1, so a later read returns 3. Passing null clears the property, or stores null for an
        /// unlisted action. Both switches must list the same cases: an action given a property in
        /// only one of them would be written to one place and read from the other.
        /// </summary>
        public void EcritureNoRelaisPourUnTypeAction(ETypeActionRelais TypeActionRelais, Int32? NoRelais)
        {
            switch (TypeActionRelais)
            {
                case ETypeActionRelais.SeuilBas:
                    noRelaisSeuilBas = NoRelais;
                    break;
                case ETypeActionRelais.FinPeseeEntree:
                    noRelaisFinPeseeEntree = NoRelais;
                    break;
                case ETypeActionRelais.FinPeseeSortie:
                    noRelaisFinPeseeSortie = NoRelais;
                    break;
                case ETypeActionRelais.FinPeseeAvecTare:
                    noRelaisFinPeseeAvecTare = NoRelais;
                    break;
                case ETypeActionRelais.FinPesee:
                    noRelaisFinPesee = NoRelais;
                    break;
                case ETypeActionRelais.PeseeEnCours:
                    noRelaisPeseeEnCours = NoRelais;
                    break;
                case ETypeActionRelais.AccesAutorise:
                    noRelaisAccesAutorise = NoRelais;
                    break;
                case ETypeActionRelais.AccesRefuse:
                    noRelaisAccesRefuse = NoRelais;
                    break;
                case ETypeActionRelais.AccesAutoriseBadgeAcces:
                    noRelaisAccesAutoriseBadgeAcces = NoRelais;
                    break;
			    case ETypeActionRelais.AccesAutoriseBadgePesage:
                    noRelaisAccesAutoriseBadgePesage = NoRelais;
                    break;
                case ETypeActionRelais.ForcerOuvert:
                    noRelaisForcerOuvert = NoRelais;
                    break;
                case ETypeActionRelais.ForcerFerme:
                    noRelaisForcerFerme = NoRelais;
                    break;
                case ETypeActionRelais.EnService:
                    noRelaisEnService = NoRelais;
                    break;
                case ETypeActionRelais.EntreeValidationEntree:
                    noRelaisEntreeValidationEntree = NoRelais;
                    break;
                case ETypeActionRelais.EntreeValidationSortie:
                    noRelaisEntreeValidationSortie = NoRelais;
                    break;
                case ETypeActionRelais.EntreeAnnulation:
                    noRelaisEntreeAnnulation = NoRelais;
                    break;
                case ETypeActionRelais.EntreeIdentificationEntree:
                    noRelaisEntreeIdentificationEntree = NoRelais;
                    break;
                case ETypeActionRelais.EntreeIdentificationSortie:
                    noRelaisEntreeIdentificationSortie = NoRelais;
                    break;
                default:
                    // The indexer adds or replaces an entry, so writing the same action twice
                    // keeps only the last number.
                    noRelaisAutresActions[TypeActionRelais] = NoRelais;
                    break;
            }
        }

        /// <summary>
        /// Reads from the same place the write method stores to. A listed action returns its
        /// property, which may be a default such as 4 for PeseeEnCours if never written. Any other
        /// action returns its dictionary entry.
        /// </summary>
        public Int32? LectureNoRelaisPourUnTypeAction(ETypeActionRelais TypeActionRelais)
        {
            Int32? NoRelais = null;
            switch (TypeActionRelais)
            {
                case ETypeActionRelais.SeuilBas:
                    NoRelais = noRelaisSeuilBas;
                    break;
                case ETypeActionRelais.FinPeseeEntree:
                    NoRelais = noRelaisFinPeseeEntree;
                    break;
                case ETypeActionRelais.FinPeseeSortie:
                    NoRelais = noRelaisFinPeseeSortie;
                    break;
                case ETypeActionRelais.FinPeseeAvecTare:
                    NoRelais = noRelaisFinPeseeAvecTare;
                    break;
                case ETypeActionRelais.FinPesee:
                    NoRelais = noRelaisFinPesee;
                    break;
                case ETypeActionRelais.PeseeEnCours:
                    NoRelais = noRelaisPeseeEnCours;
                    break;
                case ETypeActionRelais.AccesAutorise:
                    NoRelais = noRelaisAccesAutorise;
                    break;
                case ETypeActionRelais.AccesRefuse:
                    NoRelais = noRelaisAccesRefuse;
                    break;
				case ETypeActionRelais.AccesAutoriseBadgeAcces:
                    NoRelais = noRelaisAccesAutoriseBadgeAcces;
                    break;
				case ETypeActionRelais.AccesAutoriseBadgePesage:
                    NoRelais = noRelaisAccesAutoriseBadgePesage;
                    break;
                case ETypeActionRelais.ForcerOuvert:
                    NoRelais = noRelaisForcerOuvert;
                    break;
                case ETypeActionRelais.ForcerFerme:
                    NoRelais = noRelaisForcerFerme;
                    break;
                case ETypeActionRelais.EnService:
                    NoRelais = noRelaisEnService;
                    break;
                case ETypeActionRelais.EntreeValidationEntree:
                    NoRelais = noRelaisEntreeValidationEntree;
                    break;
                case ETypeActionRelais.EntreeValidationSortie:
                    NoRelais = noRelaisEntreeValidationSortie;
                    break;
                case ETypeActionRelais.EntreeAnnulation:
                    NoRelais = noRelaisEntreeAnnulation;
                    break;
                case ETypeActionRelais.EntreeIdentificationEntree:
                    NoRelais = noRelaisEntreeIdentificationEntree;
                    break;
                case ETypeActionRelais.EntreeIdentificationSortie:
                    NoRelais = noRelaisEntreeIdentificationSortie;
                    break;
                default:
                    // TryGetValue sets NoRelais to null when the action was never written, so an
                    // unknown action reads as null instead of throwing.
                    noRelaisAutresActions.TryGetValue(TypeActionRelais, out NoRelais);
                    break;
            }
            return NoRelais;
        }
    }
}
