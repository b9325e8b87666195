/*
 * Maps table Z_PersoTable, a customisable entry with label, icon, active flag and table name. It
 * registers a reference built from Id and Libelle joined by " - ".
 */
namespace EvbeRel.Work {
   using WorkEntities.Attributes;
   using System.ComponentModel.DataAnnotations.Schema;
   using System.ComponentModel.DataAnnotations;

   [Table("Z_PersoTable")]
   [CalcRef(typeof(Z_PersoTable), " - ", new string[] { "Id", "Libelle" })]
   public class Z_PersoTable {

      [Key]
      [StringLength(50)]
      public string Id { get; set; }
      [StringLength(50)]
      public string Libelle { get; set; }
      public byte[] Icone { get; set; }
      public bool Actif { get; set; }
      [StringLength(50)]
      public string Table { get; set; }
      // Computed by the database and only read back by Entity Framework.
      [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
      public string CalcReference { get; set; }
   }
}
