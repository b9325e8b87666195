/*
 * Maps a lot of weighings tied to one FGBenne to the FHLotPeseesBenne table. Each weighing is kept
 * as an FHLotPeseesBenneDetail row that points back to its lot. The header keeps copies of the
 * benne's tare, PTAC and cumulative weight, along with placement and product ids, and carries an
 * Annule flag that starts false. Each detail holds an FHPesees Guid and a net weight.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;

    [Table("FHLotPeseesBenne")]
    public class FHLotPeseesBenne
    {
        public FHLotPeseesBenne()
        {
            // An empty set lets details be added to a new lot before it is saved.
            FHLotPeseesBenneDetail = new HashSet<FHLotPeseesBenneDetail>();

            Annule = false;

            if (workEntities.IsSQLiteDataBase) Id = System.Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        /// <summary>
        /// Assigned by the database on insert and read back by Entity Framework; on a new instance
        /// it is 0 until the first save.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Numero { get; set; }

        public bool Annule { get; set; }

        [StringLength(20)]
        public string FGBenne_Id { get; set; }

        /// <summary>
        /// Stored copies rather than a reference to FGBenne, so they keep their own values apart
        /// from the FGBenne row.
        /// </summary>
        public decimal? FGBenne_Tare { get; set; }

        public decimal? FGBenne_PTAC { get; set; }

        public decimal? FGBenne_CumulPoids { get; set; }

        [StringLength(20)]
        public string FGTypeBenne_Id { get; set; }

        /// <summary>
        /// Either bound may be null, and nothing here checks that DateHeureDebut comes before
        /// DateHeureFin.
        /// </summary>
        public DateTime? DateHeureDebut { get; set; }

        public DateTime? DateHeureFin { get; set; }

        [StringLength(20)]
        public string PMEmplacement_Id { get; set; }

        [StringLength(50)]
        public string PMEmplacement_Designation { get; set; }

        [StringLength(20)]
        public string PMTypeEmplacement_Id { get; set; }

        [StringLength(20)]
        public string FGProduit_Id { get; set; }

        /// <summary>
        /// Computed by the database; unlike CalcReference on the other entities, it carries no
        /// length limit here.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public virtual ICollection<FHLotPeseesBenneDetail> FHLotPeseesBenneDetail { get; set; }

        public Nullable<System.DateTime> DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public Nullable<System.DateTime> DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }

    }

    [Table("FHLotPeseesBenneDetail")]
    public class FHLotPeseesBenneDetail
    {
        /// <summary>
        /// Uses the same SQLite-only Guid rule as the lot header; detail rows have no Annule flag
        /// of their own.
        /// </summary>
        public FHLotPeseesBenneDetail()
        {
            if (workEntities.IsSQLiteDataBase) Id = System.Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
        /// <summary>
        /// No foreign key property to the lot is declared, so the link is held only through this
        /// navigation and Entity Framework maps its column itself.
        /// </summary>
        public virtual FHLotPeseesBenne FHLotPeseesBenne { get; set; }

        /// <summary>
        /// Nullable Guid of the weighing this detail records, with its net weight beside it; either
        /// may be null.
        /// </summary>
        public System.Guid? FHPesees_Guid { get; set; }

        public decimal? PoidsNet { get; set; }

        public Nullable<System.DateTime> DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public Nullable<System.DateTime> DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }
    }
}
