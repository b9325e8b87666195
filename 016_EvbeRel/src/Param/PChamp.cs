/*
 * Maps PChamp rows, keyed by ElementParent plus NoChamp, with optional int and flag values, string
 * references and navigations to PDicoChamp and PCadre.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PChamp")]
    public class PChamp
    {
        /// <summary>
        /// Key order is ElementParent then NoChamp. NoChamp is not generated by the database, so a
        /// new row needs a number not yet used under its ElementParent.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(50)]
        public string ElementParent { get; set; }

        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int NoChamp { get; set; }

        public int? NoLigne { get; set; }

        public int? NoColonne { get; set; }

        public int? NbLigne { get; set; }
        public int? NbColonne { get; set; }

        [StringLength(50)]
        public string Reftable { get; set; }

        [StringLength(50)]
        public string RefChamp { get; set; }

        public bool? Obligatoire { get; set; }

        public bool? Modifiable { get; set; }

        /// <summary>
        /// Same type and 50-character limit as PCadre.Id.
        /// </summary>
        [StringLength(50)]
        public string PCadre_Id { get; set; }

        public virtual PDicoChamp PDicoChamp { get; set; }


        public virtual PCadre PCadre { get; set; }

        /// <summary>
        /// No StringLength, so no length limit is declared for this text.
        /// </summary>
        public string PredicatFiltre { get; set; }

        public bool? Visible { get; set; }
    }
}
