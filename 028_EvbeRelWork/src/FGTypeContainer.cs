/*
 * Maps the FGTypeContainer table as an Entity Framework entity. It holds a string-keyed type with
 * a required designation, optional Tare and PTAC values and the FGContainer rows that refer to it,
 * followed by creation and modification audit columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGTypeContainer

    [Table("FGTypeContainer")]
    [CalcRef(typeof(FGTypeContainer), " - ", "Id", "Designation")]
    public class FGTypeContainer
    {
        /// <summary>
        /// Starts the collection empty, so a new instance can take containers through Add without a
        /// null check.
        /// </summary>
        public FGTypeContainer()
        {
            this.FGContainer = new HashSet<FGContainer>();
        }

        [StringLength(20)]
        public string Id { get; set; }

        [Required, StringLength(50)]
        public string Designation { get; set; }

        public decimal? Tare { get; set; }

        public decimal? PTAC { get; set; }
        /// <summary>
        /// Computed by the database, so Entity Framework never writes it and reads it back after an
        /// insert or update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(71)]
        public string CalcReference { get; set; }

        public virtual ICollection<FGContainer> FGContainer { get; set; }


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

    }

    #endregion
}
