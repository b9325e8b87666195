/*
 * Wraps one FHPesees record for display. The constructor copies a few scalar fields from the
 * record. For each related entity, it loads that entity into the matching property only when the
 * caller's property list names it and the record's foreign-key Id for it is non-null; each load is
 * a separate FirstOrDefault query on a new workEntities context. Callers therefore decide how many
 * queries run by how many names they pass. Values that are neither copied nor looked up keep their
 * type defaults until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeRel.MVVM;
using EvbeRel.Work;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Marked obsolete, so any code that references this class gets a compile-time warning.
    /// </summary>
    [Obsolete]
    public class FHPeseeViewModel: Notify
    {
        /// <summary>
        /// The source record; the lookup lambdas in the constructor read its foreign-key Ids
        /// through the FHPesees property, not through the constructor parameter.
        /// </summary>
        private FHPesees _FHPesees;

        private int _Id;
        private bool _Annule;
        private bool _Exporte;

        /// <summary>
        /// Related entities, each filled by the constructor only when requested by name and when
        /// the record's matching Id is non-null; otherwise they stay null.
        /// </summary>
        private FGBadge _FGBadge;
        private FGChantier _FGChantier;
        private FGClassePollution _FGClassePollution;
        private FGCodeADR _FGCodeADR;
        private FGCodeNomenclatureDechet _FGCodeNomenclatureDechet;
        private FGCodeONU _FGCodeONU;
        private FGCodeTraitementDechet _FGCodeTraitementDechet;
        private FGCommande _FGCommande;
        private FGFichier1 _FGFichier1;
        private FGFichier2 _FGFichier2;
        private FGFichier3 _FGFichier3;
        private FGFichier4 _FGFichier4;
        private FGFichier5 _FGFichier5;
        private FGFichier6 _FGFichier6;
        private FGFichier7 _FGFichier7;
        private FGFichier8 _FGFichier8;
        private FGFichier9 _FGFichier9;
        private FGProduit _FGProduit;
        private FGTypeProduit _FGTypeProduit;
        private FGTiers _FGTiers;
        private FGTypeTiers _FGTypeTiers;
        private FGTransporteur _FGTransporteur;
        private FGVehicule _FGVehicule;
        private FGTypeVehicule _FGTypeVehicule;

        /// <summary>
        /// The constructor does not copy Type or the weight fields from the record, so Type stays 0
        /// and the nullable weights stay null until assigned.
        /// </summary>
        private int _Type;
        private decimal? _PoidsBrut;
        private decimal? _PoidsTare;
        private decimal? _PoidsNet;
        private decimal? _PoidsNorme;
        /// <summary>
        /// First and second weighings: date/time, weight and DSD; the constructor copies only the
        /// date/time and DSD values from the record, not Poids1 or Poids2.
        /// </summary>
        private Nullable<DateTime> _DateHeure1;
        private decimal? _Poids1;
        private int? _DSD1;
        private Nullable<DateTime> _DateHeure2;
        private decimal? _Poids2;
        private int? _DSD2;
        /// <summary>
        /// Equipment for each weighing, loaded from the PMPont, PMIndicateur and PMBorne sets when
        /// requested.
        /// </summary>
        private PMPont _PMPont1;
        private PMIndicateur _PMIndicateur1;
        private PMBorne _PMBorne1;
        private PMPont _PMPont2;
        private PMIndicateur _PMIndicateur2;
        private PMBorne _PMBorne2;
        /// <summary>
        /// Not filled by the constructor, so both stay null until assigned.
        /// </summary>
        private FHRadioactivite _FHRadioactivite1;
        private FHRadioactivite _FHRadioactivite2;


        /// <summary>
        /// properties must be non-null because List.Contains is called on it. Names match exactly
        /// and case-sensitively. An empty list loads no related entity, and a name listed twice is
        /// still looked up once. Example: properties = {"FGTiers"} with FGTiers_Id = 42 runs one
        /// query and sets FGTiers to the row with Id 42 (or null if no such row exists), leaving
        /// every other related property null.
        /// </summary>
        public FHPeseeViewModel(FHPesees fHPesees, List<string> properties)
        {
            // Must be assigned first, because every lookup lambda below reads FHPesees rather than
            // fHPesees. Running a lookup before this line would dereference a null property.
            FHPesees = fHPesees;
            // One context serves all lookups here; each FirstOrDefault is its own query and yields
            // null when no row has the requested Id.
            workEntities ctx = new workEntities();
            // Only Annule, the two dates, the two DSD values and Exporte are copied; Id is not
            // taken from the record and stays 0.
            Annule = fHPesees.Annule;
            DateHeure1 = fHPesees.DateHeure1;
            DateHeure2 = fHPesees.DateHeure2;
            DSD1 = fHPesees.DSD1;
            DSD2 = fHPesees.DSD2;
            Exporte = fHPesees.Exporte;
            // Each block is skipped unless the name is requested and the foreign key is set, so no
            // query runs for a null Id.
            if (properties.Contains("FGBadge"))
                if (fHPesees.FGBadge_Id != null) FGBadge = ctx.FGBadge.FirstOrDefault(w => w.Id == FHPesees.FGBadge_Id);
            if (properties.Contains("FGChantier"))
                if (fHPesees.FGChantier_Id != null) FGChantier = ctx.FGChantier.FirstOrDefault(w => w.Id == FHPesees.FGChantier_Id);
            if (properties.Contains("FGClassePollution"))
                if (fHPesees.FGClassePollution_Id != null) FGClassePollution = ctx.FGClassePollution.FirstOrDefault(w => w.Id == FHPesees.FGClassePollution_Id);
            if (properties.Contains("FGCodeADR"))
                if (fHPesees.FGCodeADR_Id != null) FGCodeADR = ctx.FGCodeADR.FirstOrDefault(w => w.Id == FHPesees.FGCodeADR_Id);
            if (properties.Contains("FGCodeNomenclatureDechet"))
                if (fHPesees.FGCodeNomenclatureDechet_Id != null) FGCodeNomenclatureDechet = ctx.FGCodeNomenclatureDechet.FirstOrDefault(w => w.Id == FHPesees.FGCodeNomenclatureDechet_Id);
            if (properties.Contains("FGCodeONU"))
                if (fHPesees.FGCodeONU_Id != null) FGCodeONU = ctx.FGCodeONU.FirstOrDefault(w => w.Id == FHPesees.FGCodeONU_Id);
            if (properties.Contains("FGCodeTraitementDechet"))
                if (fHPesees.FGCodeTraitementDechet_Id != null) FGCodeTraitementDechet = ctx.FGCodeTraitementDechet.FirstOrDefault(w => w.Id == FHPesees.FGCodeTraitementDechet_Id);
            if (properties.Contains("FGCommande"))
                if (fHPesees.FGCommande_Id != null) FGCommande = ctx.FGCommande.FirstOrDefault(w => w.Id == FHPesees.FGCommande_Id);
            if (properties.Contains("FGFichier1"))
                if (fHPesees.FGFichier1_Id != null) FGFichier1 = ctx.FGFichier1.FirstOrDefault(w => w.Id == FHPesees.FGFichier1_Id);
            if (properties.Contains("FGFichier2"))
                if (fHPesees.FGFichier2_Id != null) FGFichier2 = ctx.FGFichier2.FirstOrDefault(w => w.Id == FHPesees.FGFichier2_Id);
            if (properties.Contains("FGFichier3"))
                if (fHPesees.FGFichier3_Id != null) FGFichier3 = ctx.FGFichier3.FirstOrDefault(w => w.Id == FHPesees.FGFichier3_Id);
            if (properties.Contains("FGFichier4"))
                if (fHPesees.FGFichier4_Id != null) FGFichier4 = ctx.FGFichier4.FirstOrDefault(w => w.Id == FHPesees.FGFichier4_Id);
            if (properties.Contains("FGFichier5"))
                if (fHPesees.FGFichier5_Id != null) FGFichier5 = ctx.FGFichier5.FirstOrDefault(w => w.Id == FHPesees.FGFichier5_Id);
            if (properties.Contains("FGFichier5"))
                if (fHPesees.FGFichier5_Id != null) FGFichier5 = ctx.FGFichier5.FirstOrDefault(w => w.Id == FHPesees.FGFichier5_Id);
            if (properties.Contains("FGFichier6"))
                if (fHPesees.FGFichier6_Id != null) FGFichier6 = ctx.FGFichier6.FirstOrDefault(w => w.Id == FHPesees.FGFichier6_Id);
            if (properties.Contains("FGFichier7"))
                if (fHPesees.FGFichier7_Id != null) FGFichier7 = ctx.FGFichier7.FirstOrDefault(w => w.Id == FHPesees.FGFichier7_Id);
            if (properties.Contains("FGFichier8"))
                if (fHPesees.FGFichier8_Id != null) FGFichier8 = ctx.FGFichier8.FirstOrDefault(w => w.Id == FHPesees.FGFichier8_Id);
            if (properties.Contains("FGFichier9"))
                if (fHPesees.FGFichier9_Id != null) FGFichier9 = ctx.FGFichier9.FirstOrDefault(w => w.Id == FHPesees.FGFichier9_Id);
            if (properties.Contains("FGProduit"))
                if (fHPesees.FGProduit_Id != null) FGProduit = ctx.FGProduit.FirstOrDefault(w => w.Id == FHPesees.FGProduit_Id);
            if (properties.Contains("FGTiers"))
                if (fHPesees.FGTiers_Id != null) FGTiers = ctx.FGTiers.FirstOrDefault(w => w.Id == FHPesees.FGTiers_Id);
            if (properties.Contains("FGTransporteur"))
                if (fHPesees.FGTransporteur_Id != null) FGTransporteur = ctx.FGTransporteur.FirstOrDefault(w => w.Id == FHPesees.FGTransporteur_Id);
            if (properties.Contains("FGTypeProduit"))
                if (fHPesees.FGTypeProduit_Id != null) FGTypeProduit = ctx.FGTypeProduit.FirstOrDefault(w => w.Id == FHPesees.FGTypeProduit_Id);
            if (properties.Contains("FGTypeTiers"))
                if (fHPesees.FGTypeTiers_Id != null) FGTypeTiers = ctx.FGTypeTiers.FirstOrDefault(w => w.Id == FHPesees.FGTypeTiers_Id);
            if (properties.Contains("FGTypeVehicule"))
                if (fHPesees.FGTypeVehicule_Id != null) FGTypeVehicule = ctx.FGTypeVehicule.FirstOrDefault(w => w.Id == FHPesees.FGTypeVehicule_Id);
            if (properties.Contains("FGVehicule"))
                if (fHPesees.FGVehicule_Id != null) FGVehicule = ctx.FGVehicule.FirstOrDefault(w => w.Id == FHPesees.FGVehicule_Id);
            // PMBorne1 and PMBorne2 both come from the PMBorne set, and PMIndicateur1 and
            // PMIndicateur2 both come from the PMIndicateur set; the record Id used is the only
            // difference between each pair.
            if (properties.Contains("PMBorne1"))
                if (fHPesees.PMBorne1_Id != null) PMBorne1 = ctx.PMBorne.FirstOrDefault(w => w.Id == FHPesees.PMBorne1_Id);
            if (properties.Contains("PMBorne2"))
                if (fHPesees.PMBorne2_Id != null) PMBorne2 = ctx.PMBorne.FirstOrDefault(w => w.Id == FHPesees.PMBorne2_Id);
            if (properties.Contains("PMIndicateur1"))
                if (fHPesees.PMIndicateur1_Id != null) PMIndicateur1 = ctx.PMIndicateur.FirstOrDefault(w => w.Id == FHPesees.PMIndicateur1_Id);
            if (properties.Contains("PMIndicateur2"))
                if (fHPesees.PMIndicateur2_Id != null) PMIndicateur2 = ctx.PMIndicateur.FirstOrDefault(w => w.Id == FHPesees.PMIndicateur2_Id);
            // PMPont1 is loaded when the list contains "PMPointPassage1", while PMPont2 is
            // requested as "PMPont2". Both take their Id from the record's PMPointPassage fields
            // and query the PMPont set.
            if (properties.Contains("PMPointPassage1"))
                if (fHPesees.PMPointPassage1_Id != null) PMPont1 = ctx.PMPont.FirstOrDefault(w => w.Id == FHPesees.PMPointPassage1_Id);
            if (properties.Contains("PMPont2"))
                if (fHPesees.PMPointPassage2_Id != null) PMPont2 = ctx.PMPont.FirstOrDefault(w => w.Id == FHPesees.PMPointPassage2_Id);

        }
        /// <summary>
        /// Plain storage: every setter in this class assigns its backing field directly and calls
        /// nothing else.
        /// </summary>
        public FHPesees FHPesees{ get => _FHPesees; set => _FHPesees = value;}
        
        public int Id { get => _Id; set => _Id = value;}        
        public bool Annule { get => _Annule; set => _Annule = value;}        
        public bool Exporte { get => _Exporte; set => _Exporte = value;}
        public FGBadge FGBadge { get => _FGBadge; set => _FGBadge = value;}        
        public FGChantier FGChantier { get => _FGChantier; set => _FGChantier = value;}        
        public FGClassePollution FGClassePollution { get => _FGClassePollution; set => _FGClassePollution = value;}        
        public FGCodeADR FGCodeADR { get => _FGCodeADR; set => _FGCodeADR = value;}        
        public FGCodeNomenclatureDechet FGCodeNomenclatureDechet { get => _FGCodeNomenclatureDechet; set => _FGCodeNomenclatureDechet = value;}        
        public FGCodeONU FGCodeONU { get => _FGCodeONU; set => _FGCodeONU = value;}        
        public FGCodeTraitementDechet FGCodeTraitementDechet { get => _FGCodeTraitementDechet; set => _FGCodeTraitementDechet = value;}        
        public FGCommande FGCommande { get => _FGCommande; set => _FGCommande = value;}        
        public FGFichier1 FGFichier1 { get => _FGFichier1; set => _FGFichier1 = value;}        
        public FGFichier2 FGFichier2 { get => _FGFichier2; set => _FGFichier2 = value;}        
        public FGFichier3 FGFichier3 { get => _FGFichier3; set => _FGFichier3 = value;}        
        public FGFichier4 FGFichier4 { get => _FGFichier4; set => _FGFichier4 = value;}        
        public FGFichier5 FGFichier5 { get => _FGFichier5; set => _FGFichier5 = value;}        
        public FGFichier6 FGFichier6 { get => _FGFichier6; set => _FGFichier6 = value;}        
        public FGFichier7 FGFichier7 { get => _FGFichier7; set => _FGFichier7 = value;}        
        public FGFichier8 FGFichier8 { get => _FGFichier8; set => _FGFichier8 = value;}        
        public FGFichier9 FGFichier9 { get => _FGFichier9; set => _FGFichier9 = value;}        
        public FGProduit FGProduit { get => _FGProduit; set => _FGProduit = value;}        
        public FGTypeProduit FGTypeProduit { get => _FGTypeProduit; set => _FGTypeProduit = value;}        
        public FGTiers FGTiers { get => _FGTiers; set => _FGTiers = value;}        
        public FGTypeTiers FGTypeTiers { get => _FGTypeTiers; set => _FGTypeTiers = value;}        
        public FGTransporteur FGTransporteur { get => _FGTransporteur; set => _FGTransporteur = value;}        
        public FGVehicule FGVehicule { get => _FGVehicule; set => _FGVehicule = value;}        
        public FGTypeVehicule FGTypeVehicule { get => _FGTypeVehicule; set => _FGTypeVehicule = value;}  
        
        public int Type { get => _Type; set => _Type = value;}        
        /// <summary>
        /// Nullable decimals, so an unset weight is null and stays distinct from a weight of 0.
        /// </summary>
        public decimal? PoidsBrut { get => _PoidsBrut; set => _PoidsBrut = value;}        
        public decimal? PoidsTare { get => _PoidsTare; set => _PoidsTare = value;}        
        public decimal? PoidsNet { get => _PoidsNet; set => _PoidsNet = value;}        
        public decimal? PoidsNorme { get => _PoidsNorme; set => _PoidsNorme = value;}        
        public Nullable<DateTime> DateHeure1 { get => _DateHeure1; set => _DateHeure1 = value;}        
        public decimal? Poids1 { get => _Poids1; set => _Poids1 = value;}        
        public int? DSD1 { get => _DSD1; set => _DSD1 = value;}        
        public Nullable<DateTime> DateHeure2 { get => _DateHeure2; set => _DateHeure2 = value;}        
        public decimal? Poids2 { get => _Poids2; set => _Poids2 = value;}        
        public int? DSD2 { get => _DSD2; set => _DSD2 = value;}
        public PMPont PMPont1 { get => _PMPont1; set => _PMPont1 = value;}        
        public PMIndicateur PMIndicateur1 { get => _PMIndicateur1; set => _PMIndicateur1 = value;}        
        public PMBorne PMBorne1 { get => _PMBorne1; set => _PMBorne1 = value;}        
        public PMPont PMPont2 { get => _PMPont2; set => _PMPont2 = value;}        
        public PMIndicateur PMIndicateur2 { get => _PMIndicateur2; set => _PMIndicateur2 = value;}        
        public PMBorne PMBorne2 { get => _PMBorne2; set => _PMBorne2 = value;}        
        public FHRadioactivite FHRadioactivite1 { get => _FHRadioactivite1; set => _FHRadioactivite1 = value;}        
        public FHRadioactivite FHRadioactivite2 { get => _FHRadioactivite2; set => _FHRadioactivite2 = value;}
    }
}
