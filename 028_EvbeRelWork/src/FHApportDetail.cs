/*
 * Maps one product line of an FHApport to the FHApportDetail table and gives it a running Numero
 * before it is saved. AffectationNumero reads the table's identity counter through
 * getIdentCurrent. If that throws, it falls back to the highest stored NumeroIdentity. Each query
 * uses its own short-lived workEntities context.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FHApportDetail")]
    [CalcRef(typeof(FHApportDetail), nameof(Id))]

    public class FHApportDetail
    {
        /// <summary>
        /// Returns the FHApportDetail counter as an int: SQLITE_SEQUENCE on SQLite, IDENT_CURRENT
        /// elsewhere. Returns 0 when no row comes back.
        /// </summary>
        private int getIdentCurrent()
        {
            int ret = 0;
            using (workEntities context = new workEntities())
            {
                System.Collections.Generic.List<decimal> counts = null;
                if (workEntities.IsSQLiteDataBase)
                    counts = context.Database.SqlQuery<decimal>("SELECT seq FROM SQLITE_SEQUENCE where name = 'FHApportDetail'").ToList<decimal>();
                else
                    counts = context.Database.SqlQuery<decimal>("SELECT IDENT_CURRENT('FHApportDetail')").ToList<decimal>();
                if (counts != null && counts.Count > 0)
                    ret = Convert.ToInt32(counts.FirstOrDefault());
            }
            return ret;
        }

        public void AffectationNumero()
        {
            try
            {
                // The next number is the counter plus one; a counter of 41 gives Numero 42.
                Numero = Convert.ToInt32( getIdentCurrent()) + 1;
                // A result of 2 with no row numbered 1 means the counter is still at its starting
                // value, so the first line is numbered 1.
                if (Numero == 2)
                {
                    var acces = new workEntities().FHApportDetail.FirstOrDefault(s => s.NumeroIdentity == 1);
                    if (acces == null)
                    {
                        Numero = 1;
                    }
                }
            }
            catch (Exception)

            {
                try
                {
                    // This path runs only after the identity lookup has failed; an empty table
                    // starts at 1.
                    if (new workEntities().FHApportDetail.Count() == 0)
                        Numero = 1;
                    else
                    {
                        // With a highest NumeroIdentity of 17, Numero becomes 18.
                        var max = new workEntities().FHApportDetail.Max(p => p.NumeroIdentity);
                        Numero = max + 1;
                    }
                }
                catch (Exception)
                {
                    // Any failure in the fallback also resets numbering to 1.
                    Numero = 1;
                }
            }
        }
        public FHApportDetail()
        {
            this.Numero = 0;
            // The line's timestamp defaults to the moment the object is created, not to when it is
            // saved.
            this.DateHeure = DateTime.Now;
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();

        }
        public System.Guid Id
        {
            get;
            set;
        }

        /// <summary>
        /// The database generates this value on insert. It is kept separate from Numero, which
        /// AffectationNumero sets in code.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public virtual Int32 NumeroIdentity
        {
            get;
            set;
        }



        [StringLength(20)]
        public System.String FGProduit_Id
        {
            get;
            set;
        }

        [StringLength(50)]
        public System.String FGProduit_Designation
        {
            get;
            set;
        }

        [StringLength(20)]
        public System.String FGTypeProduit_Id
        {
            get;
            set;
        }

        [StringLength(50)]
        public System.String FGTypeProduit_Designation
        {
            get;
            set;
        }

        [StringLength(50)]
        public System.String FGProduit_DesignationComp1
        {
            get;
            set;
        }

        [StringLength(50)]
        public System.String FGProduit_DesignationComp2
        {
            get;
            set;
        }

        [StringLength(50)]
        public System.String FGProduit_DesignationComp3
        {
            get;
            set;
        }
        

        public Decimal? Quantite
        {
            get;
            set;
        }

        [StringLength(20)]
        public System.String FGUnite_Id
        {
            get;
            set;
        }
         
        /// <summary>
        /// Computed by the database, so it is read after saving and never written by the
        /// application.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.String CalcReference
        {
            get;
            set;
        }

        public virtual FHApport FHApport
        {
            get;
            set;
        }
         
        public int Numero { get; set; }
         
        public DateTime DateHeure { get; set; }
   
        public bool? FGProduit_PolluantOrganiquePersistant { get; set; }
    }
}
