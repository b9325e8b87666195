/*
 * Derived window whose extra columns live in PFenetre_PFenetre_Detail while Id stays in PFenetre.
 * It holds two button flags, a RefTable with its PDicoTable, and its POnglet tabs.
 */
using System.Collections.Generic;

namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PFenetre_PFenetre_Detail")]
    public class PFenetre_Detail : PFenetre
    {
        /// <summary>
        /// The base constructor runs first, so both PMenuTabBouton and POnglet start as empty sets.
        /// </summary>
        public PFenetre_Detail()
        {
            POnglet = new HashSet<POnglet>();
        }
        public int? PMessage_Id { get; set; }

        public bool? BPValiderActif { get; set; }

        public bool? BPAnnulerActif { get; set; }

        [StringLength(50)]
        public string RefTable { get; set; }

        public virtual PDicoTable PDicoTable { get; set; }

        public virtual ICollection<POnglet> POnglet { get; set; }

        public int? ProportionOnglet { get; set; }
    }
}
