/*
 * Maps an FGCodeNomenclatureDechet row: a code of up to 10 characters with a designation of up to
 * 300, audit fields, and a collection of FGProduit entities.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("FGCodeNomenclatureDechet")]
    public partial class FGCodeNomenclatureDechet
    {
        /// <summary>
        /// Initializes the FGProduit collection empty so it is never null on a new instance.
        /// </summary>
        public FGCodeNomenclatureDechet()
        {
            this.FGProduit = new HashSet<FGProduit>();
        }

        [StringLength(10)]
        public string Id { get; set; }

        [StringLength(300)]
        public string Designation { get; set; }

        /// <summary>
        /// Unlike the other types here, this one declares no CalcRef attribute, yet the database
        /// still computes this column, up to 311 characters.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(311)]
        public string CalcReference { get; set; }

        public virtual ICollection<FGProduit> FGProduit { get; set; }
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
