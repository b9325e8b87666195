/*
 * Maps the FFMoyenReglement table to an entity keyed by a string of up to 50 characters, with a
 * reference column the database computes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FFMoyenReglement")]
    [CalcRef(typeof(FFMoyenReglement), "Id")]
    public class FFMoyenReglement
    {
        public FFMoyenReglement()
        {
        }

        [StringLength(50)]
        public string Id { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(50)]
        public string CalcReference { get; set; }
    }
}
