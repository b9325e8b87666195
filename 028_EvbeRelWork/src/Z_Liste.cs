/*
 * Entity for list entries, keyed by table, field and parameter number, with an order, optional
 * message id and description.
 */
namespace EvbeRel.Work {
using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_Liste")]
public class Z_Liste {
    [Key]
    [Column(Order = 0)]
    [StringLength(50)]
    public string RefTable { get; set; }

    [Key]
    [Column(Order = 1)]
    [StringLength(50)]
    public string RefChamp { get; set; }

    [Key]
    [Column(Order = 2)]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int NoParam { get; set; }

    public int Ordre { get; set; }
    public Nullable<int> PMessage_Id { get; set; }
    [StringLength(100)]
    public string Description { get; set; }
}

}
