/*
 * Maps a join row linking one FGTiers to one FGProduit, keyed by its own Guid and carrying the
 * same audit columns as the other entities; FGTiers reaches these rows through its FGTiers_Produit
 * collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGTiers_Produit

    [Table("FGTiers_Produit")]
    [CalcRef(typeof(FGTiers_Produit), "Id")]
    public partial class FGTiers_Produit
    {
        public FGTiers_Produit()
        {
            // Only when workEntities.IsSQLiteDataBase is true does the constructor assign a fresh
            // Guid; otherwise the constructor leaves Id unset.
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public virtual FGTiers FGTiers { get; set; }

        public virtual FGProduit FGProduit { get; set; }

        /// <summary>
        /// Computed: read back after saving and never written, and unlike the string-keyed entities
        /// it has no StringLength.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public System.DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public System.DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }


        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }

    #endregion
}
