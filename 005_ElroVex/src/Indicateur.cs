using NorreVel;
using RalroTix;
using System;
using System.Collections.Generic;

namespace ElroVex
{
    public abstract class Indicateur : Peripherique
    {
        // Constantes
        protected const int attenteVerrouRessourceLiaison = 1500;

        // Enumérations
        public enum FonctionIndicateur
        {
            poidsVolee = 0,
            poidsImmobilite = 1,
            miseAZero = 2,
            tareSemiAutomatique = 3,
            tareManuelle = 4,
            effacementTare = 5,
            lectureSeuilBas = 6,
            ecritureSeuilBas = 7,
            ecritureDateHeure = 8,
            lectureRelaisEntree = 9,
            lectureRelaisSortie = 10,
            ecritureRelaisSortie = 11,
            departCycle = 12,
            suspensionCycle = 13,
            repriseCycle = 14,
            annulationCycle = 15,
            lectureEtatCycle = 16,
            lectureEssieux = 17,
            testLiaison = 18
        }
        public enum UnitePoids
        {
            gramme = 0,
            kilogramme = 1,
            tonne = 2
        }
        public enum EtatCycleChargement
        {
            rienEnCours = 0,
            cycleAnnule = 1,
            erreurPoidsPontBascule = 2,
            erreurValeurConsigne = 3,
            erreurConsigneAZero = 4,
            cycleSuspendu = 5,
            pv = 6,
            gv = 7,
            tarageOk = 8,
            autoriseACharger = 9,
            chargementEnCours = 10
        }

        // Attributs : protégé
        protected bool[] fonctionDisponible = new bool[Enum.GetValues(typeof(FonctionIndicateur)).Length];

        // Attributs : Propriétés
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _brut;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _tare;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _net;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _pBrut;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _pTare;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _pNet;
        protected bool[] entrees { get; set; }
        protected bool[] sorties { get; set; }
        public int nbRelaisEntrees { get { if (entrees == null) return 0; else return entrees.Length; } private set { } }
        public int nbRelaisSorties { get { if (sorties == null) return 0; else return sorties.Length; } private set { } }
        public int nbDecimal { get; protected set; } = 0;
        public UnitePoids unitePoids { get; protected set; } = UnitePoids.kilogramme;
        public decimal brut { get => _brut; protected set => _brut = value; }
        public decimal tare { get => _tare; protected set => _tare = value; }
        public decimal net { get => _net; protected set => _net = value; }
        public List<Tuple<int, decimal>> essieux { get; protected set; } = new List<Tuple<int, decimal>>();
        public List<Tuple<int, decimal>> pEssieux { get; protected set; } = new List<Tuple<int, decimal>>();
        public decimal pBrut { get => _pBrut; protected set => _pBrut = value; }
        public decimal pTare { get => _pTare; protected set => _pTare = value; }
        public decimal pNet { get => _pNet; protected set => _pNet = value; }
        public DateTime pDateHeure { get; protected set; } = new DateTime(0);
        public int noDSD { get; protected set; } = -1;
        public bool immobilite { get; protected set; } = false;
        public bool surcharge { get; protected set; } = false;
        public bool detarage { get; protected set; } = false;
        public bool zeroCorrect { get; protected set; } = false;
        public bool affichageBrut { get; protected set; } = false;
        public bool erreurReference { get; protected set; } = false;

        // Attributs : Objets
        protected FichierLog fLog;

        // Attributs : autres
        protected int nbTrameTropCycliqueReussie;
        protected static int trameTropCyclique1TrameSurX = 20;


        /// <summary>
        /// Construit l'objet Indicateur
        /// </summary>
        /// <param name="Id">L'id de l'indicateur </param>
        /// <param name="Libelle">Le libelle de l'indicateur</param>
        /// <param name="Liaison">La liaison</param>
        /// <param name="NoStation">Le numéro de la station dans la liaison</param>
        /// <param name="Actif">vrai si l'indicateur est actif</param>
        public Indicateur(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            TypePeripherique = ETypePeripherique.Indicateur;
            for (int i = 0; i < fonctionDisponible.Length; i++)
            {
                fonctionDisponible[i] = false;
            }
            noRelaisSeuilBas = 1;
            noRelaisFinPeseeEntree = null;
            noRelaisFinPeseeSortie = null;
            noRelaisFinPeseeAvecTare = null;
            noRelaisFinPesee = 2;
            noRelaisPeseeEnCours = 4;
            noRelaisAccesAutorise = null;
            noRelaisAccesRefuse = null;
            noRelaisEnService = null;
            fLog = new FichierLog(Id);
        }

        /// <summary>
        /// Teste la liaison avec l'indicateur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public abstract EReponseFonction TestLiaison();

        /// <summary>
        /// Retourne vrai si la fonction spécifiée est disponible sur un indicateur donné
        /// </summary>
        /// <param name="fonction">Fonction demandée</param>
        /// <returns>Vrai si la fonction est disponible</returns>
        public bool FonctionEstDisponible(FonctionIndicateur fonction)
        {
            try
            {
                return fonctionDisponible[(int)fonction];
            }
            catch (Exception)
            {
                return false;
            }
        }


        // Méthodes vituelles à surcharches : Lecture d'informations

        /// <summary>
        /// Obtenir la lecture du poids volé du transmetteur, non filtré
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction PoidsVolee()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Obtenir le poids immobilité du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction PoidsImmobilite()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Obtenir la lecture du seuil bas
        /// </summary>
        public virtual EReponseFonction LectureSeuilBas(ref decimal seuil)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Obtenir la lecture d'un relais d'entrée
        /// </summary>
        public virtual EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Obtenir la lecture d'un relais de sortie
        /// </summary>
        public virtual EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Obtenir les essieux mémorisés par l'indicateur
        /// </summary>
        public virtual EReponseFonction LectureEssieux()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        // Méthodes vituelles à surcharches : Commandes

        /// <summary>
        /// Commande la mise à zéro du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction MiseAZero()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Commande le tarage semi-automatique du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction TareSemiAutomatique()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Effectue le tarage manuel du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction TareManuelle(decimal tare)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Efface la tare enregistrée
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public virtual EReponseFonction EffacementTare()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Ecriture du seuil bas
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public abstract EReponseFonction EcritureSeuilBas(decimal seuil);

        /// <summary>
        /// Ecriture de la date et de l'heure du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public abstract EReponseFonction EcritureDateHeure(DateTime dateHeure);

        /// <summary>
        /// Ecriture d'un relais de sortie
        /// </summary>
        public virtual EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère le déroulement du cycle de chargement
        /// </summary>
        public virtual EReponseFonction DepartCycle(bool ChargementBrut, decimal consigne, decimal pv, decimal edj)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère le déroulement du cycle de chargement
        /// </summary>
        public virtual EReponseFonction SuspensionCycle()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère le déroulement du cycle de chargement
        /// </summary>
        public virtual EReponseFonction RepriseCycle()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère le déroulement du cycle de chargement
        /// </summary>
        public virtual EReponseFonction AnnulationCycle()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère le déroulement du cycle de chargement
        /// </summary>
        public virtual EReponseFonction LectureEtatCycleChargement(ref EtatCycleChargement etatCycle)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Gère l'effacement des essieux en mémoire de l'indicateur
        /// </summary>
        public virtual EReponseFonction EffacementEssieux()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        // Méthode de gestion du log

        /// <summary>
        /// Envoit un message dans le fichier de log
        /// </summary>
        /// <param name="mess1">Le premier message</param>
        /// <param name="mess2">Le deuxième message en option</param>
        protected void ecrireLog(string mess1, string mess2 = "")
        {
            try
            {
                if (fLog != null)
                {
                    fLog.EcrireMessageFichierLog(mess1, mess2);
                }
            }
            catch (Exception)
            {
                // On ne fait rien ... Pas d'affichage de message d'erreur pour ne pas perturber le programme
            }
        }
    }
}
