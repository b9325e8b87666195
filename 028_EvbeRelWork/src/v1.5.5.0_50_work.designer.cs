namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("FHPesees_Essieu")]
    [WorkEntities.Attributes.CalcRef(typeof(FHPesees_Essieu), "Id")]
    public class FHPesees_Essieu
    {
        public FHPesees_Essieu()
        {
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        public int Ordre { get; set; }
        public decimal Poids { get; set; }
        public Nullable<int> FHPesees_Type { get; set; }
    
        public virtual FHPesees FHPesees { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("FHPiece")]
    [WorkEntities.Attributes.CalcRef(typeof(FHPiece), "Id")]
    public class FHPiece
    {
        public FHPiece()
        {
            this.FHLignePiece = new HashSet<FHLignePiece>();
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
            Etat = 0;
        }
    
        public System.Guid Id { get; set; }
        public int Numero { get; set; }
        public int Type { get; set; }
        public Nullable<System.DateTime> DatePiece { get; set; }
        [StringLength(20)]
        public string FGTiers_Id { get; set; }
        [StringLength(50)]
        public string FGTiers_Designation { get; set; }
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
        public string FGTypeTiers_Id { get; set; }
        [StringLength(50)]
        public string FGTypeTiers_Designation { get; set; }
        public Nullable<System.DateTime> DateDebut { get; set; }
        public Nullable<System.DateTime> DateFin { get; set; }
        public Nullable<System.DateTime> DateEcheance { get; set; }
        public Nullable<decimal> TotalHT { get; set; }
        public Nullable<decimal> TotalTTC { get; set; }
        public Nullable<decimal> TotalTGAP { get; set; }
        [StringLength(50)]
        public string FFMoyenReglement_Id { get; set; }
        public Nullable<decimal> Remise { get; set; }
    
        public virtual FHLotPiece FHLotPiece { get; set; }
        public virtual PAActivite PAActivite { get; set; }
        [StringLength(255)]
        public string Commentaire1 { get; set; }
        [StringLength(255)]
        public string Commentaire2 { get; set; }
        [StringLength(255)]
        public string Commentaire3 { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(255)]
        public string CalcReference { get; set; }
    
        public virtual ICollection<FHLignePiece> FHLignePiece { get; set; }
        public Nullable<int> Etat { get; set; }
        public Nullable<decimal> MontantReglement { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("FHPiece_Reglement")]
    public class FHPiece_Reglement
    {
        public System.Guid Id { get; set; }
        public Nullable<System.DateTime> DateHeure { get; set; }
        public Nullable<decimal> Montant { get; set; }
        public Nullable<System.Guid> FHPiece_Id { get; set; }
        [StringLength(50)]
        public string FFMoyenReglement_Id { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(51)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PAActivite_Fichier_Acces")]
    [WorkEntities.Attributes.CalcRef(typeof(PAActivite_Fichier_Acces), "Id")]
    public class PAActivite_Fichier_Acces
    {
        public PAActivite_Fichier_Acces()
        {
            this.Impression = true;
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(73)]
        public string CalcReference { get; set; }
        public Nullable<int> Ordre { get; set; }
        public bool SaisiePeseeEntreeBorne { get; set; }
        public bool SaisiePeseeSortieBorne { get; set; }
        public bool SaisiePeseeAvecTareBorne { get; set; }
        public bool SaisieBorneFacultative { get; set; }
        public bool SaisieBorneAvecDonneePreRenseignee { get; set; }
        public bool SaisieBorneLibre { get; set; }
        public bool ObligatoirePeseeEntreeOperateur { get; set; }
        public bool ObligatoirePeseeSortieOperateur { get; set; }
        public bool ObligatoirePeseeAvecTareOperateur { get; set; }
        public bool DonneeValidePeseeEntreeOperateur { get; set; }
        public bool DonneeValidePeseeSortieOperateur { get; set; }
        public bool DonneeValidePeseeAvecTareOperateur { get; set; }
        public Nullable<bool> Impression { get; set; }
        public Nullable<bool> Impression2Lignes { get; set; }
    
        public virtual PAActivite PAActivite { get; set; }
        public virtual PGFichier PGFichier { get; set; }
        public string FGType_Id { get; set; }
        public Nullable<bool> SaisieDetailPeseeOperateur { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PAActivite_Fichier_Apport")]
    [WorkEntities.Attributes.CalcRef(typeof(PAActivite_Fichier_Apport), "Id")]
    public class PAActivite_Fichier_Apport
    {
        public PAActivite_Fichier_Apport()
        {
            this.Impression = true;
            if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(73)]
        public string CalcReference { get; set; }
        public Nullable<int> Ordre { get; set; }
        public bool SaisiePeseeEntreeBorne { get; set; }
        public bool SaisiePeseeSortieBorne { get; set; }
        public bool SaisiePeseeAvecTareBorne { get; set; }
        public bool SaisieBorneFacultative { get; set; }
        public bool SaisieBorneAvecDonneePreRenseignee { get; set; }
        public bool SaisieBorneLibre { get; set; }
        public bool ObligatoirePeseeEntreeOperateur { get; set; }
        public bool ObligatoirePeseeSortieOperateur { get; set; }
        public bool ObligatoirePeseeAvecTareOperateur { get; set; }
        public bool DonneeValidePeseeEntreeOperateur { get; set; }
        public bool DonneeValidePeseeSortieOperateur { get; set; }
        public bool DonneeValidePeseeAvecTareOperateur { get; set; }
        public Nullable<bool> Impression { get; set; }
        public Nullable<bool> Impression2Lignes { get; set; }
    
        public virtual PAActivite PAActivite { get; set; }
        public virtual PGFichier PGFichier { get; set; }
        public string FGType_Id { get; set; }
        public Nullable<bool> SaisieDetailPeseeOperateur { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PAActivite_Controle")]
    [WorkEntities.Attributes.CalcRef(typeof(PAActivite_Controle), "Id")]
    public class PAActivite_Controle
    {
        public PAActivite_Controle()
        {
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        public int Controle { get; set; }
        [StringLength(300)]
        public string Description { get; set; }
        public Nullable<int> Niveau { get; set; }
    
        public virtual PAActivite PAActivite { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(10)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PBPlage")]
    [WorkEntities.Attributes.CalcRef(typeof(PBPlage), " - ", "Id", "Designation")]
    public class PBPlage
    {
        public PBPlage()
        {
            this.PBPlanning_Plage = new HashSet<PBPlanning_Plage>();
            this.Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public Nullable<bool> Actif { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    
        public virtual ICollection<PBPlanning_Plage> PBPlanning_Plage { get; set; }
        public Nullable<bool> Lundi { get; set; }
        public Nullable<bool> Mardi { get; set; }
        public Nullable<bool> Mercredi { get; set; }
        public Nullable<bool> Jeudi { get; set; }
        public Nullable<bool> Vendredi { get; set; }
        public Nullable<bool> Samedi { get; set; }
        public Nullable<bool> Dimanche { get; set; }
        public Nullable<System.DateTime> HeureDebut { get; set; }
        public Nullable<System.DateTime> HeureFin { get; set; }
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
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PBPlanning")]
    [WorkEntities.Attributes.CalcRef(typeof(PBPlanning), " - ", "Id", "Designation")]
    public class PBPlanning
    {
        public PBPlanning()
        {
            this.PBPlanning_Plage = new HashSet<PBPlanning_Plage>();
            this.Actif = true;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public Nullable<bool> Actif { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    
        public virtual ICollection<PBPlanning_Plage> PBPlanning_Plage { get; set; }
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
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PBPlanning_Plage")]
    [WorkEntities.Attributes.CalcRef(typeof(PBPlanning_Plage), " - ", "Id", "Designation")]
    public class PBPlanning_Plage
    {
        public PBPlanning_Plage()
        {
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        public virtual PBPlanning PBPlanning { get; set; }
        public virtual PBPlage PBPlage { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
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
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PFFacturation")]
    [WorkEntities.Attributes.CalcRef(typeof(PFFacturation), "Id")]
    public class PFFacturation
    {
        public PFFacturation()
        {
    		if (workEntities.IsSQLiteDataBase)
    			Id = Guid.NewGuid();
        }
    
        public System.Guid Id { get; set; }
        [StringLength(50)]
        public string Siret { get; set; }
        public Nullable<int> LibelleProduitImprime { get; set; }
        public string PiedFactureGauche { get; set; }
        public string PiedFactureDroite { get; set; }
        public Nullable<bool> RegroupementLignes { get; set; }
        public string PiedPreFactureGauche { get; set; }
        public string PiedPreFactureDroite { get; set; }
        public string PiedAvoirGauche { get; set; }
        public string PiedAvoirDroite { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(255)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PFNumeroPiece")]
    [WorkEntities.Attributes.CalcRef(typeof(PFNumeroPiece), "Id")]
    public class PFNumeroPiece
    {
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        public int Numero { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PGQuaiTransfert")]
    [WorkEntities.Attributes.CalcRef(typeof(PGQuaiTransfert), "Id")]
    public class PGQuaiTransfert
    {
        public PGQuaiTransfert()
        {
            this.ControleEnSortie = false;
            this.AcquittementPeseeEntree = false;
        }
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
    
        public virtual FGDestination FGDestination_QuaiHaut { get; set; }
        public virtual FGDestination FGDestination_QuaiBas { get; set; }
        public bool ControleEnSortie { get; set; }
        public Nullable<decimal> DeltaPoidsNetControleEnSortie { get; set; }
        public Nullable<decimal> DeltaSeuilMaxBenne { get; set; }
        public Nullable<bool> AcquittementPeseeEntree { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PMAfficheur")]
    [WorkEntities.Attributes.CalcRef(typeof(PMAfficheur), " - ", "Id", "Designation")]
    public class PMAfficheur
    {
    
        public PMAfficheur()
        {
            this.Actif = true;
    
            try
            {
                Id = new workEntities().PMAfficheur.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }
        }
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public bool Actif { get; set; }
        public int Type { get; set; }
        public int NoStation { get; set; }
    
        public virtual PMBorne PMBorne { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
        public virtual PMLiaison PMLiaison { get; set; }
        public virtual PMPointPassage PMPointPassage { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PMBarriere")]
    [WorkEntities.Attributes.CalcRef(typeof(PMBarriere), " - ", "Id", "Designation")]
    public class PMBarriere
    {
        public PMBarriere()
        {
            this.Actif = true;
            try
            {
                Id = new workEntities().PMBarriere.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }
        }
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public bool Actif { get; set; }
        public int Type { get; set; }
        public int NoStation { get; set; }
        public int SensPassageOuverture { get; set; }
    
        public virtual PMBorne PMBorne { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
        public virtual PMLiaison PMLiaison { get; set; }
        public virtual PMPointPassage PMPointPassage { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PMDetecteurRadioactivite")]
    [WorkEntities.Attributes.CalcRef(typeof(PMDetecteurRadioactivite), " - ", "Id", "Designation")]
    public class PMDetecteurRadioactivite
    {
        public PMDetecteurRadioactivite()
        {
            this.Actif = true;
            this.NoStation = 1;
            this.SensPassagePriseMesure = 0;
    
            try
            {
                Id = new workEntities().PMDetecteurRadioactivite.Max(p => p.Id) + 1;
            }
            catch (Exception)
            {
                Id = 1;
            }
        }
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        public int Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public bool Actif { get; set; }
        public int Type { get; set; }
        public int NoStation { get; set; }
        public Nullable<int> SensPassagePriseMesure { get; set; }
    
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }
    
        public virtual PMBorne PMBorne { get; set; }
        public virtual PMLiaison PMLiaison { get; set; }
        public virtual PMPointPassage PMPointPassage { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PMEmplacement")]
    [WorkEntities.Attributes.CalcRef(typeof(PMEmplacement), " - ", "Id", "Designation")]
    public class PMEmplacement
    {
        public PMEmplacement()
        {
            this.Etat = 0;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public int Etat { get; set; }
        public Nullable<int> NombreBenneMax { get; set; }
        public Nullable<int> NoRelais { get; set; }
    
        public virtual PMTypeEmplacement PMTypeEmplacement { get; set; }
        public virtual FGProduit FGProduit { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    }
}
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    
    [Table("PMTypeEmplacement")]
    [WorkEntities.Attributes.CalcRef(typeof(PMTypeEmplacement), " - ", "Id", "Designation")]
    public class PMTypeEmplacement
    {
        public PMTypeEmplacement()
        {
            this.Type = 0;
        }
    
        [StringLength(20)]
        public string Id { get; set; }
        [Required]
        [StringLength(50)]
        public string Designation { get; set; }
        public int Type { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        [StringLength(71)]
        public string CalcReference { get; set; }
    
        public virtual ICollection<PMEmplacement> PMEmplacement { get; set; }
    }
}
