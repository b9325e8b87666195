/*
 * Abstract base for a terminal peripheral. It holds the terminal's capability flags and display
 * size, the current and previous display text buffers, and the last key and badge values. It also
 * tracks input state and out-of-service transitions, and declares the device operations that every
 * concrete terminal implements, each returning an EReponseFonction. Derived constructors set the
 * capabilities through the protected setters, and setting nbLignesAfficheur rebuilds both display
 * buffers. Log output goes through ecrireLog, which never throws.
 */
using RalroTix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ValmeTia
{
    public abstract class Borne : Peripherique
    {
        /// <summary>
        /// Starts at 1, but the constructor always overwrites it with its NoBorne argument.
        /// </summary>
        public int NoBorne { get; protected set; } = 1;
        protected const int attenteVerrouRessourceLiaison = 1000;

        /// <summary>
        /// Created per device Id in the constructor; derived classes can replace it, which is why
        /// ecrireLog checks it for null.
        /// </summary>
        protected FichierLog fLog;

        /// <summary>
        /// Backing fields for capabilities and display size; all stay at their defaults (0 or
        /// false) until a derived constructor assigns them through the protected setters.
        /// </summary>
        private int _nbLignesAfficheur;
        private int _nbCaracteresLigneAfficheur;
        private int _nbRelaisEntrees;
        private int _nbRelaisSorties;

        private bool _imprimante;
        private bool _clavier;
        private bool _lecteurBadge;
        private bool _gestionListe;
        private bool _gestionListeBoutons;
        private int _typeImprimante;
        private bool _horsService;

        /// <summary>
        /// The link may be null, as BorneDemo passes it.
        /// </summary>
        public Borne(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, int NoBorne, bool Actif)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            this.NoBorne = NoBorne;
            TypePeripherique = ETypePeripherique.Borne;

            // Here _nbLignesAfficheur is still 0, because only its protected setter assigns it, so
            // both arrays are empty and the loop does nothing; a derived constructor must set
            // nbLignesAfficheur afterwards to get one entry per line.
            messageAffiche = new string[nbLignesAfficheur];
            dernierMessageAffiche = new string[nbLignesAfficheur];
            for (int i = 0; i < nbLignesAfficheur; i++)
            {
                messageAffiche[i] = "";
                dernierMessageAffiche[i] = "";
            }
            // Default relay numbers for the terminal's signals; derived classes may reassign them,
            // and those set to null carry no relay number.
            noRelaisSeuilBas = 1;
            noRelaisFinPeseeEntree = null;
            noRelaisFinPeseeSortie = null;
            noRelaisFinPeseeAvecTare = null;
            noRelaisFinPesee = 2;
            noRelaisPeseeEnCours = 4;
            noRelaisAccesAutorise = 1;
            noRelaisAccesRefuse = 2;
            noRelaisEnService = null;

            fLog = new FichierLog(Id);
        }

        public bool lecteurBadge
        {
            get { return _lecteurBadge; }
            protected set { _lecteurBadge = value; }
        }

        public bool clavier
        {
            get { return _clavier; }
            protected set { _clavier = value; }
        }

        public bool gestionListe
        {
            get { return _gestionListe; }
            protected set { _gestionListe = value; }
        }

        public bool gestionListeBoutons
        {
            get { return _gestionListeBoutons; }
            protected set { _gestionListeBoutons = value; }
        }

        public bool imprimante
        {
            get { return _imprimante; }
            protected set { _imprimante = value; }
        }

        public int nbLignesAfficheur
        {
            get { return _nbLignesAfficheur; }
            protected set
            {
                _nbLignesAfficheur = value;
                // Rebuilding discards any text already stored: setting 4 gives two fresh arrays of
                // four empty strings, replacing whatever the constructor or earlier calls put
                // there.
                messageAffiche = Enumerable.Repeat("", value).ToArray();
                dernierMessageAffiche = Enumerable.Repeat("", value).ToArray();
            }
        }

        public int nbCaracteresLigneAfficheur
        {
            get { return _nbCaracteresLigneAfficheur; }
            protected set { _nbCaracteresLigneAfficheur = value; }
        }

        public int nbRelaisEntrees
        {
            get { return _nbRelaisEntrees; }
            protected set { _nbRelaisEntrees = value; }
        }

        public int nbRelaisSorties
        {
            get { return _nbRelaisSorties; }
            protected set { _nbRelaisSorties = value; }
        }

        public int typeImprimante
        {
            get { return _typeImprimante; }
            protected set { _typeImprimante = value; }
        }

        /// <summary>
        /// Callers of AfficheMessage give 1-based line numbers, while these arrays are 0-based, so
        /// an implementation such as BorneDemo stores line n at index n - 1.
        /// </summary>
        public string[] messageAffiche { get; protected set; }
        public string[] dernierMessageAffiche { get; protected set; }

        public byte touche { get; protected set; }

        public string codeBadge { get; protected set; }

        /// <summary>
        /// DebutHorsService and FinHorsService are raised only by the horsService setter on a
        /// change of state, and they stay as set until a caller changes them through these public
        /// setters.
        /// </summary>
        public bool DebutHorsService { get; set; }
        public bool FinHorsService { get; set; }
        public bool horsService
        {
            get { return _horsService; }
            protected set
            {
                // Assigning the same value again leaves both flags untouched, so a repeated true
                // does not raise DebutHorsService again; going false to true sets Debut true and
                // Fin false, and going back to false reverses them.
                if (value != _horsService)
                {
                    if (value)
                    {
                        DebutHorsService = true;
                        FinHorsService = false;
                    }
                    else
                    {
                        DebutHorsService = false;
                        FinHorsService = true;
                    }
                }
                _horsService = value;
            }
        }

        public bool defautImprimante { get; protected set; }

        public bool SaisieEnCours { get; protected set; } = false;

        public string ValeurSaisieEnCours { get; protected set; } = "";

        public Bitmap CaptureEcran { get; protected set; } = null;

        /// <summary>
        /// Every device operation reports its outcome as an EReponseFonction, and values read from
        /// the device come back through the ref parameters.
        /// </summary>
        public abstract EReponseFonction AfficheMessage(int noLigne, string message);
        public abstract EReponseFonction AfficheDernierMessage(int noLigne);
        public abstract EReponseFonction LectureMessageAffiche();
        public abstract EReponseFonction EffaceBadge();
        public abstract EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge);
        public abstract EReponseFonction LectureBadge(ref string codeBadge);
        public abstract EReponseFonction Impression(string texte, bool finLigne);
        public abstract EReponseFonction Impression(byte[] tableau, int longueur);
        public abstract EReponseFonction ImpressionSautLigne(int nbLignes);
        public abstract EReponseFonction ImpressionDecoupePapier(bool partielle);
        public abstract EReponseFonction LectureTouche(ref byte touche, bool effacer);
        public abstract EReponseFonction AnnuleSaisie();
        public abstract EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne);
        public abstract EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee);
        public abstract EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste);
        public abstract EReponseFonction LectureEtatSaisieEnCours(ref bool enCours);
        public abstract EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie);
        public abstract EReponseFonction EcritureRelaisSortie(int noRelais, bool actif);
        public abstract EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif);
        public abstract EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif);
        public abstract EReponseFonction LectureBorneHorsService();
        public abstract EReponseFonction LectureDefautImprimante();
        public abstract EReponseFonction TestLiaison();

        /// <summary>
        /// Writes to the per-device log file. It skips the write when fLog is null and discards any
        /// exception, so a logging failure never interrupts the device operation that called it.
        /// </summary>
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
            }

        }
    }
}
