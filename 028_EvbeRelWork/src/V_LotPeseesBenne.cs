/*
 * Holds one flat row that combines values at two levels: lot-wide columns such as the lot number,
 * dates and net weight, and per-weighing columns with two parallel readings. The benne, location,
 * product and party columns are copied inline as _Id and designation pairs instead of object
 * references. The class has no behaviour, so every weight and date is stored as assigned, and
 * StringLength gives validation its per-column maximums.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public class V_LotPeseesBenne
    {
        public System.Guid Id { get; set; }
        /// <summary>
        /// NumeroLot and NumeroPesee are plain ints, so an unset number reads as 0.
        /// </summary>
        public int NumeroLot { get; set; }
        public bool Annule { get; set; }
        [StringLength(20)]
        public string FGBenne_Id { get; set; }
        /// <summary>
        /// Tare, PTAC and cumulated weight are nullable decimals stored as given; this class does
        /// not compare the cumulated weight with the other two.
        /// </summary>
        public Nullable<decimal> FGBenne_Tare { get; set; }
        public Nullable<decimal> FGBenne_PTAC { get; set; }
        public Nullable<decimal> FGBenne_CumulPoids { get; set; }
        [StringLength(20)]
        public string FGTypeBenne_Id { get; set; }
        /// <summary>
        /// Start and end are both nullable, so a row may have a start and no end; nothing here
        /// checks that DateHeureFin follows DateHeureDebut.
        /// </summary>
        public Nullable<System.DateTime> DateHeureDebut { get; set; }
        public Nullable<System.DateTime> DateHeureFin { get; set; }
        [StringLength(20)]
        public string PMEmplacement_Id { get; set; }
        [StringLength(50)]
        public string PMEmplacement_Designation { get; set; }
        [StringLength(20)]
        public string PMTypeEmplacement_Id { get; set; }
        /// <summary>
        /// PoidsNet sits with the lot columns while PoidsNetPesee belongs to a single weighing;
        /// both are set independently of Poids1 and Poids2.
        /// </summary>
        public Nullable<decimal> PoidsNet { get; set; }
        public int NumeroPesee { get; set; }
        /// <summary>
        /// Two parallel reading sets, suffixes 1 and 2, each with a nullable time, weight and DSD
        /// value; either set may be null on its own.
        /// </summary>
        public Nullable<System.DateTime> DateHeure1 { get; set; }
        public Nullable<decimal> Poids1 { get; set; }
        public Nullable<int> DSD1 { get; set; }
        public Nullable<System.DateTime> DateHeure2 { get; set; }
        public Nullable<decimal> Poids2 { get; set; }
        public Nullable<int> DSD2 { get; set; }
        public Nullable<decimal> PoidsNetPesee { get; set; }
        [StringLength(20)]
        public string FGBadge_Id { get; set; }
        [StringLength(20)]
        public string FGChantier_Id { get; set; }
        [StringLength(50)]
        public string FGChantier_Designation { get; set; }
        /// <summary>
        /// The same nine FGFichier slots as in V_Apport, with 20-character ids and 50-character
        /// designations.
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
        public string FGDestination_Id { get; set; }
        [StringLength(50)]
        public string FGDestination_Designation { get; set; }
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
        public string FGTransporteur_Id { get; set; }
        [StringLength(50)]
        public string FGTransporteur_Designation { get; set; }
        [StringLength(20)]
        public string FGVehicule_Id { get; set; }
        /// <summary>
        /// DateHeure is nullable here, whereas V_Apport's DateHeure is non-nullable and defaults to
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> DateHeure { get; set; }
    }
}
