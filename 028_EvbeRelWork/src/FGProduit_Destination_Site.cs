/*
 * Maps the FGProduit_Destination_Site table: Guid-keyed rows that link an FGProduit, an
 * FGDestination, a V_Site and an FGCodeTraitementDechet, with creation and modification stamp
 * columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGProduit_Destination_Site")]
    [CalcRef(typeof(FGProduit_Destination_Site), " - ", "Id", "Designation")]
    public class FGProduit_Destination_Site
    {
        public FGProduit_Destination_Site()
        {
            // The key is assigned in code only on SQLite; on other databases Id starts as
            // Guid.Empty.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FGProduit FGProduit { get; set; }

        public virtual FGDestination FGDestination { get; set; }

        public virtual V_Site V_Site { get; set; }

        public virtual FGCodeTraitementDechet FGCodeTraitementDechet { get; set; }

        /// <summary>
        /// Because it is Computed, EF leaves this column out of inserts and updates and reads back
        /// the value the database produces; the annotations set no length for it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
}
