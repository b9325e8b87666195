/*
 * User entity with an Id of up to 20 characters, used as the key by Entity Framework naming
 * convention, a password field, an optional theme and rights.
 */
namespace EvbeRel.Work {
using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_Utilisateur")]
public class Z_Utilisateur {
    public Z_Utilisateur() {
        // Starts empty so that a new user's rights can be added without a null check.
        this.Z_DroitsUtilisateur = new HashSet<Z_DroitsUtilisateur>();
    }

    [StringLength(20)]
    public string Id { get; set; }
    [StringLength(50)]
    public string MotDePasse { get; set; }
    public Nullable<int> Theme { get; set; }

    public virtual ICollection<Z_DroitsUtilisateur> Z_DroitsUtilisateur { get; set; }
}

}
