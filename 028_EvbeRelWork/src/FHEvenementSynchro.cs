/*
 * Maps one row of the FHEvenementSynchro table. The row holds a Guid key, a date, an int Type,
 * required Designation and NomFonctionInterne text, server and From/To/Initial strings, boolean
 * flags, an error counter, and table, property and id values. CalcRef builds the database-computed
 * CalcReference from Id, Serveur and Type, separated by " - ".
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;
    
    [Table("FHEvenementSynchro")]
    [CalcRef(typeof(FHEvenementSynchro), " - ", "Id", "Serveur", "Type")]
    public partial class FHEvenementSynchro
    {
        public FHEvenementSynchro()
        {
            // The constructor assigns a fresh Guid only when workEntities.IsSQLiteDataBase is
            // true; otherwise Id stays Guid.Empty here.
            if (workEntities.IsSQLiteDataBase) Id = System.Guid.NewGuid();
        }

        /// <summary>
        /// None tells EF to insert whatever value Id holds instead of expecting the database to
        /// generate it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)] public System.Guid Id { get; set; }

        public System.DateTime Date { get; set; }

        public int Type { get; set; }

        [Required]
        [StringLength(300)]
        public string Designation { get; set; }

        [StringLength(300)]
        public string Designation2 { get; set; }

        [Required]
        [StringLength(100)]
        public string NomFonctionInterne { get; set; }

        [StringLength(100)]
        public string Serveur { get; set; }

        [StringLength(128)]
        public string From { get; set; }

        [StringLength(128)]
        public string To { get; set; }

        [StringLength(128)]
        public string Initial { get; set; }

        public bool SynchronizedPk { get; set; }

        public bool SynchronizedLn { get; set; }

        public bool Locked { get; set; }

        public bool CanBePushed { get; set; }

        /// <summary>
        /// Non-nullable ints such as ErrorCount, PkId, LnId and PropId default to 0 when they are
        /// not set.
        /// </summary>
        public int ErrorCount { get; set; }

        [StringLength(128)]
        public string Table { get; set; }

        [StringLength(128)]
        public string PropertyName { get; set; }

        public int PropertyValueInt { get; set; }

        [StringLength(128)]
        public string PropertyValueString { get; set; }

        public int PkId { get; set; }

        public int LnId { get; set; }

        public int PropId { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(150)]
        public string CalcReference { get; set; }
    }
}
