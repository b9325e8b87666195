/*
 * Maps one row of the FHBordereau table as a single flat record. Its prefixed column groups
 * (Emetteur_, Chantier_, Destination_, Dechet_, Negociant_, Transporteur_) hold copies of each
 * party's identifiers, contact details and addresses, not foreign keys to those parties. Because
 * the values sit on the row itself, they stay as they were when copied. The row also stores the
 * Emetteur signature, the signer and the signing date. The constructor sets a few defaults and,
 * only when the SQLite flag is on, the key.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;
    using System.Data.Entity;
    
    [Table("FHBordereau")]
    [CalcRef(typeof(FHBordereau), " - ", "Id", "Designation")]
    public partial class FHBordereau
    {
        /// <summary>
        /// Runs for every new instance, including ones Entity Framework materializes; for those,
        /// the loaded column values then overwrite these defaults.
        /// </summary>
        public FHBordereau()
        {
            // Type starts at 0 and Transporteur_TransportMultimodal at false rather than null,
            // while other nullable flags such as Destination_Provisoire start null.
            Type = 0;

            Transporteur_TransportMultimodal = false;
            // A new Guid is made here only when workEntities.IsSQLiteDataBase is true, giving each
            // such instance a distinct key. When the flag is false, Id stays Guid.Empty until
            // something else assigns it.
            if (workEntities.IsSQLiteDataBase)
                Id = Guid.NewGuid();
        }

        public System.Guid Id { get; set; }

        [StringLength(50)]
        public string Numero { get; set; }

        /// <summary>
        /// Only the Guid of the related FHMouvement is kept, with no navigation property, so
        /// reaching that row takes a separate query on this value.
        /// </summary>
        public Nullable<System.Guid> FHMouvement_Id { get; set; }

        /// <summary>
        /// An integer code whose value meanings are not defined in this class. The constructor sets
        /// Type to 0, and Emetteur_Type is left at the int default, which is also 0.
        /// </summary>
        public int Type { get; set; }

        public int Emetteur_Type { get; set; }

        [StringLength(50)]
        public string Emetteur_Siret { get; set; }

        [StringLength(20)]
        public string Emetteur_NumeroTVAIntraCommunautaire { get; set; }

        [StringLength(50)]
        public string Emetteur_Nom { get; set; }

        [StringLength(255)]
        public string Emetteur_Adresse1 { get; set; }

        [StringLength(255)]
        public string Emetteur_Adresse2 { get; set; }

        [StringLength(150)]
        public string Emetteur_Contact { get; set; }

        [StringLength(80)]
        public string Emetteur_Mail { get; set; }

        [StringLength(15)]
        public string Emetteur_Tel { get; set; }

        [StringLength(15)]
        public string Emetteur_Fax { get; set; }

        /// <summary>
        /// The three-character limit, shared by every other _Pays column, means only a short code
        /// fits here.
        /// </summary>
        [StringLength(3)]
        public string Emetteur_Pays { get; set; }

        [StringLength(50)]
        public string Chantier_Nom { get; set; }

        [StringLength(150)]
        public string Chantier_Adresse { get; set; }

        [StringLength(10)]
        public string Chantier_CodePostal { get; set; }

        [StringLength(50)]
        public string Chantier_Ville { get; set; }

        [StringLength(255)]
        public string Chantier_Infos { get; set; }

        [StringLength(20)]
        public string Destination_CAP { get; set; }

        [StringLength(4)]
        public string Destination_CodeTraitementDechet { get; set; }

        [StringLength(50)]
        public string Destination_Siret { get; set; }

        [StringLength(20)]
        public string Destination_NumeroTVAIntraCommunautaire { get; set; }

        [StringLength(50)]
        public string Destination_Nom { get; set; }

        [StringLength(255)]
        public string Destination_Adresse1 { get; set; }

        [StringLength(255)]
        public string Destination_Adresse2 { get; set; }

        [StringLength(150)]
        public string Destination_Contact { get; set; }

        [StringLength(80)]
        public string Destination_Mail { get; set; }

        [StringLength(15)]
        public string Destination_Tel { get; set; }

        [StringLength(15)]
        public string Destination_Fax { get; set; }

        [StringLength(3)]
        public string Destination_Pays { get; set; }

        /// <summary>
        /// Nullable flag: null means no value was given, which is distinct from false. The same
        /// holds for the other Nullable&lt;bool&gt; columns below.
        /// </summary>
        public Nullable<bool> Destination_Provisoire { get; set; }

        [StringLength(10)]
        public string Dechet_CodeDechet { get; set; }

        /// <summary>
        /// Dechet_Consistance, Dechet_Conditionnement and Dechet_TypeQuantite are optional integer
        /// codes, and their allowed values are not defined here.
        /// </summary>
        public Nullable<int> Dechet_Consistance { get; set; }

        public Nullable<bool> Dechet_PolluantOrganiquePersistant { get; set; }

        public Nullable<bool> Dechet_Dangereux { get; set; }

        [StringLength(50)]
        public string Dechet_Nom { get; set; }

        [StringLength(20)]
        public string Dechet_CodeONU { get; set; }

        [StringLength(255)]
        public string Dechet_MentionsReglements1 { get; set; }

        [StringLength(255)]
        public string Dechet_MentionsReglements2 { get; set; }

        public Nullable<int> Dechet_Conditionnement { get; set; }

        [StringLength(150)]
        public string Dechet_ConditionnementDescription { get; set; }

        public Nullable<int> Dechet_ConditionnementNombreColis { get; set; }

        /// <summary>
        /// Stored as given, with no conversion or rounding in this class.
        /// </summary>
        public Nullable<decimal> Dechet_Quantite { get; set; }

        public Nullable<int> Dechet_TypeQuantite { get; set; }

        [StringLength(100)]
        public string Negociant_Recepisse { get; set; }

        public Nullable<System.DateTime> Negociant_LimiteValidite { get; set; }

        [StringLength(3)]
        public string Negociant_Departement { get; set; }

        public Nullable<bool> Negociant_ExemptionRecepisse { get; set; }

        [StringLength(50)]
        public string Negociant_Siren { get; set; }

        [StringLength(20)]
        public string Negociant_NumeroTVAIntraCommunautaire { get; set; }

        [StringLength(50)]
        public string Negociant_Nom { get; set; }

        [StringLength(255)]
        public string Negociant_Adresse1 { get; set; }

        [StringLength(255)]
        public string Negociant_Adresse2 { get; set; }

        [StringLength(150)]
        public string Negociant_Contact { get; set; }

        [StringLength(80)]
        public string Negociant_Mail { get; set; }

        [StringLength(15)]
        public string Negociant_Tel { get; set; }

        [StringLength(15)]
        public string Negociant_Fax { get; set; }

        [StringLength(3)]
        public string Negociant_Pays { get; set; }

        /// <summary>
        /// The Emetteur_ and Destination_ groups store a Siret, while the Negociant_ and
        /// Transporteur_ groups store a Siren; both are capped at 50 characters.
        /// </summary>
        [StringLength(50)]
        public string Transporteur_Siren { get; set; }

        [StringLength(20)]
        public string Transporteur_NumeroTVAIntraCommunautaire { get; set; }

        [StringLength(50)]
        public string Transporteur_Nom { get; set; }

        [StringLength(255)]
        public string Transporteur_Adresse1 { get; set; }

        [StringLength(255)]
        public string Transporteur_Adresse2 { get; set; }

        [StringLength(150)]
        public string Transporteur_Contact { get; set; }

        [StringLength(80)]
        public string Transporteur_Mail { get; set; }

        [StringLength(15)]
        public string Transporteur_Tel { get; set; }

        [StringLength(15)]
        public string Transporteur_Fax { get; set; }

        [StringLength(3)]
        public string Transporteur_Pays { get; set; }

        [StringLength(100)]
        public string Transporteur_Recepisse { get; set; }

        public Nullable<System.DateTime> Transporteur_LimiteValidite { get; set; }

        [StringLength(3)]
        public string Transporteur_Departement { get; set; }

        public Nullable<bool> Transporteur_ExemptionRecepisse { get; set; }

        [StringLength(20)]
        public string Transporteur_Immatriculation { get; set; }

        [StringLength(255)]
        public string Transporteur_Infos { get; set; }

        /// <summary>
        /// Transporteur_LibelleModeTransport keeps a text label beside this code, so both are
        /// stored on the row.
        /// </summary>
        public Nullable<int> Transporteur_ModeTransport { get; set; }

        [StringLength(50)]
        public string Transporteur_LibelleModeTransport { get; set; }

        public Nullable<System.DateTime> Transporteur_DatePriseEnCharge { get; set; }

        public Nullable<bool> Transporteur_TransportMultimodal { get; set; }

        /// <summary>
        /// Raw bytes with no length limit. Together with Emetteur_Signataire and
        /// Emetteur_DateSignature it records the signature, and all three are optional.
        /// </summary>
        public byte[] Emetteur_Signature { get; set; }
            
        [StringLength(150)]
        public string Emetteur_Signataire { get; set; }

        public Nullable<System.DateTime> Emetteur_DateSignature { get; set; }
    }

}
