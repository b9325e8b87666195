/*
 * Maps one FGTransporteur row for Entity Framework with the same identity, address, contact,
 * active-flag and audit layout as FGTiers. It adds Siren and a group of Recepisse columns, along
 * with ModeTransport and TypeIdentification. The constructor creates the four collection
 * navigations and marks the record active. The FGPays and FGTypeTransporteur references have no
 * foreign-key property here, and CalcRef lists Id and Designation with a " - " separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGTransporteur

    [Table("FGTransporteur")]
    [CalcRef(typeof(FGTransporteur), " - ", "Id", "Designation")]
    public class FGTransporteur
    {
        public FGTransporteur()
        {
            // Empty sets for FGBadge, FGChantier, FGContact and FGVehicule let a new instance take
            // related rows without a null check.
            this.FGBadge = new HashSet<FGBadge>();
            this.FGChantier = new HashSet<FGChantier>();
            this.FGContact = new HashSet<FGContact>();
            this.FGVehicule = new HashSet<FGVehicule>();

            // Without this, a new record would start inactive, because a bool defaults to false.
            this.Actif = true;
        }

        /// <summary>
        /// Primary key by the Id naming convention; as a string, its value is supplied by the
        /// caller, at most 20 characters.
        /// </summary>
        [StringLength(20)]
        public string Id { get; set; }

        [Required, StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Computed, so Entity Framework never writes this column and reloads it after inserts and
        /// updates.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(71)]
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

        /// <summary>
        /// This class has Siren where FGTiers has Siret; both are capped at 50 characters.
        /// </summary>
        [StringLength(50)]
        public string Siren { get; set; }

        /// <summary>
        /// Recepisse, DateEcheanceRecepisse, DepartementRecepisse and ExemptionRecepisse are each
        /// optional and can be set independently.
        /// </summary>
        [StringLength(100)]
        public string Recepisse { get; set; }

        public DateTime? DateEcheanceRecepisse { get; set; }

        public bool Actif { get; set; }

        [StringLength(50)]
        public string Nom { get; set; }

        [StringLength(50)]
        public string Prenom { get; set; }

        public int? Civilite { get; set; }

        [StringLength(80)]
        public string Email { get; set; }

        [StringLength(15)]
        public string Tel { get; set; }

        [StringLength(15)]
        public string Mobile { get; set; }

        [StringLength(15)]
        public string Fax { get; set; }

        public virtual ICollection<FGBadge> FGBadge { get; set; }

        public virtual ICollection<FGChantier> FGChantier { get; set; }

        public virtual ICollection<FGContact> FGContact { get; set; }

        public virtual FGPays FGPays { get; set; }

        public virtual ICollection<FGVehicule> FGVehicule { get; set; }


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

        public virtual FGTypeTransporteur FGTypeTransporteur { get; set; }

        /// <summary>
        /// StringLength(3) caps DepartementRecepisse at three characters, and a longer value fails
        /// validation.
        /// </summary>
        [StringLength(3)]
        public string DepartementRecepisse { get; set; }

        /// <summary>
        /// As a bool?, this has three states: true, false, or null when not set.
        /// </summary>
        public bool? ExemptionRecepisse { get; set; }

        public int? ModeTransport { get; set; }

        public int? TypeIdentification { get; set; }
    }

    #endregion
}
