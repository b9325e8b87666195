/*
 * Weighing record for table FHPesees that extends FHPassage with two weighings (weight, DSD and
 * indicator each), gross, tare and net weights, and axle and trolley detail sets.
 * AffectationNumero sets Numero in one of two ways. It uses a per-activity counter through
 * PAActivite.getNumero when an activity is set and the first PGParametre row has NumeroParActivite
 * true. Otherwise it takes the current FHMouvement identity value plus one. If reading that
 * identity throws, it falls back to the highest NumeroIdentity, filtered by site when one is
 * configured, and finally to 1. Each lookup opens its own workEntities context, so the number
 * reflects the database at the time of the call.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Linq;

    [Table("FHPesees")]
    public class FHPesees : FHPassage
    {
        /// <summary>
        /// Reads the last identity value of FHMouvement, from SQLITE_SEQUENCE on SQLite or
        /// IDENT_CURRENT on SQL Server. It returns 0 when the query gives no row, for example when
        /// SQLite has no sequence entry yet.
        /// </summary>
        private Int32 getIdentCurrent()
        {
            Int32 iResult = 0;

            using (workEntities entities = new workEntities())
            {
                List<decimal> currentIdents = null;

                if (workEntities.IsSQLiteDataBase)
                {
                    currentIdents = entities.Database.SqlQuery<decimal>("SELECT seq FROM SQLITE_SEQUENCE where name = 'FHMouvement'").ToList();
                }
                else
                {
                    currentIdents = entities.Database.SqlQuery<decimal>("SELECT IDENT_CURRENT('FHMouvement')").ToList();
                }

                if (currentIdents != null && currentIdents.Count > 0)
                {
                    iResult = Convert.ToInt32(currentIdents.FirstOrDefault());
                }
            }
            return iResult;
        }

        public void AffectationNumero()
        {
            // Only == true passes, so a null NumeroParActivite or a missing activity leads to the
            // identity-based numbering.
            if (this.PAActivite != null && (new workEntities().PGParametre.FirstOrDefault().NumeroParActivite == true) )
            {
                // getNumero also saves the incremented counter on the activity row, so each call
                // here consumes a number.
                this.Numero = PAActivite.getNumero(this.PAActivite.Id);
            }
            else
            {
                try
                {
                    // Predicts the next identity: with a current value of 57, this weighing gets
                    // 58.
                    this.Numero = Convert.ToInt32(this.getIdentCurrent()) + 1;
                    
                    // On a table that has never had a row, IDENT_CURRENT returns the seed, so 2
                    // can also come from an empty table. The absence of a weighing with
                    // NumeroIdentity 1 identifies that case.
                    if (this.Numero == 2)
                    {
                        FHPesees premiere = new workEntities().FHPesees.FirstOrDefault(s => s.NumeroIdentity == 1);
                        if (premiere == null)
                        {
                            // le premier numéro vaut 1
                            this.Numero = 1;
                        }
                    }
                }
                catch (Exception)
                {
                    //Reinitialisation des numéros
                    try
                    {
                        // With no weighing at all, numbering restarts at 1; otherwise the highest
                        // existing NumeroIdentity plus one is used.
                        if (new workEntities().FHPesees.Count() == 0) this.Numero = 1;
                        else
                        {
                            //recherche du max de numéro (optimisé par site si site renseigné).
                            String siteCourant = "";
                            try
                            {
                                PGParametre param = new workEntities().PGParametre.FirstOrDefault();
                                if (param != null && param.V_Site != null) siteCourant = param.V_Site.Id;
                            }
                            catch (Exception) { }

                            // siteCourant stays empty when the parameter row or its site is
                            // missing or the read fails, which skips the site filter.
                            if (siteCourant.Length > 0)
                            {
                                //Recherche par site
                                try
                                {
                                    // Max over an empty filtered set throws, so a site with no
                                    // weighing yet falls back to the unfiltered maximum in the
                                    // catch below.
                                    this.Numero = new workEntities().FHPesees.Where(s => s.V_SiteCreation_Id == siteCourant).Max(p => p.NumeroIdentity) + 1;
                                }
                                catch (Exception)
                                {
                                    //Recherche sans tenir compte du site
                                    this.Numero = new workEntities().FHPesees.Max(p => p.NumeroIdentity) + 1;
                                }
                            }
                            else
                            {
                                //Recherche sans tenir compte du site
                                this.Numero = new workEntities().FHPesees.Max(p => p.NumeroIdentity) + 1;
                            }
                        }
                    }
                    catch (Exception) { this.Numero = 1; }
                }
            }
        }

        /// <summary>
        /// Numero is 0 until AffectationNumero runs; the detail sets start empty so lines can be
        /// added before saving.
        /// </summary>
        public FHPesees()
        {
            Numero = 0;
            this.FHPesees_Essieu = new System.Collections.Generic.HashSet<FHPesees_Essieu>();
            this.FHPesees_Chariot = new System.Collections.Generic.HashSet<FHPesees_Chariot>();
            this.GestionChariotActive = false;
        }

        #region propriétés override

        public override Guid Id
        {
            get;
            set;
        }

        #endregion propriétés override

        #region propriétés classe

        public int Numero { get; set; }
        public int Type { get; set; }

        public decimal? Poids1 { get; set; }

        public int? DSD1 { get; set; }

        public int? PMIndicateur1_Id { get; set; }

        [StringLength(50)]
        public string PMIndicateur1_Designation { get; set; }

        public decimal? Poids2 { get; set; }

        public int? DSD2 { get; set; }

        public int? PMIndicateur2_Id { get; set; }

        [StringLength(50)]
        public string PMIndicateur2_Designation { get; set; }
        
        public decimal? PoidsBrut { get; set; }

        public decimal? PoidsTare { get; set; }

        public decimal? PoidsNet { get; set; }

        public decimal? PoidsNorme { get; set; }

        public int? CodeAleatoire { get; set; }

        /// <summary>
        /// Computed by the database: EF leaves it out of inserts and updates and reads it back
        /// after saving.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public override string CalcReference { get; set; }

        public virtual ICollection<FHPesees_Essieu> FHPesees_Essieu { get; set; }

        public int? NumeroJournalier { get; set; }

        public ICollection<FHPesees_Chariot> FHPesees_Chariot { get; set; }

        public bool? GestionChariotActive { get; set; }

        public decimal? PoidsNetBase { get; set; }

        public decimal? PoidsAnnonce { get; set; }
        #endregion propriétés classe

    }
}
