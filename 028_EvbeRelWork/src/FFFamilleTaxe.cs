/*
 * Maps the FFFamilleTaxe table: a Guid-keyed row that pairs an FFTaxe with a decimal rate, plus a
 * reference column the database computes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;
using System;

namespace EvbeRel.Work
{
    [Table("FFFamilleTaxe")]
    [CalcRef(typeof(FFFamilleTaxe), "Id")]
    public class FFFamilleTaxe
    {
        public FFFamilleTaxe()
        {
            // Id is set here only on SQLite; otherwise it stays Guid.Empty until it is assigned
            // elsewhere.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FFTaxe FFTaxe { get; set; }

        public decimal Taux { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(50)]
        public string CalcReference { get; set; }
    }
}
