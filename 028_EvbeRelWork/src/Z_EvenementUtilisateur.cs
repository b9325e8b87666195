/*
 * Maps table Z_EvenementUtilisateur, a logged user event recording user and action ids and labels,
 * banner text and record content, registered with CalcRefAttribute on key Id.
 */
namespace EvbeRel.Work {
using WorkEntities.Attributes;
using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
[Table("Z_EvenementUtilisateur")]
[CalcRef(typeof(Z_EvenementUtilisateur), "Id")]
public class Z_EvenementUtilisateur {
        /// <summary>
        /// Sets the application name and the current local time. A new Guid is assigned only when
        /// workEntities.IsSQLiteDataBase is true; otherwise the constructor leaves Id unset.
        /// </summary>
        public Z_EvenementUtilisateur() {
            Application = "Power-Weight";
            Date = DateTime.Now;
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    public System.Guid Id { get; set; }
    public Nullable<System.DateTime> Date { get; set; }
    [StringLength(20)]
    public string Utilisateur_Id { get; set; }
    [StringLength(50)]
    public string Utilisateur_Libelle { get; set; }
    public Nullable<int> Action_Id { get; set; }
    [StringLength(50)]
    public string Action_Libelle { get; set; }
    [StringLength(300)]
    public string BandeauContenu { get; set; }
    public string Enregistrement { get; set; }
    /// <summary>
    /// Filled by the database; Entity Framework reads it back and never writes it.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    [StringLength(255)]
    public string CalcReference { get; set; }
    [StringLength(50)]
    public string Application { get; set; }
    /// <summary>
    /// The database assigns this number on insert.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public virtual int Numero { get; set; }
}

}
