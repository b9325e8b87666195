/*
 * Maps the FGSensMouvement table: a string-keyed entry with a required designation, an active
 * flag, a nullable Sens integer and creation and modification stamp columns, plus the FGBadge rows
 * tied to it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using WorkEntities.Attributes;
using System;

namespace EvbeRel.Work
{
    [Table("FGSensMouvement")]
    [CalcRef(typeof(FGSensMouvement), " - ", "Id", "Designation")]
    public class FGSensMouvement
    {
        public FGSensMouvement()
        {
            // New instances start active and with an empty badge set, so callers can add badges
            // right away without null checks.
            Actif = true;
            FGBadge = new HashSet<FGBadge>();
        }

        [StringLength(20)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }

        public bool Actif { get; set; }

        /// <summary>
        /// Sens is a nullable integer with no allowed values defined here, so both null and any int
        /// pass validation.
        /// </summary>
        public int? Sens { get; set; }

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

        public virtual ICollection<FGBadge> FGBadge { get; set; }
    }
}
