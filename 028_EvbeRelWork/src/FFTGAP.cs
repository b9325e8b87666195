/*
 * Maps the FFTGAP table: a string-keyed row with a decimal rate and a reference column the
 * database computes on insert and update.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FFTGAP")]
    [CalcRef(typeof(FFTGAP), "Id")]
    public class FFTGAP
    {
        public FFTGAP()
        {
        }

        [StringLength(50)]
        public string Id { get; set; }

        public decimal Taux { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(50)]
        public string CalcReference { get; set; }
    }
}
