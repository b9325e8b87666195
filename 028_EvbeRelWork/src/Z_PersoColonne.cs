/*
 * Column settings keyed by a string Id of up to 100 characters: optional order and size, plus
 * visibility.
 */
namespace EvbeRel.Work {
using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_PersoColonne")]
public class Z_PersoColonne {
    [Key]
    [StringLength(100)]
    public string Id { get; set; }
    public Nullable<int> Ordre { get; set; }
    public Nullable<int> Taille { get; set; }
    public bool Visible { get; set; }
}

}
