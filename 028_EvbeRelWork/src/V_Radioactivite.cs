/*
 * Holds one flat record made of detector readings, alarm flags, audit columns and inline copies of
 * related records, with no behaviour of its own. The readings come in Voie1, Voie2 and Somme
 * variants, and the passage data comes in two parallel sets with suffixes 1 and 2. All values are
 * stored as assigned, so the flags, sums and weights are not derived from one another here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public class V_Radioactivite
    {
        public System.Guid Id { get; set; }
        /// <summary>
        /// Non-nullable, so an unset time is DateTime.MinValue, while DateHeure1 and DateHeure2
        /// below can be null.
        /// </summary>
        public System.DateTime DateHeure { get; set; }
        /// <summary>
        /// The detector id is a nullable int rather than a string like the FG ids, so only its
        /// designation carries a StringLength.
        /// </summary>
        public Nullable<int> PMDetecteurRadioactivite_Id { get; set; }
        [StringLength(50)]
        public string PMDetecteurRadioactivite_Designation { get; set; }
        /// <summary>
        /// Alarme, AlarmeVoie1 and AlarmeVoie2 are separate flags; this class does not derive
        /// Alarme from the two channel flags, so they can disagree.
        /// </summary>
        public bool Alarme { get; set; }
        public bool AlarmeVoie1 { get; set; }
        public bool AlarmeVoie2 { get; set; }
        /// <summary>
        /// Background, threshold and maximum each come as Voie1, Voie2 and Somme; Somme is stored
        /// rather than computed, so Voie1 plus Voie2 need not equal it.
        /// </summary>
        public Nullable<decimal> BruitFondVoie1 { get; set; }
        public Nullable<decimal> BruitFondVoie2 { get; set; }
        public Nullable<decimal> BruitFondSomme { get; set; }
        public Nullable<decimal> SeuilAlarmeVoie1 { get; set; }
        public Nullable<decimal> SeuilAlarmeVoie2 { get; set; }
        public Nullable<decimal> SeuilAlarmeSomme { get; set; }
        public Nullable<decimal> MesureMaxVoie1 { get; set; }
        public Nullable<decimal> MesureMaxVoie2 { get; set; }
        public Nullable<decimal> MesureMaxSomme { get; set; }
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
        /// CalcReference has no StringLength here, while V_BL caps its CalcReference at 10.
        /// </summary>
        public string CalcReference { get; set; }
        public Nullable<int> NumeroRadioactivite { get; set; }
        [StringLength(20)]
        public string PAActivite_Id { get; set; }
        [StringLength(20)]
        public string FGBadge_Id { get; set; }
        [StringLength(20)]
        public string FGChantier_Id { get; set; }
        [StringLength(50)]
        public string FGChantier_Designation { get; set; }
        [StringLength(20)]
        public string FGOrigine_Id { get; set; }
        [StringLength(50)]
        public string FGOrigine_Designation { get; set; }
        [StringLength(20)]
        public string FGDestination_Id { get; set; }
        [StringLength(50)]
        public string FGDestination_Designation { get; set; }
        [StringLength(20)]
        public string FGProduit_Id { get; set; }
        [StringLength(50)]
        public string FGProduit_Designation { get; set; }
        [StringLength(20)]
        public string FGTiers_Id { get; set; }
        [StringLength(50)]
        public string FGTiers_Designation { get; set; }
        [StringLength(20)]
        public string FGTransporteur_Id { get; set; }
        [StringLength(50)]
        public string FGTransporteur_Designation { get; set; }
        [StringLength(20)]
        public string FGVehicule_Id { get; set; }
        /// <summary>
        /// First passage set; the second set, suffix 2, mirrors it with a nullable time, passage
        /// point, borne, indicator, weight and DSD, and either set may be absent.
        /// </summary>
        public Nullable<System.DateTime> DateHeure1 { get; set; }
        public Nullable<int> PMPointPassage1_Id { get; set; }
        [StringLength(50)]
        public string PMPointPassage1_Designation { get; set; }
        public Nullable<int> PMBorne1_Id { get; set; }
        [StringLength(50)]
        public string PMBorne1_Designation { get; set; }
        public Nullable<System.DateTime> DateHeure2 { get; set; }
        public Nullable<int> PMPointPassage2_Id { get; set; }
        [StringLength(50)]
        public string PMPointPassage2_Designation { get; set; }
        public Nullable<int> PMBorne2_Id { get; set; }
        [StringLength(50)]
        public string PMBorne2_Designation { get; set; }
        [StringLength(20)]
        public string Z_Utilisateur1_Id { get; set; }
        [StringLength(20)]
        public string Z_Utilisateur2_Id { get; set; }
        /// <summary>
        /// Numero and Type are nullable ints here, unlike V_Apport's non-nullable Numero.
        /// </summary>
        public Nullable<int> Numero { get; set; }
        public Nullable<int> Type { get; set; }
        public Nullable<decimal> Poids1 { get; set; }
        public Nullable<int> DSD1 { get; set; }
        public Nullable<int> PMIndicateur1_Id { get; set; }
        [StringLength(50)]
        public string PMIndicateur1_Designation { get; set; }
        public Nullable<decimal> Poids2 { get; set; }
        public Nullable<int> DSD2 { get; set; }
        public Nullable<int> PMIndicateur2_Id { get; set; }
        [StringLength(50)]
        public string PMIndicateur2_Designation { get; set; }
        /// <summary>
        /// These three weights are stored independently; no code here relates PoidsNet to PoidsBrut
        /// and PoidsTare or to Poids1 and Poids2.
        /// </summary>
        public Nullable<decimal> PoidsBrut { get; set; }
        public Nullable<decimal> PoidsTare { get; set; }
        public Nullable<decimal> PoidsNet { get; set; }
    }
}
