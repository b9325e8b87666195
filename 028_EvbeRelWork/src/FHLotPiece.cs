/*
 * Holds three Entity Framework table mappings. FHLotPiece groups FHPiece rows under an integer key
 * chosen by the caller. FHMouvement_Commune links an FHMouvement to an FGCommune and copies the
 * commune's postal code, town and Insee code. FHPesees_Chariot links an FHPesees to an FGChariot
 * with two optional quantities.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;
    
    [Table("FHLotPiece")]
    [CalcRef(typeof(FHLotPiece), "Id")]
    public partial class FHLotPiece
    {
        public FHLotPiece()
        {
            this.FHPiece = new HashSet<FHPiece>();
        }

        /// <summary>
        /// Not generated by the database, so the caller must assign a unique Id before insert. If
        /// left at 0 it is stored as 0, and a second row with the same value fails on the key.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)] public int Id { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        public int Type { get; set; }

        public DateTime? DateHeure { get; set; }

        public DateTime? DateDebut { get; set; }

        public DateTime? DateFin { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(10)]
        public string CalcReference { get; set; }

        public virtual ICollection<FHPiece> FHPiece { get; set; }
    }

    [Table("FHMouvement_Commune")]
    public partial class FHMouvement_Commune
    {
        /// <summary>
        /// No constructor assigns this Guid, unlike the SQLite rule elsewhere, so it stays
        /// Guid.Empty unless set. The same applies to FHPesees_Chariot.Id.
        /// </summary>
        public Guid Id { get; set; }
        public virtual FHMouvement FHMouvement { get; set; }
        public virtual FGCommune FGCommune { get; set; }

        [StringLength(10)] public string FGCommune_Code_Postal { get; set; }
        [StringLength(50)] public string FGCommune_Ville { get; set; }
        [StringLength(20)] public string FGCommune_CodeInsee { get; set; }

    }

    [Table("FHPesees_Chariot")]
    public partial class FHPesees_Chariot
    {
        public FHPesees_Chariot()
        {
        }

        public System.Guid Id { get; set; }

        public Nullable<int> Quantite1 { get; set; }

        public Nullable<int> Quantite2 { get; set; }

        public virtual FGChariot FGChariot { get; set; }

        public virtual FHPesees FHPesees { get; set; }

    }
}
