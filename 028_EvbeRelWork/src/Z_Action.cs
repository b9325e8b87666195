/*
 * Maps table Z_Action, an action with a caller-assigned integer key, optional message id,
 * description and resource id, and the user-rights rows that refer to it.
 */
namespace EvbeRel.Work {
using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_Action")]
public class Z_Action {
    /// <summary>
    /// Starts with an empty set so the navigation is usable before loading.
    /// </summary>
    public Z_Action() {
        this.Z_DroitsUtilisateur = new HashSet<Z_DroitsUtilisateur>();
    }
    
    /// <summary>
    /// The database does not generate this key, so callers must set it.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int Id { get; set; }
    public Nullable<int> PMessage_Id { get; set; }
    [StringLength(50)]
    public string Description { get; set; }
    [StringLength(20)]
    public string PRessource_Id { get; set; }

    public virtual ICollection<Z_DroitsUtilisateur> Z_DroitsUtilisateur { get; set; }
}

}
