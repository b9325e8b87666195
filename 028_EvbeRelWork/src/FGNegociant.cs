/*
 * Maps the FGNegociant table: a string-keyed entry with a required designation, address, contact
 * and identity fields, a set of FGBadge rows, links to FGPays and FGTypeNegociant, and a group of
 * Recepisse fields. The constructor only sets defaults. The creation and modification stamps and
 * the integer codes are left for callers to fill, and nothing in the class checks these fields
 * against each other.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGNegociant")]
    [CalcRef(typeof(FGNegociant), " - ", "Id", "Designation")]
    public class FGNegociant
    {
        public FGNegociant()
        {
            // Initialising the collection lets callers add badges to a new instance without a null
            // check, and the HashSet keeps out entries its equality comparer treats as duplicates.
            FGBadge = new HashSet<FGBadge>();
            // New negociants start active, because a bool would otherwise default to false.
            Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Designation { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }

        [StringLength(50)]
        public string Adresse1 { get; set; }

        [StringLength(50)]
        public string Adresse2 { get; set; }

        [StringLength(50)]
        public string Adresse3 { get; set; }

        /// <summary>
        /// CodePostal allows 10 characters; the phone fields further down allow 15 and Email allows
        /// 80, and these limits are enforced during validation.
        /// </summary>
        [StringLength(10)]
        public string CodePostal { get; set; }

        [StringLength(50)]
        public string Ville { get; set; }

        [StringLength(50)]
        public string Siret { get; set; }

        public bool Actif { get; set; }

        [StringLength(50)]
        public string Nom { get; set; }

        [StringLength(50)]
        public string Prenom { get; set; }

        /// <summary>
        /// Civilite is a nullable integer code, and this class defines no values for it.
        /// </summary>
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

        /// <summary>
        /// FGPays and FGTypeNegociant carry no Required attribute, so both links are optional.
        /// </summary>
        public virtual FGPays FGPays { get; set; }

        public virtual FGTypeNegociant FGTypeNegociant { get; set; }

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

        /// <summary>
        /// Code Insee de la ville
        /// </summary>
        [StringLength(20)]
        public string CodeInsee { get; set; }

        /// <summary>
        /// recepisse de negociant
        /// </summary>
        [StringLength(100)]
        public string Recepisse { get; set; }

        /// <summary>
        /// date d'echeance de recepisse negociant
        /// </summary>
        public DateTime? DateEcheanceRecepisse { get; set; }

        /// <summary>
        /// departement de rattachement de recepisse
        /// </summary>
        [StringLength(3)]
        public string DepartementRecepisse { get; set; }

        /// <summary>
        /// gestion d'exemption de recepisse
        /// </summary>
        public bool? ExemptionRecepisse { get; set; }

        /// <summary>
        /// TypeIdentification is another nullable integer code with no values defined in this
        /// class.
        /// </summary>
        public int? TypeIdentification { get; set; }
    }
}
