/*
 * Derived window whose own columns live in PFenetre_PFenetre_Liste: button flags and names, header
 * and table references with two PDicoTable navigations, filter, order and style strings, a row
 * count and an icon.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Param
{
    /// <summary>
    /// It has no constructor of its own; the PFenetre one still initialises PMenuTabBouton.
    /// </summary>
    [Table("PFenetre_PFenetre_Liste")]
    public class PFenetre_Liste : PFenetre
    {
        public bool? BPSupprimerActif { get; set; }

        public bool? BPExporterActif { get; set; }

        public bool? BPImprimerActif { get; set; }

        [StringLength(50)]
        public string RefEntete { get; set; }

        [StringLength(50)]
        public string RefTable { get; set; }

        [StringLength(50)]
        public string BPConsulter { get; set; }

        [StringLength(50)]
        public string BPAjouter { get; set; }

        [StringLength(50)]
        public string BPModifier { get; set; }

        [StringLength(50)]
        public string RefChampBPHautBas { get; set; }

        public virtual PDicoTable PDicoTable { get; set; }

        public virtual PDicoTable PDicoTable1 { get; set; }

        public int? PMessage_Id { get; set; }

        /// <summary>
        /// Filtre, FiltreCache, ColonneOrdre and the two style strings declare no length limit.
        /// </summary>
        public string Filtre { get; set; }

        public string FiltreCache { get; set; }

        public string ColonneOrdre { get; set; }
        /// <summary>
        /// Nullable, so Inverse can be left unset, which is distinct from false.
        /// </summary>
        public bool? Inverse { get; set; }
        public string StyleLigne { get; set; }
        public string StyleCellule { get; set; }
        public int? NombreDeLignes { get; set; }

        public byte[] Icone { get; set; }
    }
}
