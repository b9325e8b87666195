/*
 * Maps table Z_Export, an export definition naming a source table, a format code, filter text, a
 * header flag and its ordered lines.
 */
namespace EvbeRel.Work {
using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_Export")]
public class Z_Export
{

    public Z_Export()
    {

        // Starts with an empty set so lines can be added before saving.
        this.Z_LigneExport = new HashSet<Z_LigneExport>();

    }


    /// <summary>
    /// A string key, identified by the Id naming convention.
    /// </summary>
    [StringLength(100)]
    public string Id { get; set; }

    [StringLength(100)]
    public string Table { get; set; }

    public int Format { get; set; }

    public string Filtres { get; set; }

    public Nullable<bool> Entete { get; set; }



    public virtual ICollection<Z_LigneExport> Z_LigneExport { get; set; }

}

}
