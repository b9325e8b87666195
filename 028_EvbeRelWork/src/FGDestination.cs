/*
 * Maps a destination site with address, identity and contact fields. It links the site to badges,
 * orders, FGChantier_Destination and FGTiers_Destination rows, access points, two kinds of
 * PGQuaiTransfert, and product-site rows. The constructor prepares every collection and marks the
 * destination active. The database computes CalcReference from Id and Designation joined with " -
 * ". The scalar fields match FGOrigine, with FGCodeTraitementDechet and the extra collections
 * added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGDestination), " - ", "Id", "Designation")]
    [Table("FGDestination")]
    public class FGDestination
    {
        /// <summary>
        /// Each of the eight collections starts as an empty HashSet, so callers can add related
        /// rows without a null check. Actif is set to true because a bool field otherwise starts
        /// false.
        /// </summary>
        public FGDestination()
        {
            this.FGBadge = new HashSet<FGBadge>();
            this.FGCommande = new HashSet<FGCommande>();
            this.FGChantier_Destination = new HashSet<FGChantier_Destination>();
            this.FGTiers_Destination = new HashSet<FGTiers_Destination>();
            this.PMPointAcces = new HashSet<PMPointAcces>();
            this.Actif = true;
            this.PGQuaiTransfertQuaiHaut = new HashSet<PGQuaiTransfert>();
            this.PGQuaiTransfertQuaiBas = new HashSet<PGQuaiTransfert>();
            this.FGProduit_Destination_Site = new HashSet<FGProduit_Destination_Site>();
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        /// <summary>
        /// Designation is the only Required text field and it feeds CalcReference. Validation fails
        /// when it is null or empty, and StringLength(50) caps it.
        /// </summary>
        [Required()]
        [StringLength(50)]
        public string Designation { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
        [StringLength(50)]
        public string Adresse1 { get; set; }
        [StringLength(50)]
        public string Adresse2 { get; set; }
        [StringLength(50)]
        public string Adresse3 { get; set; }
        [StringLength(10)]
        public string CodePostal { get; set; }
        [StringLength(50)]
        public string Ville { get; set; }
        [StringLength(50)]
        public string Siret { get; set; }
        /// <summary>
        /// Actif is non-nullable, so it is always stored as true or false. It is true unless code
        /// changes it after construction.
        /// </summary>
        public bool Actif { get; set; }
        [StringLength(50)]
        public string Nom { get; set; }
        [StringLength(50)]
        public string Prenom { get; set; }
        public Nullable<int> Civilite { get; set; }
        [StringLength(80)]
        public string Email { get; set; }
        [StringLength(15)]
        public string Tel { get; set; }
        [StringLength(15)]
        public string Mobile { get; set; }
        [StringLength(15)]
        public string Fax { get; set; }
    
        public virtual ICollection<FGBadge> FGBadge { get; set; }
        public virtual ICollection<FGCommande> FGCommande { get; set; }
        public virtual FGPays FGPays { get; set; }
        public virtual FGTypeDestination FGTypeDestination { get; set; }
        public virtual ICollection<FGChantier_Destination> FGChantier_Destination { get; set; }
        public virtual ICollection<FGTiers_Destination> FGTiers_Destination { get; set; }
        public virtual ICollection<PMPointAcces> PMPointAcces { get; set; }
        /// <summary>
        /// These two collections hold the same type, PGQuaiTransfert, through two separate
        /// relationships, so each needs its own set. A row added to the wrong one is attached
        /// through the other relationship.
        /// </summary>
        public virtual ICollection<PGQuaiTransfert> PGQuaiTransfertQuaiHaut { get; set; }
        public virtual ICollection<PGQuaiTransfert> PGQuaiTransfertQuaiBas { get; set; }
        public virtual ICollection<FGProduit_Destination_Site> FGProduit_Destination_Site { get; set; }
        public Nullable<DateTime> DateCreation { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }
        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }
        public Nullable<DateTime> DateModification { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }
        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
        [StringLength(20)]
        public string CodeInsee { get; set; }
        public virtual FGCodeTraitementDechet FGCodeTraitementDechet { get; set; }
        public Nullable<int> TypeIdentification { get; set; }
    }
}
