/*
 * Joins one FGTiers to one FGOrigine in its own table. Each row is keyed by a Guid and has audit
 * stamps and a CalcReference that the database computes from Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGTiers_Origine), "Id")]
    [Table("FGTiers_Origine")]
    public class FGTiers_Origine
    {
        /// <summary>
        /// The key is generated in memory with Guid.NewGuid() only when
        /// workEntities.IsSQLiteDataBase is true. On other databases this constructor leaves Id
        /// unassigned.
        /// </summary>
        public FGTiers_Origine()
        {
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
        public Guid Id { get; set; }
    
        /// <summary>
        /// Neither reference is Required, so nothing here prevents a link row with one side
        /// missing.
        /// </summary>
        public virtual FGTiers FGTiers { get; set; }
        public virtual FGOrigine FGOrigine { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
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
