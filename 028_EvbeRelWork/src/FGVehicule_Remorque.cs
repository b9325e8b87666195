/*
 * Maps a join row pairing one FGVehicule with one FGRemorque, keyed by its own Guid and carrying
 * audit columns; FGVehicule reaches these rows through its FGVehicule_Remorque collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGVehicule_Remorque

    [Table("FGVehicule_Remorque")]
    [CalcRef(typeof(FGVehicule_Remorque), "Id")]
    public partial class FGVehicule_Remorque
    {
        public FGVehicule_Remorque()
        {
            // A fresh Guid is assigned only when workEntities.IsSQLiteDataBase is true; otherwise
            // the constructor leaves Id unset.
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public virtual FGVehicule FGVehicule { get; set; }

        public virtual FGRemorque FGRemorque { get; set; }

        /// <summary>
        /// Computed, so it is never written from code and is reloaded after saving; it has no
        /// StringLength.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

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


        /// <summary>
        /// Neither site designation has a StringLength, so validation puts no length limit on them.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }
    }

    #endregion
}
