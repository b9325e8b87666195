/*
 * Maps one line of an FHPiece to the FHLignePiece table. The line reaches its parent through a
 * navigation property and also keeps copies of the parent's number, type and date. It carries
 * product, pricing, tax and total figures. Optional Guid links point to an FHPesees or
 * FHApportDetail row, and the number and timestamp of each are copied beside the link.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;

    [Table("FHLignePiece")]
    [CalcRef(typeof(FHLignePiece), "Id")]
    public partial class FHLignePiece
    {
        public FHLignePiece()
        {
            // The key rule is the same as in the other entities here: a Guid is created only when
            // workEntities.IsSQLiteDataBase is true; otherwise Id stays Guid.Empty.
            if (workEntities.IsSQLiteDataBase) Id = System.Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FHPiece FHPiece { get; set; }

        /// <summary>
        /// These parent values are stored as copies on the line row itself, next to the FHPiece
        /// navigation.
        /// </summary>
        public int FHPiece_Numero { get; set; }

        public int? Ordre { get; set; }

        public int FHPiece_Type { get; set; }

        public System.DateTime FHPiece_DatePiece { get; set; }

        public int Type { get; set; }

        [StringLength(255)]
        public string Designation { get; set; }

        public System.Guid? FHPesees_Id { get; set; }

        public System.Guid? FHApportDetail_Id { get; set; }

        [StringLength(20)]
        public string FGProduit_Id { get; set; }

        [StringLength(50)]
        public string FGProduit_Designation { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp1 { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp2 { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp3 { get; set; }

        /// <summary>
        /// Quantities, price, discount and totals are all stored values that this class never
        /// computes. TotalHT, TotalTTC and TotalTGAP only agree with the other fields if the code
        /// that fills them keeps them in step.
        /// </summary>
        public decimal? Quantite { get; set; }

        public decimal? Prix { get; set; }

        [StringLength(20)]
        public string UniteVente { get; set; }

        public decimal? Remise { get; set; }

        [StringLength(50)]
        public string FFTaxe_Id { get; set; }

        public decimal? FFFamilleTaxe_Taux { get; set; }

        [StringLength(50)]
        public string FFTGAP_Id { get; set; }

        public decimal? FFTGAP_Taux { get; set; }

        public decimal? TotalHT { get; set; }

        public decimal? TotalTTC { get; set; }

        public decimal? TotalTGAP { get; set; }

        public int? FHPesees_Numero { get; set; }

        public DateTime? FHPesees_DateHeure { get; set; }

        public int? FHApportDetail_Numero { get; set; }

        public DateTime? FHApportDetail_DateHeure { get; set; }

        public int? FHApport_Numero { get; set; }

        public DateTime? FHApport_DateHeure { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(255)]
        public string CalcReference { get; set; }
    }
}
