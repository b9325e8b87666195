/*
 * Maps table Z_LigneExport, one column of an export. Its composite key is Libelle then
 * Z_Export_Id, and it stores a required user label, a visibility flag and a line number.
 */
namespace EvbeRel.Work {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_LigneExport")]
public class Z_LigneExport {
    [Key]
    [Column(Order = 0)]
    [StringLength(100)]
    public string Libelle { get; set; }

    [Key]
    [Column(Order = 1)]
    [StringLength(100)]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public string Z_Export_Id { get; set; }

    /// <summary>
    /// Required, so saving fails validation while this is null.
    /// </summary>
    [Required]
    [StringLength(100)]
    public string LibelleUtilisateur { get; set; }
    public bool EstAffiche { get; set; }
    public int NoLigne { get; set; }
    public string Z_Export_Id1 { get; set; }

    public virtual Z_Export Z_Export { get; set; }
}

}
