/*
 * Maps PRessource rows: a string Id of up to 20 characters, an optional message id usable with
 * Messages.getMessage, and an icon stored as raw bytes.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PRessource")]
    public class PRessource
    {
        [StringLength(20)]
        public string Id { get; set; }

        public int? PMessage_Id { get; set; }

        public byte[] Icone { get; set; }

    }
}
