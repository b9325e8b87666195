/*
 * Maps an FGClassePollution row: a lookup with a one-character Id, a designation of up to 50
 * characters, a database-computed reference, and creation and modification audit fields.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;

    [CalcRef(typeof(FGClassePollution), "Id")]
    [Table("FGClassePollution")]
    public partial class FGClassePollution
    {
        /// <summary>
        /// The constructor is empty because the entity has no collections to initialize and no
        /// active flag to default.
        /// </summary>
        public FGClassePollution()
        {
        }

        /// <summary>
        /// StringLength(1) makes any Id longer than one character fail validation.
        /// </summary>
        [StringLength(1)]
        public string Id { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(52)]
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
