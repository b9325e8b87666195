/*
 * Maps the FGChariot table: a string-keyed entity with an optional tare, an active flag and
 * creation and modification stamp columns; unlike its neighbours, it carries no CalcRef attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;
using System;

namespace EvbeRel.Work
{
    [Table("FGChariot")]
    public class FGChariot
    {
        public FGChariot()
        {
            // Actif is bool?, so without this line a new instance would be null rather than false;
            // EF replaces the value with the stored one when it loads a row.
            Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        public decimal? Tare { get; set; }

        public bool? Actif { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(21)]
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
