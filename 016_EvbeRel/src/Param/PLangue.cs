/*
 * Maps PLangue rows: a two-character Id, a required Libelle, an Inversion flag and the messages
 * that Messages.initMessages loads.
 */
namespace EvbeRel.Param
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PLangue")]
    public class PLangue
    {
        public PLangue()
        {
            PMessage = new HashSet<PMessage>();
        }

        [StringLength(2)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Libelle { get; set; }

        /// <summary>
        /// Read by the two-id Messages.getMessage to swap the order of its two labels.
        /// </summary>
        public bool Inversion { get; set; }

        public virtual ICollection<PMessage> PMessage { get; set; }
    }
}
