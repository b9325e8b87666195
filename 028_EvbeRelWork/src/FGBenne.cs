/*
 * Maps the FGBenne table and defines the enum for its Etat column. A new instance starts active
 * and in state Aucun. Tare, PTAC and CumulPoids are nullable decimals, and the type, site, product
 * and location links are virtual navigations. FHPesees_Id and FHLotPeseesBenne_Id are bare
 * nullable Guids with no navigation behind them, so EF loads nothing through them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGBenne")]
    [CalcRef(typeof(FGBenne), " - ", "Id", "Designation")]
    public class FGBenne
    {
        public FGBenne()
        {
            Actif = true;
            // Etat is stored as an int, and Aucun is 0, the same as the int default, so this
            // assignment only makes the starting state explicit.
            Etat = (int)EnumEtatBenne.Aucun;
        }

        [StringLength(20)]
        public string Id { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }

        public bool Actif { get; set; }

        public decimal? Tare { get; set; }

        public decimal? PTAC { get; set; }

        public decimal? CumulPoids { get; set; }

        public int Etat { get; set; }

        public DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        /// <summary>
        /// The two designation fields have no StringLength, so the annotations put no limit on
        /// their length.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }

        public virtual FGTypeBenne FGTypeBenne { get; set; }
        public virtual V_Site V_Site { get; set; }
        public virtual FGProduit FGProduit { get; set; }
        public virtual PMEmplacement PMEmplacement { get; set; }

        public Guid? FHPesees_Id { get; set; }
        public Guid? FHLotPeseesBenne_Id { get; set; }
    }

    public enum EnumEtatBenne
    {
        Aucun = 0
    }
}
