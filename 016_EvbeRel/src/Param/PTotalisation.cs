using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Param
{
    [Table("PTotalisation")]
    public class PTotalisation
    {
        [Key]
        [StringLength(50)]
        public string TypeTotalisation { get; set; }

        [Required]
        [StringLength(100)]
        public string NomColonneTotalisation { get; set; }

        [Required]
        [StringLength(100)]
        public string NomColonneDateTotalisation { get; set; }

        /// <summary>
        ///nom du fichier RDLC
        /// </summary>
        [Required]
        [StringLength(50)]
        public string NomFichierRDLC { get; set; }

        /// <summary>
        ///nom du DataSet
        /// </summary>
        [Required]
        [StringLength(50)]
        public string NomDataSet { get; set; }

        public byte[] Logo { get; set; }

        /// <summary>
        ///titre affiché dans le rapport
        /// </summary>
        [Required]
        [StringLength(50)]
        public string TitreRapport { get; set; }

        /// <summary>
        /// couleur pour afficher le total d'une colonne
        /// </summary>
        public int Couleur { get; set; }
    }
}
