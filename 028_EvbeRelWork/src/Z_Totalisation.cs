/*
 * Report totalling definition with title, tonne and absolute-value flags, icon, default flag and
 * filters, owning its lines and properties. The constructor picks the next Id itself because the
 * database does not generate it.
 */
namespace EvbeRel.Work {
using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
public class Z_Totalisation
{
    public Z_Totalisation()
    {
        // Opens a new workEntities context and takes the highest stored Id plus one, so a maximum
        // of 7 gives 8. Max on an empty table throws, and so does any query failure; the catch
        // then sets 1.
        try {
            this.Id = new workEntities().Z_Totalisation.Max(p => p.Id) + 1;

        }
        catch (Exception) {
            this.Id = 1;
        }

        this.Z_LigneTotalisation = new HashSet<Z_LigneTotalisation>();
        this.Z_TotalisationProperty = new HashSet<Z_TotalisationProperty>();
    }

    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int Id { get; set; }
    [Required]
    [StringLength(100)]
    public string TitreRapport { get; set; }
    public bool EnTonne { get; set; }
    public bool ValeurAbsolue { get; set; }
    public byte[] Icone { get; set; }
    public Nullable<int> Message_Id { get; set; }
    public bool ParDefaut { get; set; }

    public virtual ICollection<Z_LigneTotalisation> Z_LigneTotalisation { get; set; }
    public virtual ICollection<Z_TotalisationProperty> Z_TotalisationProperty { get; set; }
    /// <summary>
    /// Display text only, never stored in the table.
    /// </summary>
    [NotMapped]
    public string Libelle { get; set; }
    public string Filtres { get; set; }
}

}
