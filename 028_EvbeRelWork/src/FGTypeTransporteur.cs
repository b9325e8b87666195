/*
 * Maps one row of the FGTypeTransporteur table through Entity Framework. It has the same key,
 * designation, computed reference and audit columns as FGTypeBenne, plus the FGTransporteur rows
 * that refer to this type.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;
    
    [Table("FGTypeTransporteur")]
    [CalcRef(typeof(FGTypeTransporteur), " - ", "Id", "Designation")]
    public partial class FGTypeTransporteur
    {
        public FGTypeTransporteur()
        {
            // Starting with an empty set lets transporters be added to a new instance before it is
            // saved, with no null check.
            this.FGTransporteur = new HashSet<FGTransporteur>();
        }

        [StringLength(20)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Computed by the database, so any value set here is not written on save and is replaced
        /// when the row is read back.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }

        public virtual ICollection<FGTransporteur> FGTransporteur { get; set; }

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
