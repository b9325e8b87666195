/*
 * Maps one row of the FGTiers table as an Entity Framework entity, with scalar columns for
 * identity, address, contact, payment and validity data. It also holds eight collection
 * navigations (FGBadge through FGTiers_Produit), three single references (FGPays, FGTypeTiers,
 * FFFamilleTarifTiers) and a block of creation and modification audit columns. The constructor
 * prepares every collection and marks the record active, so a new instance can take related rows
 * and be saved without further setup. CalcReference is filled by the database, and the CalcRef
 * attribute lists Id and Designation with a " - " separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EvbeRel.Work;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    #region entity FGTiers

    [Table("FGTiers")]
    [CalcRef(typeof(FGTiers), " - ", "Id", "Designation")]
    public class FGTiers
    {
        public FGTiers()
        {
            // Each collection starts as an empty HashSet so code can add related rows to a new
            // instance at once, without ever meeting a null collection.
            this.FGBadge = new HashSet<FGBadge>();
            this.FGChantier = new HashSet<FGChantier>();
            this.FGCommande = new HashSet<FGCommande>();
            this.FGContact = new HashSet<FGContact>();
            this.FGVehicule = new HashSet<FGVehicule>();
            this.FGTiers_Origine = new HashSet<FGTiers_Origine>();
            this.FGTiers_Destination = new HashSet<FGTiers_Destination>();
            this.FGTiers_Produit = new HashSet<FGTiers_Produit>();

            // A bool defaults to false, so without this line every new FGTiers would start
            // inactive; rows read from the database overwrite it with the stored value.
            this.Actif = true;
        }

        /// <summary>
        /// Named Id, so Entity Framework takes it as the primary key by convention; as a string,
        /// its value is set by the caller, up to 20 characters.
        /// </summary>
        [StringLength(20)]
        public string Id { get; set; }

        /// <summary>
        /// Required makes a null or empty Designation fail DataAnnotations validation and maps to a
        /// non-null column.
        /// </summary>
        [Required, StringLength(50)]
        public string Designation { get; set; }

        /// <summary>
        /// Computed tells Entity Framework to leave this column out of inserts and updates and to
        /// read it back after saving, so a value set in code is not stored.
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
        [StringLength(50)]
        public string Siret { get; set; }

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

        public virtual ICollection<FGCommande> FGCommande { get; set; }

        public virtual ICollection<FGContact> FGContact { get; set; }

        /// <summary>
        /// FGPays, FGTypeTiers and FFFamilleTarifTiers have no foreign-key property in this class,
        /// so each link is held only through its navigation.
        /// </summary>
        public virtual FGPays FGPays { get; set; }

        public virtual FGTypeTiers FGTypeTiers { get; set; }

        public virtual ICollection<FGVehicule> FGVehicule { get; set; }

        public virtual ICollection<FGTiers_Origine> FGTiers_Origine { get; set; }

        public virtual ICollection<FGTiers_Destination> FGTiers_Destination { get; set; }

        public virtual ICollection<FGTiers_Produit> FGTiers_Produit { get; set; }


        /// <summary>
        /// Audit columns: the dates are nullable and nothing in this class fills them, and the user
        /// and site Ids are capped at 20 characters, like the string keys.
        /// </summary>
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
        /// The site designations carry no StringLength, so DataAnnotations validation puts no
        /// length limit on them.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }

        public virtual FFFamilleTarifTiers FFFamilleTarifTiers { get; set; }

        public int? ConditionsReglementType { get; set; }

        public int? ConditionsReglementJour { get; set; }

        [StringLength(20)]
        public string CodeInsee { get; set; }

        /// <summary>
        /// Both ends of the validity period are nullable, so a row may have either, both or
        /// neither.
        /// </summary>
        public DateTime? DateDebutValidite { get; set; }

        public DateTime? DateFinValidite { get; set; }

        public int? TypeIdentification { get; set; }
    }

    #endregion


}
