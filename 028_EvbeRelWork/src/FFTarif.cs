/*
 * Maps the FFTarif table, which links an FFFamilleTarifProduit to an FFFamilleTarifTiers with an
 * optional discount; the navigation properties are virtual so EF can lazy-load them when proxies
 * are enabled.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;
using System;

namespace EvbeRel.Work
{
    [Table("FFTarif")]
    [CalcRef(typeof(FFTarif), "Id")]
    public class FFTarif
    {
        public FFTarif()
        {
            // The key is generated in code only on SQLite; elsewhere it starts as Guid.Empty.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FFFamilleTarifProduit FFFamilleTarifProduit { get; set; }

        public virtual FFFamilleTarifTiers FFFamilleTarifTiers { get; set; }

        public decimal? Remise { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(54)]
        public string CalcReference { get; set; }
    }
}
