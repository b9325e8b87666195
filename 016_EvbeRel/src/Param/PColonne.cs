/*
 * Maps PColonne rows, keyed by ElementParent plus NoColonne, with table and field references and
 * navigations to PDicoChamp and PDicoTable.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PColonne")]
    public class PColonne
    {
        [Key]
        [Column(Order = 0)]
        [StringLength(50)]
        public string ElementParent { get; set; }

        /// <summary>
        /// NoColonne is supplied by the caller, not generated, and must be unique within its
        /// ElementParent.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int NoColonne { get; set; }

        public int? Ordre { get; set; }

        [StringLength(50)]
        public string RefTable { get; set; }

        [StringLength(50)]
        public string RefChamp { get; set; }

        [StringLength(50)]
        public string RefTableLiaison { get; set; }

        public int? Taille { get; set; }

        public bool? Visible { get; set; }

        /// <summary>
        /// Up to 300 characters, longer than the 50 allowed for the other references.
        /// </summary>
        [StringLength(300)]
        public string RefChemin { get; set; }

         public virtual PDicoChamp PDicoChamp { get; set; }

        public virtual PDicoTable PDicoTable { get; set; }
    }
}
