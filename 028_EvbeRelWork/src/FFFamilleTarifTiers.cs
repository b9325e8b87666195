/*
 * Maps the FFFamilleTarifTiers table to an entity with a string key, a designation and a reference
 * column that the database computes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FFFamilleTarifTiers")]
    [CalcRef(typeof(FFFamilleTarifTiers), "-", "Id", "Designation")]
    public class FFFamilleTarifTiers
    {
        public FFFamilleTarifTiers()
        {
        }

        [StringLength(20)]
        public string Id { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// 71 equals the Id limit of 20, plus the one-character separator given to CalcRef, plus
        /// the Designation limit of 50.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    }
}
