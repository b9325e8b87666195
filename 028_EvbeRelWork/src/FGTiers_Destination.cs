/*
 * Links one FGTiers to one FGDestination as a row of its own, with a Guid key, audit stamps and a
 * CalcReference that the database computes from Id. Because each pairing is a separate entity, it
 * carries its own creation and modification data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGTiers_Destination), "Id")]
    [Table("FGTiers_Destination")]
    public class FGTiers_Destination
    {
        /// <summary>
        /// A new Guid key is made here only for SQLite databases. Otherwise the constructor leaves
        /// Id unassigned.
        /// </summary>
        public FGTiers_Destination()
        {
			if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    
        public Guid Id { get; set; }
    
        public virtual FGTiers FGTiers { get; set; }
        public virtual FGDestination FGDestination { get; set; }
        /// <summary>
        /// Unlike most computed references in these entities, this one has no StringLength
        /// annotation. Only the database sets its value.
        /// </summary>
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
