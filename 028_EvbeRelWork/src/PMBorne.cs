/*
 * Terminal configuration for table PMBorne: numbering, station, type, pass direction, and printer
 * and badge reader options. It holds relay assignments for weighing and access signals, barrier
 * and light flags, and links to a connection, a passage point and radioactivity detectors. The
 * constructor fills every default and sets Id to one above the highest Id in the table.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Linq;
    using WorkEntities.Attributes;

    [Table("PMBorne")]
    [CalcRef(typeof(PMBorne), " - ", "Id", "Designation")]
    public class PMBorne
    {
        /// <summary>
        /// Runs on every construction, including when EF builds instances while loading rows; in
        /// that case the loaded Id replaces the computed one.
        /// </summary>
        public PMBorne()
        {
            this.Actif = true;
            this.PMDetecteurRadioactivite = new HashSet<PMDetecteurRadioactivite>();
            /* numéro borne par défaut*/this.NoBorne = 1;

            /* 0 - Sens entree-sortie*/this.SensPassage = 0;

            // borne 1  c'est automatique.
            try
            {
                // One above the current highest Id: with terminals 1, 2 and 5, the new one gets 6.
                // Max on an empty table throws, and the catch turns that into 1, as it does any
                // other failure.
                this.Id = new workEntities().PMBorne.Max(p => p.Id) + 1;
            }
            catch (Exception) { this.Id = 1; }

            /* numéro station par défaut*/this.NoStation = 1;
		
            /* 0 - Bascule */ this.Type = 0;

            this.LecteurBadge = true;

            this.TypeLecteurBadge = 0;

            this.Imprimante = true;

            this.TypeImprimante = 0;

            this.GestionRelaisSpecifique = false;

            // Relay defaults are 1 for low threshold and access granted, 2 for end of weighing and
            // access refused, and 4 for weighing in progress; the other relays stay null until
            // configured.
            this.TemporisationRelais = 3;

            this.RelaisSeuilBas = 1;

            this.RelaisFinPesee = 2;

            this.RelaisFinPeseeEntree = null;

            this.RelaisFinPeseeSortie = null;

            this.RelaisFinPeseeAvecTare = null;

            this.RelaisPeseeEnCours = 4;
            
            this.RelaisAccesAutorise = 1;

            this.RelaisAccesRefuse = 2;

            this.Barriere = false;

            this.FeuEntree = false;

            this.FeuSortie = false;

            this.RelaisEnService = null;

            this.RelaisEntreeValidationEntree = null;

            this.RelaisEntreeValidationSortie = null;

            this.RelaisEntreeAnnulation = null;

            this.BarriereEntree = false;

            this.RelaisOuvertureManuelleBarriereEntree = null;

            this.RelaisOuvertureManuelleBarriereSortie = null;

            this.RelaisAccesAutoriseBadgeAcces = null;

            this.RelaisAccesAutoriseBadgePesage = null;
        }

        /// <summary>
        /// Not generated by the database, so the value chosen in the constructor is what gets
        /// inserted unless the caller changes it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        public bool Actif { get; set; }

        /// <summary>
        /// NoBorne and NoStation both default to 1, independently of the Id computed in the
        /// constructor.
        /// </summary>
        public int NoBorne { get; set; }

        public int NoStation { get; set; }

        public int Type { get; set; }

        public int SensPassage { get; set; }

        public bool Imprimante { get; set; }

        public int? TypeImprimante { get; set; }

        public int? ImprimanteAutreBorne { get; set; }

        //        1 : Lecteur série 9 bytes
        //2 : Lecteur série 12 bytes
        //3 : Lecteur HID 100h
        //4 : Lecteur HID Keyb
        public bool LecteurBadge { get; set; }

        public int? TypeLecteurBadge { get; set; }

        [StringLength(56), DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public int TemporisationRelais { get; set; }

        public bool GestionRelaisSpecifique { get; set; }

        public int? RelaisSeuilBas { get; set; }

        public int? RelaisFinPesee { get; set; }

        public int? RelaisFinPeseeEntree { get; set; }

        public int? RelaisFinPeseeSortie { get; set; }

        public int? RelaisFinPeseeAvecTare { get; set; }

        public int? RelaisPeseeEnCours { get; set; }

        public int? RelaisAccesAutorise { get; set; }

        public int? RelaisAccesRefuse { get; set; }

        public int? RelaisEnService { get; set; }

        public int? RelaisEntreeValidationEntree { get; set; }

        public int? RelaisEntreeValidationSortie { get; set; }

        public int? RelaisEntreeAnnulation { get; set; }

        public int? RelaisEntreeIdentificationEntree { get; set; }

        public int? RelaisEntreeIdentificationSortie { get; set; }

        public bool Barriere { get; set; }

        public bool FeuEntree { get; set; }
        
        public bool FeuSortie { get; set; }

        public bool? BarriereEntree { get; set; }

        public int? RelaisOuvertureManuelleBarriereEntree { get; set; }

        public int? RelaisOuvertureManuelleBarriereSortie { get; set; }

        public int? RelaisAccesAutoriseBadgeAcces { get; set; }

        public int? RelaisAccesAutoriseBadgePesage { get; set; }

        /// <summary>
        /// PMCamera carries the same PMLiaison and PMPointPassage references.
        /// </summary>
        public virtual PMLiaison PMLiaison { get; set; }

        public virtual PMPointPassage PMPointPassage { get; set; }

        public virtual ICollection<PMDetecteurRadioactivite> PMDetecteurRadioactivite { get; set; }
    }
}
