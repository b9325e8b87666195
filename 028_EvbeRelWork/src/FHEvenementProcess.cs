/*
 * Maps a logged process event to the FHEvenementProcess table. It records the internal function,
 * step, device group and device involved, plus an identity Numero that the database assigns. The
 * CalcRef attribute receives the separator " - " and the names of Id and Designation.
 */
using EvbeRel.Work;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    [Table("FHEvenementProcess")]
    [WorkEntities.Attributes.CalcRef(typeof(FHEvenementProcess), " - ", nameof(Id), nameof(Designation))]
    public class FHEvenementProcess
    {
        public FHEvenementProcess()
        {
            // The key is generated in code only on SQLite; elsewhere Id keeps its default value.
            if (workEntities.IsSQLiteDataBase)
                Id = System.Guid.NewGuid();
        }
        public System.Guid Id { get; set; }
        public System.DateTime Date { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Designation and NomFonctionInterne are required and limited to 300 and 100 characters,
        /// so validation rejects null or longer values.
        /// </summary>
        [Required()]
        [StringLength(300)]
        public string Designation { get; set; }
        [Required()]
        [StringLength(100)]
        public string NomFonctionInterne { get; set; }
        [StringLength(50)]
        public string GroupePeripheriqueType { get; set; }
        public int? GroupePeripherique_Id { get; set; }
        [StringLength(50)]
        public string GroupePeripherique_Designation { get; set; }
        [StringLength(50)]
        public string PeripheriqueType { get; set; }
        public int? Peripherique_Id { get; set; }
        [StringLength(50)]
        public string Peripherique_Designation { get; set; }
        [StringLength(100)]
        public string Etape { get; set; }
        /// <summary>
        /// The value is computed by the database and holds at most 255 characters; Entity Framework
        /// does not send it on insert or update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(255)]
        public string CalcReference { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public virtual int Numero { get; set; }
    }
}
