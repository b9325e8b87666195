/*
 * Application parameter row for table PGParametre: activity mode, badge code handling, default
 * PTAC, and numbering and display options. It links to an activity, a site, a planning and badge
 * site codes. FHPesees.AffectationNumero reads the first row for NumeroParActivite and the site
 * Id.
 */
namespace EvbeRel.Work
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using WorkEntities.Attributes;

    [Table("PGParametre")]
    [CalcRef(typeof(PGParametre), "Id")]
    public class PGParametre
    {
        public PGParametre()
        {
            this.PGCodeSiteBadge = new HashSet<PGCodeSiteBadge>();

            /* 0 = Mode débutant */ this.ModeFonctionnementActivite = 0;
            this.AutorisationSaisiePoidsParOperateur = false;
            this.ForcerPeseesBorneEnDoublePesee = false;
            this.GestionCodeSiteSurBadge = false;

            /* Longueur du code sur les badges sans code site */this.LongueurCodeBadge = 5;

            // New parameter rows get a default PTAC of 44000; the property stays nullable.
            this.PTACParDefaut = (decimal) 44000;

            this.IdNumeriqueAutomatique = false;
        }

        /// <summary>
        /// Not generated by the database, so the caller sets Id.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        public int ModeFonctionnementActivite { get; set; }

        public bool AutorisationSaisiePoidsParOperateur { get; set; }
        
        public int ModeCalculPoidsNet { get; set; }

        public bool GestionCodeSiteSurBadge { get; set; }

        public int LongueurCodeBadge { get; set; }

        public bool ForcerPeseesBorneEnDoublePesee { get; set; }
		
        public decimal? PTACParDefaut { get; set; }


        public bool? IdentificationParQRCode { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public virtual PAActivite PAActivite { get; set; }
        public virtual ICollection<PGCodeSiteBadge> PGCodeSiteBadge { get; set; }
        /// <summary>
        /// Its Id drives the per-site maximum search in the fallback path of AffectationNumero.
        /// </summary>
        public virtual V_Site V_Site { get; set; }

        public int? LongueurCodeAleatoire { get; set; }

        public bool? EnregistrementNouveauVehicule { get; set; }

        public int? Theme { get; set; }

        public bool? IdNumeriqueAutomatique { get; set; }

        public bool? EnregistrementMouvementRadioactif { get; set; }

        public virtual PBPlanning PBPlanning { get; set; }

        /// <summary>
        /// AffectationNumero tests it with == true, so null behaves as false and the identity
        /// numbering is used.
        /// </summary>
        public bool? NumeroParActivite { get; set; }

        public bool? RappelInformationsDernierePeseeVehicule { get; set; }
    }
}
