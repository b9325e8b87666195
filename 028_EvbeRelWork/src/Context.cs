/*
 * Entity classes mapped by data annotations onto database tables: each class names its table,
 * marks its key and string length limits, and exposes a database-computed CalcReference column.
 * Constructors give every navigation collection they touch an empty HashSet, so related rows can
 * be added to a new entity without null checks, and classes with an Actif flag start with it set
 * to true. PGFichier differs from the rest: its CalcReference is computed in code from Libelle,
 * which looks up a label in Z_PersoTable through a fresh workEntities context and falls back to
 * the raw Table value. The creation and modification fields repeated on most classes record who
 * and which site last touched a row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using WorkEntities.Attributes;


namespace EvbeRel.Work
{
    /// <summary>
    /// CalcRef here lists only "Id", with no separator string, unlike the FG classes below that
    /// pass " - " followed by two property names.
    /// </summary>
    [Table("PGFichier")]
    [CalcRef(typeof(PGFichier), "Id")]
    public class PGFichier {
        /// <summary>
        /// The three collections start empty so Entity Framework and callers can add rows to them
        /// at once; Id is assigned here only when the static workEntities.IsSQLiteDataBase flag is
        /// true.
        /// </summary>
        public PGFichier()
        {
            PAActivite_Fichier = new HashSet<PAActivite_Fichier>();
            PAActivite_Fichier_Acces = new HashSet<PAActivite_Fichier_Acces>();
            PAActivite_Fichier_Apport = new HashSet<PAActivite_Fichier_Apport>();
            // On SQLite the key is generated on the client when the object is built, so it exists
            // before the first save; for other databases the constructor leaves Id unassigned.
            if (workEntities.IsSQLiteDataBase) Id = System.Guid.NewGuid();
        }
    
        /// <summary>
        /// Guid primary key; the other classes in this file use string keys.
        /// </summary>
        [Key]
        public System.Guid Id { get; set; }
        [StringLength(50)]
        public string Table { get; set; }
        [StringLength(100)]
        public string Champ { get; set; }
    
        /// <summary>
        /// Marked Computed, so Entity Framework does not write the column on insert or update; the
        /// getter ignores any stored value and returns Libelle, and the empty setter drops whatever
        /// is materialised from the row.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get { return Libelle; } set { /* Not Used */ } }
    
        /// <summary>
        /// NotMapped keeps this out of the table, so every read runs the lookup below rather than
        /// reading a stored column.
        /// </summary>
        [NotMapped]
        [StringLength(50)]
        public string Libelle
        {
            // Result path: find the first Z_PersoTable row whose Table equals this.Table and
            // return its Libelle; if none matches, or the query throws, return Table itself.
            // Example: Table "PAActivite" with a matching row labelled "Activities" gives
            // "Activities"; with no matching row it gives "PAActivite".
            get
            {
                // Any exception raised while creating the context or running the query is caught
                // and ignored, so the getter never throws and falls through to the raw table name
                // instead.
                try
                {
                    // A new workEntities context is built on each read, so the lookup does not
                    // depend on, or share tracking with, the context that loaded this entity; when
                    // several rows match, FirstOrDefault keeps whichever the query returns first.
                    var m = new workEntities().Z_PersoTable.FirstOrDefault(w => w.Table == this.Table);
                    if (m != null)
                        return m.Libelle;
                }
                catch (Exception)
                {
                }
                // Fallback when no label is found or the lookup failed; if Table is itself null,
                // the result is null.
                return Table;
            }
            // Assignments are discarded; the value always comes from the getter.
            set { /* Not Used */ }
        }
    
        /// <summary>
        /// Navigation collections for the activity tables that reference this file record; virtual
        /// so Entity Framework can override them for lazy loading.
        /// </summary>
        public virtual ICollection<PAActivite_Fichier> PAActivite_Fichier { get; set; }
        public virtual ICollection<PAActivite_Fichier_Apport> PAActivite_Fichier_Apport { get; set; }
        public virtual ICollection<PAActivite_Fichier_Acces> PAActivite_Fichier_Acces { get; set; }
    }
    
    /// <summary>
    /// Lookup table with a string code and a required designation; its CalcRef lists " - " followed
    /// by Id and Designation.
    /// </summary>
    [Table("FGFichier1")]
    [CalcRef(typeof(FGFichier1), " - ", "Id", "Designation")]
    public class FGFichier1
    {
        /// <summary>
        /// New rows start active; Entity Framework overwrites Actif with the stored value when
        /// loading an existing row.
        /// </summary>
        public FGFichier1()
        {
            Actif = true;
        }
    
        /// <summary>
        /// The string key is never generated in code, so callers must set it before saving; it is
        /// limited to 20 characters.
        /// </summary>
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        
        /// <summary>
        /// Computed by the database: Entity Framework leaves it out of inserts and updates and
        /// reads the stored value back, so any value set here is not saved.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
    
        /// <summary>
        /// Active flag; the constructor defaults it to true.
        /// </summary>
        public bool Actif { get; set; }
    
        /// <summary>
        /// Audit fields: the creation and modification timestamps are nullable, and the user and
        /// site ids are limited to 20 characters, the same as the Id columns of these tables.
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
        /// The two site designation strings carry no StringLength attribute, so the annotations
        /// impose no length limit on them.
        /// </summary>
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same columns, defaults and CalcRef pattern as FGFichier1, mapped to table FGFichier2; only
    /// Actif and CalcReference appear in a different order.
    /// </summary>
    [Table("FGFichier2")]
    [CalcRef(typeof(FGFichier2), " - ", "Id", "Designation")]
    public class FGFichier2
    {
        /// <summary>
        /// Defaults Actif to true like the other lookup tables.
        /// </summary>
        public FGFichier2()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier3.
    /// </summary>
    [Table("FGFichier3")]
    [CalcRef(typeof(FGFichier3), " - ", "Id", "Designation")]
    public class FGFichier3
    {
        public FGFichier3()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier4.
    /// </summary>
    [Table("FGFichier4")]
    [CalcRef(typeof(FGFichier4), " - ", "Id", "Designation")]
    public class FGFichier4
    {
        public FGFichier4()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier5.
    /// </summary>
    [Table("FGFichier5")]
    [CalcRef(typeof(FGFichier5), " - ", "Id", "Designation")]
    public class FGFichier5
    {
        public FGFichier5()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier6.
    /// </summary>
    [Table("FGFichier6")]
    [CalcRef(typeof(FGFichier6), " - ", "Id", "Designation")]
    public class FGFichier6
    {
        public FGFichier6()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier7.
    /// </summary>
    [Table("FGFichier7")]
    [CalcRef(typeof(FGFichier7), " - ", "Id", "Designation")]
    public class FGFichier7
    {
        public FGFichier7()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier8.
    /// </summary>
    [Table("FGFichier8")]
    [CalcRef(typeof(FGFichier8), " - ", "Id", "Designation")]
    public class FGFichier8
    {
        public FGFichier8()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Same shape as FGFichier2, mapped to table FGFichier9; a change to the shared columns has to
    /// be repeated in each of these classes, since they share no base type.
    /// </summary>
    [Table("FGFichier9")]
    [CalcRef(typeof(FGFichier9), " - ", "Id", "Designation")]
    public class FGFichier9
    {
        public FGFichier9()
        {
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        public bool Actif { get; set; }
    
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Country lookup keyed by a code of at most 3 characters; CalcRef combines Id and Pays with "
    /// - ".
    /// </summary>
    [Table("FGPays")]
    [CalcRef(typeof(FGPays), " - ", "Id", "Pays")]
    public class FGPays
    {
        /// <summary>
        /// All six navigation collections start empty and the row starts active, so a new country
        /// can collect related rows before it is saved.
        /// </summary>
        public FGPays()
        {
            FGChantier = new HashSet<FGChantier>();
            FGOrigine = new HashSet<FGOrigine>();
            FGDestination = new HashSet<FGDestination>();
            FGTiers = new HashSet<FGTiers>();
            FGTransporteur = new HashSet<FGTransporteur>();
            PAActivite = new HashSet<PAActivite>();
            Actif = true;
        }
    
        [StringLength(3)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Pays { get; set; }
    
        public bool Actif { get; set; }
    
        
        /// <summary>
        /// Database-computed, so its value appears only after a save or load, and assignments are
        /// not written.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(54)]
        public string CalcReference { get; set;}
    
        /// <summary>
        /// Navigation collections of rows in other tables that refer to this country.
        /// </summary>
        public virtual ICollection<FGChantier> FGChantier { get; set; }
        public virtual ICollection<FGOrigine> FGOrigine { get; set; }
        public virtual ICollection<FGDestination> FGDestination { get; set; }
        public virtual ICollection<FGTiers> FGTiers { get; set; }
        public virtual ICollection<FGTransporteur> FGTransporteur { get; set; }
        public virtual ICollection<PAActivite> PAActivite { get; set; }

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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
    
    /// <summary>
    /// Product entity; CalcRef combines Id and Designation with " - ".
    /// </summary>
    [Table("FGProduit")]
    [CalcRef(typeof(FGProduit), " - ", "Id", "Designation")]
    public class FGProduit
    {
        /// <summary>
        /// Creates the HashSets for the collections listed here and sets Actif to true; the order
        /// of these assignments does not matter.
        /// </summary>
        public FGProduit()
        {
            FGCommande = new HashSet<FGCommande>();
            FGChantier_Produit = new HashSet<FGChantier_Produit>();
            FGTiers_Produit = new HashSet<FGTiers_Produit>();
            FGBadge_Produit = new HashSet<FGBadge_Produit>();
            Actif = true;
            FGProduit_Destination_Site = new HashSet<FGProduit_Destination_Site>();
            FGCAP = new HashSet<FGCAP>();
        }
    
        [StringLength(20)]
        public string Id { get; set; }
    
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set;}
    
        /// <summary>
        /// Three optional supplementary designations, each limited to 50 characters like
        /// Designation; unlike it, they are not Required.
        /// </summary>
        [StringLength(50)]
        public string DesignationComp1 { get; set; }
    
        [StringLength(50)]
        public string DesignationComp2 { get; set; }
    
        [StringLength(50)]
        public string DesignationComp3 { get; set; }

        public bool Actif { get; set; }
    
        /// <summary>
        /// Single-valued navigations to code and category tables; they stay null until loaded or
        /// assigned, so code reading them must allow for null.
        /// </summary>
        public virtual FGCodeADR FGCodeADR { get; set; }
        public virtual FGCodeNomenclatureDechet FGCodeNomenclatureDechet { get; set; }
        public virtual FGCodeONU FGCodeONU { get; set; }
        public virtual FGCodeTraitementDechet FGCodeTraitementDechet { get; set; }
        /// <summary>
        /// Collection navigations for rows that reference this product.
        /// </summary>
        public virtual ICollection<FGCommande> FGCommande { get; set; }
        public virtual FGUnite FGUnite { get; set; }
        public virtual FGTypeProduit FGTypeProduit { get; set; }
        public virtual ICollection<FGChantier_Produit> FGChantier_Produit { get; set; }
        public virtual ICollection<FGTiers_Produit> FGTiers_Produit { get; set; }
        public virtual ICollection<FGCAP_Produit> FGCAP_Produit { get; set; }
        public virtual ICollection<FGBadge_Produit> FGBadge_Produit { get; set; }
        public virtual ICollection<FGProduit_Destination_Site> FGProduit_Destination_Site { get; set; }
        public virtual ICollection<FGCAP> FGCAP { get; set; }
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
        /// <summary>
        /// Raw image bytes kept in the row; null when no logo is stored.
        /// </summary>
        public byte[] Logo { get; set; }
        /// <summary>
        /// Price fields are nullable decimals, so null stands apart from zero and means no value
        /// was entered.
        /// </summary>
        public Nullable<decimal> Prix { get; set; }
        public Nullable<int> UniteVente { get; set; }
        public virtual FFFamilleTarifProduit FFFamilleTarifProduit { get; set; }
        public virtual FFFamilleTaxe FFFamilleTaxe { get; set; }
        public virtual FFTGAP FFTGAP { get; set; }
        public Nullable<decimal> PrixApport { get; set; }
        /// <summary>
        /// Nullable flags and the Consistance integer keep null distinct from false and zero.
        /// </summary>
        public Nullable<bool> PolluantOrganiquePersistant { get; set; }
        public Nullable<int> Consistance { get; set; }
        public Nullable<bool> ExemptionTrackdechets { get; set; }
        /// <summary>
        /// Navigation to FGSensMouvement, declared after the audit fields; column order in the
        /// class does not affect the mapping.
        /// </summary>
        public virtual FGSensMouvement FGSensMouvement { get; set; }
    }
    
    /// <summary>
    /// Trailer entity; CalcRef lists only Id, and CalcReference has the same 20-character limit as
    /// Id.
    /// </summary>
    [Table("FGRemorque")]
    [CalcRef(typeof(FGRemorque), "Id")]
    public class FGRemorque
    {
        /// <summary>
        /// Badge and vehicle link collections start empty, and the trailer starts active.
        /// </summary>
        public FGRemorque()
        {
            FGBadge = new HashSet<FGBadge>();
            FGVehicule_Remorque = new HashSet<FGVehicule_Remorque>();
            Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        /// <summary>
        /// Tare and PTAC are nullable decimals, so either may be left unset.
        /// </summary>
        public Nullable<decimal> Tare { get; set; }
        public Nullable<decimal> PTAC { get; set; }

        /// <summary>
        /// Computed by the database, so assignments are not saved and the value is read back after
        /// insert or update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [StringLength(20)]
        public string CalcReference { get;set; }
    
        public bool Actif { get; set; }
    
        public virtual ICollection<FGBadge> FGBadge { get; set; }

        /// <summary>
        /// Explicit backing field for the type navigation; the virtual property only reads and
        /// writes this field, so it behaves like an auto-property.
        /// </summary>
        private FGTypeRemorque _FGTypeRemorque;
        public virtual FGTypeRemorque FGTypeRemorque { get { return _FGTypeRemorque; } set { _FGTypeRemorque = value; } }

        /// <summary>
        /// Link rows that join this trailer to vehicles.
        /// </summary>
        public virtual ICollection<FGVehicule_Remorque> FGVehicule_Remorque { get; set; }
        /// <summary>
        /// Same audit fields as the other classes: nullable timestamps plus 20-character user and
        /// site ids.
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
        public string V_SiteCreation_Designation { get; set; }
        public string V_SiteModification_Designation { get; set; }
    }
}
