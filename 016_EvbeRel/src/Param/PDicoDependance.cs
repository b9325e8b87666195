/*
 * Maps PDicoDependance rows, each linking a Niveau1 table and field pair to a Niveau2 pair, with a
 * Valeur string and two PDicoChamp navigations.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PDicoDependance")]
    public class PDicoDependance 
    {
        [StringLength(50)]
        public string RefTableNiveau1 { get; set; }

        [StringLength(50)]
        public string RefChampNiveau1 { get; set; }

        /// <summary>
        /// Only the Niveau2 pair forms the key, so each Niveau2 pair has at most one row while any
        /// number of rows may share a Niveau1 pair.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(50)]
        public string RefTableNiveau2 { get; set; }

        [Key]
        [Column(Order = 1)]
        [StringLength(50)]
        public string RefChampNiveau2 { get; set; }

        [StringLength(50)]
        public string Valeur { get; set; }

        public virtual PDicoChamp PDicoChamp { get; set; }

        public virtual PDicoChamp PDicoChamp1 { get; set; }
    }
}
