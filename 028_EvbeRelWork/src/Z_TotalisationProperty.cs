/*
 * Entity for a labelled property of a Z_Totalisation, keyed by its label together with
 * Z_Totalisation_Id. It holds the display label, length, page break, absolute value, display and
 * totalling flags, and a line number.
 */
namespace EvbeRel.Work {
using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_TotalisationProperty")]
public class Z_TotalisationProperty {
    [Key]
    [Column(Order = 0)]
    [StringLength(100)]
    public string Libelle { get; set; }

    [Key]
    [Column(Order = 1)]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int Z_Totalisation_Id { get; set; }

    [StringLength(100)]
    public string LibelleAffiche { get; set; }
    public int Longueur { get; set; }
    public bool Totalise { get; set; }
    public bool SautDePage { get; set; }
    public bool EstAffiche { get; set; }
    public bool ValeurAbsolue { get; set; }
    public int NoLigne { get; set; }
    public Nullable<int> Z_Totalisation_Id1 { get; set; }

    /// <summary>
    /// Navigation to the parent totalisation, loaded lazily since it is virtual.
    /// </summary>
    public virtual Z_Totalisation Z_Totalisation { get; set; }
}

}
