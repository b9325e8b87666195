/*
 * Maps the FGConditionnement table: a string-keyed entry with a required designation, an integer
 * type and an active flag, plus creation and modification stamp columns left for callers to fill.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{   
    [Table("FGConditionnement")]
    [CalcRef(typeof(FGConditionnement), " - ", "Id", "Designation")]
    public class FGConditionnement
    {
        public FGConditionnement()
        {
            Actif = true;
            // TypeConditionnement is int?, so this line starts new rows at 0 instead of null; this
            // class does not define what 0 stands for.
            TypeConditionnement = 0;
        }

        [StringLength(20)]
        public string Id { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only values during validation, so every
        /// saved row needs a non-blank Designation of at most 50 characters.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        public int? TypeConditionnement { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }

        public bool Actif { get; set; }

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
