/*
 * Maps POnglet tab rows, keyed by a string Id. Each tab is tied to a required window id, with an
 * optional order, header, table and field references, and navigations to PDicoChamp, PDicoTable
 * and PFenetre_Detail.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("POnglet")]
    public class POnglet
    {
        [StringLength(50)]
        public string Id { get; set; }

        /// <summary>
        /// Required, so a tab cannot be saved without a window id.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string PFenetre_Id { get; set; }

        public int? Ordre { get; set; }

        [StringLength(50)]
        public string RefEntete { get; set; }

        [StringLength(50)]
        public string RefTable { get; set; }

        [StringLength(50)]
        public string RefChampLiaison { get; set; }

        [StringLength(50)]
        public string RefChampRelation { get; set; }

        public virtual PDicoChamp PDicoChamp { get; set; }

        public virtual PDicoTable PDicoTable { get; set; }

        public virtual PFenetre_Detail PFenetre_PFenetre_Detail { get; set; }
    }
}
