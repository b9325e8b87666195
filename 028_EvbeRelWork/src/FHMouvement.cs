/*
 * Holds one movement record mapped to the FHMouvement table. Each record has a Guid key, a
 * database-numbered NumeroIdentity, cancel, export and lock flags, and many Id and designation
 * pairs. It also keeps address, postcode, country and registration columns for the Chantier,
 * Origine, Destination, Tiers, Transporteur, Negociant and EcoOrganisme groups, all stored as
 * plain strings in this row. Four child collections hold related rows; FHMouvement_Container and
 * FHMouvement_Remorque point back through their own FHMouvement property. The constructor creates
 * those empty sets and, on SQLite, fills Id, so it must run before children are added. FHPassage
 * extends this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using WorkEntities.Attributes;

namespace EvbeRel.Work {
	[Table("FHMouvement")]
	[CalcRef(typeof(FHMouvement), " - ", new string[] { "Id", "Designation"})]
	public class FHMouvement {

		// Each navigation collection starts as an empty HashSet, so callers can add children at
		// once without a null check. A collection is null only if its setter later assigns null.
		// FHMouvement_Container and FHMouvement_Remorque do not override Equals, so their sets
		// compare entries by reference: adding the same instance twice keeps one entry, while two
		// separate objects with equal ids are both kept.
		public FHMouvement() {
			this.FHMouvement_Commune = new HashSet<FHMouvement_Commune>();
			this.FHMouvement_Container = new HashSet<FHMouvement_Container>();
			this.FHMouvement_Remorque = new HashSet<FHMouvement_Remorque>();
			this.FHMouvement_Photo = new HashSet<FHMouvement_Photo>();
			// The key is generated here in the client only when the store is SQLite; otherwise
			// this constructor leaves Id at its default Guid value. In a subclass that overrides
			// Id, such as FHPassage, this virtual call reaches the overriding setter, so the new
			// Guid lands in the subclass's property.
			if (workEntities.IsSQLiteDataBase)
				Id = Guid.NewGuid();
		}

		// Virtual so that a subclass can redeclare the key, as FHPassage does; code that reads Id
		// through an FHMouvement reference still gets the subclass value.
		public virtual System.Guid Id {
			get;
			set;
		}

		// The Identity option lets the database assign this number on insert, and the client does
		// not send it. A freshly constructed instance therefore reads 0 until the stored value is
		// loaded into it, so nothing should rely on it before the row has been saved.
		[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		public virtual int NumeroIdentity {
			get;
			set;
		}

		// Annule and Exporte are plain bool, so a new record starts with both false. The
		// Nullable<bool> flags further down, such as Verrou, FGTypeVehicule_ContainerAccepte and
		// the exemption flags, have a third state: null when never set.
		public bool Annule {
			get;
			set;
		}

		public bool Exporte {
			get;
			set;
		}

		// Each related record is copied into this row as an Id string plus a designation, and for
		// the party groups also address lines, postcode, city, country and a registration number.
		// These are values, not links, so nothing in this class changes them when the source
		// record changes. StringLength caps most ids at 20 characters, most designations and every
		// address line at 50, every postcode at 10 and every FGPays_Id at 3.
		[StringLength(20)]
		public string FGBadge_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string FGChantier_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGChantier_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGChantier_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Pays {
			get;
			set;
		}

		[StringLength(50)]
		public string FGChantier_Siret {
			get;
			set;
		}

		// The code lists use tighter caps than the usual 20-character id. The pollution class id
		// allows one character, FGCodeADR_Id 3, the nomenclature id 10, and the ONU and treatment
		// ids 4, while their designations allow 100 or 300 characters. For example, a
		// five-character value in FGCodeONU_Id exceeds its limit of 4 and fails the StringLength
		// check wherever validation runs.
		[StringLength(1)]
		public string FGClassePollution_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGClassePollution_Designation {
			get;
			set;
		}

		[StringLength(3)]
		public string FGCodeADR_Id {
			get;
			set;
		}

		[StringLength(100)]
		public string FGCodeADR_Designation {
			get;
			set;
		}

		[StringLength(10)]
		public string FGCodeNomenclatureDechet_Id {
			get;
			set;
		}

		[StringLength(300)]
		public string FGCodeNomenclatureDechet_Designation {
			get;
			set;
		}

		[StringLength(4)]
		public string FGCodeONU_Id {
			get;
			set;
		}

		[StringLength(300)]
		public string FGCodeONU_Designation {
			get;
			set;
		}

		[StringLength(4)]
		public string FGCodeTraitementDechet_Id {
			get;
			set;
		}

		[StringLength(300)]
		public string FGCodeTraitementDechet_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGCommande_Id {
			get;
			set;
		}

		// There are nine fixed slots, FGFichier1 to FGFichier9, each an Id of up to 20 and a
		// designation of up to 50 characters. They are columns, not a collection, so a tenth slot
		// would need a new pair of properties.
		[StringLength(20)]
		public string FGFichier1_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier1_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier2_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier2_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier3_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier3_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier4_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier4_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier5_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier5_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier6_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier6_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier7_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier7_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier8_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier8_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGFichier9_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGFichier9_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGOrigine_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeOrigine_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeOrigine_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGOrigine_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGOrigine_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Pays {
			get;
			set;
		}

		[StringLength(50)]
		public string FGOrigine_Siret {
			get;
			set;
		}

		[StringLength(20)]
		public string FGDestination_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeDestination_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeDestination_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGDestination_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGDestination_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Pays {
			get;
			set;
		}

		[StringLength(50)]
		public string FGDestination_Siret {
			get;
			set;
		}

		[StringLength(20)]
		public string FGProduit_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGProduit_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeProduit_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeProduit_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGProduit_DesignationComp1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGProduit_DesignationComp2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGProduit_DesignationComp3 {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTiers_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeTiers_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeTiers_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGTiers_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGTiers_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Pays {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTiers_Siret {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTransporteur_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGTransporteur_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGTransporteur_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTransporteur_Pays {
			get;
			set;
		}

		// Unlike the other party groups, FGTransporteur has a Siren column rather than Siret. It
		// also has FGTransporteur_Recepisse of up to 100 characters and a nullable due date, with
		// department, exemption and mode columns declared further down.
		[StringLength(50)]
		public string FGTransporteur_Siren {
			get;
			set;
		}

		[StringLength(100)]
		public string FGTransporteur_Recepisse {
			get;
			set;
		}

		public Nullable<System.DateTime> FGTransporteur_DateEcheanceRecepisse {
			get;
			set;
		}

		[StringLength(20)]
		public string FGVehicule_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeVehicule_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeVehicule_Designation {
			get;
			set;
		}

		// Nullable, so three states are possible: true, false, or null when the vehicle type gave
		// no value.
		public Nullable<bool> FGTypeVehicule_ContainerAccepte {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTournee_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTournee_Designation {
			get;
			set;
		}

		// This set is created by the constructor, so an instance built with new has it non-null
		// even before any row is loaded.
		public virtual ICollection<FHMouvement_Commune> FHMouvement_Commune {
			get;
			set;
		}

		[StringLength(20)]
		public string FGCAP_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGCAP_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGCAP_Produit_NoFID {
			get;
			set;
		}

		[StringLength(20)]
		public string Etat {
			get;
			set;
		}

		// Pairs with FHMouvement_Container.FHMouvement on the child side; each container row
		// belongs to one movement.
		public virtual ICollection<FHMouvement_Container> FHMouvement_Container {
			get;
			set;
		}

		// A single reference that the constructor does not initialise, so it stays null until
		// assigned or loaded.
		public virtual PAActivite PAActivite {
			get;
			set;
		}

		public virtual ICollection<FHMouvement_Remorque> FHMouvement_Remorque {
			get;
			set;
		}

		public virtual ICollection<FHMouvement_Photo> FHMouvement_Photo {
			get;
			set;
		}

		// These are audit columns: nullable creation and modification dates, user and site ids
		// capped at 20 characters, and site designations with no length cap. Nothing in this class
		// fills them, so they hold whatever the caller stores.
		public Nullable<System.DateTime> DateCreation {
			get;
			set;
		}

		[StringLength(20)]
		public string Z_UtilisateurCreation_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string V_SiteCreation_Id {
			get;
			set;
		}

		public Nullable<System.DateTime> DateModification {
			get;
			set;
		}

		[StringLength(20)]
		public string Z_UtilisateurModification_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string V_SiteModification_Id {
			get;
			set;
		}

		public string V_SiteCreation_Designation {
			get;
			set;
		}

		public string V_SiteModification_Designation {
			get;
			set;
		}

		public Nullable<bool> Verrou {
			get;
			set;
		}

		public Nullable<bool> FGProduit_PolluantOrganiquePersistant {
			get;
			set;
		}

		[StringLength(20)]
		public string FGBenne_Id {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeBenne_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeBenne_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeChantier_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeChantier_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeTransporteur_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeTransporteur_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGNegociant_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Designation {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTypeNegociant_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGTypeNegociant_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGNegociant_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGNegociant_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Pays {
			get;
			set;
		}

		[StringLength(50)]
		public string FGNegociant_Siret {
			get;
			set;
		}

		[StringLength(20)]
		public string FGChantier_CodeInsee {
			get;
			set;
		}

		[StringLength(20)]
		public string FGTiers_CodeInsee {
			get;
			set;
		}

		[StringLength(20)]
		public string FGDestination_CodeInsee {
			get;
			set;
		}

		[StringLength(20)]
		public string FGOrigine_CodeInsee {
			get;
			set;
		}

		[StringLength(20)]
		public string FGNegociant_CodeInsee {
			get;
			set;
		}

		// A nullable decimal, so zero distance and unknown distance stay distinct.
		public Nullable<decimal> FGChantier_Distance {
			get;
			set;
		}

		[StringLength(20)]
		public string FGSensMouvement_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGSensMouvement_Designation {
			get;
			set;
		}

		public Nullable<int> FGSensMouvement_Sens {
			get;
			set;
		}

		[StringLength(3)]
		public string FGTransporteur_DepartementRecepisse {
			get;
			set;
		}

		public Nullable<bool> FGTransporteur_ExemptionRecepisse {
			get;
			set;
		}

		public Nullable<int> FGTransporteur_ModeTransport {
			get;
			set;
		}

		[StringLength(100)]
		public string FGNegociant_Recepisse {
			get;
			set;
		}

		public Nullable<System.DateTime> FGNegociant_DateEcheanceRecepisse {
			get;
			set;
		}

		[StringLength(3)]
		public string FGNegociant_DepartementRecepisse {
			get;
			set;
		}

		public Nullable<bool> FGNegociant_ExemptionRecepisse {
			get;
			set;
		}

		public Nullable<int> FGProduit_Consistance {
			get;
			set;
		}

		[StringLength(20)]
		public string FGConditionnement_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGConditionnement_Designation {
			get;
			set;
		}

		public Nullable<int> FGConditionnement_TypeConditionnement {
			get;
			set;
		}

		// FHLignePiece_Id and FHPiece_Id are nullable Guids with the piece number, type and date
		// copied alongside. There is no navigation property here, so no related piece object is
		// reachable from a movement through this class.
		public Nullable<System.Guid> FHLignePiece_Id {
			get;
			set;
		}

		public Nullable<System.Guid> FHPiece_Id {
			get;
			set;
		}

		public Nullable<int> FHPiece_Numero {
			get;
			set;
		}

		public Nullable<int> FHPiece_Type {
			get;
			set;
		}

		public Nullable<System.DateTime> FHPiece_DatePiece {
			get;
			set;
		}

		// FGProduit_Prix, FGProduit_UniteVente and TotalPrix are all nullable and independent.
		// Nothing here derives TotalPrix from the others, so it holds only what was stored.
		public Nullable<decimal> FGProduit_Prix {
			get;
			set;
		}

		public Nullable<int> FGProduit_UniteVente {
			get;
			set;
		}

		public Nullable<decimal> TotalPrix {
			get;
			set;
		}

		// Neither comment field carries a StringLength attribute, so the annotations put no length
		// cap on them.
		public string CommentaireModification {
			get;
			set;
		}

		public string CommentaireAnnulation {
			get;
			set;
		}

		// The RNDTS group uses nullable ints for ExportRNDTS, TypeRNDTS and AnneeCreationRNDTS, so
		// an unset value reads null rather than 0. IdRNDTS is capped at 50 characters and
		// InfosRNDTS is uncapped.
		public Nullable<int> ExportRNDTS {
			get;
			set;
		}

		public string InfosRNDTS {
			get;
			set;
		}

		[StringLength(50)]
		public string IdRNDTS {
			get;
			set;
		}

		public Nullable<int> TypeRNDTS {
			get;
			set;
		}

		public Nullable<int> AnneeCreationRNDTS {
			get;
			set;
		}

		// Each party group has its own nullable TypeIdentification.
		// FGEcoOrganisme_TypeIdentification is declared with its group at the end of the class.
		public Nullable<int> FGChantier_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGDestination_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGNegociant_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGOrigine_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGTiers_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGTransporteur_TypeIdentification {
			get;
			set;
		}

		public Nullable<int> FGCodeTraitementDechet_Qualification {
			get;
			set;
		}

		public Nullable<bool> FGProduit_ExemptionTrackdechets {
			get;
			set;
		}

		// The EcoOrganisme group mirrors the other party groups with one exception: it has
		// FGEcoOrganisme_FGPays_Id but no Pays designation column. It also has no Recepisse
		// fields.
		[StringLength(20)]
		public string FGEcoOrganisme_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Designation {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Adresse1 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Adresse2 {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Adresse3 {
			get;
			set;
		}

		[StringLength(10)]
		public string FGEcoOrganisme_CodePostal {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Ville {
			get;
			set;
		}

		[StringLength(3)]
		public string FGEcoOrganisme_FGPays_Id {
			get;
			set;
		}

		[StringLength(50)]
		public string FGEcoOrganisme_Siret {
			get;
			set;
		}

		public Nullable<int> FGEcoOrganisme_TypeIdentification {
			get;
			set;
		}

		[StringLength(20)]
		public string FGEcoOrganisme_CodeInsee {
			get;
			set;
		}

	}
}
