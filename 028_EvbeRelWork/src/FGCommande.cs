/*
 * Maps one FGCommande row: a string key, a CalcReference computed by the database, single
 * references to FGOrigine, FGDestination, FGProduit and FGTiers, a collection of FGBadge_Commande
 * links, and creation/modification stamps. The CalcRef attribute names Id as its only source
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGCommande), "Id")]
    [Table("FGCommande")]
    public class FGCommande
    {
        /// <summary>
        /// FGBadge_Commande starts as an empty set, so code can add links to a new order with Add
        /// before it is saved or loaded.
        /// </summary>
        public FGCommande()
        {
            this.FGBadge_Commande = new HashSet<FGBadge_Commande>();
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        /// <summary>
        /// Computed means the database fills this column and the mapper never writes it. The value
        /// is only read back after an insert or update, so it is null on a new object until it is
        /// saved.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(41)]
        public string CalcReference { get; set; }
    
        public virtual FGOrigine FGOrigine { get; set; }
        public virtual FGDestination FGDestination { get; set; }
        public virtual FGProduit FGProduit { get; set; }
        public virtual FGTiers FGTiers { get; set; }
        public virtual ICollection<FGBadge_Commande> FGBadge_Commande { get; set; }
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
    }
}
