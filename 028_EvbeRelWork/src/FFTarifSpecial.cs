/*
 * Maps the FFTarifSpecial table, which ties an FGProduit and an FGTiers to an optional price and
 * discount; both decimals are nullable, so null means not set rather than zero.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;
using System;

namespace EvbeRel.Work
{
    [Table("FFTarifSpecial")]
    [CalcRef(typeof(FFTarifSpecial), "Id")]
    public class FFTarifSpecial
    {
        public FFTarifSpecial()
        {
            // This is the same SQLite-only key assignment as in the other Guid-keyed entities;
            // otherwise Id stays Guid.Empty.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FGProduit FGProduit { get; set; }

        public virtual FGTiers FGTiers { get; set; }

        public decimal? Prix { get; set; }

        public decimal? Remise { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(54)]
        public string CalcReference { get; set; }
    }
}
