/*
 * Maps PMessage texts, keyed by language plus numeric Id; Messages caches them for one language at
 * a time.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PMessage")]
    public class PMessage
    {
        /// <summary>
        /// The key order is PLangue_Id then Id, so one Id recurs once per language. Within one
        /// language's cache, Id alone is unique.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(2)]
        public string PLangue_Id { get; set; }

        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        [Required]
        [StringLength(300)]
        public string Message { get; set; }

        /// <summary>
        /// Up to 30 characters; when it is null, short lookups fall back to Message.
        /// </summary>
        [StringLength(30)]
        public string MessageCourt { get; set; }

        [StringLength(3)]
        public string TypeMessage { get; set; }

        [StringLength(200)]
        public string Description { get; set; }

        /// <summary>
        /// Pipe-separated table names that personnalisationMessageTable matches against.
        /// </summary>
        [StringLength(255)]
        public string Tables { get; set; }

        public virtual PLangue PLangue { get; set; }
    }
}
