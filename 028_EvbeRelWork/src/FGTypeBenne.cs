/*
 * Maps one row of the FGTypeBenne table through Entity Framework. Each row has a string key, a
 * required designation, a reference computed by the database, two optional decimal weights, and
 * creation and modification audit columns. The FGBenne rows tied to this type are reached through
 * a navigation collection.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;
    
    [Table("FGTypeBenne")]
    [CalcRef(typeof(FGTypeBenne), " - ", "Id", "Designation")]
    public partial class FGTypeBenne
    {
        /// <summary>
        /// Unlike the FGTypeTransporteur constructor, this one does not create the navigation
        /// collection, so FGBenne holds only what the context or caller assigns to it.
        /// </summary>
        public FGTypeBenne()
        {
	
        }
    
        [StringLength(20)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Filled by the database, so Entity Framework leaves it out of inserts and updates and
        /// reads it back afterwards.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
	
        public Nullable<decimal> Tare { get; set; }

        public Nullable<decimal> PTAC { get; set; }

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

        public virtual ICollection<FGBenne> FGBenne { get; set; }

    }

}
