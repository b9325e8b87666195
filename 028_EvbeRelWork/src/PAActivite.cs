/*
 * Activity settings mapped to table PAActivite: identity and address data, ticket footer lines, a
 * logo, and weighing and ticket options. It also links to files, print setups, controls and
 * parameter rows. getNumero keeps a per-activity movement counter in NumeroMouvement, which
 * FHPesees.AffectationNumero uses when the parameters enable numbering by activity.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Linq;
    using WorkEntities.Attributes;

    [Table("PAActivite")]
    [CalcRef(typeof(PAActivite), " - ", "Id", "Designation")]
    public class PAActivite
    {
        /// <summary>
        /// New activities start active, with both GestionPTAC values at 6, no operator ticket
        /// preview and empty link sets.
        /// </summary>
        public PAActivite()
        {
            this.PAActivite_Fichier = new HashSet<PAActivite_Fichier>();
            this.PAActivite_Impression = new HashSet<PAActivite_Impression>();
            this.PGParametre = new HashSet<PGParametre>();

            this.Actif = true;
            this.GestionPTACPeseeOperateur = 6;
            this.GestionPTACPeseeBorne = 6;
            this.ApercuTicketPeseeOperateur = false;
            this.PAActivite_Fichier_Apport = new HashSet<PAActivite_Fichier_Apport>();
            this.PAActivite_Fichier_Acces = new HashSet<PAActivite_Fichier_Acces>();
            this.PAActivite_Controle = new HashSet<PAActivite_Controle>();
        }

        /// <summary>
        /// Increments and saves the counter of the activity with this Id and returns the new value.
        /// For example, NumeroMouvement 41 becomes 42 and 42 is returned, while null becomes 1.
        /// </summary>
        public static Int32 getNumero(string Id)
        {
            // Stays 1 when no activity matches; nothing is saved in that case.
            int numero = 1;
            try
            {
                using (workEntities w = new workEntities())
                {
                    PAActivite a = w.PAActivite.FirstOrDefault(p => p.Id == Id);
                    if (a != null)
                    {
                        if (a.NumeroMouvement.HasValue) numero = a.NumeroMouvement.Value + 1;
                        // The value is written back before returning, so the next call starts from
                        // it.
                        a.NumeroMouvement = numero;
                        w.SaveChanges();
                    }
                }

            }
            catch (Exception) { }
            // Errors are swallowed: the method returns 1, or the incremented value if only
            // SaveChanges failed.
            return numero;
        }
        
        #region propriétés override

        /// <summary>
        /// String key of up to 20 characters with no generation, so the caller supplies it;
        /// getNumero looks activities up by it.
        /// </summary>
        [StringLength(20)]
        public string Id { get; set; }
        #endregion propriétés override

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        public bool Actif { get; set; }

        /// <summary>
        /// Computed by the database and only read back by EF.
        /// </summary>
        [StringLength(71)]
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        [StringLength(50)]
        public string Adresse1 { get; set; }

        [StringLength(50)]
        public string Adresse2 { get; set; }

        [StringLength(50)]
        public string Adresse3 { get; set; }

        [StringLength(10)]
        public string CodePostal { get; set; }

        [StringLength(50)]
        public string Ville { get; set; }

        [StringLength(20)]
        public string Telephone { get; set; }

        [StringLength(20)]
        public string Fax { get; set; }

        [StringLength(80)]
        public string Mail { get; set; }

        [StringLength(80)]
        public string MessageFinTicket1 { get; set; }

        [StringLength(80)]
        public string MessageFinTicket2 { get; set; }

        /// <summary>
        /// Stored as raw bytes; no image format is checked here.
        /// </summary>
        public byte[] Logo { get; set; }

        public int GestionPTACPeseeOperateur { get; set; }

        public int GestionPTACPeseeBorne { get; set; }

        public bool? ApercuTicketPeseeOperateur { get; set; }

        public virtual FGPays FGPays { get; set; }
        public virtual ICollection<PAActivite_Fichier> PAActivite_Fichier { get; set; }
        public virtual ICollection<PAActivite_Impression> PAActivite_Impression { get; set; }
        /// <summary>
        /// Parameter rows linked to this activity; PGParametre in turn holds a PAActivite
        /// reference.
        /// </summary>
        public virtual ICollection<PGParametre> PGParametre { get; set; }
        public virtual ICollection<PAActivite_Fichier_Apport> PAActivite_Fichier_Apport { get; set; }
        public virtual ICollection<PAActivite_Fichier_Acces> PAActivite_Fichier_Acces { get; set; }
        public virtual ICollection<PAActivite_Controle> PAActivite_Controle { get; set; }
        
        public int? SensParDefaut { get; set; }

        [StringLength(50)]
        public string Nom { get; set; }

        [StringLength(50)]
        public string Prenom { get; set; }

        public int? Civilite { get; set; }

        [StringLength(50)]
        public string Siret { get; set; }

        public int? TypeEmetteur { get; set; }

        public bool? GestionBordereau { get; set; }

        public int? FichierBordereauEmetteur { get; set; }

        public int? FichierBordereauDestination { get; set; }

        public int? FichierBordereauNegociant { get; set; }

        public int? FichierBordereauTransporteur { get; set; }

        public int? FGCAP_ModeSelectionAutomatique { get; set; }

        /// <summary>
        /// Last number handed out by getNumero; it is null until the first call, which then stores
        /// 1.
        /// </summary>
        public int? NumeroMouvement { get; set; }

        public bool? GestionPoidsAnnonce { get; set; }

        public decimal? TolerancePoidsAnnonce { get; set; }

        public bool? GestionBL { get; set; }
    }
}
