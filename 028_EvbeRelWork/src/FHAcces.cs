/*
 * Assigns a display number to a passage record before it is saved, and maps that record to the
 * FHAcces table. AffectationNumero either takes the number from the linked PAActivite or derives
 * it from the database: first from the identity counter that getIdentCurrent reads, then, if that
 * fails, from the highest stored NumeroIdentity. Every query opens its own workEntities context,
 * so no state is shared between calls.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FHAcces")]
    [CalcRef(typeof(FHAcces), nameof(Id))]

    public class FHAcces : FHPassage
    {
        /// <summary>
        /// Returns the FHMouvement counter as an int, or 0 when the query yields no row. SQLite
        /// reads it from SQLITE_SEQUENCE and other databases from IDENT_CURRENT; both are read as
        /// decimal and then converted.
        /// </summary>
        private int getIdentCurrent()
        {
            int ret = 0;
            using (workEntities context = new workEntities())
            {
                System.Collections.Generic.List<decimal> counts = null;
                if (workEntities.IsSQLiteDataBase)
                    counts = context.Database.SqlQuery<decimal>("SELECT seq FROM SQLITE_SEQUENCE where name = 'FHMouvement'").ToList<decimal>();
                else
                    counts = context.Database.SqlQuery<decimal>("SELECT IDENT_CURRENT('FHMouvement')").ToList<decimal>();
                if (counts != null && counts.Count > 0)
                    ret = Convert.ToInt32(counts.FirstOrDefault());
            }
            return ret;
        }


        public void AffectationNumero( )
        {
           
            var test = false;
            // Per-activity numbering applies only when a PAActivite is linked and the first
            // PGParametre row sets NumeroParActivite to true.
            if (this.PAActivite != null && new workEntities().PGParametre.FirstOrDefault().NumeroParActivite == true)
                test = true;
            if (test)
                Numero = PAActivite.getNumero( this.PAActivite.Id);
            else
            {
                try
                {
                    Numero = Convert.ToInt32( getIdentCurrent()) + 1;
                    // A counter of 1 gives 2 here, but if no FHAcces row has NumeroIdentity 1, the
                    // counter has not yet been used and numbering starts at 1.
                    if (Numero == 2)
                    {
                        var acces = new workEntities().FHAcces.FirstOrDefault(s => s.NumeroIdentity == 1);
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
                        // Any failure of the identity path ends up here, and an empty table starts
                        // numbering at 1.
                        if (new workEntities().FHAcces.Count() == 0)
                            Numero = 1;
                        else
                        {
                            string siteCourant = "";
                            // Any error while reading the current site is swallowed, which leaves
                            // siteCourant empty so the unfiltered maximum is used.
                            try {
                                var par = new workEntities().PGParametre.FirstOrDefault();
                                if (par != null)
                                    if (par.V_Site != null)
                                        siteCourant = par.V_Site.Id;
                            }
                            catch (Exception) { }
                            if (siteCourant.Length > 0) {
                                try
                                {
                                    // Max over an empty filtered set of non-nullable ints throws,
                                    // so a site with no rows yet falls through to the global
                                    // maximum below.
                                    var max = new workEntities().FHAcces.Where(s => s.V_SiteCreation_Id == siteCourant).Max(p => p.NumeroIdentity);
                                    Numero = max + 1;
                                }
                                catch  
                                {
                                    var max = new workEntities().FHAcces.Max(p => p.NumeroIdentity);
                                    Numero = max + 1;
                                }

                            }
                            else
                            {
                                var max = new workEntities().FHAcces.Max(p => p.NumeroIdentity);
                                Numero = max + 1;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If even the fallback queries fail, Numero is reset to 1.
                        Numero = 1;
                    }
                }
            }
        }

        public  FHAcces()
        {
            // Numero starts at 0 until AffectationNumero assigns it.
            this.Numero = 0;
        }
        public override System.Guid Id
        {
            get;
            set;
        }



        public Int32 Numero
        {
            get;
            set;
        }
        public Int32 Type
        {
            get;
            set;
        }
        public FHPesees FHPesees
        {
            get;
            set;
        }
        /// <summary>
        /// The database computes this value, so Entity Framework reads it back and never writes it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public override System.String CalcReference
        {
            get;
            set;
        }

        public enum EType
        {
            Entree = 1,
            Sortie = 2
        }
    }
}
