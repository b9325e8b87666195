/*
 * Radioactivity check record for table FHRadioactivite. It holds a detector reference, global and
 * per-channel alarm flags, and background, threshold and peak values for channel 1, channel 2 and
 * their sum. It also carries creation and modification audit fields. FHPassage rows refer to it
 * through two separate collections.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using WorkEntities.Attributes;

    [Table("FHRadioactivite")]
    [CalcRef(typeof(FHRadioactivite), "Id")]
    public class FHRadioactivite
    {
        public FHRadioactivite()
        {
            this.FHPassage = new HashSet<FHPassage>();
            this.FHPassage1 = new HashSet<FHPassage>();

            // Only SQLite gets a client-side Guid here; elsewhere Id stays Guid.Empty after
            // construction.
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        #region propriétés override

        public Guid Id { get; set; }

        #endregion propriétés override
        public DateTime DateHeure { get; set; }

        public int? PMDetecteurRadioactivite_Id { get; set; }

        [StringLength(50)]
        public string PMDetecteurRadioactivite_Designation { get; set; }
        
        public bool Alarme { get; set; }

        public bool AlarmeVoie1 { get; set; }

        public bool AlarmeVoie2 { get; set; }

        /// <summary>
        /// Measures come as Voie1, Voie2 and Somme triples, all nullable, so a missing reading
        /// stays null instead of 0.
        /// </summary>
        public decimal? BruitFondVoie1 { get; set; }

        public decimal? BruitFondVoie2 { get; set; }

        public decimal? BruitFondSomme { get; set; }

        public decimal? SeuilAlarmeVoie1 { get; set; }

        public decimal? SeuilAlarmeVoie2 { get; set; }

        public decimal? SeuilAlarmeSomme { get; set; }

        public decimal? MesureMaxVoie1 { get; set; }

        public decimal? MesureMaxVoie2 { get; set; }

        public decimal? MesureMaxSomme { get; set; }
        
        /// <summary>
        /// Computed by the database, so EF never writes it and reads it back after saving.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Two collections of the same type map two distinct relationships from FHPassage.
        /// </summary>
        public virtual ICollection<FHPassage> FHPassage { get; set; }

        public virtual ICollection<FHPassage> FHPassage1 { get; set; }

        public System.DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public System.DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }
        /// <summary>
        /// Identity column: the database assigns it on insert, and EF ignores any value set before.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public virtual int Numero { get; set; }
    }
}
