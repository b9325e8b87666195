/*
 * Records one camera read: its time, the PMCameraLAPI and point it came from as plain values,
 * ImmatriculationReconnue, ImmatriculationSysteme, the comparison result and a photo. Two
 * FHPassage collections tie it to passages through two distinct relationships. Numero is a
 * database identity number kept alongside the Guid key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [CalcRef(typeof(FHCameraLAPI), "Id")]
    [Table("FHCameraLAPI")]
    public class FHCameraLAPI
    {
        /// <summary>
        /// Both passage collections start empty. The Guid key is created here only when
        /// workEntities.IsSQLiteDataBase is true.
        /// </summary>
        public FHCameraLAPI()
        {
            this.FHPassage = new HashSet<FHPassage>();
            this.FHPassage1 = new HashSet<FHPassage>();
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }
    
        public Guid Id { get; set; }
        public Nullable<DateTime> DateHeure { get; set; }
        /// <summary>
        /// The PMCameraLAPI_ values are scalar columns rather than a navigation property, so
        /// reading them needs no related entity to be loaded.
        /// </summary>
        public Nullable<int> PMCameraLAPI_Id { get; set; }
        [StringLength(50)]
        public string PMCameraLAPI_Designation { get; set; }
        public Nullable<int> PMCameraLAPI_ModeFonctionnement { get; set; }
        public Nullable<int> PMCameraLAPI_PMPointPassage_Id { get; set; }
        [StringLength(50)]
        public string PMCameraLAPI_PMPointPassage_Designation { get; set; }
        [StringLength(20)]
        public string ImmatriculationReconnue { get; set; }
        [StringLength(20)]
        public string ImmatriculationSysteme { get; set; }
        /// <summary>
        /// The type is nullable, so null (not set) is distinct from false (a comparison that
        /// failed).
        /// </summary>
        public Nullable<bool> ComparaisonReussie { get; set; }
        public byte[] Photo { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
    
        public virtual ICollection<FHPassage> FHPassage { get; set; }
        public virtual ICollection<FHPassage> FHPassage1 { get; set; }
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
        /// <summary>
        /// Identity means the database assigns Numero on insert. Before the save it holds 0, and a
        /// value set in code is not sent.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public virtual int Numero { get; set; }
    }
}
