/*
 * Maps PDicoTable rows, keyed by RefTable, with an optional message id, an icon, a DonneeLourde
 * string, and collections of the columns, fields, windows and tabs linked to the table.
 */
using System.Collections.Generic;

namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PDicoTable")]
    public class PDicoTable
    {
        /// <summary>
        /// All seven collections start empty, so a new instance can be filled without null checks.
        /// </summary>
        public PDicoTable()
        {
            PColonne = new HashSet<PColonne>();
            PDicoChamp = new HashSet<PDicoChamp>();
            PDicoChamp1 = new HashSet<PDicoChamp>();
            PFenetre_PFenetre_Detail = new HashSet<PFenetre_Detail>();
            PFenetre_PFenetre_Liste = new HashSet<PFenetre_Liste>();
            PFenetre_PFenetre_Liste1 = new HashSet<PFenetre_Liste>();
            POnglet = new HashSet<POnglet>();
        }
        [Key]
        [StringLength(50)]
        public string RefTable { get; set; }

        public int? PMessage_Id { get; set; }

        /// <summary>
        /// Stored as raw bytes; no size limit is declared.
        /// </summary>
        public byte[] Icone { get; set; }


        [StringLength(20)]
        public string DonneeLourde { get; set; }


        public virtual ICollection<PColonne> PColonne { get; set; }

        public virtual ICollection<PDicoChamp> PDicoChamp { get; set; }

        /// <summary>
        /// A second PDicoChamp collection, matching the two PDicoTable navigations on PDicoChamp.
        /// </summary>
        public virtual ICollection<PDicoChamp> PDicoChamp1 { get; set; }

        public virtual ICollection<PFenetre_Detail> PFenetre_PFenetre_Detail { get; set; }

        public virtual ICollection<PFenetre_Liste> PFenetre_PFenetre_Liste { get; set; }

        /// <summary>
        /// Likewise matches the two PDicoTable navigations on PFenetre_Liste.
        /// </summary>
        public virtual ICollection<PFenetre_Liste> PFenetre_PFenetre_Liste1 { get; set; }


        public virtual ICollection<POnglet> POnglet { get; set; }
    }
}
