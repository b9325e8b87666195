/*
 * Maps an origin site with address, identity and contact fields, an optional FGPays and
 * FGTypeOrigine, and collections of badges, orders, FGChantier_Origine links and FGTiers_Origine
 * links. The database computes CalcReference from Id and Designation joined with " - ". Its fields
 * match FGDestination without the access point, quay, product-site and FGCodeTraitementDechet
 * members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGOrigine), " - ", "Id", "Designation")]
    [Table("FGOrigine")]
    public class FGOrigine
    {
        /// <summary>
        /// The four collections start empty, so related rows can be added before saving. Actif
        /// starts true because a bool otherwise defaults to false.
        /// </summary>
        public FGOrigine()
        {
            this.FGBadge = new HashSet<FGBadge>();
            this.FGCommande = new HashSet<FGCommande>();
            this.FGChantier_Origine = new HashSet<FGChantier_Origine>();
            this.FGTiers_Origine = new HashSet<FGTiers_Origine>();
            this.Actif = true;
        }
        [StringLength(20)]
        public string Id { get; set; }
        /// <summary>
        /// Required makes validation fail on a null or empty Designation. StringLength(50) caps it
        /// together with its column.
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
        public virtual FGTypeOrigine FGTypeOrigine { get; set; }
        /// <summary>
        /// These are link entities, not direct sets. Each FGTiers_Origine row holds one FGTiers and
        /// one FGOrigine, so one tiers can be tied to many origins and one origin to many tiers.
        /// </summary>
        public virtual ICollection<FGChantier_Origine> FGChantier_Origine { get; set; }
        public virtual ICollection<FGTiers_Origine> FGTiers_Origine { get; set; }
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
        public Nullable<int> TypeIdentification { get; set; }
    }
}
