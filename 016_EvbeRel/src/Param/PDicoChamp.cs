/*
 * Maps PDicoChamp rows, keyed by the RefTable and RefChamp pair. Each row links to its type, its
 * unit, two PDicoTable references and its dependances, and holds the PChamp, PColonne and POnglet
 * collections.
 */
using System.Collections.Generic;

namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PDicoChamp")]
    public class PDicoChamp
    {
        /// <summary>
        /// All four collections start empty, so a new instance can be filled or enumerated without
        /// null checks.
        /// </summary>
        public PDicoChamp()
        {
            PChamp = new HashSet<PChamp>();
            PColonne = new HashSet<PColonne>();
            PDicoDependance = new HashSet<PDicoDependance>();
            POnglet = new HashSet<POnglet>();
        }
        /// <summary>
        /// Key order is RefTable then RefChamp, so a field name only has to be unique within its
        /// table.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(50)]
        public string RefTable { get; set; }

        [Key]
        [Column(Order = 1)]
        [StringLength(50)]
        public string RefChamp { get; set; }

        /// <summary>
        /// An int?, like the id parameter of Messages.getMessage, so it can be passed straight in;
        /// null gives Notwrited.
        /// </summary>
        public int? PMessage_Id { get; set; }

        /// <summary>
        /// Up to 20 characters, the same limit as PTypeChamp.Id.
        /// </summary>
        [StringLength(20)]
        public string PTypeChamp_Id { get; set; }

        [StringLength(50)]
        public string RefTableLiaison { get; set; }

        [StringLength(50)]
        public string RefChampLiaison { get; set; }

        [StringLength(50)]
        public string RefChampAfficheLiaison { get; set; }

        public int? Taille { get; set; }

        public int? Min { get; set; }

        public int? Max { get; set; }

        public int? Precision { get; set; }



        public virtual ICollection<PChamp> PChamp { get; set; }

        public virtual ICollection<PColonne> PColonne { get; set; }

        public virtual PTypeChamp PTypeChamp { get; set; }

        public virtual PDicoTable PDicoTable { get; set; }

        /// <summary>
        /// A second, separate navigation to PDicoTable; it is a distinct relationship from
        /// PDicoTable above, not an alias.
        /// </summary>
        public virtual PDicoTable PDicoTable1 { get; set; }
        /// <summary>
        /// Up to 6 characters, the same limit as Unite.Id.
        /// </summary>
        [StringLength(6)]
        public string Unite_Id { get; set; }

        public virtual Unite Unite { get; set; }

        public virtual ICollection<PDicoDependance> PDicoDependance { get; set; }

        /// <summary>
        /// A single reference beside the PDicoDependance collection, because PDicoDependance is
        /// keyed by its Niveau2 pair alone.
        /// </summary>
        public virtual PDicoDependance PDicoDependance1 { get; set; }


        public virtual ICollection<POnglet> POnglet { get; set; }
    }
}
