/*
 * Maps the FFTaxe table to an entity keyed by a string of up to 50 characters; FFFamilleTaxe rows
 * point to it through their FFTaxe navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FFTaxe")]
    [CalcRef(typeof(FFTaxe), "Id")]
    public class FFTaxe
    {
        public FFTaxe()
        {
        }

        [StringLength(50)]
        public string Id { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(50)]
        public string CalcReference { get; set; }
    }
}
