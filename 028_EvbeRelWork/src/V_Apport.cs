/*
 * Holds one flat record made only of auto-properties with no behaviour, so each value is exactly
 * what the caller or data source assigned. Related records appear inline as an _Id plus copied
 * descriptive columns, not as object references, so nothing here keeps those copies in step with
 * the rows they came from. StringLength attributes give DataAnnotations validation a maximum
 * length per text column; null and shorter strings pass, longer ones fail.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public class V_Apport
    {
        /// <summary>
        /// Guid key; a new instance that is never given one carries Guid.Empty.
        /// </summary>
        public System.Guid Id { get; set; }
        /// <summary>
        /// The _Id columns are capped at 20 throughout; a 21-character value fails
        /// Validator.TryValidateObject when validateAllProperties is true, while exactly 20 passes.
        /// Without that flag only Required attributes are checked, so these limits are skipped.
        /// </summary>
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
        /// <summary>
        /// Nullable, so an unset quantity reads as null rather than 0, and arithmetic on it stays
        /// null (null * 2 is null); use HasValue or GetValueOrDefault where a number is required.
        /// </summary>
        public Nullable<decimal> Quantite { get; set; }
        [StringLength(20)]
        public string FGUnite_Id { get; set; }
        /// <summary>
        /// Plain int, so an unassigned number reads as 0 and cannot be told apart from a real 0.
        /// </summary>
        public int Numero { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue, unlike DateCreation and
        /// DateModification further down, which can be null.
        /// </summary>
        public System.DateTime DateHeure { get; set; }
        /// <summary>
        /// Annule and Exporte default to false; a row carries either flag only once a caller sets
        /// it.
        /// </summary>
        public bool Annule { get; set; }
        public bool Exporte { get; set; }
        [StringLength(20)]
        public string FGBadge_Id { get; set; }
        [StringLength(20)]
        public string FGChantier_Id { get; set; }
        [StringLength(50)]
        public string FGChantier_Designation { get; set; }
        /// <summary>
        /// Address block: three text lines of up to 50 characters, a 10-character postal code, a
        /// 3-character country id beside a 50-character country text, and a 50-character Siret.
        /// Origine, Destination, Tiers and Transporteur repeat this layout with the same limits, so
        /// a size changed in one block leaves the others at the old limit.
        /// </summary>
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
        [StringLength(3)]
        public string FGChantier_FGPays_Id { get; set; }
        [StringLength(50)]
        public string FGChantier_Pays { get; set; }
        [StringLength(50)]
        public string FGChantier_Siret { get; set; }
        /// <summary>
        /// A limit of 1 allows a single character; an empty string also passes, since StringLength
        /// has no minimum unless MinimumLength is set.
        /// </summary>
        [StringLength(1)]
        public string FGClassePollution_Id { get; set; }
        [StringLength(50)]
        public string FGClassePollution_Designation { get; set; }
        [StringLength(3)]
        public string FGCodeADR_Id { get; set; }
        [StringLength(100)]
        public string FGCodeADR_Designation { get; set; }
        [StringLength(10)]
        public string FGCodeNomenclatureDechet_Id { get; set; }
        /// <summary>
        /// These code-list designations allow 300 characters, wider than the 50 used for most
        /// designations, while their ids stay between 3 and 10.
        /// </summary>
        [StringLength(300)]
        public string FGCodeNomenclatureDechet_Designation { get; set; }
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
        /// Nine numbered FGFichier slots, each a 20-character id and a 50-character designation;
        /// because they are fixed columns rather than a collection, a tenth slot would need new
        /// properties here.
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
        /// <summary>
        /// Transporteur carries a 50-character Siren where the other address blocks carry Siret,
        /// and adds a receipt text of up to 100 characters.
        /// </summary>
        [StringLength(50)]
        public string FGTransporteur_Siren { get; set; }
        [StringLength(100)]
        public string FGTransporteur_Recepisse { get; set; }
        /// <summary>
        /// Null when no date is held; lifted comparisons with null return false both ways, so null
        /// &lt; DateTime.Now and null &gt;= DateTime.Now are both false.
        /// </summary>
        public Nullable<System.DateTime> FGTransporteur_DateEcheanceRecepisse { get; set; }
        [StringLength(20)]
        public string FGVehicule_Id { get; set; }
        [StringLength(20)]
        public string FGTypeVehicule_Id { get; set; }
        [StringLength(50)]
        public string FGTypeVehicule_Designation { get; set; }
        /// <summary>
        /// Three-state: null, true or false; a test such as x == true treats null the same as
        /// false.
        /// </summary>
        public Nullable<bool> FGTypeVehicule_ContainerAccepte { get; set; }
        [StringLength(20)]
        public string FGCAP_Id { get; set; }
        [StringLength(50)]
        public string FGCAP_Designation { get; set; }
        [StringLength(20)]
        public string FGCAP_Produit_NoFID { get; set; }
        /// <summary>
        /// Etat is text of up to 20 characters here, whereas V_BL holds its Etat as a nullable int,
        /// so values from the two classes cannot be compared directly.
        /// </summary>
        [StringLength(20)]
        public string Etat { get; set; }
        /// <summary>
        /// Creation and modification audit columns: nullable dates plus user and site ids of up to
        /// 20 characters each.
        /// </summary>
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
        /// <summary>
        /// Unlike the site ids, the site designations carry no StringLength, so validation accepts
        /// them at any length.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
        /// <summary>
        /// Three-state like FGTypeVehicule_ContainerAccepte; null stays distinct from false.
        /// </summary>
        public Nullable<bool> FGProduit_PolluantOrganiquePersistant { get; set; }
    }
}
