/*
 * Maps a commune row with Code_Postal, Ville, an optional CodeInsee and audit stamps, keyed by a
 * Guid. CalcRef joins Id and Code_Postal with " - " as the source of the computed CalcReference.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGCommune), " - ", "Id", "Code_Postal")]
    [Table("FGCommune")]
    public class FGCommune
    {
        /// <summary>
        /// The constructor creates the key itself with Guid.NewGuid() only when
        /// workEntities.IsSQLiteDataBase is true. For any other database it leaves Id unassigned.
        /// </summary>
        public FGCommune()
        {
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    
        public Guid Id { get; set; }
        /// <summary>
        /// Required makes validation fail on a null or empty value. StringLength(10) also caps the
        /// column width.
        /// </summary>
        [Required()]
        [StringLength(10)]
        public string Code_Postal { get; set; }
        [Required()]
        [StringLength(50)]
        public string Ville { get; set; }
        [StringLength(20)]
        public string CodeInsee { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(61)]
        public string CalcReference { get; set; }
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
