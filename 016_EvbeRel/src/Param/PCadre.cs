/*
 * Maps PCadre rows: a string Id key by naming convention, an int PMessage_Id, four int values, an
 * optional flag and the linked PChamp rows.
 */
namespace EvbeRel.Param
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PCadre")]
    public class PCadre
    {
        /// <summary>
        /// PChamp starts as an empty HashSet, so a new PCadre can take items without a null check.
        /// </summary>
        public PCadre()
        {
            PChamp = new HashSet<PChamp>();
        }

        [StringLength(50)]
        public string Id { get; set; }

        public int PMessage_Id { get; set; }

        public int NoLigne { get; set; }

        public int NoColonne { get; set; }

        public int NbLignes { get; set; }

        public int NbColonnes { get; set; }

        public bool? AfficherTitre { get; set; }

        public virtual ICollection<PChamp> PChamp { get; set; }
    }
}
