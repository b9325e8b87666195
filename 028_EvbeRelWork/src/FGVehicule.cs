/*
 * Maps one FGVehicule row: a string Id, three nullable weight values, an active flag, optional
 * links to an FGTiers, an FGTransporteur and an FGTypeVehicule, and collections of FGBadge,
 * FGVehicule_Container and FGVehicule_Remorque rows. Audit columns and a group of tare-recording
 * columns follow. The constructor creates the three collections and marks the vehicle active.
 * CalcRef lists only Id, and CalcReference shares Id's 20-character cap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGVehicule

    [Table("FGVehicule")]
    [CalcRef(typeof(FGVehicule), "Id")]
    public class FGVehicule
    {
        /// <summary>
        /// Backing field for FGTypeVehicule; the property only stores and returns it, so it acts
        /// like an auto-property while staying virtual.
        /// </summary>
        private FGTypeVehicule _FGTypeVehicule;

        public FGVehicule()
        {
            // Empty sets let a new vehicle take badges, containers and join rows without a null
            // check.
            this.FGBadge = new HashSet<FGBadge>();
            this.FGVehicule_Container = new HashSet<FGVehicule_Container>();
            this.FGVehicule_Remorque = new HashSet<FGVehicule_Remorque>();

            // New vehicles start active; a bool would otherwise default to false.
            this.Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(20)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Tare, PTAC and PTRA are nullable decimals, so a weight not yet known is null rather than
        /// zero.
        /// </summary>
        public decimal? Tare { get; set; }

        public decimal? PTAC { get; set; }

        public decimal? PTRA { get; set; }

        public bool Actif { get; set; }

        public virtual ICollection<FGBadge> FGBadge { get; set; }

        /// <summary>
        /// The FGTiers and FGTransporteur references are each optional, and the class requires
        /// neither.
        /// </summary>
        public virtual FGTiers FGTiers { get; set; }

        public virtual FGTransporteur FGTransporteur { get; set; }

        public virtual FGTypeVehicule FGTypeVehicule
        {
            get
            {
                return _FGTypeVehicule;
            }
            set
            {
                _FGTypeVehicule = value;
            }
        }

        public virtual ICollection<FGVehicule_Container> FGVehicule_Container { get; set; }

        public virtual ICollection<FGVehicule_Remorque> FGVehicule_Remorque { get; set; }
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
        /// For the tare record, PMIndicateurTare and PMPointPassageTare are each stored as an int
        /// Id plus a 50-character designation beside it, not as navigation properties.
        /// </summary>
        public DateTime? DateValiditeTare { get; set; }

        public int? DSDTare { get; set; }

        public int? PMIndicateurTare_Id { get; set; }

        [StringLength(50)]
        public string PMIndicateurTare_Designation { get; set; }

        public int? PMPointPassageTare_Id { get; set; }

        [StringLength(50)]
        public string PMPointPassageTare_Designation { get; set; }

        public DateTime? DateHeureTare { get; set; }
    }

    #endregion
}
