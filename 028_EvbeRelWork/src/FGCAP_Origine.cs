/*
 * Maps the FGCAP_Origine table, whose rows each link one FGCAP to one FGOrigine under a Guid key,
 * with creation and modification stamp columns that nothing in this class fills.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGCAP_Origine")]
    [CalcRef(typeof(FGCAP_Origine), "Id")]
    public class FGCAP_Origine
    {
        public FGCAP_Origine()
        {
            // On SQLite the key is generated here; otherwise Id stays Guid.Empty.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        public virtual FGCAP FGCAP { get; set; }

        public virtual FGOrigine FGOrigine { get; set; }

        /// <summary>
        /// Unlike most CalcReference columns, this one has no StringLength, so the annotations set
        /// no length; the database still owns the value.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
}
