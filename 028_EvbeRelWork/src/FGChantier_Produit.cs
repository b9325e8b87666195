/*
 * Maps one link row joining an FGChantier to an FGProduit, identified by a Guid and carrying audit
 * fields.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;

    [CalcRef(typeof(FGChantier_Produit), "Id")]
    [Table("FGChantier_Produit")]
    public partial class FGChantier_Produit
    {
        /// <summary>
        /// The constructor assigns a new random Guid only when workEntities.IsSQLiteDataBase is
        /// true, so on SQLite each instance has a distinct key before it is saved. Otherwise the
        /// constructor leaves Id unassigned.
        /// </summary>
        public FGChantier_Produit()
        {
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FGChantier FGChantier { get; set; }
        public virtual FGProduit FGProduit { get; set; }

        /// <summary>
        /// Filled by the database and never sent by Entity Framework.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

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
    }
}
