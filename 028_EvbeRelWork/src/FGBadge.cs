/*
 * Maps one row of the FGBadge table as an Entity Framework entity, keyed by a string Id of at most
 * 20 characters. A badge refers to many single reference entities and owns four collections of
 * FGBadge_ link entities. It also carries creation and modification audit fields and an optional
 * validity window. The database computes CalcReference, and the CalcRef attribute names Id as its
 * source property.
 */
namespace EvbeRel.Work
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using WorkEntities.Attributes;

    [CalcRef(typeof(FGBadge), "Id")]
    [Table("FGBadge")]
    public partial class FGBadge
    {
        /// <summary>
        /// Starts every new badge with empty link collections, so callers can add to them before
        /// the context tracks the entity, and marks it active. When a row is loaded, the stored
        /// Actif value overwrites that default.
        /// </summary>
        public FGBadge()
        {
            this.FGBadge_Chantier = new HashSet<FGBadge_Chantier>();
            this.FGBadge_Commande = new HashSet<FGBadge_Commande>();
            this.FGBadge_Produit = new HashSet<FGBadge_Produit>();
            this.FGBadge_Tournee = new HashSet<FGBadge_Tournee>();
            this.Actif = true;
        }

        [StringLength(20)]
        public string Id { get; set; }

        public bool Actif { get; set; }

        /// <summary>
        /// Computed by the database, so Entity Framework never writes it and reads it back after
        /// insert or update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public virtual PAActivite PAActivite { get; set; }
        public virtual FGOrigine FGOrigine { get; set; }
        public virtual FGDestination FGDestination { get; set; }
        public virtual FGRemorque FGRemorque { get; set; }
        public virtual FGContainer FGContainer { get; set; }
        public virtual FGTiers FGTiers { get; set; }
        public virtual FGTransporteur FGTransporteur { get; set; }
        public virtual FGVehicule FGVehicule { get; set; }
        public virtual FGNegociant FGNegociant { get; set; }
        public virtual FGSensMouvement FGSensMouvement { get; set; }
        public virtual PPZone PPZone { get; set; }

        public string Email { get; set; }
        public Nullable<bool> EmailDejaEnvoye { get; set; }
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
        /// Holds an ETypePassage value as an int. Null stays distinct from Inconnu, which is 0, and
        /// a stored 2 reads as Sortie.
        /// </summary>
        public Nullable<int> TypePassage { get; set; }
        public Nullable<System.DateTime> DateDebutValidite { get; set; }
        public Nullable<System.DateTime> DateFinValidite { get; set; }
        public virtual PBPlanning PBPlanning { get; set; }
        /// <summary>
        /// Unlike the other references, the nine file properties are not virtual, so lazy-loading
        /// proxies do not fill them on access.
        /// </summary>
        public FGFichier1 FGFichier1 { get; set; }
        public FGFichier2 FGFichier2 { get; set; }
        public FGFichier3 FGFichier3 { get; set; }
        public FGFichier4 FGFichier4 { get; set; }
        public FGFichier5 FGFichier5 { get; set; }
        public FGFichier6 FGFichier6 { get; set; }
        public FGFichier7 FGFichier7 { get; set; }
        public FGFichier8 FGFichier8 { get; set; }
        public FGFichier9 FGFichier9 { get; set; }
        public virtual ICollection<FGBadge_Chantier> FGBadge_Chantier { get; set; }
        public virtual ICollection<FGBadge_Commande> FGBadge_Commande { get; set; }
        public virtual ICollection<FGBadge_Produit> FGBadge_Produit { get; set; }
        public virtual ICollection<FGBadge_Tournee> FGBadge_Tournee { get; set; }

        public enum ETypePassage
        {
            Inconnu = 0,
            Entree = 1,
            Sortie = 2
        }
    }
}
