/*
 * Builds an Entity Framework 6 context whose database connection is created at runtime from a
 * provider type and a connection string, so the same entity model can run on SQLite or on another
 * ADO.NET provider. The connection comes either from the static Provider and ConnectionString
 * properties or from the two constructor arguments, and it is created through reflection. The
 * static IsSQLiteDataBase flag is shared by all instances: the Provider setter sets it, and
 * OnModelCreating sets it again from the connection actually in use. OnModelCreating then
 * configures the model in three stages: settings for SQLite only or for other providers only, then
 * cascade-delete rules and explicit foreign-key columns, then decimal precision and non-Unicode
 * columns. Provider and ConnectionString must be assigned before the parameterless constructor is
 * used.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations.Schema;
namespace EvbeRel.Work
{
    /// <summary>
    /// The context creates its connection by reflection, so the provider is chosen by configuration
    /// rather than fixed here. IsSQLiteDataBase lets the model setup and callers branch on which
    /// provider is in use.
    /// </summary>
    public class workEntities : DbContext
    {
        #region "---- Propriétés ----"
        /// <summary>
        /// The parameterless constructor passes this string to the provider's constructor. It is
        /// read at each construction, so changing it affects only contexts created afterwards.
        /// </summary>
        public static string ConnectionString { get; set; }
        /// <summary>
        /// Every instance shares this flag. The Provider setter writes it, and OnModelCreating
        /// overwrites it from the live connection type, so it holds the result of whichever ran
        /// last. Example: a type named System.Data.SQLite.SQLiteConnection gives true, and
        /// System.Data.SqlClient.SqlConnection gives false.
        /// </summary>
        public static bool IsSQLiteDataBase { get; set; }
        /// <summary>
        /// Backing field for Provider. It is kept separate so the setter can derive
        /// IsSQLiteDataBase at the moment of assignment.
        /// </summary>
        private static Type _Provider;
        /// <summary>
        /// This must be a DbConnection type with a constructor that takes one string, because the
        /// parameterless constructor passes ConnectionString to Activator.CreateInstance. The
        /// setter stores _Provider before it reads value.FullName, so assigning null stores null
        /// and then throws NullReferenceException. The SQLite test upper-cases the full type name
        /// and looks for "SQLITE" in it, so "Foo.SqliteConnection" also counts.
        /// </summary>
        public static Type Provider { get { return _Provider; } set { _Provider = value; IsSQLiteDataBase = value.FullName.ToUpper().Contains("SQLITE"); } }
        #endregion
        /// <summary>
        /// Both static properties must be set before the first instance is created. A null Provider
        /// makes Activator.CreateInstance throw, and a type that is not a DbConnection becomes a
        /// null connection through the as cast. Passing true makes the context own the connection
        /// and dispose it along with itself.
        /// </summary>
        public workEntities()
            : base(Activator.CreateInstance(Provider, ConnectionString) as DbConnection, true)
        {
        }

        /// <summary>
        /// Builds the connection from the given arguments and leaves Provider and ConnectionString
        /// untouched. In this case IsSQLiteDataBase is set only when OnModelCreating runs. The
        /// context again owns and disposes the connection.
        /// </summary>
        public workEntities(Type provider, string connectionString)
            : base(Activator.CreateInstance(provider, connectionString) as DbConnection, true)
        {
        }
        /// <summary>
        /// Each DbSet below gives query and change-tracking access to one entity type. The generic
        /// argument, not the property name, decides which entity a set holds, and the fluent
        /// settings in OnModelCreating apply to these same types.
        /// </summary>
        public virtual DbSet<FGBadge> FGBadge { get; set; }
        public virtual DbSet<FGBadge_Chantier> FGBadge_Chantier { get; set; }
        public virtual DbSet<FGBadge_Commande> FGBadge_Commande { get; set; }
        public virtual DbSet<FGBadge_Produit> FGBadge_Produit { get; set; }
        public virtual DbSet<FGCAP> FGCAP { get; set; }
        public virtual DbSet<FGCAP_Produit> FGCAP_Produit { get; set; }
        public virtual DbSet<FGChantier> FGChantier { get; set; }
        public virtual DbSet<FGChantier_Origine> FGChantier_Origine { get; set; }
        public virtual DbSet<FGChantier_Destination> FGChantier_Destination { get; set; }
        public virtual DbSet<FGChantier_Produit> FGChantier_Produit { get; set; }
        public virtual DbSet<FGClassePollution> FGClassePollution { get; set; }
        public virtual DbSet<FGCodeADR> FGCodeADR { get; set; }
        public virtual DbSet<FGCodeNomenclatureDechet> FGCodeNomenclatureDechet { get; set; }
        public virtual DbSet<FGCodeONU> FGCodeONU { get; set; }
        public virtual DbSet<FGCodeTraitementDechet> FGCodeTraitementDechet { get; set; }
        public virtual DbSet<FGCommande> FGCommande { get; set; }
        public virtual DbSet<FGCommune> FGCommune { get; set; }
        public virtual DbSet<FGContact> FGContact { get; set; }
        public virtual DbSet<FGContainer> FGContainer { get; set; }
        public virtual DbSet<FGFichier1> FGFichier1 { get; set; }
        public virtual DbSet<FGFichier2> FGFichier2 { get; set; }
        public virtual DbSet<FGFichier3> FGFichier3 { get; set; }
        public virtual DbSet<FGFichier4> FGFichier4 { get; set; }
        public virtual DbSet<FGFichier5> FGFichier5 { get; set; }
        public virtual DbSet<FGFichier6> FGFichier6 { get; set; }
        public virtual DbSet<FGFichier7> FGFichier7 { get; set; }
        public virtual DbSet<FGFichier8> FGFichier8 { get; set; }
        public virtual DbSet<FGFichier9> FGFichier9 { get; set; }
        public virtual DbSet<FGOrigine> FGOrigine { get; set; }
        public virtual DbSet<FGDestination> FGDestination { get; set; }
        public virtual DbSet<FGPays> FGPays { get; set; }
        public virtual DbSet<FGProduit> FGProduit { get; set; }
        public virtual DbSet<FGRemorque> FGRemorque { get; set; }
        public virtual DbSet<FGTiers> FGTiers { get; set; }
        public virtual DbSet<FGTiers_Origine> FGTiers_Origine { get; set; }
        public virtual DbSet<FGTiers_Destination> FGTiers_Destination { get; set; }
        public virtual DbSet<FGTiers_Produit> FGTiers_Produit { get; set; }
        public virtual DbSet<FGTransporteur> FGTransporteur { get; set; }
        public virtual DbSet<FGTypeContainer> FGTypeContainer { get; set; }
        public virtual DbSet<FGTypeOrigine> FGTypeOrigine { get; set; }
        public virtual DbSet<FGTypeDestination> FGTypeDestination { get; set; }
        public virtual DbSet<FGTypeProduit> FGTypeProduit { get; set; }
        public virtual DbSet<FGTypeRemorque> FGTypeRemorque { get; set; }
        public virtual DbSet<FGTypeTiers> FGTypeTiers { get; set; }
        public virtual DbSet<FGTypeVehicule> FGTypeVehicule { get; set; }
        public virtual DbSet<FGUnite> FGUnite { get; set; }
        public virtual DbSet<FGVehicule> FGVehicule { get; set; }
        public virtual DbSet<FHAcces> FHAcces { get; set; }
        public virtual DbSet<FHAlarmeProcess> FHAlarmeProcess { get; set; }
        public virtual DbSet<FHApport> FHApport { get; set; }
        public virtual DbSet<FHApportDetail> FHApportDetail { get; set; }
        public virtual DbSet<FHEvenementProcess> FHEvenementProcess { get; set; }
        public virtual DbSet<FHEvenementSynchro> FHEvenementSynchro { get; set; }
        public virtual DbSet<FHMouvement> FHMouvement { get; set; }
        public virtual DbSet<FHMouvement_Container> FHMouvement_Container { get; set; }
        public virtual DbSet<FHMouvement_Photo> FHMouvement_Photo { get; set; }
        public virtual DbSet<FHMouvement_Remorque> FHMouvement_Remorque { get; set; }
        public virtual DbSet<FHPassage> FHPassage { get; set; }
        public virtual DbSet<FHPesees> FHPesees { get; set; }
        /// <summary>
        /// When the connection is SQLite, OnModelCreating leaves Heure1, Heure2 and Heure of this
        /// entity out of the model. On that database those properties are neither read nor written,
        /// so they keep their default values.
        /// </summary>
        public virtual DbSet<V_PeseeComplete> V_PeseeComplete { get; set; }
        public virtual DbSet<V_Site> V_Site { get; set; }
        public virtual DbSet<V_Radioactivite> V_Radioactivite { get; set; }
        public virtual DbSet<FHRadioactivite> FHRadioactivite { get; set; }
        public virtual DbSet<PAActivite> PAActivite { get; set; }
        public virtual DbSet<PAActivite_Fichier> PAActivite_Fichier { get; set; }
        public virtual DbSet<PAActivite_Fichier_Apport> PAActivite_Fichier_Apport { get; set; }
        public virtual DbSet<PAActivite_Fichier_Acces> PAActivite_Fichier_Acces { get; set; }
        public virtual DbSet<PAActivite_Impression> PAActivite_Impression { get; set; }
        public virtual DbSet<PGCodeSiteBadge> PGCodeSiteBadge { get; set; }
        public virtual DbSet<PGFichier> PGFichier { get; set; }
        public virtual DbSet<PGParametre> PGParametre { get; set; }
        public virtual DbSet<PMBorne> PMBorne { get; set; }
        public virtual DbSet<PMTagRFID> PMTagRFID { get; set; }
        public virtual DbSet<PMPointPassage> PMPointPassage { get; set; }
        public virtual DbSet<Z_CaractereCameraLAPI> Z_CaractereCameraLAPI { get; set; }
        public virtual DbSet<FHCameraLAPI> FHCameraLAPI { get; set; }
        public virtual DbSet<PMBarriere> PMBarriere { get; set; }
        public virtual DbSet<PMAfficheur> PMAfficheur { get; set; }
        public virtual DbSet<PMCamera> PMCamera { get; set; }
        public virtual DbSet<PMCameraLAPI> PMCameraLAPI { get; set; }
        public virtual DbSet<PMDetecteurRadioactivite> PMDetecteurRadioactivite { get; set; }
        public virtual DbSet<PMIndicateur> PMIndicateur { get; set; }
        public virtual DbSet<PMLiaison> PMLiaison { get; set; }
        public virtual DbSet<PMReseau> PMReseau { get; set; }
        public virtual DbSet<PMModuleES> PMModuleES { get; set; }
        public virtual DbSet<PMPointAcces> PMPointAcces { get; set; }
        public virtual DbSet<PMPont> PMPont { get; set; }
        public virtual DbSet<PPTypePassage> PPTypePassage { get; set; }
        public virtual DbSet<PPZone> PPZone { get; set; }
        public virtual DbSet<PPZone_GroupePeripherique> PPZone_GroupePeripherique { get; set; }
        public virtual DbSet<sysdiagrams> sysdiagrams { get; set; }
        public virtual DbSet<TKCadre> TKCadre { get; set; }
        public virtual DbSet<TKImage> TKImage { get; set; }
        public virtual DbSet<TKObjet> TKObjet { get; set; }
        public virtual DbSet<TKTextBlock> TKTextBlock { get; set; }
        public virtual DbSet<TKTextBlockCombinedProperties> TKTextBlockCombinedProperties { get; set; }
        public virtual DbSet<TKTextBlockFlatPropertiesList> TKTextBlockFlatPropertiesList { get; set; }
        public virtual DbSet<TKTextBlockPMessage> TKTextBlockPMessage { get; set; }
        public virtual DbSet<TKTextBlockPMessageFromProperty> TKTextBlockPMessageFromProperty { get; set; }
        public virtual DbSet<TKTextBlockPropertiesList> TKTextBlockPropertiesList { get; set; }
        public virtual DbSet<TKTextBlockPropriete> TKTextBlockPropriete { get; set; }
        public virtual DbSet<TKTextBlockValeur> TKTextBlockValeur { get; set; }
        public virtual DbSet<TKTicket> TKTicket { get; set; }
        public virtual DbSet<Z_Action> Z_Action { get; set; }
        public virtual DbSet<Z_DroitsUtilisateur> Z_DroitsUtilisateur { get; set; }
        public virtual DbSet<Z_EvenementUtilisateur> Z_EvenementUtilisateur { get; set; }
        public virtual DbSet<Z_LigneTotalisation> Z_LigneTotalisation { get; set; }
        public virtual DbSet<Z_Liste> Z_Liste { get; set; }
        public virtual DbSet<Z_Parametre> Z_Parametre { get; set; }
        public virtual DbSet<Z_PersoColonne> Z_PersoColonne { get; set; }
        public virtual DbSet<Z_PersoTable> Z_PersoTable { get; set; }
        public virtual DbSet<Z_Totalisation> Z_Totalisation { get; set; }
        public virtual DbSet<Z_TotalisationProperty> Z_TotalisationProperty { get; set; }
        public virtual DbSet<Z_Utilisateur> Z_Utilisateur { get; set; }
        public virtual DbSet<Z_VersionBase> Z_VersionBase { get; set; }
        public virtual DbSet<Z_LigneExport> Z_LigneExport { get; set; }
        public virtual DbSet<Z_Export> Z_Export { get; set; }
        public virtual DbSet<PFFacturation> PFFacturation { get; set; }
        public virtual DbSet<PFNumeroPiece> PFNumeroPiece { get; set; }
        public virtual DbSet<FFFamilleTarifProduit> FFFamilleTarifProduit { get; set; }
        public virtual DbSet<FFFamilleTarifTiers> FFFamilleTarifTiers { get; set; }
        public virtual DbSet<FFFamilleTaxe> FFFamilleTaxe { get; set; }
        public virtual DbSet<FFMoyenReglement> FFMoyenReglement { get; set; }
        public virtual DbSet<FFTarif> FFTarif { get; set; }
        public virtual DbSet<FFTarifSpecial> FFTarifSpecial { get; set; }
        public virtual DbSet<FFTaxe> FFTaxe { get; set; }
        public virtual DbSet<FFTGAP> FFTGAP { get; set; }
        public virtual DbSet<FHLotPiece> FHLotPiece { get; set; }
        public virtual DbSet<FHPiece> FHPiece { get; set; }
        public virtual DbSet<FHLignePiece> FHLignePiece { get; set; }
        public virtual DbSet<V_Apport> V_Apport { get; set; }
        public virtual DbSet<PGQuaiTransfert> PGQuaiTransfert { get; set; }
        public virtual DbSet<PMTypeEmplacement> PMTypeEmplacement { get; set; }
        public virtual DbSet<PMEmplacement> PMEmplacement { get; set; }
        public virtual DbSet<FGTypeBenne> FGTypeBenne { get; set; }
        public virtual DbSet<FGBenne> FGBenne { get; set; }
        public virtual DbSet<FGProduit_Destination_Site> FGProduit_Destination_Site { get; set; }
        /// <summary>
        /// These property names, FHLotPeseesBennes and FHLotPeseesBennesDetail, differ from their
        /// entity type names. Code that reaches these sets through the context must use the
        /// property names exactly as written.
        /// </summary>
        public virtual DbSet<FHLotPeseesBenne> FHLotPeseesBennes { get; set; }
        public virtual DbSet<FHLotPeseesBenneDetail> FHLotPeseesBennesDetail { get; set; }
        public virtual DbSet<V_LotPeseesBenne> V_LotPeseesBenne { get; set; }
        public virtual DbSet<FGTypeTransporteur> FGTypeTransporteur { get; set; }
        public virtual DbSet<FGTypeChantier> FGTypeChantier { get; set; }
        public virtual DbSet<FGNegociant> FGNegociant { get; set; }
        public virtual DbSet<FGTypeNegociant> FGTypeNegociant { get; set; }
        public virtual DbSet<FHPesees_Essieu> FHPesees_Essieu { get; set; }
        public virtual DbSet<FGCAP_Destination> FGCAP_Destination { get; set; }
        public virtual DbSet<FGCAP_Origine> FGCAP_Origine { get; set; }
        public virtual DbSet<FGSensMouvement> FGSensMouvement { get; set; }
        public virtual DbSet<FGConditionnement> FGConditionnement { get; set; }
        public virtual DbSet<FHBordereau> FHBordereau { get; set; }
        public virtual DbSet<PBPlanning> PBPlanning { get; set; }
        public virtual DbSet<PBPlage> PBPlage { get; set; }
        public virtual DbSet<PBPlanning_Plage> PBPlanning_Plage { get; set; }
        public virtual DbSet<V_BL> V_BL { get; set; }
        public virtual DbSet<PAActivite_Controle> PAActivite_Controle { get; set; }
        public virtual DbSet<FHPesees_Chariot> FHPesees_Chariot { get; set; }
        public virtual DbSet<FGChariot> FGChariot { get; set; }
        public virtual DbSet<FHPiece_Reglement> FHPiece_Reglement { get; set; }
        public virtual DbSet<FGTournee> FGTournee { get; set; }
        public virtual DbSet<FGBadge_Tournee> FGBadge_Tournee { get; set; }
        public virtual DbSet<FHMouvement_Commune> FHMouvement_Commune { get; set; }
        public virtual DbSet<FGTournee_Commune> FGTournee_Commune { get; set; }

        /// <summary>
        /// EF calls this while it builds the model, after a connection exists, so
        /// Database.Connection can be inspected here. The steps run in order: detect SQLite, apply
        /// provider-specific settings, then apply relationship and column settings shared by both
        /// providers. EF normally caches the built model, so this code does not run for every new
        /// context.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The flag is recomputed from the connection actually attached. This also covers
            // contexts made with the two-argument constructor, whose provider never passed through
            // the Provider setter. Because the flag is static, this write changes what all other
            // code sees.
            IsSQLiteDataBase = Database.Connection.GetType().FullName.ToUpper().Contains("SQLITE");
            // On SQLite, the three Heure properties of V_PeseeComplete are excluded from the
            // model, so queries on that set do not select those columns.
            if (IsSQLiteDataBase)
                modelBuilder.Entity<V_PeseeComplete>().Ignore(e => e.Heure1).Ignore(e => e.Heure2).Ignore(e => e.Heure);
            // This block runs only for providers other than SQLite. Each Id below is marked
            // Identity, so inserts leave the value to the database and EF reads the generated
            // value back after SaveChanges. On SQLite these lines are skipped, and Id follows
            // whatever conventions and attributes give it.
            if (!IsSQLiteDataBase)
            {
                modelBuilder.Entity<FGBadge_Chantier>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGBadge_Commande>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGBadge_Produit>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGCAP_Produit>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGChantier_Destination>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGChantier_Origine>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGChantier_Produit>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGCommune>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGContact>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGProduit_Destination_Site>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGTiers_Destination>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGTiers_Origine>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGTiers_Produit>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                // FGVehicule_Container and FGVehicule_Remorque have no DbSet in this context. This
                // call and the navigations from FGVehicule are what bring them into the model.
                modelBuilder.Entity<FGVehicule_Container>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGVehicule_Remorque>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHAcces>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHAlarmeProcess>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHApportDetail>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHCameraLAPI>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHEvenementProcess>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHEvenementSynchro>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHLignePiece>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHLotPeseesBenne>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHLotPeseesBenneDetail>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHMouvement>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHMouvement_Container>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHMouvement_Photo>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHMouvement_Remorque>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPassage>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPesees>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPiece>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHRadioactivite>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PAActivite_Fichier>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PAActivite_Fichier_Acces>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PAActivite_Fichier_Apport>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PAActivite_Impression>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PFFacturation>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PGFichier>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PPZone_GroupePeripherique>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<Z_CaractereCameraLAPI>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<Z_EvenementUtilisateur>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<Z_Parametre>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FFFamilleTaxe>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FFTarif>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FFTarifSpecial>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPesees_Essieu>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGCAP_Destination>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHBordereau>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PBPlanning_Plage>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<PAActivite_Controle>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGCAP_Origine>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPesees_Chariot>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHMouvement_Commune>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FHPiece_Reglement>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGBadge_Tournee>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                modelBuilder.Entity<FGTournee_Commune>()
        .Property(w => w.Id)
        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            }

            // From here on, the settings apply to every provider. Each
            // HasOptional/WithMany/WillCascadeOnDelete(true) group makes the parent reference
            // optional, so the child's key column allows null, and tells the database to delete
            // the child rows when the parent row is deleted. Example: deleting a PAActivite row
            // also removes its PAActivite_Fichier, _Acces, _Apport and _Controle rows.
            modelBuilder.Entity<PAActivite_Fichier>()
                .HasOptional(w => w.PAActivite)
                .WithMany(w => w.PAActivite_Fichier)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<PAActivite_Fichier_Acces>()
                .HasOptional(w => w.PAActivite)
                .WithMany(w => w.PAActivite_Fichier_Acces)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<PAActivite_Fichier_Apport>()
                .HasOptional(w => w.PAActivite)
                .WithMany(w => w.PAActivite_Fichier_Apport)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<PAActivite_Controle>()
                .HasOptional(w => w.PAActivite)
                .WithMany(w => w.PAActivite_Controle)
                .WillCascadeOnDelete(true);


            // Link tables such as FGBadge_Chantier, FGBadge_Commande and FGBadge_Produit get a
            // cascade from each of their two parents. This block covers the FGBadge side and a
            // later block covers the other side, so deleting either parent removes the link rows.
            modelBuilder.Entity<FGBadge_Chantier>()
                .HasOptional(w => w.FGBadge)
                .WithMany(w => w.FGBadge_Chantier)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGBadge_Commande>()
                .HasOptional(w => w.FGBadge)
                .WithMany(w => w.FGBadge_Commande)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGBadge_Produit>()
                .HasOptional(w => w.FGBadge)
                .WithMany(w => w.FGBadge_Produit)
                .WillCascadeOnDelete(true);


            // FGCAP_Produit, FGCAP_Destination and FGCAP_Origine rows are deleted together with
            // their FGCAP.
            modelBuilder.Entity<FGCAP_Produit>()
                .HasOptional(w => w.FGCAP)
                .WithMany(w => w.FGCAP_Produit)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGCAP_Destination>()
                .HasOptional(w => w.FGCAP)
                .WithMany(w => w.FGCAP_Destination)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGCAP_Origine>()
                .HasOptional(w => w.FGCAP)
                .WithMany(w => w.FGCAP_Origine)
                .WillCascadeOnDelete(true);


            // Each FGChantier and each FGTiers takes its _Destination, _Origine and _Produit link
            // rows with it when it is deleted.
            modelBuilder.Entity<FGChantier_Destination>()
                .HasOptional(w => w.FGChantier)
                .WithMany(w => w.FGChantier_Destination)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGChantier_Origine>()
                .HasOptional(w => w.FGChantier)
                .WithMany(w => w.FGChantier_Origine)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGChantier_Produit>()
                .HasOptional(w => w.FGChantier)
                .WithMany(w => w.FGChantier_Produit)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Destination>()
                .HasOptional(w => w.FGTiers)
                .WithMany(w => w.FGTiers_Destination)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Origine>()
                .HasOptional(w => w.FGTiers)
                .WithMany(w => w.FGTiers_Origine)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Produit>()
                .HasOptional(w => w.FGTiers)
                .WithMany(w => w.FGTiers_Produit)
                .WillCascadeOnDelete(true);

            // These blocks are the second side of the link tables configured above. They apply the
            // same cascade from FGChantier, FGCommande, FGProduit, FGDestination and FGOrigine to
            // the link rows that point to them.
            modelBuilder.Entity<FGBadge_Chantier>()
                .HasOptional(w => w.FGChantier)
                .WithMany(w => w.FGBadge_Chantier)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGBadge_Commande>()
                .HasOptional(w => w.FGCommande)
                .WithMany(w => w.FGBadge_Commande)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGBadge_Produit>()
                .HasOptional(w => w.FGProduit)
                .WithMany(w => w.FGBadge_Produit)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGCAP_Produit>()
                .HasOptional(w => w.FGProduit)
                .WithMany(w => w.FGCAP_Produit)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGChantier_Destination>()
                .HasOptional(w => w.FGDestination)
                .WithMany(w => w.FGChantier_Destination)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGChantier_Origine>()
                .HasOptional(w => w.FGOrigine)
                .WithMany(w => w.FGChantier_Origine)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGChantier_Produit>()
                .HasOptional(w => w.FGProduit)
                .WithMany(w => w.FGChantier_Produit)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Destination>()
                .HasOptional(w => w.FGDestination)
                .WithMany(w => w.FGTiers_Destination)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Origine>()
                .HasOptional(w => w.FGOrigine)
                .WithMany(w => w.FGTiers_Origine)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGTiers_Produit>()
                .HasOptional(w => w.FGProduit)
                .WithMany(w => w.FGTiers_Produit)
                .WillCascadeOnDelete(true);


            // Deleting an FGVehicule deletes its FGVehicule_Container and FGVehicule_Remorque
            // rows.
            modelBuilder.Entity<FGVehicule_Container>()
                .HasOptional(w => w.FGVehicule)
                .WithMany(w => w.FGVehicule_Container)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGVehicule_Remorque>()
                .HasOptional(w => w.FGVehicule)
                .WithMany(w => w.FGVehicule_Remorque)
                .WillCascadeOnDelete(true);


            // The FHMouvement_Container, _Photo and _Remorque rows, and further down the
            // FHMouvement_Commune rows, are removed together with their FHMouvement.
            modelBuilder.Entity<FHMouvement_Container>()
                .HasOptional(w => w.FHMouvement)
                .WithMany(w => w.FHMouvement_Container)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FHMouvement_Photo>()
                .HasOptional(w => w.FHMouvement)
                .WithMany(w => w.FHMouvement_Photo)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FHMouvement_Remorque>()
                .HasOptional(w => w.FHMouvement)
                .WithMany(w => w.FHMouvement_Remorque)
                .WillCascadeOnDelete(true);


            // FHPesees_Essieu and FHPesees_Chariot rows are deleted together with their FHPesees
            // row.
            modelBuilder.Entity<FHPesees_Essieu>()
                .HasOptional(w => w.FHPesees)
                .WithMany(w => w.FHPesees_Essieu)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FHPesees_Chariot>()
                .HasOptional(w => w.FHPesees)
                .WithMany(w => w.FHPesees_Chariot)
                .WillCascadeOnDelete(true);


            // FGBadge_Tournee is cascaded from both FGBadge and FGTournee, following the same
            // two-parent pattern as the other link tables.
            modelBuilder.Entity<FGBadge_Tournee>()
                .HasOptional(w => w.FGBadge)
                .WithMany(w => w.FGBadge_Tournee)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGBadge_Tournee>()
                .HasOptional(w => w.FGTournee)
                .WithMany(w => w.FGBadge_Tournee)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FHMouvement_Commune>()
                .HasOptional(w => w.FHMouvement)
                .WithMany(w => w.FHMouvement_Commune)
                .WillCascadeOnDelete(true);


            // Deleting an FGTournee deletes its FGTournee_Commune rows.
            modelBuilder.Entity<FGTournee_Commune>()
                .HasOptional(w => w.FGTournee)
                .WithMany(w => w.FGTournee_Commune)
                .WillCascadeOnDelete(true);

            // FHPassage holds two optional references to FHRadioactivite and two to FHCameraLAPI.
            // Each reference is paired with its own inverse collection, FHPassage for the first
            // and FHPassage1 for the second, so EF keeps them as separate relationships instead of
            // merging them. MapKey names the foreign key column because the entity exposes no key
            // property for it. No cascade is configured for these four references.
            modelBuilder.Entity<FHPassage>()
                .HasOptional(w => w.FHRadioactivite1)
                .WithMany(w => w.FHPassage)
                .Map(m => m.MapKey("FHRadioactivite1_Id"));


            modelBuilder.Entity<FHPassage>()
                .HasOptional(w => w.FHRadioactivite2)
                .WithMany(w => w.FHPassage1)
                .Map(m => m.MapKey("FHRadioactivite2_Id"));


            // The two FHCameraLAPI references follow the same pattern. Renaming a MapKey string
            // changes the column that EF reads and writes.
            modelBuilder.Entity<FHPassage>()
                .HasOptional(w => w.FHCameraLAPI1)
                .WithMany(w => w.FHPassage)
                .Map(m => m.MapKey("FHCameraLAPI1_Id"));


            modelBuilder.Entity<FHPassage>()
                .HasOptional(w => w.FHCameraLAPI2)
                .WithMany(w => w.FHPassage1)
                .Map(m => m.MapKey("FHCameraLAPI2_Id"));


            // HasPrecision(12, 3) maps to decimal(12,3): up to 12 digits, 3 of them after the
            // point, so the largest magnitude the column holds is 999999999.999. A value such as
            // 12.3456 has a fourth decimal that the column cannot keep.
            modelBuilder.Entity<FGRemorque>()
                .Property(e => e.Tare)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGRemorque>()
                .Property(e => e.PTAC)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGTypeContainer>()
                .Property(e => e.Tare)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGTypeContainer>()
                .Property(e => e.PTAC)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGVehicule>()
                .Property(e => e.Tare)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGVehicule>()
                .Property(e => e.PTAC)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGVehicule>()
                .Property(e => e.PTRA)
                .HasPrecision(12, 3);

            // Description is stored as a non-Unicode string column, which is varchar rather than
            // nvarchar on SQL Server.
            modelBuilder.Entity<FHAlarmeProcess>()
                .Property(e => e.Description)
                .IsUnicode(false);

            // The six Poids columns of FHPesees (Poids1, Poids2, PoidsBrut, PoidsTare, PoidsNet,
            // PoidsNorme) all share the 12,3 precision, so values read from any of them have the
            // same scale.
            modelBuilder.Entity<FHPesees>()
                .Property(e => e.Poids1)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHPesees>()
                .Property(e => e.Poids2)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHPesees>()
                .Property(e => e.PoidsBrut)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHPesees>()
                .Property(e => e.PoidsTare)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHPesees>()
                .Property(e => e.PoidsNet)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHPesees>()
                .Property(e => e.PoidsNorme)
                .HasPrecision(12, 3);

            // The nine FHRadioactivite columns below, three BruitFond, three SeuilAlarme and three
            // MesureMax, each for Voie1, Voie2 and Somme, all use the same 12,3 precision.
            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.BruitFondVoie1)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.BruitFondVoie2)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.BruitFondSomme)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.SeuilAlarmeVoie1)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.SeuilAlarmeVoie2)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.SeuilAlarmeSomme)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.MesureMaxVoie1)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.MesureMaxVoie2)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FHRadioactivite>()
                .Property(e => e.MesureMaxSomme)
                .HasPrecision(12, 3);

            // PTACParDefaut uses the same 12,3 precision as the PTAC columns of FGRemorque,
            // FGTypeContainer and FGVehicule configured above.
            modelBuilder.Entity<PGParametre>()
                .Property(e => e.PTACParDefaut)
                .HasPrecision(12, 3);

            modelBuilder.Entity<PMPont>()
                .Property(e => e.SeuilBas)
                .HasPrecision(12, 3);

            // Deleting a PPZone deletes its PPZone_GroupePeripherique rows.
            modelBuilder.Entity<PPZone_GroupePeripherique>()
                .HasOptional(w => w.PPZone)
                .WithMany(w => w.PPZone_GroupePeripherique)
                .WillCascadeOnDelete(true);

            // This relationship is required, uses the explicit foreign key property Z_Action_Id
            // and has no cascade. A Z_Action cannot be deleted while Z_DroitsUtilisateur rows
            // still reference it, so those rows must be removed first or SaveChanges fails.
            modelBuilder.Entity<Z_Action>()
                .HasMany(e => e.Z_DroitsUtilisateur)
                .WithRequired(e => e.Z_Action)
                .HasForeignKey(e => e.Z_Action_Id)
                .WillCascadeOnDelete(false);

            // Enregistrement is also stored as a non-Unicode column.
            modelBuilder.Entity<Z_EvenementUtilisateur>()
                .Property(e => e.Enregistrement)
                .IsUnicode(false);

            // This optional relationship is mapped through the property Z_Totalisation_Id1, and no
            // cascade is configured. The same applies to Z_TotalisationProperty in the next block.
            modelBuilder.Entity<Z_Totalisation>()
                .HasMany(e => e.Z_LigneTotalisation)
                .WithOptional(e => e.Z_Totalisation)
                .HasForeignKey(e => e.Z_Totalisation_Id1);

            modelBuilder.Entity<Z_Totalisation>()
                .HasMany(e => e.Z_TotalisationProperty)
                .WithOptional(e => e.Z_Totalisation)
                .HasForeignKey(e => e.Z_Totalisation_Id1);

            // Z_DroitsUtilisateur also depends on Z_Utilisateur through Z_Utilisateur_Id. This
            // relationship is again required and has no cascade, so a Z_Utilisateur that still has
            // rights rows cannot be deleted until those rows are gone.
            modelBuilder.Entity<Z_Utilisateur>()
                .HasMany(e => e.Z_DroitsUtilisateur)
                .WithRequired(e => e.Z_Utilisateur)
                .HasForeignKey(e => e.Z_Utilisateur_Id)
                .WillCascadeOnDelete(false);

            // Unlike Z_Totalisation, Z_Export cascades: deleting it deletes its Z_LigneExport
            // rows, which are linked through Z_Export_Id1.
            modelBuilder.Entity<Z_Export>()
                .HasMany(e => e.Z_LigneExport)
                .WithOptional(e => e.Z_Export)
                .HasForeignKey(e => e.Z_Export_Id1)
                .WillCascadeOnDelete(true);

            // FHApportDetail rows are deleted together with their FHApport.
            modelBuilder.Entity<FHApportDetail>()
                .HasOptional(w => w.FHApport)
                .WithMany(w => w.FHApportDetail)
                .WillCascadeOnDelete(true);


            // This and the next rule form a two-level cascade. Deleting an FHLotPiece deletes its
            // FHPiece rows, and each FHPiece in turn takes its FHLignePiece rows with it.
            modelBuilder.Entity<FHPiece>()
                .HasOptional(w => w.FHLotPiece)
                .WithMany(w => w.FHPiece)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FHLignePiece>()
                .HasOptional(w => w.FHPiece)
                .WithMany(w => w.FHLignePiece)
                .WillCascadeOnDelete(true);

            // PGQuaiTransfert points twice to FGDestination. Each reference has its own inverse
            // collection and a column named exactly like the navigation property,
            // FGDestination_QuaiBas and FGDestination_QuaiHaut.
            modelBuilder.Entity<PGQuaiTransfert>()
                .HasOptional(w => w.FGDestination_QuaiBas)
                .WithMany(w => w.PGQuaiTransfertQuaiBas)
                .Map(m => m.MapKey("FGDestination_QuaiBas"));


            modelBuilder.Entity<PGQuaiTransfert>()
                .HasOptional(w => w.FGDestination_QuaiHaut)
                .WithMany(w => w.PGQuaiTransfertQuaiHaut)
                .Map(m => m.MapKey("FGDestination_QuaiHaut"));




            // The PTAC and Tare columns of FGTypeBenne and FGBenne use decimal(12,3), matching the
            // other vehicle and container weight columns.
            modelBuilder.Entity<FGTypeBenne>()
               .Property(e => e.PTAC)
               .HasPrecision(12, 3);

            modelBuilder.Entity<FGTypeBenne>()
                .Property(e => e.Tare)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGBenne>()
                .Property(e => e.PTAC)
                .HasPrecision(12, 3);

            modelBuilder.Entity<FGBenne>()
                .Property(e => e.Tare)
                .HasPrecision(12, 3);

            // CumulPoids has the same upper limit of 999999999.999, which bounds how far the
            // stored accumulated value can grow while still fitting the column.
            modelBuilder.Entity<FGBenne>()
                .Property(e => e.CumulPoids)
                .HasPrecision(12, 3);

            // FGProduit_Destination_Site is cascaded from both FGProduit and FGDestination, so it
            // is deleted along with either parent.
            modelBuilder.Entity<FGProduit_Destination_Site>()
                .HasOptional(w => w.FGProduit)
                .WithMany(w => w.FGProduit_Destination_Site)
                .WillCascadeOnDelete(true);


            modelBuilder.Entity<FGProduit_Destination_Site>()
                .HasOptional(w => w.FGDestination)
                .WithMany(w => w.FGProduit_Destination_Site)
                .WillCascadeOnDelete(true);

            // Deleting an FHLotPeseesBenne deletes its FHLotPeseesBenneDetail rows.
            modelBuilder.Entity<FHLotPeseesBenneDetail>()
                .HasOptional(w => w.FHLotPeseesBenne)
                .WithMany(w => w.FHLotPeseesBenneDetail)
                .WillCascadeOnDelete(true);

            // Deleting a PBPlanning deletes its PBPlanning_Plage rows.
            modelBuilder.Entity<PBPlanning_Plage>()
                .HasOptional(w => w.PBPlanning)
                .WithMany(w => w.PBPlanning_Plage)
                .WillCascadeOnDelete(true);

           modelBuilder.Entity<FGBadge_Chantier>()
               .HasOptional(w => w.FGChantier)
               .WithMany(w => w.FGBadge_Chantier)
               .WillCascadeOnDelete(true);


        }

    }
}
