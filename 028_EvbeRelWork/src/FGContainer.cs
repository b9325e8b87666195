/*
 * Maps a container with a string key, an Actif flag, optional Tare and PTAC decimals, a
 * FGTypeContainer reference and a collection of FGVehicule_Container links. CalcRef uses Id alone,
 * and the computed CalcReference has the same 20-character limit as Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FGContainer), "Id")]
    [Table("FGContainer")]
    public class FGContainer
    {
        /// <summary>
        /// The link collection is set so it is never null on a new object. Actif is set to true
        /// because a bool would otherwise start false, so new containers are active by default.
        /// </summary>
        public FGContainer()
        {
            this.FGVehicule_Container = new HashSet<FGVehicule_Container>();
            this.Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(20)]
        public string CalcReference { get; set; }
        public bool Actif { get; set; }
        public Nullable<decimal> Tare { get; set; }
        public Nullable<decimal> PTAC { get; set; }
    
        /// <summary>
        /// The getter and setter only read and store this field, so FGTypeContainer behaves like an
        /// auto-property while staying virtual.
        /// </summary>
        private FGTypeContainer _FGTypeContainer;
        public virtual FGTypeContainer FGTypeContainer
        {
            get { return _FGTypeContainer; }
            set { _FGTypeContainer = value; }
        }
        public virtual ICollection<FGVehicule_Container> FGVehicule_Container { get; set; }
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
