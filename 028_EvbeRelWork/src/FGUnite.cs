/*
 * Maps a FGUnite lookup row with a string Id, an optional Designation, a database-computed
 * CalcReference, the FGProduit rows that use it and the shared audit columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGUnite

    [Table("FGUnite")]
    [CalcRef(typeof(FGUnite), " - ", "Id", "Designation")]
    public class FGUnite
    {
        public FGUnite()
        {
            // An empty set rather than null, so products can be added to a new unit straight away.
            this.FGProduit = new HashSet<FGProduit>();
        }

        [StringLength(20)]
        public string Id { get; set; }

        public virtual ICollection<FGProduit> FGProduit { get; set; }

        /// <summary>
        /// Unlike FGTypeProduit, Designation is not Required here and is limited to 30 characters
        /// rather than 50.
        /// </summary>
        [StringLength(30)]
        public string Designation { get; set; }

        /// <summary>
        /// Computed and read back after saving; unlike the other lookups, it carries no
        /// StringLength.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public String CalcReference { get; set; }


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
