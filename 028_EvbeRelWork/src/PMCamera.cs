/*
 * Camera configuration for table PMCamera, with designation, type, active flag and links to a
 * connection and a passage point; the constructor picks the next Id the same way PMBorne does.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using WorkEntities.Attributes;

    [Table("PMCamera")]
    [CalcRef(typeof(PMCamera), " - ", "Id", "Designation")]
    public class PMCamera
    {
        public PMCamera()
        {
            this.Actif = true;

            // camera 1  c'est automatique.
            try
            {
                // Highest Id plus one; an empty table makes Max throw, so the first camera gets 1.
                this.Id = new workEntities().PMCamera.Max(p => p.Id) + 1;
            }
            catch (Exception) { this.Id = 1; }
        }

        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        public bool Actif { get; set; }

        public int Type { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public virtual PMLiaison PMLiaison { get; set; }

        public virtual PMPointPassage PMPointPassage { get; set; }
    }
}
