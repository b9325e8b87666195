/*
 * Maps an FGCAP row: a designated record that can be switched active or inactive, keyed by a
 * 20-character Id. It references FGTiers, FGOrigine, FGDestination, FGProduit and FGChantier, and
 * owns three collections of FGCAP_ link entities. Audit fields record who created or changed it,
 * from which site, and when.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;

    [CalcRef(typeof(FGCAP), "Id")]
    [Table("FGCAP")]
    public partial class FGCAP
    {
        /// <summary>
        /// Gives each new instance empty link collections and sets it active. Loading from the
        /// database replaces Actif with the stored value.
        /// </summary>
        public FGCAP()
        {
            this.FGCAP_Produit = new HashSet<FGCAP_Produit>();
            this.FGCAP_Destination = new HashSet<FGCAP_Destination>();
            this.FGCAP_Origine = new HashSet<FGCAP_Origine>();
            this.Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        public bool Actif { get; set; }

        public virtual FGTiers FGTiers { get; set; }
        public virtual FGOrigine FGOrigine { get; set; }
        public virtual FGDestination FGDestination { get; set; }
        public virtual FGProduit FGProduit { get; set; }
        public virtual FGChantier FGChantier { get; set; }

        /// <summary>
        /// Database computed and capped at 20 characters, the length of Id, which the CalcRef
        /// attribute names as its source.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(20)]
        public string CalcReference { get; set; }

        public virtual ICollection<FGCAP_Produit> FGCAP_Produit { get; set; }
        public Nullable<System.DateTime> DateCreation { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }
        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }
        public Nullable<System.DateTime> DateModification { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }
        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
        public virtual ICollection<FGCAP_Destination> FGCAP_Destination { get; set; }
        public virtual ICollection<FGCAP_Origine> FGCAP_Origine { get; set; }
    }
}
