/*
 * Holds a flat record: a Guid key, an inline FGTiers block, a number, a date, three 255-character
 * comments, a virtual navigation property and nullable totals, with no behaviour of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public class V_BL
    {
        public System.Guid Id {get; set;}
        [StringLength(10)]
        public string CalcReference { get; set; }
        [StringLength(20)]
        public string FGTiers_Id { get; set; }
        [StringLength(50)]
        public string FGTiers_Designation { get; set; }
        [StringLength(50)]
        public string FGTiers_Adresse1 { get; set; }
        [StringLength(50)]
        public string FGTiers_Adresse2 { get; set; }
        [StringLength(50)]
        public string FGTiers_Adresse3 { get; set; }
        [StringLength(10)]
        public string FGTiers_CodePostal { get; set; }
        [StringLength(50)]
        public string FGTiers_Ville { get; set; }
        [StringLength(50)]
        public string FGTiers_Siret { get; set; }
        public int Numero { get; set; }
        public Nullable<System.DateTime> DatePiece { get; set; }
        [StringLength(255)]
        public string Commentaire1 { get; set; }
        [StringLength(255)]
        public string Commentaire2 { get; set; }
        [StringLength(255)]
        public string Commentaire3 { get; set; }
        /// <summary>
        /// The only object reference in these classes; being virtual, a runtime-generated subclass
        /// such as a lazy-loading proxy can override it and fill it on first access.
        /// </summary>
        public virtual PAActivite PAActivite { get; set; }
        /// <summary>
        /// The totals are independent nullable decimals; nothing here derives TotalTTC from
        /// TotalHT, Remise or TotalTGAP.
        /// </summary>
        public Nullable<decimal> TotalHT { get; set; }
        public Nullable<decimal> TotalTTC { get; set; }
        public Nullable<decimal> TotalTGAP { get; set; }
        public Nullable<decimal> Remise { get; set; }
        public Nullable<int> Etat { get; set; }
    }
}
