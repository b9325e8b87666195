/*
 * Describes one flat record whose public properties map onto columns through data-annotation
 * attributes; it has no methods or logic, so all behaviour comes from whatever reads those
 * attributes. Five properties, Numero, Type, Id, Annule and Exporte, are marked [Key] and together
 * form a composite key ordered by their Column Order values 0 to 4. Every other property can hold
 * null, and none is marked [Required]. String properties mostly carry StringLength caps that
 * validation and column mapping can use. Prefixed groups such as FGChantier_, FGOrigine_,
 * FGDestination_, FGTiers_, FGTransporteur_ and FGNegociant_ repeat the same id, designation and
 * address layout.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public partial class V_PeseeComplete
    {
        /// <summary>
        /// First of the five key parts. Column Order fixes each [Key] property's position in the
        /// composite key, so renumbering these changes the key's column order.
        /// DatabaseGeneratedOption.None means the database does not produce this value, so it must
        /// be set before the row is saved. Two rows with the same Numero stay distinct as long as
        /// any other key part differs, e.g. Numero 12 with Type 1 and Numero 12 with Type 2.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Numero { get; set; }

        /// <summary>
        /// Second key part, also supplied by the caller rather than generated by the database.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Type { get; set; }

        /// <summary>
        /// The properties ending in 1 and those ending in 2 repeat the same set: a nullable
        /// timestamp, a decimal, an int, a Guid, and three pairs of a nullable int id with a
        /// designation capped at 50 characters.
        /// </summary>
        public DateTime? DateHeure1 { get; set; }

        public decimal? Poids1 { get; set; }

        public int? DSD1 { get; set; }

        public Guid? FHRadioactivite1_Id { get; set; }

        public int? PMPointPassage1_Id { get; set; }

        [StringLength(50)]
        public string PMPointPassage1_Designation { get; set; }

        public int? PMIndicateur1_Id { get; set; }

        [StringLength(50)]
        public string PMIndicateur1_Designation { get; set; }

        public int? PMBorne1_Id { get; set; }

        [StringLength(50)]
        public string PMBorne1_Designation { get; set; }

        /// <summary>
        /// Second set, with the same types and limits as the set ending in 1.
        /// </summary>
        public DateTime? DateHeure2 { get; set; }

        public decimal? Poids2 { get; set; }

        public int? DSD2 { get; set; }

        public Guid? FHRadioactivite2_Id { get; set; }

        public int? PMPointPassage2_Id { get; set; }

        [StringLength(50)]
        public string PMPointPassage2_Designation { get; set; }

        public int? PMIndicateur2_Id { get; set; }

        [StringLength(50)]
        public string PMIndicateur2_Designation { get; set; }

        public int? PMBorne2_Id { get; set; }

        [StringLength(50)]
        public string PMBorne2_Designation { get; set; }

        /// <summary>
        /// Four nullable decimals stored as given; nothing in this class derives one from another,
        /// so any consistency between them rests on the code that fills them.
        /// </summary>
        public decimal? PoidsBrut { get; set; }

        public decimal? PoidsTare { get; set; }

        public decimal? PoidsNet { get; set; }

        public decimal? PoidsNorme { get; set; }

        /// <summary>
        /// Capped at 10 characters here, while V_Site has a property of the same name capped at 71,
        /// so a V_Site value longer than 10 characters would fail this limit.
        /// </summary>
        [StringLength(10)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Third key part, a Guid that the caller must assign because the database is told not to
        /// generate it.
        /// </summary>
        [Key]
        [Column(Order = 2)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid Id { get; set; }

        /// <summary>
        /// Because this flag is part of the key, changing it changes the row's identity: the same
        /// Numero, Type and Id with Annule false and with Annule true are two different keys.
        /// Unlike the first three key parts, it has no DatabaseGenerated attribute.
        /// </summary>
        [Key]
        [Column(Order = 3)]
        public bool Annule { get; set; }

        /// <summary>
        /// Last key part. The full key is (Numero, Type, Id, Annule, Exporte) in that order, so
        /// toggling this flag also gives the row a different key.
        /// </summary>
        [Key]
        [Column(Order = 4)]
        public bool Exporte { get; set; }

        /// <summary>
        /// StringLength sets a maximum only: null passes, while a 21-character value fails
        /// validation against this 20-character cap.
        /// </summary>
        [StringLength(20)]
        public string PAActivite_Id { get; set; }

        [StringLength(20)]
        public string FGBadge_Id { get; set; }

        [StringLength(20)]
        public string FGChantier_Id { get; set; }

        /// <summary>
        /// The FGChantier_ block holds an id, a designation, three 50-character address lines, a
        /// 10-character postal code, Ville, a country id and name, and a Siret. Its type pair
        /// (FGTypeChantier_) and CodeInsee sit further down.
        /// </summary>
        [StringLength(50)]
        public string FGChantier_Designation { get; set; }

        [StringLength(50)]
        public string FGChantier_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGChantier_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGChantier_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGChantier_CodePostal { get; set; }

        [StringLength(50)]
        public string FGChantier_Ville { get; set; }

        /// <summary>
        /// Every prefixed country id is limited to 3 characters while the matching _Pays text
        /// allows 50. For example, a 4-character value here fails validation.
        /// </summary>
        [StringLength(3)]
        public string FGChantier_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGChantier_Pays { get; set; }

        [StringLength(50)]
        public string FGChantier_Siret { get; set; }

        /// <summary>
        /// A single character; any longer value fails validation.
        /// </summary>
        [StringLength(1)]
        public string FGClassePollution_Id { get; set; }

        [StringLength(50)]
        public string FGClassePollution_Designation { get; set; }

        [StringLength(3)]
        public string FGCodeADR_Id { get; set; }

        [StringLength(100)]
        public string FGCodeADR_Designation { get; set; }

        /// <summary>
        /// These three designation columns allow 300 characters, well above the 50 used by most
        /// designations.
        /// </summary>
        [StringLength(10)]
        public string FGCodeNomenclatureDechet_Id { get; set; }

        [StringLength(300)]
        public string FGCodeNomenclatureDechet_Designation { get; set; }

        /// <summary>
        /// Limited to 4 characters, as is FGCodeTraitementDechet_Id below.
        /// </summary>
        [StringLength(4)]
        public string FGCodeONU_Id { get; set; }

        [StringLength(300)]
        public string FGCodeONU_Designation { get; set; }

        [StringLength(4)]
        public string FGCodeTraitementDechet_Id { get; set; }

        [StringLength(300)]
        public string FGCodeTraitementDechet_Designation { get; set; }

        [StringLength(20)]
        public string FGCommande_Id { get; set; }

        /// <summary>
        /// Nine numbered id and designation pairs with identical limits (20 and 50). They are
        /// separate properties rather than a collection, so each one is read and set on its own.
        /// </summary>
        [StringLength(20)]
        public string FGFichier1_Id { get; set; }

        [StringLength(50)]
        public string FGFichier1_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier2_Id { get; set; }

        [StringLength(50)]
        public string FGFichier2_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier3_Id { get; set; }

        [StringLength(50)]
        public string FGFichier3_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier4_Id { get; set; }

        [StringLength(50)]
        public string FGFichier4_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier5_Id { get; set; }

        [StringLength(50)]
        public string FGFichier5_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier6_Id { get; set; }

        [StringLength(50)]
        public string FGFichier6_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier7_Id { get; set; }

        [StringLength(50)]
        public string FGFichier7_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier8_Id { get; set; }

        [StringLength(50)]
        public string FGFichier8_Designation { get; set; }

        [StringLength(20)]
        public string FGFichier9_Id { get; set; }

        [StringLength(50)]
        public string FGFichier9_Designation { get; set; }

        /// <summary>
        /// The Origine block and the Destination, Tiers and Negociant blocks share one layout: id
        /// 20, designation 50, a type id and designation pair, three 50-character address lines,
        /// CodePostal 10, Ville 50, country id 3, Pays 50 and Siret 50.
        /// </summary>
        [StringLength(20)]
        public string FGOrigine_Id { get; set; }

        [StringLength(50)]
        public string FGOrigine_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeOrigine_Id { get; set; }

        [StringLength(50)]
        public string FGTypeOrigine_Designation { get; set; }

        [StringLength(50)]
        public string FGOrigine_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGOrigine_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGOrigine_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGOrigine_CodePostal { get; set; }

        [StringLength(50)]
        public string FGOrigine_Ville { get; set; }

        [StringLength(3)]
        public string FGOrigine_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGOrigine_Pays { get; set; }

        [StringLength(50)]
        public string FGOrigine_Siret { get; set; }

        [StringLength(20)]
        public string FGDestination_Id { get; set; }

        [StringLength(50)]
        public string FGDestination_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeDestination_Id { get; set; }

        [StringLength(50)]
        public string FGTypeDestination_Designation { get; set; }

        [StringLength(50)]
        public string FGDestination_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGDestination_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGDestination_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGDestination_CodePostal { get; set; }

        [StringLength(50)]
        public string FGDestination_Ville { get; set; }

        [StringLength(3)]
        public string FGDestination_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGDestination_Pays { get; set; }

        [StringLength(50)]
        public string FGDestination_Siret { get; set; }

        [StringLength(20)]
        public string FGProduit_Id { get; set; }

        [StringLength(50)]
        public string FGProduit_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeProduit_Id { get; set; }

        [StringLength(50)]
        public string FGTypeProduit_Designation { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp1 { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp2 { get; set; }

        [StringLength(50)]
        public string FGProduit_DesignationComp3 { get; set; }

        [StringLength(20)]
        public string FGTiers_Id { get; set; }

        [StringLength(50)]
        public string FGTiers_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeTiers_Id { get; set; }

        [StringLength(50)]
        public string FGTypeTiers_Designation { get; set; }

        [StringLength(50)]
        public string FGTiers_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGTiers_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGTiers_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGTiers_CodePostal { get; set; }

        [StringLength(50)]
        public string FGTiers_Ville { get; set; }

        [StringLength(3)]
        public string FGTiers_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGTiers_Pays { get; set; }

        [StringLength(50)]
        public string FGTiers_Siret { get; set; }

        /// <summary>
        /// Same address layout as the other blocks, but its type pair comes later. It carries
        /// _Siren where the others carry _Siret, and it adds Recepisse (100 characters) with a
        /// nullable expiry date.
        /// </summary>
        [StringLength(20)]
        public string FGTransporteur_Id { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Designation { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGTransporteur_CodePostal { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Ville { get; set; }

        [StringLength(3)]
        public string FGTransporteur_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Pays { get; set; }

        [StringLength(50)]
        public string FGTransporteur_Siren { get; set; }

        [StringLength(100)]
        public string FGTransporteur_Recepisse { get; set; }

        public DateTime? FGTransporteur_DateEcheanceRecepisse { get; set; }

        [StringLength(20)]
        public string FGVehicule_Id { get; set; }

        [StringLength(20)]
        public string FGTypeVehicule_Id { get; set; }

        [StringLength(50)]
        public string FGTypeVehicule_Designation { get; set; }

        /// <summary>
        /// A nullable bool has three states, so any code that treats null as false must do so
        /// itself.
        /// </summary>
        public bool? FGTypeVehicule_ContainerAccepte { get; set; }

        [StringLength(20)]
        public string FGCAP_Id { get; set; }

        [StringLength(50)]
        public string FGCAP_Designation { get; set; }

        [StringLength(20)]
        public string FGCAP_Produit_NoFID { get; set; }

        [StringLength(20)]
        public string Etat { get; set; }

        public DateTime? DateHeure { get; set; }

        /// <summary>
        /// User ids are capped at 20 characters, like the other short identifiers here.
        /// </summary>
        [StringLength(20)]
        public string Z_Utilisateur1_Id { get; set; }

        [StringLength(20)]
        public string Z_Utilisateur2_Id { get; set; }

        public DateTime? DateCreation { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurCreation_Id { get; set; }

        /// <summary>
        /// Site ids here share the 20-character cap of V_Site.Id.
        /// </summary>
        [StringLength(20)]
        public string V_SiteCreation_Id { get; set; }

        public DateTime? DateModification { get; set; }

        [StringLength(20)]
        public string Z_UtilisateurModification_Id { get; set; }

        [StringLength(20)]
        public string V_SiteModification_Id { get; set; }

        /// <summary>
        /// These two designations carry no StringLength, so no length is checked for them, unlike
        /// V_Site.Designation, which is capped at 50.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }

        public string V_SiteModification_Designation { get; set; }

        public bool? FGProduit_PolluantOrganiquePersistant { get; set; }

        /// <summary>
        /// A nullable Guid kept apart from the key column Id; it plays no part in the composite
        /// key.
        /// </summary>
        public Guid? Guid { get; set; }

        [StringLength(20)]
        public string FGTypeChantier_Id { get; set; }

        [StringLength(50)]
        public string FGTypeChantier_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeTransporteur_Id { get; set; }

        [StringLength(50)]
        public string FGTypeTransporteur_Designation { get; set; }

        [StringLength(20)]
        public string FGNegociant_Id { get; set; }

        [StringLength(50)]
        public string FGNegociant_Designation { get; set; }

        [StringLength(20)]
        public string FGTypeNegociant_Id { get; set; }

        [StringLength(50)]
        public string FGTypeNegociant_Designation { get; set; }

        [StringLength(50)]
        public string FGNegociant_Adresse1 { get; set; }

        [StringLength(50)]
        public string FGNegociant_Adresse2 { get; set; }

        [StringLength(50)]
        public string FGNegociant_Adresse3 { get; set; }

        [StringLength(10)]
        public string FGNegociant_CodePostal { get; set; }

        [StringLength(50)]
        public string FGNegociant_Ville { get; set; }

        [StringLength(3)]
        public string FGNegociant_FGPays_Id { get; set; }

        [StringLength(50)]
        public string FGNegociant_Pays { get; set; }

        [StringLength(50)]
        public string FGNegociant_Siret { get; set; }

        /// <summary>
        /// CodeInsee columns exist for the Chantier, Tiers, Destination, Origine and Negociant
        /// blocks, each at 20 characters; the Transporteur block has none.
        /// </summary>
        [StringLength(20)]
        public string FGChantier_CodeInsee { get; set; }

        [StringLength(20)]
        public string FGTiers_CodeInsee { get; set; }

        [StringLength(20)]
        public string FGDestination_CodeInsee { get; set; }

        [StringLength(20)]
        public string FGOrigine_CodeInsee { get; set; }

        [StringLength(20)]
        public string FGNegociant_CodeInsee { get; set; }

        [StringLength(20)]
        public string FGSensMouvement_Id { get; set; }

        [StringLength(50)]
        public string FGSensMouvement_Designation { get; set; }

        public int? FGSensMouvement_Sens { get; set; }

        /// <summary>
        /// Transporteur and Negociant each carry a recepisse department (3 characters) and a
        /// nullable exemption flag next to their recepisse text and date. Transporteur adds
        /// ModeTransport.
        /// </summary>
        [StringLength(3)]
        public string FGTransporteur_DepartementRecepisse { get; set; }

        public bool? FGTransporteur_ExemptionRecepisse { get; set; }

        public int? FGTransporteur_ModeTransport { get; set; }

        [StringLength(100)]
        public string FGNegociant_Recepisse { get; set; }

        public DateTime? FGNegociant_DateEcheanceRecepisse { get; set; }

        [StringLength(3)]
        public string FGNegociant_DepartementRecepisse { get; set; }

        public bool? FGNegociant_ExemptionRecepisse { get; set; }

        public int? FGProduit_Consistance { get; set; }

        [StringLength(20)]
        public string FGConditionnement_Id { get; set; }

        [StringLength(50)]
        public string FGConditionnement_Designation { get; set; }

        public int? FGConditionnement_TypeConditionnement { get; set; }

        public DateTime? Duree { get; set; }

        /// <summary>
        /// Three nullable ints stored alongside the date columns; nothing here keeps them in step
        /// with any DateTime value.
        /// </summary>
        public int? Jour { get; set; }

        public int? Mois { get; set; }

        public int? Annee { get; set; }
        /// <summary>
        /// Date and time of day are also held as separate DateTime? and TimeSpan? pairs for the 1,
        /// 2 and unsuffixed sets. This class does not derive them from DateHeure1, DateHeure2 or
        /// DateHeure, so each pair is set independently.
        /// </summary>
        public DateTime? Date1 { get; set; }
        public TimeSpan? Heure1 { get; set; }
        public DateTime? Date2 { get; set; }
        public TimeSpan? Heure2 { get; set; }
        public DateTime? Date { get; set; }
        public TimeSpan? Heure { get; set; }

        /// <summary>
        /// Five nullable columns filled independently of the composite key; a row may have none of
        /// them.
        /// </summary>
        public Guid? FHLignePiece_Id { get; set; }
        public Guid? FHPiece_Id { get; set; }
        public int? FHPiece_Numero { get; set; }
        public int? FHPiece_Type { get; set; }
        public DateTime? FHPiece_DatePiece { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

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

        [StringLength(20)]
        public string Telephone { get; set; }

        [StringLength(20)]
        public string Fax { get; set; }

        [StringLength(80)]
        public string Mail { get; set; }

        [StringLength(50)]
        public string Nom { get; set; }

        [StringLength(50)]
        public string Prenom { get; set; }

        /// <summary>
        /// Unlike the prefixed Siret columns, which are capped at 50, this one has no StringLength.
        /// </summary>
        public string Siret { get; set; }

        /// <summary>
        /// TotalPrix is stored as its own column and is not computed from FGProduit_Prix or
        /// FGProduit_UniteVente in this class.
        /// </summary>
        public decimal? FGProduit_Prix { get; set; }

        public int? FGProduit_UniteVente { get; set; }
        public decimal? TotalPrix { get; set; }
        /// <summary>
        /// Both comment texts have no length cap.
        /// </summary>
        public string CommentaireModification { get; set; }
        public string CommentaireAnnulation { get; set; }

        public int? NumeroJournalier { get; set; }
        /// <summary>
        /// Of the RNDTS columns, only IdRNDTS has a length cap (50); InfosRNDTS is unbounded, and
        /// the rest are nullable ints.
        /// </summary>
        public int? ExportRNDTS { get; set; }
        public string InfosRNDTS { get; set; }

        [StringLength(50)]
        public string IdRNDTS { get; set; }
        public int? TypeRNDTS { get; set; }
        public int? AnneeCreationRNDTS { get; set; }

        public decimal? PoidsAnnonce { get; set; }

        /// <summary>
        /// The same 20 and 50 limits as the other id and designation pairs.
        /// </summary>
        [StringLength(20)]
        public string FGTournee_Id { get; set; }

        [StringLength(50)]
        public string FGTournee_Designation { get; set; }
    }
}
