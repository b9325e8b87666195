/*
 * Maps a process alarm, with its time, level, designation, device group and acknowledgement state,
 * to the FHAlarmeProcess table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FHAlarmeProcess")]
    [CalcRef(typeof(FHAlarmeProcess),  " - " , nameof(Id), nameof(Designation))]
    public class FHAlarmeProcess
    {

        public FHAlarmeProcess()
        {
            // The Guid key is generated here only for SQLite; on other databases Id keeps its
            // default until it is set elsewhere.
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }
        public System.Guid Id { set; get; }

        public Nullable<System.DateTime> DateHeure { get; set; }

        public Nullable<int> Niveau { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        [StringLength(50)]
        public string GroupePeripherique_Designation { get; set; }

        public string Description { get; set; }

        public bool Acquittement { get; set; }
       
        public Nullable<System.DateTime> DateHeureAcquittement { get; set; }
         
        /// <summary>
        /// The database assigns this identity value when the row is inserted.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public virtual Int32 Numero
        {
            get;
            set;
        }
    }
}
