/*
 * Maps an FGChantier row: a record with address, contact and identification fields. It is tied to
 * FGTiers, FGTransporteur, FGPays and FGTypeChantier, and owns contacts plus link collections to
 * badges, origins, destinations and products. The CalcRef attribute names Id and Designation
 * joined by " - ", and the database fills CalcReference.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;

    [CalcRef(typeof(FGChantier), " - ", new string[] { "Id", "Designation" })]
    [Table("FGChantier")]
    public partial class FGChantier
    {
        // Creates all five collections empty so navigation code can add to them without null
        // checks, and defaults the record to active.
        public FGChantier()
        {
            this.FGContact = new HashSet<FGContact>();
            this.FGBadge_Chantier = new HashSet<FGBadge_Chantier>();
            this.FGChantier_Origine = new HashSet<FGChantier_Origine>();
            this.FGChantier_Destination = new HashSet<FGChantier_Destination>();
            this.FGChantier_Produit = new HashSet<FGChantier_Produit>();

            this.Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        // Required makes Entity Framework validation reject null and empty names, and names over
        // 50 characters also fail.
        [Required, StringLength(50)]
        public string Designation { get; set; }

        // 71 fits the longest joined value: 20 for Id, plus 3 for " - ", plus 50 for Designation.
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

        [StringLength(50)]
        public string Siret { get; set; }

        public bool Actif { get; set; }

        [StringLength(50)]
        public string Nom { get; set; }

        [StringLength(50)]
        public string Prenom { get; set; }

        // A nullable int with no enum declared in this type, so the entity itself does not
        // restrict which integers are stored.
        public Nullable<int> Civilite { get; set; }

        [StringLength(80)]
        public string Email { get; set; }

        [StringLength(15)]
        public string Tel { get; set; }

        [StringLength(15)]
        public string Mobile { get; set; }

        [StringLength(15)]
        public string Fax { get; set; }

        public virtual FGTiers FGTiers { get; set; }

        public virtual FGTransporteur FGTransporteur { get; set; }

        public virtual ICollection<FGContact> FGContact { get; set; }

        public virtual FGPays FGPays { get; set; }

        public virtual ICollection<FGBadge_Chantier> FGBadge_Chantier { get; set; }

        public virtual ICollection<FGChantier_Origine> FGChantier_Origine { get; set; }

        public virtual ICollection<FGChantier_Destination> FGChantier_Destination { get; set; }

        public virtual ICollection<FGChantier_Produit> FGChantier_Produit { get; set; }

        public Nullable<System.DateTime> DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public Nullable<System.DateTime> DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        // The site designations carry no StringLength, so validation puts no length limit on them,
        // unlike the 20-character site Id fields.
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }

        public virtual FGTypeChantier FGTypeChantier { get; set; }

        [StringLength(20)]
        public string CodeInsee { get; set; }

        // A nullable decimal, so null stays distinct from 0.
        public Nullable<decimal> Distance { get; set; }
        public Nullable<int> TypeIdentification { get; set; }
    }
}
