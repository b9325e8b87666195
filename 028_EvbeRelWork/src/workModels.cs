/*
 * Entity Framework entity classes, each mapped to a table of its own name, for site equipment
 * (cameras, indicators, communication links, I/O modules, passage points, bridges, tags), zones
 * and printed-ticket layouts. Many equipment constructors pick their own key by asking a fresh
 * workEntities context for the table's largest Id and adding one, falling back to 1 when that
 * query throws. PMPont and PMPointAcces derive from PMPointPassage, and the TK text and frame
 * types derive from TKObjet, so each derived row is joined to a base row with the same key.
 * Virtual navigation properties and HashSet-initialised collections link the two sides of each
 * relationship.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Data.Entity.Core.Objects;
    using System.Linq;
    using WorkEntities.Attributes;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities;
    /// <summary>
    /// Caméra LAPI
    /// </summary>
    [Table(nameof(PMCameraLAPI))]
    [CalcRef(typeof(PMCameraLAPI), " - ", nameof(Id), nameof(Designation))]
    public class PMCameraLAPI
    {
        /// <summary>
        /// Id is marked DatabaseGeneratedOption.None, so the database does not generate it and EF
        /// inserts whatever value this constructor leaves. EF also runs this constructor when it
        /// materialises stored rows, then overwrites Id with the stored key.
        /// </summary>
        public PMCameraLAPI()
        {
            Actif = true;
            // SensPassage is nullable, so this explicit 0 makes new cameras start with a value
            // instead of null.
            SensPassage = 0;
            try
            {
                // Worked example: if the highest stored camera Id is 7, the new camera gets 8. The
                // query goes through a separate context created only for this call, so it reads
                // rows already in the database.
                Id = new workEntities().PMCameraLAPI.Max(p => p.Id) + 1;

            }
            catch (Exception)
            {
                // Any exception from the query lands here, including the empty-table case where
                // Max has no row to return as an int, so the first camera gets Id 1.
                Id = 1;
            }

        }
        /// <summary>
        /// Identifiant
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Actif
        /// </summary>, 
        public bool Actif { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }

        /// <summary>
        /// ModeFonctionnement
        /// </summary>, 
        public int ModeFonctionnement { get; set; }

        /// <summary>
        /// Computed means EF leaves this column out of INSERT and UPDATE statements and reads the
        /// database's value back after saving, so values assigned in code are not persisted.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Avec/Sans Enregistrement d'image
        /// </summary>
        public bool EnregistrementImage { get; set; }

        /// <summary>
        /// Répertoire de sauvegarde des images
        /// </summary>, 
        [StringLength(255)]
        public string DossierImage { get; set; }

        /// <summary>
        /// Virtual navigations let EF6 substitute lazy-loading proxies. Each reference is optional
        /// here because no Required attribute is applied.
        /// </summary>
        public virtual PMPointPassage PMPointPassage { get; set; }
        public virtual PMLiaison PMLiaison { get; set; }
        public virtual PMBorne PMBorne { get; set; }
        /// <summary>
        /// Nullable on this class, while PMPointAcces and PMPont declare a non-nullable SensPassage
        /// of their own.
        /// </summary>
        public int? SensPassage { get; set; }
    }
    /// <summary>
    /// Indicateur
    /// </summary>
    [Table(nameof(PMIndicateur))]
    [CalcRef(typeof(PMIndicateur), " - ", nameof(Id), nameof(Designation))]
    public class PMIndicateur
    {
        /// <summary>
        /// Sets defaults for new indicators: active, Echelon 20, station 1, no barrier or lights.
        /// Properties it does not touch, such as TemporisationRelais, keep their type defaults,
        /// e.g. 0.
        /// </summary>
        public PMIndicateur()
        {
            // Initialised so bridges can be added to a new indicator before it is saved. The
            // inverse side is PMPont.PMIndicateur.
            PMPont = new System.Collections.Generic.HashSet<PMPont>();
            Actif = true;
            Echelon = 20;
            NoStation = 1;
            CarteOption = 0;
            Barriere = false;
            FeuEntree = false;
            FeuSortie = false;
            // These relay inputs are nullable, so null here means unassigned. It matches the type
            // default and lists which inputs start empty.
            RelaisEnService = null;
            RelaisEntreeValidationEntree = null;
            RelaisEntreeValidationSortie = null;
            RelaisEntreeAnnulation = null;
            try
            {
                // Uses the same max-plus-one scheme as PMCameraLAPI, with 1 as the fallback when
                // the query fails.
                Id = new workEntities().PMIndicateur.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }

        }
        /// <summary>
        /// Identifiant
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Actif
        /// </summary>, 
        public bool Actif { get; set; }

        /// <summary>
        /// NoStation
        /// </summary>, 
        public int NoStation { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }

        /// <summary>
        /// Echelon
        /// </summary>, 
        public decimal Echelon { get; set; }

        /// <summary>
        /// Nullable in the schema, but the constructor sets it to 0, so only rows created outside
        /// this constructor hold null.
        /// </summary>
        public int? CarteOption { get; set; }

        /// <summary>
        /// The length limit is enforced by EF validation, while the value itself comes from the
        /// database because the column is computed.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(56)]
        public string CalcReference { get; set; }

        /// <summary> 
        /// Temporisation Relais
        /// </summary>, 
        public int TemporisationRelais { get; set; }

        /// <summary> 
        /// Gestion Avancée des Relais
        /// </summary>, 
        public bool GestionRelaisSpecifique { get; set; }

        /// <summary> 
        ///RelaisSeuilBas
        /// </summary>, 
        public int? RelaisSeuilBas { get; set; }

        /// <summary> 
        ///RelaisFinPesee
        /// </summary>, 
        public int? RelaisFinPesee { get; set; }

        /// <summary> 
        ///RelaisFinPeseeEntree
        /// </summary>, 
        public int? RelaisFinPeseeEntree { get; set; }

        /// <summary> 
        ///RelaisFinPeseeSortie
        /// </summary>, 
        public int? RelaisFinPeseeSortie { get; set; }

        /// <summary> 
        ///RelaisFinPeseeAvecTare
        /// </summary>, 
        public int? RelaisFinPeseeAvecTare { get; set; }

        /// <summary> 
        /// RelaisPeseeEnCours
        /// </summary>, 
        public int? RelaisPeseeEnCours { get; set; }

        /// <summary> 
        ///RelaisEnService
        /// </summary>, 
        public int? RelaisEnService { get; set; }

        /// <summary> 
        ///RelaisEntreeValidationEntree
        /// </summary>, 
        public int? RelaisEntreeValidationEntree { get; set; }

        /// <summary> 
        ///RelaisEntreeValidationSortie
        /// </summary>, 
        public int? RelaisEntreeValidationSortie { get; set; }

        /// <summary> 
        ///RelaisEntreeAnnulation
        /// </summary>, 
        public int? RelaisEntreeAnnulation { get; set; }


        /// <summary> 
        ///RelaisEntreeIdentificationEntree
        /// </summary>, 
        public int? RelaisEntreeIdentificationEntree { get; set; }

        /// <summary> 
        ///RelaisEntreeIdentificationSortie
        /// </summary>, 
        public int? RelaisEntreeIdentificationSortie { get; set; }

        /// <summary> 
        ///Barriere
        /// </summary>, 
        public bool Barriere { get; set; }

        /// <summary> 
        ///FeuEntree
        /// </summary>, 
        public bool FeuEntree { get; set; }

        /// <summary> 
        ///FeuSortie
        /// </summary>, 
        public bool FeuSortie { get; set; }

        public virtual PMLiaison PMLiaison { get; set; }

        /// <summary>
        /// Bridges that reference this indicator through PMPont.PMIndicateur.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<PMPont> PMPont { get; set; }
    }
    /// <summary>
    /// Liaison
    /// </summary>
    [Table(nameof(PMLiaison))]
    [CalcRef(typeof(PMLiaison), nameof(Id))]
    public class PMLiaison
    {
        /// <summary>
        /// Creates the eight device collections and default communication settings. Serial
        /// parameters (NoPortCom, Vitesse, NbBitsDonnees, Parite, NbBitsStop) and TCP parameters
        /// (PortTCP, TimeOut) are all set whatever Type is. The values are stored as given; nothing
        /// here checks their range.
        /// </summary>
        public PMLiaison()
        {
            PMBorne = new System.Collections.Generic.HashSet<PMBorne>();
            PMCamera = new System.Collections.Generic.HashSet<PMCamera>();
            PMCameraLAPI = new System.Collections.Generic.HashSet<PMCameraLAPI>();
            PMDetecteurRadioactivite = new System.Collections.Generic.HashSet<PMDetecteurRadioactivite>();
            PMIndicateur = new System.Collections.Generic.HashSet<PMIndicateur>();
            PMModuleES = new System.Collections.Generic.HashSet<PMModuleES>();
            PMBarriere = new System.Collections.Generic.HashSet<PMBarriere>();
            PMAfficheur = new System.Collections.Generic.HashSet<PMAfficheur>();
            Type = 0;
            Protocole = 0;
            // PortTCP and TimeOut default to 502 and 1000, and AdresseIp stays null until the
            // caller sets it.
            PortTCP = 502;
            TimeOut = 1000;
            NoPortCom = 1;
            Vitesse = 5;
            NbBitsDonnees = 1;
            Parite = 0;
            NbBitsStop = 0;
            try
            {
                // Same max-plus-one Id scheme, with 1 as the fallback when the query throws.
                Id = new workEntities().PMLiaison.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }

        }
        /// <summary>
        /// Identifiant
        /// </summary>, 
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }

        /// <summary>
        /// Protocole
        /// </summary>, 
        public int Protocole { get; set; }

        /// <summary>
        /// NoPortCom
        /// </summary>, 
        public int NoPortCom { get; set; }

        /// <summary>
        /// Vitesse
        /// </summary>, 
        public int Vitesse { get; set; }

        /// <summary>
        /// NbBitsDonnees
        /// </summary>, 
        public int NbBitsDonnees { get; set; }

        /// <summary>
        /// Parite
        /// </summary>, 
        public int Parite { get; set; }

        /// <summary>
        /// NbBitsStop
        /// </summary>, 
        public int NbBitsStop { get; set; }

        /// <summary>
        /// AdresseIp
        /// </summary>, 
        [StringLength(20)]
        public string AdresseIp { get; set; }

        /// <summary>
        /// PortTCP
        /// </summary>, 
        public int PortTCP { get; set; }

        /// <summary>
        /// TimeOut
        /// </summary>, 
        public int TimeOut { get; set; }

        /// <summary>
        /// EndPointConfiguration
        /// </summary>, 
        [StringLength(255)]
        public string EndPointConfiguration { get; set; }

        /// <summary>
        /// Computed by the database. The 266-character limit applies only to EF validation.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(266)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Each collection is the many side of a device's PMLiaison reference, e.g.
        /// PMCameraLAPI.PMLiaison, PMIndicateur.PMLiaison and PMModuleES.PMLiaison.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<PMBorne> PMBorne { get; set; }
        public virtual System.Collections.Generic.ICollection<PMCamera> PMCamera { get; set; }
        public virtual System.Collections.Generic.ICollection<PMCameraLAPI> PMCameraLAPI { get; set; }
        public virtual System.Collections.Generic.ICollection<PMDetecteurRadioactivite> PMDetecteurRadioactivite { get; set; }
        public virtual System.Collections.Generic.ICollection<PMIndicateur> PMIndicateur { get; set; }
        public virtual System.Collections.Generic.ICollection<PMModuleES> PMModuleES { get; set; }
        public virtual System.Collections.Generic.ICollection<PMBarriere> PMBarriere { get; set; }
        public virtual System.Collections.Generic.ICollection<PMAfficheur> PMAfficheur { get; set; }
    }
    /// <summary>
    /// ModuleES
    /// </summary>
    [Table(nameof(PMModuleES))]
    [CalcRef(typeof(PMModuleES), " - ", nameof(Id), nameof(Designation))]
    public class PMModuleES
    {
        /// <summary>
        /// Most relay settings on this class are nullable, so the constructor gives new modules
        /// concrete numbers for the low-threshold, end-of-weighing and access relays and leaves the
        /// rest null.
        /// </summary>
        public PMModuleES()
        {
            Actif = true;

            // GestionRelaisSpecifique is bool? here but plain bool on PMIndicateur, so new modules
            // get an explicit false rather than null.
            GestionRelaisSpecifique = false;
            // Defaults: a relay delay of 3, RelaisSeuilBas 1, RelaisFinPesee 2, and access relays
            // numbered 1 to 4. Numbers 1 and 2 therefore appear under two roles each by default.
            TemporisationRelais = 3;
            RelaisSeuilBas = 1;
            RelaisFinPesee = 2;
            RelaisFinPeseeEntree = null;
            RelaisFinPeseeSortie = null;
            RelaisFinPeseeAvecTare = null;
            RelaisPeseeEnCours = null;
            RelaisAccesAutorise = 1;
            RelaisAccesRefuse = 2;
            RelaisForceFerme = 3;
            RelaisForceOuvert = 4;
            Barriere = false;
            FeuEntree = false;
            FeuSortie = false;
            RelaisEnService = null;
            RelaisEntreeValidationEntree = null;
            RelaisEntreeValidationSortie = null;
            RelaisEntreeAnnulation = null;
            RelaisAccesAutoriseBadgeAcces = null;
            RelaisAccesAutoriseBadgePesage = null;
            try
            {
                // Same max-plus-one Id scheme, with 1 as the fallback on any exception.
                Id = new workEntities().PMModuleES.Max(p => p.Id) + 1;

            }
            catch (Exception)
            {
                Id = 1;
            }
        }
        /// <summary>
        /// Identifiant
        /// </summary>, 
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Actif
        /// </summary>, 
        public bool Actif { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }

        /// <summary>
        /// Computed with no StringLength, so EF6 applies no length validation to this value.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public virtual PMLiaison PMLiaison { get; set; }
        /// <summary>
        /// Inverse of PMPointPassage.PMModuleES. The module may also reference a PMLiaison, and the
        /// two references are independent.
        /// </summary>
        public virtual PMPointPassage PMPointPassage { get; set; }

        /// <summary> 
        /// Gestion Avancée des Relais
        /// </summary>, 
        public bool? GestionRelaisSpecifique { get; set; }

        /// <summary> 
        /// Temporisation Relais
        /// </summary>, 
        public int? TemporisationRelais { get; set; }

        /// <summary> 
        ///RelaisSeuilBas
        /// </summary>, 
        public int? RelaisSeuilBas { get; set; }

        /// <summary> 
        ///RelaisFinPesee
        /// </summary>, 
        public int? RelaisFinPesee { get; set; }

        /// <summary> 
        ///RelaisFinPeseeEntree
        /// </summary>, 
        public int? RelaisFinPeseeEntree { get; set; }

        /// <summary> 
        ///RelaisFinPeseeSortie
        /// </summary>, 
        public int? RelaisFinPeseeSortie { get; set; }

        /// <summary> 
        ///RelaisFinPeseeAvecTare
        /// </summary>, 
        public int? RelaisFinPeseeAvecTare { get; set; }

        /// <summary> 
        /// RelaisPeseeEnCours
        /// </summary>, 
        public int? RelaisPeseeEnCours { get; set; }

        /// <summary> 
        ///RelaisAccesAutorise
        /// </summary>, 
        public int? RelaisAccesAutorise { get; set; }

        /// <summary> 
        ///RelaisAccesRefuse
        /// </summary>, 
        public int? RelaisAccesRefuse { get; set; }

        /// <summary> 
        ///RelaisForceFerme
        /// </summary>, 
        public int? RelaisForceFerme { get; set; }

        /// <summary> 
        ///RelaisForceOuvert
        /// </summary>, 
        public int? RelaisForceOuvert { get; set; }

        /// <summary> 
        ///Barriere
        /// </summary>, 
        public bool? Barriere { get; set; }

        /// <summary> 
        ///FeuEntree
        /// </summary>, 
        public bool? FeuEntree { get; set; }

        /// <summary> 
        ///FeuSortie
        /// </summary>, 
        public bool? FeuSortie { get; set; }

        /// <summary> 
        /// RelaisEnService
        /// </summary>, 
        public int? RelaisEnService { get; set; }

        /// <summary> 
        ///RelaisEntreeValidationEntree
        /// </summary>, 
        public int? RelaisEntreeValidationEntree { get; set; }

        /// <summary> 
        ///RelaisEntreeValidationSortie
        /// </summary>, 
        public int? RelaisEntreeValidationSortie { get; set; }

        /// <summary> 
        ///RelaisEntreeAnnulation
        /// </summary>, 
        public int? RelaisEntreeAnnulation { get; set; }

        /// <summary> 
        ///RelaisEntreeIdentificationEntree
        /// </summary>, 
        public int? RelaisEntreeIdentificationEntree { get; set; }

        /// <summary> 
        ///RelaisEntreeIdentificationSortie
        /// </summary>, 
        public int? RelaisEntreeIdentificationSortie { get; set; }

        /// <summary> 
        ///RelaisAccesAutoriseBadgeAcces
        /// </summary>, 
        public int? RelaisAccesAutoriseBadgeAcces { get; set; }

        /// <summary> 
        ///RelaisAccesAutoriseBadgePesage
        /// </summary>, 
        public int? RelaisAccesAutoriseBadgePesage { get; set; }
    }
    /// <summary>
    /// Point d'entrée
    /// </summary>
    [Table(nameof(PMPointAcces))]
    [CalcRef(typeof(PMPointAcces), nameof(Id))]
    public class PMPointAcces : PMPointPassage
    {
        /// <summary>
        /// The PMPointPassage constructor runs first, so collections, Actif and Id are already set
        /// when this body runs. The Id comes from the base table, which all access points, bridges
        /// and plain passage points share. This body adds the access-point defaults, including a
        /// bridge access delay of 20.
        /// </summary>
        public PMPointAcces()
        {
            Actif = true;
            SensPassage = 0;
            Type = 0;
            DelaiAccesPont = 20;
        }

        /// <summary>
        /// SensPassage
        /// </summary>, 
        public int SensPassage { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }


        /// <summary>
        /// Optional reference to an FGDestination. The constructor leaves it null.
        /// </summary>
        public virtual FGDestination FGDestination { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(56)]
        public override string CalcReference { get; set; }

        /// <summary>
        /// The bridge this access point belongs to. PMPont.PMPointAcces holds the other side.
        /// </summary>
        public virtual PMPont PMPont { get; set; }

        /// <summary>
        /// Delai Accès au pont
        /// </summary>, 
        public int? DelaiAccesPont { get; set; }
    }
    /// <summary>
    /// Point de passage camion
    /// </summary>
    [Table(nameof(PMPointPassage))]
    [CalcRef(typeof(PMPointPassage), " - ", nameof(Id), nameof(Designation))]
    public class PMPointPassage
    {
        /// <summary>
        /// Runs for PMPointPassage itself and before the PMPont and PMPointAcces constructors, so
        /// every derived instance also gets these eight collections and a base-table Id.
        /// </summary>
        public PMPointPassage()
        {
            PMBorne = new System.Collections.Generic.HashSet<PMBorne>();
            PMCamera = new System.Collections.Generic.HashSet<PMCamera>();
            PMCameraLAPI = new System.Collections.Generic.HashSet<PMCameraLAPI>();
            PMDetecteurRadioactivite = new System.Collections.Generic.HashSet<PMDetecteurRadioactivite>();
            PMModuleES = new System.Collections.Generic.HashSet<PMModuleES>();
            PMTagRFID = new System.Collections.Generic.HashSet<PMTagRFID>();
            PMBarriere = new System.Collections.Generic.HashSet<PMBarriere>();
            PMAfficheur = new System.Collections.Generic.HashSet<PMAfficheur>();
            Actif = true;
            try
            {
                // Queries the base set. Under the table-per-type mapping every PMPont and
                // PMPointAcces also has a row in the PMPointPassage table, so one increment serves
                // all three types. Example: after passage point 3 and bridge 4, the next access
                // point gets 5.
                Id = new workEntities().PMPointPassage.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }

        }
        /// <summary>
        /// Identifiant
        /// </summary>, 
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Actif
        /// </summary>, 
        public bool Actif { get; set; }

        /// <summary>
        /// ModeAutonomeDisponible and ModeAutonomeActif are separate stored flags, and no code here
        /// ties one to the other.
        /// </summary>
        public bool ModeAutonomeDisponible { get; set; }

        public bool ModeAutonomeActif { get; set; }

        /// <summary>
        /// EF validation rejects values longer than 20 characters.
        /// </summary>
        [StringLength(20)]
        public string UrlServiceAutonome { get; set; }

        /// <summary>
        /// Optional link to a PBPlanning, left null by the constructor.
        /// </summary>
        public virtual PBPlanning PBPlanning { get; set; }


        /// <summary>
        /// Declared virtual so PMPont and PMPointAcces can override it with their own attributes.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(56)]
        public virtual string CalcReference { get; set; }

        /// <summary>
        /// These collections pair with the PMPointPassage references on the device classes, e.g.
        /// PMCameraLAPI, PMModuleES and PMTagRFID.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<PMBorne> PMBorne { get; set; }
        public virtual System.Collections.Generic.ICollection<PMCamera> PMCamera { get; set; }
        public virtual System.Collections.Generic.ICollection<PMCameraLAPI> PMCameraLAPI { get; set; }
        public virtual System.Collections.Generic.ICollection<PMDetecteurRadioactivite> PMDetecteurRadioactivite { get; set; }
        public virtual System.Collections.Generic.ICollection<PMModuleES> PMModuleES { get; set; }
        public virtual System.Collections.Generic.ICollection<PMBarriere> PMBarriere { get; set; }
        public virtual System.Collections.Generic.ICollection<PMTagRFID> PMTagRFID { get; set; }
        public virtual System.Collections.Generic.ICollection<PMAfficheur> PMAfficheur { get; set; }
    }
    /// <summary>
    /// Pont de pesée
    /// </summary>
    [Table(nameof(PMPont))]
    [CalcRef(typeof(PMPont), nameof(Id))]
    public class PMPont : PMPointPassage
    {
        /// <summary>
        /// The base constructor has already assigned Id from the shared PMPointPassage sequence.
        /// This body adds bridge defaults: SeuilBas 500 and Visuel 1.
        /// </summary>
        public PMPont()
        {
            Actif = true;
            Visuel = 1;
            SeuilBas = 500;
            SensPassage = 0;
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(56)]
        public override string CalcReference { get; set; }

        /// <summary>
        /// A non-nullable decimal, so every bridge stores a threshold. New bridges start at 500.
        /// </summary>
        public decimal SeuilBas { get; set; }

        /// <summary>
        /// SensPassage
        /// </summary>, 
        public int SensPassage { get; set; }

        /// <summary>
        /// Masquer le poids sur la borne entrée
        /// </summary>, 
        public bool MasquerPoidsSurBorne { get; set; }

        /// <summary>
        /// Evacuation du pont par bouton spécifique, 
        /// </summary>
        public bool EvacuationPontParESC { get; set; }

        /// <summary>
        /// Evacuation du pont par temporisation
        /// </summary>, 
        public bool EvacuationPontParTemporisation { get; set; }

        /// <summary>
        /// durée de la temporisation d'évacuation du pont
        /// </summary>, 
        public int? TemporisationEvacuationPont { get; set; }

        /// <summary>
        ///  Affichage du poids à l'arrivée
        /// </summary>, 
        public bool AutorisationImpressionPoidsBrut { get; set; }

        /// <summary>
        /// Identification des camions par Immatriculation
        /// </summary>,
        public bool IdentificationParImmatriculation { get; set; }

        /// <summary>
        /// Autorisation des campions avec immatriculation inconnue
        /// </summary>, 
        public bool AutorisationImmatriculationInconnue { get; set; }

        /// <summary>
        /// Identification des camions par code SAS
        /// </summary>, 
        public bool? IdentificationParCodeAleatoire { get; set; }

        /// <summary>
        /// Identification des camions par code Badge
        /// </summary>, 
        public bool? IdentificationParCodeBadge { get; set; }

        /// <summary>
        /// Identifiant du visuel associé
        /// </summary>
        public int? Visuel { get; set; }

        /// <summary>
        /// The weighing indicator attached to this bridge. It pairs with PMIndicateur.PMPont.
        /// </summary>
        public virtual PMIndicateur PMIndicateur { get; set; }

        public bool? GestionQuaiTransfert { get; set; }

        /// <summary>
        /// A plain nullable int rather than a navigation property. Nothing in these classes links
        /// it to a PMModuleES entity.
        /// </summary>
        public int? PMModuleES_QuaiTransfert { get; set; }

        /// <summary>
        /// Access points whose PMPont reference points to this bridge.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<PMPointAcces> PMPointAcces { get; set; }
    }
    /// <summary>
    /// PMReseau
    /// </summary>
    [Table(nameof(PMReseau))]
    [CalcRef(typeof(PMReseau), nameof(Id))]
    public class PMReseau
    {
        /// <summary>
        /// Assigns only the Id, by the same max-plus-one scheme. Designation has no Required
        /// attribute here, so a network entry can be saved without one.
        /// </summary>
        public PMReseau()
        {
            try
            {
                Id = new workEntities().PMReseau.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }
        }
        /// <summary>
        /// Identifiant
        /// </summary>, 
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// AdresseIp
        /// </summary>, 
        [StringLength(20)]
        public string AdresseIp { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Computed by the database. The length limit of 82 is used only for validation.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(82)]
        public string CalcReference { get; set; }
    }
    /// <summary>
    /// TagRFID
    /// </summary>
    [Table(nameof(PMTagRFID))]
    [CalcRef(typeof(PMTagRFID), " - ", nameof(Id), nameof(Designation))]
    public class PMTagRFID
    {
        /// <summary>
        /// Marks the tag active and assigns the next Id from the PMTagRFID table, or 1 if the query
        /// throws.
        /// </summary>
        public PMTagRFID()
        {
            Actif = true;
            try
            {
                Id = new workEntities().PMTagRFID.Max(p => p.Id) + 1;

            }
            catch (Exception)
            {
                Id = 1;
            }
        }
        /// <summary>
        /// Identifiant
        /// </summary>, 
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        /// <summary>
        /// Designation
        /// </summary>, 
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Actif
        /// </summary>,
        public bool Actif { get; set; }

        /// <summary>
        /// Type
        /// </summary>, 
        public int Type { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }


        /// <summary>
        /// A tag can reference a link, a passage point and a terminal independently. Each reference
        /// is optional.
        /// </summary>
        public virtual PMLiaison PMLiaison { get; set; }
        public virtual PMPointPassage PMPointPassage { get; set; }

        public virtual PMBorne PMBorne { get; set; }
    }
    /// <summary>
    /// PPTypePassage
    /// </summary>
    [Table(nameof(PPTypePassage))]
    [CalcRef(typeof(PPTypePassage), " - ", nameof(Id), nameof(Designation))]
    public class PPTypePassage
    {
        /// <summary>
        /// Does nothing. The string Id has no default, so callers must set it before saving.
        /// </summary>
        public PPTypePassage()
        {
        }
        /// <summary>
        /// EF6 generates store values only for numeric or GUID keys by convention, so this string
        /// key must be supplied by the caller.
        /// </summary>
        [StringLength(20)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    }
    /// <summary>
    /// PPZone
    /// </summary>
    [Table(nameof(PPZone))]
    [CalcRef(typeof(PPZone), " - ", nameof(Id), nameof(Designation))]
    public class PPZone
    {
        /// <summary>
        /// Initialises only the link collection. Id is marked DatabaseGeneratedOption.None and no
        /// Max query runs here, so the caller must set it before saving.
        /// </summary>
        public PPZone()
        {
            PPZone_GroupePeripherique = new System.Collections.Generic.HashSet<PPZone_GroupePeripherique>();
        }
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Link rows that attach this zone to access points and bridges.
        /// </summary>
        public virtual System.Collections.Generic.ICollection<PPZone_GroupePeripherique> PPZone_GroupePeripherique { get; set; }
    }
    /// <summary>
    /// A link entity. Each row can reference a zone, an access point and a bridge, all through
    /// optional navigations.
    /// </summary>
    public class PPZone_GroupePeripherique
    {
        public PPZone_GroupePeripherique()
        {
            // The Guid is created in code only when workEntities.IsSQLiteDataBase is true.
            // Otherwise the constructor leaves Id unset.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
        public System.Guid Id { get; set; }

        public virtual PMPointAcces PMPointAcces { get; set; }
        public virtual PMPont PMPont { get; set; }
        public virtual PPZone PPZone { get; set; }
    }
    /// <summary>
    /// Maps the diagram table with lowercase column names taken directly from the property names.
    /// </summary>
    public class sysdiagrams
    {
        [Required]
        [StringLength(128)]
        public string name { get; set; }

        public int principal_id { get; set; }

        /// <summary>
        /// Key is required because diagram_id does not match the Id or ClassNameId naming that EF
        /// uses to find keys.
        /// </summary>
        [Key]
        public int diagram_id { get; set; }

        public Nullable<int> version { get; set; }

        /// <summary>
        /// Stored as raw bytes and never interpreted in these classes.
        /// </summary>
        public byte[] definition { get; set; }
    }
    /// <summary>
    /// Derived from TKObjet. Its table holds only BorderSize, joined to the TKObjet row with the
    /// same Id.
    /// </summary>
    [Table(nameof(TKCadre))]
    public class TKCadre : TKObjet
    {
        public int BorderSize { get; set; }

        public TKCadre()
        {
        }
    }
    [Table(nameof(TKImage))]
    public class TKImage : TKObjet
    {
        /// <summary>
        /// Image content is kept as a byte array in this type's own table.
        /// </summary>
        public byte[] Image { get; set; }

        public TKImage()
        {
        }
    }
    /// <summary>
    /// Base type for ticket layout elements. Position and size are decimals, and each element may
    /// belong to one TKTicket. The int Id has no DatabaseGenerated attribute, so EF6 treats it as a
    /// store-generated identity key by convention.
    /// </summary>
    [Table(nameof(TKObjet))]
    [CalcRef(typeof(TKObjet), " - ", nameof(Id))]
    public class TKObjet
    {
        public int Id { get; set; }

        /// <summary>
        /// Unlike the equipment classes, this CalcReference is not marked Computed, so EF writes
        /// whatever value the object holds.
        /// </summary>
        public string CalcReference { get; set; }

        public decimal Left { get; set; }

        public decimal Top { get; set; }

        public decimal Height { get; set; }

        public decimal Width { get; set; }

        /// <summary>
        /// Inverse of TKTicket.TKObjet.
        /// </summary>
        public virtual TKTicket TKTicket { get; set; }

    }
    /// <summary>
    /// Shared text formatting for the text-block subtypes below. Each subtype adds its own table
    /// joined by Id.
    /// </summary>
    [Table(nameof(TKTextBlock))]
    public class TKTextBlock : TKObjet
    {
        public int FontSize { get; set; }

        public string FontStyle { get; set; }

        /// <summary>
        /// LeftAlign and Align are stored independently, and no code here keeps the two consistent.
        /// </summary>
        public bool LeftAlign { get; set; }

        public bool Cadre { get; set; }

        public string Align { get; set; }

        /// <summary>
        /// Colours are free-form strings with no format enforced here.
        /// </summary>
        public string FontColor { get; set; }

        public string BackgroundColor { get; set; }

        public TKTextBlock()
        {
        }
    }
    [Table(nameof(TKTextBlockCombinedProperties))]
    public class TKTextBlockCombinedProperties : TKTextBlock
    {
        /// <summary>
        /// String properties without StringLength map to unbounded text columns by EF6 convention.
        /// </summary>
        public string ChaineFormat { get; set; }

        public string Separateur { get; set; }

        public TKTextBlockCombinedProperties()
        {
        }
    }
    [Table(nameof(TKTextBlockFlatPropertiesList))]
    public class TKTextBlockFlatPropertiesList : TKTextBlock
    {
        /// <summary>
        /// Headers, Colonnes, Rows and TotColumns are stored as opaque strings. Their format is not
        /// checked in this class.
        /// </summary>
        public string Headers { get; set; }

        public string Colonnes { get; set; }

        public string Rows { get; set; }

        public string TotColumns { get; set; }

        public bool Totalise { get; set; }

        public string NullColumnFilter { get; set; }

        public bool NullColumnFilterFromRows { get; set; }

        public TKTextBlockFlatPropertiesList()
        {
        }
    }
    [Table(nameof(TKTextBlockPMessage))]
    public class TKTextBlockPMessage : TKTextBlock
    {
        public int Valeur { get; set; }

        public TKTextBlockPMessage()
        {
        }
    }
    [Table(nameof(TKTextBlockPMessageFromProperty))]
    public class TKTextBlockPMessageFromProperty : TKTextBlock
    {
        public string PropertyName { get; set; }

        public TKTextBlockPMessageFromProperty()
        {
        }
    }
    [Table(nameof(TKTextBlockPropertiesList))]
    public class TKTextBlockPropertiesList : TKTextBlock
    {
        public string PropertyCollection { get; set; }

        public string Colonnes { get; set; }

        /// <summary>
        /// Take and OrderColumn are stored settings only. Nothing here validates them, so Take may
        /// be zero or negative.
        /// </summary>
        public int Take { get; set; }

        public string OrderColumn { get; set; }

        public bool Desk { get; set; }

        public bool Concat { get; set; }

        public string StringConcat { get; set; }

        public TKTextBlockPropertiesList()
        {
        }
    }
    [Table(nameof(TKTextBlockPropriete))]
    public class TKTextBlockPropriete : TKTextBlock
    {
        public string Propriete { get; set; }

        public string StringFormat { get; set; }

        public TKTextBlockPropriete()
        {
        }
    }
    [Table(nameof(TKTextBlockValeur))]
    public class TKTextBlockValeur : TKTextBlock
    {
        public string Libelle { get; set; }

        public TKTextBlockValeur()
        {
        }
    }
    /// <summary>
    /// Root of a ticket layout. Its elements are reached through the TKObjet collection.
    /// </summary>
    [Table(nameof(TKTicket))]
    [CalcRef(typeof(TKTicket), nameof(Id))]
    public class TKTicket
    {
        public TKTicket()
        {
            // Initialised so elements can be added to a new ticket before it is saved.
            TKObjet = new System.Collections.Generic.HashSet<TKObjet>();
        }
        /// <summary>
        /// A string key that EF does not generate, so the caller must assign it before saving.
        /// </summary>
        public string Id { get; set; }

        public string TypeOfTicket { get; set; }

        /// <summary>
        /// Not marked Computed, so EF persists the value set in code.
        /// </summary>
        public string CalcReference { get; set; }

        public string Libelle { get; set; }

        public string Font { get; set; }

        public bool Paysage { get; set; }

        public int Format { get; set; }

        public decimal LeftMargin { get; set; }

        public decimal RightMargin { get; set; }

        public decimal TopMargin { get; set; }

        public decimal BottomMargin { get; set; }

        public virtual System.Collections.Generic.ICollection<TKObjet> TKObjet { get; set; }

    }
}
