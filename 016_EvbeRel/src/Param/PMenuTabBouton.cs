/*
 * Maps PMenuTabBouton rows: a caller-set int Id, a required first-level and an optional
 * second-level position, a window reference, and an optional message id and icon.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Param
{
    [Table("PMenuTabBouton")]
    public class PMenuTabBouton
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        public int PositionNiveau1 { get; set; }

        public int? PositionNiveau2 { get; set; }

        /// <summary>
        /// Same 50-character limit as PFenetre.Id.
        /// </summary>
        [StringLength(50)]
        public string PFenetre_Id { get; set; }

        public int? PMessage_Id { get; set; }

        public byte[] Icone { get; set; }


        public virtual PFenetre PFenetre { get; set; }
    }
}
