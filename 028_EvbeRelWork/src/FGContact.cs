/*
 * Maps a contact person with Nom, Prenom, a Civilite code, email and phone fields, and optional
 * links to a FGChantier, a FGTiers and a FGTransporteur, keyed by a Guid. The database computes
 * CalcReference from Nom and Prenom joined with " - ", as the CalcRef attribute lists them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGContact), " - ", "Nom", "Prenom")]
    [Table("FGContact")]
    public class FGContact
    {
        /// <summary>
        /// The key is created in memory only when workEntities.IsSQLiteDataBase is true. Otherwise
        /// the constructor leaves Id unassigned.
        /// </summary>
        public FGContact()
        {
			if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    
        public Guid Id { get; set; }
        /// <summary>
        /// Nom is the only Required property. Every other text field may be left null.
        /// </summary>
        [Required()]
        [StringLength(50)]
        public string Nom { get; set; }
        [StringLength(50)]
        public string Prenom { get; set; }
        public Nullable<int> Civilite { get; set; }
        [StringLength(80)]
        public string Email { get; set; }
        [StringLength(15)]
        public string Tel { get; set; }
        [StringLength(15)]
        public string Mobile { get; set; }
        [StringLength(15)]
        public string Fax { get; set; }
    
        /// <summary>
        /// The three references are independent and none is Required, so nothing in this class
        /// forces exactly one of them to be set.
        /// </summary>
        public virtual FGChantier FGChantier { get; set; }
        public virtual FGTiers FGTiers { get; set; }
        public virtual FGTransporteur FGTransporteur { get; set; }
        public Nullable<DateTime> DateCreation { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }
        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }
        public Nullable<DateTime> DateModification { get; set; }
        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }
        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
}
