/*
 * Models one weighing: it is built from a stored FHPesees record, from a badge or from a vehicle,
 * collects scale readings and peripheral references, and is then written back as a FHPesees row.
 * The constructors settle TypePesee from the vehicle tare, the settings and the autonomous-mode
 * state. Every setter then routes its data into the first-slot fields (suffix 1) or the exit-slot
 * fields (suffix 2) according to that type, so the type must be settled before any reading
 * arrives. EnregistrementEnBaseDeDonnees adds, updates or cancels the row. It first calls
 * PreparationAvantEnregistrementEnBaseDeDonnees, which copies this object onto the row and derives
 * gross, tare, net, price, codes, numbering and direction. A successful write can then trigger BL
 * creation, an export through the hub and an RNDTS submission, each recorded on the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeRel.Work;
using VelvaVo.Donnees;
using System.Reflection;
using VelvaVo.Evenements;
using System.Diagnostics;
using VelvaVo.Parametrage;
using RalroTix;
using GartaVia.RNDTS;
using VelvaVo.SignalR.Client;
using System.Threading;
using VelvaVo.Messages;
using System.Net;
using VelvaVo.Api;
using System.Security.Cryptography;

namespace VelvaVo.Historiques
{
    /// <summary>
    /// Fields ending in 1 belong to the first weighing (entry, with-tare or autonomous) and fields
    /// ending in 2 to the exit weighing. Every setter and the save preparation keep this split and
    /// copy the fields one for one onto the record.
    /// </summary>
    public class Pesee : Passage
    {
       
        /// <summary>
        /// Copied from the stored record, and after an add from the number the new record received.
        /// It is not refreshed for autonomous weighings, whose record number is forced to -1 during
        /// preparation.
        /// </summary>
        public int? Numero { get; set; }

		/// <summary>
		/// When non-empty, preparation writes it over the record's creation site. Preparation runs
		/// before the add path applies Parametres.V_SiteId, and that default is used only for an
		/// empty site, so this value wins.
		/// </summary>
		public string SiteId { get; set; }

		/// <summary>
		/// Set by setPesee from its NoDSD argument for first-slot types and copied to the record
		/// unchanged.
		/// </summary>
		public int? DSD1 { get; protected set; }

        /// <summary>
        /// First-slot weight, taken by setPesee from its Brut argument. For non-exit types the axle
        /// weights are computed from it, so it must be non-null at save time whenever Essieux is
        /// set.
        /// </summary>
        public decimal? Poids1 { get; protected set; }
        
        /// <summary>
        /// Filled from the Peripherique given to setPesee; setBorne fills the PMBorne fields
        /// instead, so the two calls may name different devices.
        /// </summary>
        public int? PMIndicateur1_Id { get; protected set; }

        public string PMIndicateur1_Designation { get; protected set; }

		public int? DSD2 { get; protected set; }

        /// <summary>
        /// Exit-slot weight. Together with Poids1 it decides which reading is gross on an exit
        /// weighing, the sign of the net in calculation modes 0 and 2, and the movement direction.
        /// </summary>
        public decimal? Poids2 { get; protected set; }
        
        /// <summary>
        /// Set only when TypePesee is PeseeSortie at the time setPesee is called.
        /// </summary>
        public int? PMIndicateur2_Id { get; protected set; }

        public string PMIndicateur2_Designation { get; protected set; }


        /// <summary>
        /// Read back from the record at the end of preparation, so after a save it holds the
        /// derived gross rather than the value loaded by the constructor.
        /// </summary>
        public decimal? PoidsBrut { get; protected set; }

        /// <summary>
        /// Set from the vehicle tare by the badge and vehicle constructors when they choose
        /// PeseeAvecTare. Preparation copies it onto the record only for that type, and afterwards
        /// reads the corrected record tare back into it.
        /// </summary>
        public decimal? PoidsTare { get; protected set; }

        public decimal? PoidsNet { get; protected set; }

        public decimal? PoidsNorme { get; protected set; }

        /// <summary>
        /// Loaded from the record and written back to it unchanged during preparation; nothing in
        /// this class computes it.
        /// </summary>
        public decimal? PoidsAnnonce { get; protected set; }

        /// <summary>
        /// When still null at save time, preparation draws an unused value between minCodeAleatoire
        /// (inclusive) and maxCodeAleatoire (exclusive). Once set, it is kept on every later save.
        /// </summary>
        public int? CodeAleatoire { get; protected set; }

        public DateTime? dateHeureEvenementQuai = null;

        /// <summary>
        /// Each pair holds an axle order and that axle's share of the weight in percent.
        /// Preparation turns every share into an absolute axle weight row.
        /// </summary>
        public List<Tuple<int, decimal>> Essieux { get; protected set; }

		/// <summary>
		/// The values are stored as int in FHPesees.Type and compared as ints in repository
		/// queries, so existing numbers must not change. Container and trailer rows also use 1 and
		/// 2, plus the literal 3, which equals PeseeAvecTare numerically.
		/// </summary>
		public enum ETypePesee
        {
            Inconnu=0,
            PeseeEntree=1,
            PeseeSortie=2,
            PeseeAvecTare=3,
            PeseeAutonome=4
        }

        /// <summary>
        /// Every slot decision reads this property. Its setter is protected, but the backing field
        /// _TypePesee is public and can also be written directly.
        /// </summary>
        public ETypePesee TypePesee
        {
            get { return _TypePesee; }
            protected set { _TypePesee = value; }
        }
        public ETypePesee saisieEtControlePourPeseeAutonome = ETypePesee.Inconnu;
        public ETypePesee _TypePesee = ETypePesee.Inconnu;
        /// <summary>
        /// Static, so one value is shared by every instance in the process. It stays
        /// DateTime.MinValue until the first successful add or update, which stamps it with the
        /// current time.
        /// </summary>
        public static DateTime dateHeureDernierePesee { get; protected set; } = DateTime.MinValue;

        /// <summary>
        /// Rebuilds a weighing from a stored FHPesees. For a manual weighing the type comes from
        /// the record and the activity from PAActivite_Id. Otherwise the weighing starts as an exit
        /// weighing and the autonomous-mode rules may change it. A null record leaves every field
        /// at its default, TypePesee included (Inconnu); only MouvementManuel is still set.
        /// </summary>
        public Pesee(EvbeRel.Work.FHPesees FHPesees, bool PeseeManuelle, string PAActivite_Id = "", bool ReeditionTicket = false)
        {
            MouvementManuel = PeseeManuelle;
            
            if (FHPesees != null)
            {
                if (PeseeManuelle)
                {
                    try
                    {
                        TypePesee = (ETypePesee)FHPesees.Type;
                    }
                    catch (Exception) { }

                    try
                    {
                        // A failed lookup is swallowed and leaves PAActivite as the base class set
                        // it.
                        PAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == PAActivite_Id);

                    }
                    catch (Exception) { }

                    // Setting the caller's record Id to Guid.Empty makes the Id copied below
                    // empty. EnregistrementEnBaseDeDonnees then adds a new row instead of updating
                    // this one. Exit weighings and ticket reprints keep the Id, so their stored
                    // row is reused. This writes to the object passed in.
                    if (!ReeditionTicket && TypePesee != ETypePesee.PeseeSortie)
                    {
                        FHPesees.Id = Guid.Empty;
                    }

                }
                else
                {
                    // A non-manual rebuild starts as an exit weighing; the autonomous checks below
                    // may turn it into PeseeAutonome.
                    TypePesee = ETypePesee.PeseeSortie;
                    
                    if (ModeAutonome.GestionModeAutonome.ProcessGeneral)
                    {
                        // A non-cancelled autonomous record for the same badge forces this
                        // weighing to autonomous as well. So does
                        // processAutonomesConnectesInsuffisants returning true.
                        if (Repository<FHPesees>.Count(w => w.FGBadge_Id == FHPesees.FGBadge_Id && w.Type == (int)ETypePesee.PeseeAutonome && w.Annule == false) > 0)
                        {
                            TypePesee = ETypePesee.PeseeAutonome;
                        }
                        else if(ModeAutonome.GestionModeAutonome.processAutonomesConnectesInsuffisants())
                        {
                            TypePesee = ETypePesee.PeseeAutonome;
                        }
                    }
                    else
                    {
                        if (ModeAutonome.GestionModeAutonome.Actif)
                        {
                            // TypePesee is PeseeSortie at this point, so the tare test holds in
                            // every case. The switch to autonomous therefore depends only on
                            // PointPassageUnique being false.
                            if(!ModeAutonome.GestionModeAutonome.PointPassageUnique && TypePesee != Pesee.ETypePesee.PeseeAvecTare)
                            {
                                TypePesee = ETypePesee.PeseeAutonome;
                            }
                        }
                    }
                    
                    // For non-manual rebuilds the activity comes from the record itself rather
                    // than from PAActivite_Id.
                    PAActivite = FHPesees.PAActivite;
                }

                Numero = FHPesees.Numero;
                // Copied after the possible reset above, so a new manual weighing carries
                // Guid.Empty here.
                Id = FHPesees.Id;

                DSD1 = FHPesees.DSD1;
                Poids1 = FHPesees.Poids1;
                DateHeure1 = FHPesees.DateHeure1;
                PMPointPassage1_Id = FHPesees.PMPointPassage1_Id;
                PMPointPassage1_Designation = FHPesees.PMPointPassage1_Designation;
                PMIndicateur1_Id = FHPesees.PMIndicateur1_Id;
                PMIndicateur1_Designation = FHPesees.PMIndicateur1_Designation;
                PMBorne1_Id = FHPesees.PMBorne1_Id;
                PMBorne1_Designation = FHPesees.PMBorne1_Designation;
                // Radioactivity navigations are read only when present on the record; otherwise
                // the id stays unset and preparation leaves that navigation alone.
                if (FHPesees.FHRadioactivite1 != null)
                {
                    FHRadioactivite1_Id = FHPesees.FHRadioactivite1.Id;
                }

                DSD2 = FHPesees.DSD2;
                Poids2 = FHPesees.Poids2;
                DateHeure2 = FHPesees.DateHeure2;
                PMPointPassage2_Id = FHPesees.PMPointPassage2_Id;
                PMPointPassage2_Designation = FHPesees.PMPointPassage2_Designation;

                try
                {
                    Z_Utilisateur1_Id = FHPesees.Z_Utilisateur1_Id;
                    Z_Utilisateur2_Id = FHPesees.Z_Utilisateur2_Id;
                }
                catch (Exception) { }

                PMIndicateur2_Id = FHPesees.PMIndicateur2_Id;
                PMIndicateur2_Designation = FHPesees.PMIndicateur2_Designation;
                PMBorne2_Id = FHPesees.PMBorne2_Id;
                PMBorne2_Designation = FHPesees.PMBorne2_Designation;
                if (FHPesees.FHRadioactivite2 != null)
                {
                    FHRadioactivite2_Id = FHPesees.FHRadioactivite2.Id;
                }

                // Derived weights and the price are taken as stored. The next save recomputes
                // gross, tare and net according to the type, but computes TotalPrix only while it
                // is still null.
                PoidsTare = FHPesees.PoidsTare;
                PoidsNorme = FHPesees.PoidsNorme;
                PoidsBrut = FHPesees.PoidsBrut;
                PoidsNet = FHPesees.PoidsNet;
                PoidsAnnonce = FHPesees.PoidsAnnonce;
                TotalPrix = FHPesees.TotalPrix;


                // Keeping the stored code stops preparation from drawing a new one on the next
                // save.
                CodeAleatoire = FHPesees.CodeAleatoire;

                // Runs last, after every field above has been copied, with true and the manual
                // flag passed through.
                AffectationDonneesGestion(FHPesees, true, PeseeManuelle);
            }
        }

        /// <summary>
        /// Starts a new weighing from a badge. A positive vehicle tare gives a single weighing
        /// against that tare. No vehicle, a null tare or a tare of zero or less gives a first
        /// weighing. ForcerPeseesBorneEnDoublePesee forces a first weighing in every case. The
        /// autonomous-mode rules may then override the choice. A null badge leaves TypePesee at
        /// Inconnu.
        /// </summary>
        public Pesee(EvbeRel.Work.FGBadge FGBadge) : base(FGBadge)
        {
            if (FGBadge != null)
            {

                // The badge's vehicle is reloaded by id from the repository, so the tare comes
                // from the stored vehicle rather than from the navigation on the badge.
                FGVehicule FGVehicule = null;
                if (FGBadge.FGVehicule != null)
                {
                    FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == FGBadge.FGVehicule.Id);
                }

                    

                // Example: a vehicle Tare of 12500 gives PeseeAvecTare with PoidsTare 12500, while
                // a Tare of 0 or null gives PeseeEntree.
                if (Parametres.ForcerPeseesBorneEnDoublePesee)
                {
                    TypePesee = ETypePesee.PeseeEntree;
                }
                else
                {
                    if (FGVehicule != null)
                    {
                        if (FGVehicule.Tare.HasValue)
                        {
                            if (FGVehicule.Tare.Value > 0)
                            {
                                TypePesee = ETypePesee.PeseeAvecTare;
                                PoidsTare = FGVehicule.Tare.Value;

                            }
                            else
                            {
                                TypePesee = ETypePesee.PeseeEntree;
                            }
                        }
                        else
                        {
                            TypePesee = ETypePesee.PeseeEntree;
                        }
                    }
                    else
                    {
                        TypePesee = ETypePesee.PeseeEntree;
                    }
                }

                // These checks run after the tare decision and can replace any result,
                // PeseeAvecTare included. Under ProcessGeneral, a non-cancelled autonomous record
                // for this badge, or processAutonomesConnectesInsuffisants() returning true, makes
                // the weighing autonomous.
                if (ModeAutonome.GestionModeAutonome.ProcessGeneral)
                {
                    if (Repository<FHPesees>.Count(w => w.FGBadge_Id == FGBadge.Id && w.Type == (int)ETypePesee.PeseeAutonome && w.Annule == false) > 0)
                    {
                        TypePesee = ETypePesee.PeseeAutonome;
                        return;
                    }
                    else if (ModeAutonome.GestionModeAutonome.processAutonomesConnectesInsuffisants())
                    {
                        TypePesee = ETypePesee.PeseeAutonome;
                        return;
                    }
                }
                else
                {
                    if (ModeAutonome.GestionModeAutonome.Actif)
                    {
                        // Without ProcessGeneral, active autonomous mode makes the weighing
                        // autonomous only when the passage point is not unique and the vehicle
                        // tare was not used.
                        if (!ModeAutonome.GestionModeAutonome.PointPassageUnique && TypePesee != Pesee.ETypePesee.PeseeAvecTare)
                        {
                            TypePesee = ETypePesee.PeseeAutonome;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same decision as the badge constructor, but uses the vehicle passed in, with
        /// no reload. Autonomous records are matched by FGVehicule_Id instead of by badge.
        /// </summary>
        public Pesee(EvbeRel.Work.FGVehicule FGVehicule) : base(FGVehicule)
        {
            if (FGVehicule != null)
            {
                if (Parametres.ForcerPeseesBorneEnDoublePesee)
                {
                    TypePesee = ETypePesee.PeseeEntree;
                }
                else
                {
                    // Both tests sit in one condition, so a null or non-positive tare gives
                    // PeseeEntree without touching PoidsTare.
                    if (FGVehicule.Tare.HasValue && FGVehicule.Tare.Value > 0)
                    {
                        TypePesee = ETypePesee.PeseeAvecTare;
                        PoidsTare = FGVehicule.Tare.Value;

                    }
                    else
                    {
                        TypePesee = ETypePesee.PeseeEntree;
                    }

                }

                if (ModeAutonome.GestionModeAutonome.ProcessGeneral )
                {
                    // Under ProcessGeneral an existing non-cancelled autonomous record for this
                    // vehicle, or too few connected autonomous devices as reported by
                    // processAutonomesConnectesInsuffisants, overrides the type chosen above.
                    if (Repository<FHPesees>.Count(w => w.FGVehicule_Id == FGVehicule.Id && w.Type == (int)ETypePesee.PeseeAutonome && w.Annule == false) > 0)
                    {
                        TypePesee = ETypePesee.PeseeAutonome;
                        return;
                    }
                    else if (ModeAutonome.GestionModeAutonome.processAutonomesConnectesInsuffisants())
                    {
                        TypePesee = ETypePesee.PeseeAutonome;
                        return;
                    }
                }
                else
                {
                    // Unlike the badge constructor, this branch ignores PointPassageUnique and
                    // converts only PeseeEntree, so a vehicle with a positive tare keeps
                    // PeseeAvecTare.
                    if (ModeAutonome.GestionModeAutonome.Actif)
                    {
                        if (TypePesee == ETypePesee.PeseeEntree)
                        {
                            TypePesee = ETypePesee.PeseeAutonome;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the terminal in slot 1 for entry, with-tare and autonomous weighings, and in
        /// slot 2 for exit weighings. It returns false, and changes nothing, when Peripherique is
        /// null or TypePesee is still Inconnu.
        /// </summary>
        public bool setBorne(RalroTix.Peripherique Peripherique)
        {
            bool retVal = false;
            if (TypePesee == ETypePesee.PeseeEntree || TypePesee == ETypePesee.PeseeAvecTare || TypePesee == ETypePesee.PeseeAutonome)
            {
                if (Peripherique != null)
                {
                    PMBorne1_Id = Peripherique.Id;
                    PMBorne1_Designation = Peripherique.Libelle;
                    retVal = true;
                }
            }
            if (TypePesee == ETypePesee.PeseeSortie)
            {
                if (Peripherique != null)
                {
                    PMBorne2_Id = Peripherique.Id;
                    PMBorne2_Designation = Peripherique.Libelle;
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Replaces Essieux with a fresh list holding the same pairs, so later changes to the
        /// caller's list do not reach this weighing. Brut is only tested for null. A null Brut or
        /// null list keeps the previous Essieux. Preparation reads each Item2 as a percentage of
        /// the slot weight.
        /// </summary>
        public void setEssieux(decimal? Brut, List<Tuple<int, decimal>> essieux)
        {
            // sauvegarde essieux en temps que '%' du brut
            if (Brut != null && essieux != null)
            {
                Essieux = new List<Tuple<int, decimal>>();
                foreach (Tuple<int, decimal> e in essieux)
                {
                    Essieux.Add(new Tuple<int, decimal>(e.Item1, e.Item2));
                }
            }
        }

        /// <summary>
        /// Stores one scale reading in the slot that TypePesee selects: Brut becomes Poids1 or
        /// Poids2, together with its DSD number, time, passage-point group and indicator. A null
        /// group or indicator leaves the previous values in place. Returns false only when
        /// TypePesee is Inconnu.
        /// </summary>
        public bool setPesee(int? NoDSD, decimal? Brut, decimal? Tare, decimal? Net, DateTime DateHeure, RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique)
        {
            bool retVal = false;
            if (TypePesee == ETypePesee.PeseeEntree || TypePesee == ETypePesee.PeseeAvecTare || TypePesee == ETypePesee.PeseeAutonome)
            {
                DSD1 = NoDSD;
                Poids1 = Brut;
                DateHeure1 = DateHeure;
                if (GroupePeripherique != null)
                {
                    PMPointPassage1_Id = GroupePeripherique.Id;
                    PMPointPassage1_Designation = GroupePeripherique.Libelle;
                }
                if (Peripherique != null)
                {
                    PMIndicateur1_Id = Peripherique.Id;
                    PMIndicateur1_Designation = Peripherique.Libelle;
                }
                retVal = true;
            }
            if (TypePesee == ETypePesee.PeseeSortie)
            {
                DSD2 = NoDSD;
                Poids2 = Brut;
                DateHeure2 = DateHeure;
                if (GroupePeripherique != null)
                {
                    PMPointPassage2_Id = GroupePeripherique.Id;
                    PMPointPassage2_Designation = GroupePeripherique.Libelle;
                }
                if (Peripherique != null)
                {
                    PMIndicateur2_Id = Peripherique.Id;
                    PMIndicateur2_Designation = Peripherique.Libelle;
                }
                retVal = true;
            }

            return retVal;
        }

        
        /// <summary>
        /// Exit weighings use slot 2; every other type, Inconnu included, uses slot 1. The id is
        /// resolved to an FHRadioactivite entity only during preparation.
        /// </summary>
        public override bool setRadioactivite(Guid FHRadioactiviteId)
        {
            try
            {
                if (TypePesee == ETypePesee.PeseeSortie)
                {
                    FHRadioactivite2_Id = FHRadioactiviteId;
                }
                else
                {
                    FHRadioactivite1_Id = FHRadioactiviteId;
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }


        /// <summary>
        /// Uses the same slot rule as setRadioactivite for the plate-recognition record id.
        /// Preparation later loads it as FHCameraLAPI1 or FHCameraLAPI2 in the save's context.
        /// </summary>
        public override bool setReconnaissancePlaque(Guid FHCameraLAPIId)
        {
            try
            {
                if (TypePesee == ETypePesee.PeseeSortie)
                {
                    FHCameraLAPI2_Id = FHCameraLAPIId;
                }
                else
                {
                    FHCameraLAPI1_Id = FHCameraLAPIId;
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Writes this weighing within one workEntities context and returns true only if the add or
        /// update succeeded; BL creation, export and RNDTS outcomes never change the result. With
        /// AnnulationPesee set on a stored weighing, the row is copied to a new row flagged Annule,
        /// and that copy's Id replaces this object's Id. Exceptions reaching the outer handlers are
        /// logged as events.
        /// </summary>
        public bool EnregistrementEnBaseDeDonnees(bool AnnulationPesee = false)
        {
            bool retVal = false;
            try
            {
                FHPesees lp = null;
                using (workEntities PowerWeightDBEntities = new workEntities())
                {
                    // A null or empty Id means nothing is stored yet, so a fresh record is built
                    // and goes down the add path.
                    if (Id == null || Id == Guid.Empty)
                    {
                        lp = new FHPesees();
                    }
                    else
                    {
                        // This local flag is separate from the AnnulationPesee parameter. It stops
                        // an exit weighing whose first weighing has no non-cancelled record, or
                        // whose second weighing is already stored. In that case lp stays null and
                        // the method returns false without adding or updating.
                        bool annulationPesee = false;
                        if (TypePesee == ETypePesee.PeseeSortie)
                        {
                            if (PremierePeseeInexistante() || DeuxiemePeseeDejaEffectuee())
                            {
                                annulationPesee = true;
                            }
                        }
                        if (!annulationPesee)
                        {
                            try
                            {
                                // Existing container, trailer and commune rows for this movement
                                // are deleted before the record is reloaded, because preparation
                                // builds those rows again from this object's lists. Failures here
                                // are ignored and the save continues.
                                Repository<FHMouvement_Container>.Delete(w => w.FHMouvement.Id == Id);
                                Repository<FHMouvement_Remorque>.Delete(w => w.FHMouvement.Id == Id);
                                Repository<FHMouvement_Commune>.Delete(w => w.FHMouvement.Id == Id);



                            } catch (Exception) { }
                            // Only a non-cancelled row is loaded. If the row is cancelled or
                            // missing, lp is null and no add or update takes place.
                            lp = Repository<FHPesees>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == Id && w.Annule == false);
                            if (AnnulationPesee)
                            {
                                FHPesees FHPeseesBis = new FHPesees();
                                // Reflection reads every public property of the loaded row and
                                // assigns it to the new instance, skipping only Id, so the clone
                                // receives a new key when added. Clearing this object's Id then
                                // sends the flow down the add branch, where Annule is set to true.
                                foreach (PropertyInfo p in typeof(FHPesees).GetProperties())
                                {
                                    if (p.Name != "Id")
                                    {
                                        p.SetValue(FHPeseesBis, p.GetValue(lp));
                                    }
                                }
                                Id = null;
                                lp = FHPeseesBis;
                            }
                        }
                    }

                    if (lp != null)
                    {
                        // Preparation must run before the add or update so the row carries the
                        // derived weights, numbering, codes and child rows. It takes lp by ref.
                        PreparationAvantEnregistrementEnBaseDeDonnees(PowerWeightDBEntities, ref lp);
                        try
                        {
                            if (Id == null || Id == Guid.Empty)
                            {
                                if (AnnulationPesee)
                                {
                                    lp.Annule = true;
                                }

                                try
                                {
                                    // Creation time and the default creation site are set only on
                                    // the add path. The site default applies only when preparation
                                    // left V_SiteCreation_Id empty, and a failure here does not
                                    // stop the add.
                                    lp.DateCreation = DateTime.Now;
                                    if (lp.V_SiteCreation_Id == null || lp.V_SiteCreation_Id.Length == 0)
                                    {
                                        if (Parametres.V_SiteId != null)
                                        {
                                            lp.V_SiteCreation_Id = Parametres.V_SiteId;
                                            lp.V_SiteCreation_Designation = Parametres.V_SiteDesignation;
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }


                                // Add reports success. Only then are the generated Id and, for
                                // non-autonomous weighings, the assigned Numero copied back onto
                                // this object. For an autonomous weighing the row holds -1 and
                                // Numero is left as it was.
                                retVal = Repository<FHPesees>.Add(PowerWeightDBEntities, lp);

                                if (retVal)
                                {
                                    Id = lp.Id;
                                    try
                                    {
                                        if (TypePesee != ETypePesee.PeseeAutonome)
                                        {
                                            Numero = lp.Numero;
                                        }
                                    }
                                    catch (Exception) { }
                                }
                            }
                            else
                            {
                                retVal = Repository<FHPesees>.Update(PowerWeightDBEntities, lp);

                                // Si pour une raison ou pour une autre, nous gérons les mouvements, on prévient le module GestionQuaiTransfert en fonction du type de pesée.
                                try
                                {
                                    if (retVal)
                                    {
                                        // After a successful update GestionQuaiTransfert receives
                                        // the same context and row. Its failures are swallowed, so
                                        // they cannot turn a saved update into false.
                                        Gestion.GestionQuaiTransfert.GetInstance().MiseAJourApresPeseeDeSortie(PowerWeightDBEntities, lp);
                                    }
                                }
                                catch (Exception) { }
                            }
                            if (retVal)
                            {
                                // Stamped before the follow-up steps, so it reflects the write
                                // even if BL creation, export or RNDTS fail afterwards.
                                dateHeureDernierePesee = DateTime.Now;

                                // A BL is created only for exit or with-tare weighings of an
                                // activity for which GestionBLActif returns true. A null BL id
                                // skips the linking below.
                                if (PAActivite != null && GestionActivites.GestionBLActif(PAActivite.Id))
                                {
                                    if (TypePesee == ETypePesee.PeseeSortie || TypePesee == ETypePesee.PeseeAvecTare)
                                    {
                                        Guid? BL_Id = BLApi.creationBL(lp, null);

                                        if (BL_Id != null)
                                        {
                                            try
                                            {
                                                // The created piece is reloaded in the same context.
                                                // Its id, number, type and date, plus the line that
                                                // points at this row, are stored on the row through
                                                // a second update; a failed update is logged as a
                                                // database event.
                                                FHPiece BL = Repository<FHPiece>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == BL_Id);
                                                if (BL != null)
                                                {
                                                    lp.FHPiece_Id = BL.Id;
                                                    lp.FHPiece_Numero = BL.Numero;
                                                    lp.FHPiece_Type = BL.Type;
                                                    lp.FHPiece_DatePiece = BL.DatePiece;
                                                    // The line is searched among the piece's lines by
                                                    // this row's Id, so a piece without a matching line
                                                    // leaves FHLignePiece_Id unset.
                                                    if(BL.FHLignePiece != null && BL.FHLignePiece.FirstOrDefault(w=>w.FHPesees_Id == lp.Id) != null)
                                                    {
                                                        lp.FHLignePiece_Id = BL.FHLignePiece.FirstOrDefault(w => w.FHPesees_Id == lp.Id).Id;
                                                    }
                                                    if(!Repository<FHPesees>.Update(PowerWeightDBEntities, lp))
                                                    {
                                                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, "BL : Erreur update FHPesees;FHPesees.Id=" + lp.Id.ToString() + ";FHPiece.Id=" + BL.Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Console.WriteLine(e.Message);
                                            }
                                        }
                                    }
                                }

                                // Si Export automatique actif
                                try
                                {
                                    // Export runs only when ExportAutomatiqueActif is set. With
                                    // ExportAutomatiquePeseeCompleteUniquement it is limited to
                                    // exit and with-tare weighings; otherwise every saved weighing
                                    // is sent.
                                    bool ExporterLaPesee = false;
                                    if (Properties.Settings.Default.ExportAutomatiqueActif)
                                    {
                                        if (Properties.Settings.Default.ExportAutomatiquePeseeCompleteUniquement)
                                        {
                                            ExporterLaPesee = TypePesee == ETypePesee.PeseeSortie || TypePesee == ETypePesee.PeseeAvecTare;
                                        }
                                        else
                                        {
                                            ExporterLaPesee = true;
                                        }
                                    }
                                    if (ExporterLaPesee)
                                    {
                                        PWExportHubClient hubClient = PWExportHubClient.Get();
                                        hubClient.Connect();
                                        bool wait = false;
                                        // Waits about one second for the hub connection.
                                        // timeoutConnect drops by 25 on each pass and the loop
                                        // sleeps 25 ms while not connected, so at most 40 sleeps
                                        // (1000 / 25) happen before it gives up.
                                        int timeoutConnect = 1000;
                                        do
                                        {
                                            if (hubClient.Connected || timeoutConnect <= 0)
                                            {
                                                wait = true;
                                            }
                                            else
                                            {
                                                Thread.Sleep(25);
                                            }
                                            timeoutConnect -= 25;

                                        }
                                        while (wait == false);

                                        // The filter names the FHPesees table and selects this row
                                        // with an Id|Equal|value expression.
                                        List<Tuple<string, string>> filtres = new List<Tuple<string, string>>();
                                        filtres.Add(new Tuple<string, string>("FHPesees", "Id|Equal|" + Id));

                                        // The alarm is raised unless the hub confirms the sync. A
                                        // timeout or an exception from the call both leave this
                                        // true. Only a confirmed sync marks the row Exporte and
                                        // updates it.
                                        bool ExportKOAvertissement = true;
                                        if (hubClient.Connected)
                                        {
                                            try
                                            {
                                                if (hubClient.InvokeSync<bool>("WaitSyncOneFilter", Properties.Settings.Default.PackExportAutomatique, filtres).Result)
                                                {
                                                    ExportKOAvertissement = false;

                                                    lp.Exporte = true;
                                                    Repository<FHPesees>.Update(PowerWeightDBEntities, lp);
                                                }
                                                else
                                                {
                                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Export : Echec. Pack=" + Properties.Settings.Default.PackExportAutomatique + "; Filtre=" + filtres.FirstOrDefault().Item2, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                        else
                                        {
                                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Export : Echec. Timeout.", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                        }

                                        if (ExportKOAvertissement)
                                        {
                                            // Title and body texts come from GestionMessages, and
                                            // the row's Numero is appended to the body.
                                            string ExportKOTitre = GestionMessages.getMessage(91092, true);
                                            string ExportKOCorps = GestionMessages.getMessage(91093, true) + lp.Numero.ToString();
                                            GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.Information, ExportKOTitre, "", ExportKOCorps);
                                        }
                                    }
                                }
                                catch (Exception) { }


                                //RNDTS

                                try

                                {
                                    // Only exit and with-tare weighings go to the RNDTS interface.
                                    // ExportRNDTS then records the outcome: 3 for a 200–202 reply,
                                    // with the returned id and creation year; 0 for 501; 2 for
                                    // every other reply, with its error text; 1 when no reply
                                    // object came back. The row is updated in each case.
                                    if (TypePesee == ETypePesee.PeseeSortie || TypePesee == ETypePesee.PeseeAvecTare)
                                    {
                                        Tuple<RNDTSResponse, int?> ExportRNDTS = Interface.AjoutDechet(lp);
                                        if (ExportRNDTS != null)
                                        {
                                            switch (ExportRNDTS.Item1.statusCode)
                                            {
                                                case HttpStatusCode each when (each >= HttpStatusCode.OK && each <= HttpStatusCode.Accepted):
                                                    // Export effectué ok
                                                    lp.ExportRNDTS = 3;
                                                    lp.InfosRNDTS = "";
                                                    object idBSD = Interface.getValueResponse(ExportRNDTS.Item1, "id");
                                                    if (idBSD != null)
                                                    {
                                                        lp.IdRNDTS = idBSD.ToString();
                                                    }
                                                    object anneeID = Interface.getValueResponse(ExportRNDTS.Item1, "createdYearUtc");
                                                    // The year starts as the current year and is kept
                                                    // when createdYearUtc is absent. If the value is
                                                    // present but not an integer, TryParse sets the out
                                                    // variable to 0.
                                                    int anneeOK = DateTime.Now.Year;
                                                    if (anneeID != null)
                                                    {
                                                        int.TryParse(anneeID.ToString(), out anneeOK);
                                                    }
                                                    lp.AnneeCreationRNDTS = anneeOK;
                                                    lp.TypeRNDTS = ExportRNDTS.Item2;
                                                    break;
                                                case HttpStatusCode.BadRequest:
                                                    // Erreur structure données envoyées
                                                    lp.ExportRNDTS = 2;
                                                    lp.InfosRNDTS = ExportRNDTS.Item1.erreur;
                                                    break;
                                                case HttpStatusCode.Unauthorized:
                                                    // Compte exportateur invalide
                                                    lp.ExportRNDTS = 2;
                                                    lp.InfosRNDTS = ExportRNDTS.Item1.erreur;
                                                    break;
                                                case HttpStatusCode.NotImplemented:
                                                    // Client logiciel non valide ou non renseigné
                                                    lp.ExportRNDTS = 0;
                                                    break;
                                                case HttpStatusCode.Forbidden:
                                                    // Authentification non valide
                                                    lp.ExportRNDTS = 2;
                                                    lp.InfosRNDTS = ExportRNDTS.Item1.erreur;
                                                    break;
                                                default:
                                                    // Autre erreur imprévue. (Souci de connectivité, site indisponible, ...)
                                                    lp.ExportRNDTS = 2;
                                                    lp.InfosRNDTS = ExportRNDTS.Item1.erreur;
                                                    break;
                                            }

                                        }
                                        else
                                        {
                                            lp.ExportRNDTS = 1;
                                        }
                                        Repository<FHPesees>.Update(PowerWeightDBEntities, lp);
                                    }
                                }
                                // Erreur BDD
                                catch (Exception exc)

                                {
                                    // Any exception in the RNDTS step is logged as a database
                                    // event without affecting the return value.
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, exc.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }


                            }
                        }
                        catch (Exception ex)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
            return retVal;
        }

        /// <summary>
        /// True when the non-cancelled stored row for this Id already has DSD2 or Poids2. A missing
        /// row or any exception gives false. The lookup is made without the save's context
        /// argument.
        /// </summary>
        public bool DeuxiemePeseeDejaEffectuee()
        {
            bool retVal = false;
            try
            {
                FHPesees FHPesees = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == Id && w.Annule == false);

                if (FHPesees != null)
                {
                    if (FHPesees.DSD2 != null || FHPesees.Poids2 != null)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception) { }
            return retVal;
        }

        /// <summary>
        /// True only when no non-cancelled row exists for this Id. An exception is swallowed and
        /// yields false, the same answer as for an existing row.
        /// </summary>
        public bool PremierePeseeInexistante()
        {
            bool retVal = false;
            try
            {
                FHPesees FHPesees = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == Id && w.Annule == false);

                if (FHPesees == null)
                {
                    retVal = true;
                }
            }
            catch (Exception) { }
            return retVal;
        }

        /// <summary>
        /// Copies this weighing onto the row about to be saved and derives everything stored with
        /// it, in a fixed order. Later steps read what earlier ones wrote to the row, so reordering
        /// them changes results; for example, the price uses the net after the container and
        /// trailer tare corrections. A null row is left alone.
        /// </summary>
        protected void PreparationAvantEnregistrementEnBaseDeDonnees(workEntities PowerWeightDBEntities, ref FHPesees FHPesees)
        {
            if (FHPesees != null)
            {
                // A ref argument must match the parameter type exactly, hence the FHMouvement
                // variable. It refers to the same object, so the base fills the shared movement
                // fields on this row.
                FHMouvement mouvement = FHPesees;
                base.PreparationAvantEnregistrementEnBaseDeDonnees(PowerWeightDBEntities, ref mouvement);
                // Autonomous weighings are saved with number -1. Other types take this object's
                // number, and a row still at 0 gets a new one from AffectationNumero.
                if (TypePesee == ETypePesee.PeseeAutonome)
                {
                    FHPesees.Numero = -1;
                }
                else
                {
                    if (Numero != null)
                    {
                        FHPesees.Numero = Numero.Value;
                    }
                    if (FHPesees.Numero == 0)
                    {
                        FHPesees.AffectationNumero();
                    }
                }

                // For manual weighings each row container starts at type 3 and takes the type of
                // the container with the same FGContainer_Id in this object's list, when there is
                // one. No containers are added in this branch.
                if (MouvementManuel)
                {
                    if (FHPesees.FHMouvement_Container != null)
                    {
                        
                        foreach (var FHMouvement_Container in FHPesees.FHMouvement_Container)
                        {
                            FHMouvement_Container.FHPesees_Type = 3;
                            if (this.FHMouvement_Container != null)
                            {
                                if (this.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == FHMouvement_Container.FGContainer_Id) != null)
                                {
                                    FHMouvement_Container.FHPesees_Type = this.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == FHMouvement_Container.FGContainer_Id).FHPesees_Type;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Each container is linked back to the row and typed by TypePesee: 1 on an
                    // entry weighing; 3 for any type other than entry or exit. On an exit weighing
                    // it becomes 3 when the container is also in this object's list and 2
                    // otherwise, and a null own list leaves the stored type unchanged.
                    if (FHPesees.FHMouvement_Container != null)
                    {
                        foreach (var FHMouvement_Container in FHPesees.FHMouvement_Container)
                        {
                            FHMouvement_Container.FHMouvement = FHPesees;
                            switch (TypePesee)
                            {
                                case ETypePesee.PeseeEntree:
                                    FHMouvement_Container.FHPesees_Type = (int)ETypePesee.PeseeEntree;
                                    break;

                                case ETypePesee.PeseeSortie:
                                    // Example: containers A and B are typed 1 on the row, and this
                                    // exit lists only A, so A becomes 3 and B becomes 2.
                                    if (this.FHMouvement_Container != null)
                                    {
                                        if (this.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == FHMouvement_Container.FGContainer_Id) != null)
                                        {
                                            FHMouvement_Container.FHPesees_Type = 3;
                                        }
                                        else
                                        {
                                            FHMouvement_Container.FHPesees_Type = (int)ETypePesee.PeseeSortie;
                                        }
                                    }
                                    break;

                                default:
                                    FHMouvement_Container.FHPesees_Type = 3;
                                    break;
                            }
                        }
                    }
                    // on garde que les informations des containers présents sur ce passage
                    if ((this.FHMouvement_Container != null) && (FHPesees.FHMouvement_Container != null))
                    {
                        foreach (var item in this.FHMouvement_Container)
                        {
                            if (FHPesees.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == item.FGContainer_Id) == null)
                            {
                                FHPesees.FHMouvement_Container.Add(new FHMouvement_Container()
                                {
                                    FGContainer_Id = item.FGContainer_Id,
                                    FHMouvement = FHPesees,
                                    FGContainer_Tare = item.FGContainer_Tare,
                                    FGTypeContainer_Id = item.FGTypeContainer_Id,
                                    FGTypeContainer_Designation = item.FGTypeContainer_Designation,
                                    FHPesees_Type = item.FHPesees_Type
                                });
                            }
                        }
                    }
                }

                #region Remorque

                // Trailers follow the same typing rules as containers, keyed by FGRemorque_Id,
                // with the manual branch copying types and the automatic branch deriving them from
                // TypePesee.
                if (MouvementManuel)
                {
                    if (FHPesees.FHMouvement_Remorque != null)
                    {
                        foreach (var FHMouvement_Remorque in FHPesees.FHMouvement_Remorque)
                        {
                            FHMouvement_Remorque.FHPesees_Type = 3;
                            if (this.FHMouvement_Remorque != null)
                            {
                                if (this.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == FHMouvement_Remorque.FGRemorque_Id) != null)
                                {
                                    FHMouvement_Remorque.FHPesees_Type = this.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == FHMouvement_Remorque.FGRemorque_Id).FHPesees_Type;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (FHPesees.FHMouvement_Remorque != null)
                    {
                        foreach (var FHMouvement_Remorque in FHPesees.FHMouvement_Remorque)
                        {
                            FHMouvement_Remorque.FHMouvement = FHPesees;
                            switch (TypePesee)
                            {
                                case ETypePesee.PeseeEntree:
                                    FHMouvement_Remorque.FHPesees_Type = (int)ETypePesee.PeseeEntree;
                                    break;

                                case ETypePesee.PeseeSortie:
                                    if (this.FHMouvement_Remorque != null)
                                    {
                                        if (this.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == FHMouvement_Remorque.FGRemorque_Id) != null)
                                        {
                                            FHMouvement_Remorque.FHPesees_Type = 3;
                                        }
                                        else
                                        {
                                            FHMouvement_Remorque.FHPesees_Type = (int)ETypePesee.PeseeSortie;
                                        }
                                    }
                                    break;

                                default:
                                    FHMouvement_Remorque.FHPesees_Type = 3;
                                    break;
                            }
                        }
                    }
                    // on garde que les informations des Remorques présents sur ce passage
                    if ((this.FHMouvement_Remorque != null) && (FHPesees.FHMouvement_Remorque != null))
                    {
                        foreach (var item in this.FHMouvement_Remorque)
                        {
                            if (FHPesees.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == item.FGRemorque_Id) == null)
                            {
                                FHPesees.FHMouvement_Remorque.Add(new FHMouvement_Remorque()
                                {
                                    FGRemorque_Id = item.FGRemorque_Id,
                                    FHMouvement = FHPesees,
                                    FGRemorque_Tare = item.FGRemorque_Tare,
                                    FGTypeRemorque_Id = item.FGTypeRemorque_Id,
                                    FGTypeRemorque_Designation = item.FGTypeRemorque_Designation,
                                    FHPesees_Type = item.FHPesees_Type
                                });
                            }
                        }
                    }
                }
                #endregion
                // Each axle share becomes an absolute weight: Poids1 of 40000 with a share of 25
                // gives a 10000 row tagged with the type and order. Exit weighings use Poids2
                // instead. The slot weight must be non-null because .Value is read. Rows are
                // appended to those already on the row.
                if (Essieux != null)
                {
                    foreach (Tuple<int, decimal> ess in Essieux)
                    {
                        decimal Poids = 0;
                        if (TypePesee == ETypePesee.PeseeSortie)
                        {
                            Poids = Poids2.Value * ess.Item2 / 100;
                        }
                        else
                        {
                            Poids = Poids1.Value * ess.Item2 / 100;
                        }
                        FHPesees.FHPesees_Essieu.Add(new FHPesees_Essieu()
                        {
                            FHPesees_Type = (int)TypePesee,
                            Ordre = ess.Item1,
                            Poids = Poids
                        });
                    }
                }
                if (SiteId != null && SiteId.Length > 0)
				{
					// The site id is set even when its lookup fails; the designation is filled
					// only when the site is found.
					FHPesees.V_SiteCreation_Id = SiteId;
                    try
                    {
                        var site = Repository<V_Site>.GetFirstOrDefault(w => w.Id == SiteId);
                        if(site != null)
                        {
                            FHPesees.V_SiteCreation_Designation = site.Designation;
                        }

                    } catch (Exception) { }
				}

                #region Information provenant de la pesée
                // This object's slot values overwrite the row's, nulls included, so a slot not set
                // on this object is written as null.
                FHPesees.Type = (int)TypePesee;
                FHPesees.DSD1 = DSD1;
                FHPesees.Poids1 = Poids1;
                FHPesees.DateHeure1 = DateHeure1;
                FHPesees.PoidsAnnonce = PoidsAnnonce;
                FHPesees.PoidsNorme = PoidsNorme;
                FHPesees.PMPointPassage1_Id = PMPointPassage1_Id;
                FHPesees.PMPointPassage1_Designation = PMPointPassage1_Designation;
                FHPesees.PMIndicateur1_Id = PMIndicateur1_Id;
                FHPesees.PMIndicateur1_Designation = PMIndicateur1_Designation;
                FHPesees.PMBorne1_Id = PMBorne1_Id;
                FHPesees.PMBorne1_Designation = PMBorne1_Designation;
                try
                {
                    FHPesees.Z_Utilisateur1_Id = Z_Utilisateur1_Id;
                    FHPesees.Z_Utilisateur2_Id = Z_Utilisateur2_Id;
                }
                catch (Exception) { }
                // Radioactivity and camera ids are resolved to entities in the save's context. A
                // lookup that finds nothing assigns null, and a lookup error leaves the navigation
                // as it was.
                if (FHRadioactivite1_Id != null)
                {
                    try
                    {
                        FHPesees.FHRadioactivite1 = Repository<FHRadioactivite>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHRadioactivite1_Id);
                    }
                    catch (Exception) { }
                }
                if (FHCameraLAPI1_Id != null)
                {
                    try
                    {
                        FHPesees.FHCameraLAPI1 = Repository<FHCameraLAPI>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHCameraLAPI1_Id);
                    }
                    catch (Exception) { }
                }
                FHPesees.DSD2 = DSD2;
                FHPesees.Poids2 = Poids2;
                FHPesees.DateHeure2 = DateHeure2;
                FHPesees.PMPointPassage2_Id = PMPointPassage2_Id;
                FHPesees.PMPointPassage2_Designation = PMPointPassage2_Designation;
                FHPesees.PMIndicateur2_Id = PMIndicateur2_Id;
                FHPesees.PMIndicateur2_Designation = PMIndicateur2_Designation;
                FHPesees.PMBorne2_Id = PMBorne2_Id;
                FHPesees.PMBorne2_Designation = PMBorne2_Designation;
                if (FHRadioactivite2_Id != null)
                {
                    try
                    {
                        FHPesees.FHRadioactivite2 = Repository<FHRadioactivite>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHRadioactivite2_Id);
                    }
                    catch (Exception) { }
                }
                if (FHCameraLAPI2_Id != null)
                {
                    try
                    {
                        FHPesees.FHCameraLAPI2 = Repository<FHCameraLAPI>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHCameraLAPI2_Id);
                    }
                    catch (Exception) { }
                }

                // Exit: the larger of Poids1 and Poids2 is gross and the other is tare, so 30000
                // in and 12000 out gives gross 30000, tare 12000, and equal weights make Poids1
                // gross. DateHeure takes the exit time. With-tare: gross is Poids1, tare is
                // PoidsTare, and the time is DateHeure1. Other types leave gross, tare and
                // DateHeure as stored.
                switch (TypePesee)
                {
                    default:
                    case ETypePesee.Inconnu:
                        break;
                    case ETypePesee.PeseeEntree:
                        break;
                    case ETypePesee.PeseeSortie:
                        if (FHPesees.Poids2 != null)
                        {
                            if (FHPesees.Poids1 != null)
                            {
                                if (FHPesees.Poids2 > FHPesees.Poids1)
                                {
                                    FHPesees.PoidsBrut = FHPesees.Poids2;
                                    FHPesees.PoidsTare = FHPesees.Poids1;
                                }
                                else
                                {
                                    FHPesees.PoidsBrut = FHPesees.Poids1;
                                    FHPesees.PoidsTare = FHPesees.Poids2;
                                }
                            }
                        }
                        // On an exit weighing the time is set even when a weight is missing and
                        // gross and tare stay untouched.
                        FHPesees.DateHeure = DateHeure2;

                        break;

                    case ETypePesee.PeseeAvecTare:
                        FHPesees.PoidsBrut = FHPesees.Poids1;
                        FHPesees.PoidsTare = PoidsTare;
                        FHPesees.DateHeure = DateHeure1;

                        break;
                    case ETypePesee.PeseeAutonome:
                        break;
                }

                // The duration is stored as a DateTime whose ticks equal the span between the two
                // times. 08:00 to 08:12 gives the time 00:12 on DateTime's minimum date.
                if (FHPesees.DateHeure2 != null && FHPesees.DateHeure1 != null)
                {
                    FHPesees.Duree = new DateTime((FHPesees.DateHeure2.Value - FHPesees.DateHeure1.Value).Ticks);
                }

                // ModeCalculPoidsNet picks the net formula. Mode 1 takes gross minus tare when
                // both exist. Modes 0 and 2 take gross minus tare for with-tare weighings and
                // otherwise the raw slots: mode 0 Poids2 - Poids1, mode 2 Poids1 - Poids2. Poids1
                // 12000 and Poids2 30000 give 18000 in mode 0 and -18000 in mode 2. Unknown values
                // behave as mode 0, and a missing operand leaves the stored net.
                switch (Parametres.ModeCalculPoidsNet)
                {
                    case 1:
                        if (FHPesees.PoidsBrut != null && FHPesees.PoidsTare != null)
                        {
                            FHPesees.PoidsNet = FHPesees.PoidsBrut - FHPesees.PoidsTare;
                        }
                        break;
                    case 2:
                        if (TypePesee == ETypePesee.PeseeAvecTare)
                        {
                            if (FHPesees.PoidsBrut != null && FHPesees.PoidsTare != null)
                            {
                                FHPesees.PoidsNet = FHPesees.PoidsBrut - FHPesees.PoidsTare;
                            }
                        }
                        else
                        {
                            if (FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                            {
                                FHPesees.PoidsNet = FHPesees.Poids1 - FHPesees.Poids2;
                            }
                        }
                        break;

                    default:
                    case 0:
                        if (TypePesee == ETypePesee.PeseeAvecTare)
                        {
                            if (FHPesees.PoidsBrut != null && FHPesees.PoidsTare != null)
                            {
                                FHPesees.PoidsNet = FHPesees.PoidsBrut - FHPesees.PoidsTare;
                            }
                        }
                        else
                        {
                            if (FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                            {
                                FHPesees.PoidsNet = FHPesees.Poids2 - FHPesees.Poids1;
                            }
                        }
                        break;
                }
                // For exit and with-tare weighings, container and trailer tares adjust the row
                // tare by row type. With-tare: type 1 subtracts and type 2 adds. Exit: when Poids2
                // exceeds Poids1, type 1 subtracts and type 2 adds; otherwise the signs flip. Type
                // 3 rows, rows without a tare, and a null row tare cause no change.
                if (TypePesee == ETypePesee.PeseeAvecTare || TypePesee == ETypePesee.PeseeSortie)
                {
                    // Holds the tare before corrections, so the net is recomputed only if a
                    // correction actually changed it.
                    decimal? Tare = FHPesees.PoidsTare; 

                    if (FHPesees.FHMouvement_Container!=null)
                    {
                        foreach (var item in FHPesees.FHMouvement_Container)
                        {
                            if (item.FGContainer_Tare != null && FHPesees.PoidsTare != null)
                            {
                                switch (item.FHPesees_Type)
                                {
                                    case 1:
                                        if (TypePesee == ETypePesee.PeseeAvecTare)
                                        {
                                            FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGContainer_Tare;
                                        }
                                        else
                                        {
                                            // When either weight is null the lifted comparison is
                                            // false, so the else branch's sign is used.
                                            if (FHPesees.Poids2 > FHPesees.Poids1 && FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGContainer_Tare;
                                            }
                                            else
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGContainer_Tare;
                                            }
                                        }
                                        break;
                                    case 2:
                                        if (TypePesee == ETypePesee.PeseeAvecTare)
                                        {
                                            FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGContainer_Tare;
                                        }
                                        else
                                        {
                                            if (FHPesees.Poids2 > FHPesees.Poids1 && FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGContainer_Tare;
                                            }
                                            else
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGContainer_Tare;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    if (FHPesees.FHMouvement_Remorque != null)
                    {
                        foreach (var item in FHPesees.FHMouvement_Remorque)
                        {
                            if (item.FGRemorque_Tare != null && FHPesees.PoidsTare != null)
                            {
                                switch (item.FHPesees_Type)
                                {
                                    case 1:
                                        if (TypePesee == ETypePesee.PeseeAvecTare)
                                        {
                                            FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGRemorque_Tare;
                                        }
                                        else
                                        {
                                            if (FHPesees.Poids2 > FHPesees.Poids1 && FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGRemorque_Tare;
                                            }
                                            else
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGRemorque_Tare;
                                            }
                                        }
                                        break;
                                    case 2:
                                        if (TypePesee == ETypePesee.PeseeAvecTare)
                                        {
                                            FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGRemorque_Tare;
                                        }
                                        else
                                        {
                                            if (FHPesees.Poids2 > FHPesees.Poids1 && FHPesees.Poids2 != null && FHPesees.Poids1 != null)
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare + item.FGRemorque_Tare;
                                            }
                                            else
                                            {
                                                FHPesees.PoidsTare = FHPesees.PoidsTare - item.FGRemorque_Tare;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // A changed tare makes the net gross minus tare whatever ModeCalculPoidsNet
                    // is. Example: exit with Poids1 30000, Poids2 14000 and a type 1 container
                    // weighing 2000; since Poids2 is not above Poids1 the container is added, the
                    // tare goes from 14000 to 16000, and the net becomes 14000.
                    if (FHPesees.PoidsTare != Tare && FHPesees.PoidsBrut != null && FHPesees.PoidsTare != null)
                    {
                        FHPesees.PoidsNet = FHPesees.PoidsBrut - FHPesees.PoidsTare;
                    }

                }
                // The derived values are copied back so the caller sees what will be stored.
                PoidsBrut = FHPesees.PoidsBrut;
                PoidsTare = FHPesees.PoidsTare;
                PoidsNet = FHPesees.PoidsNet;



                // A price is computed only when the row has none yet and has both a product price
                // and a net. Unit 1 multiplies net by price; unit 2 divides the net by 1000 first,
                // so 18000 at 50 gives 900; unit 3 takes the price as a flat amount; any other
                // unit gives 0. A stored price is kept even if the net changed.
                if (FHPesees.TotalPrix == null && FHPesees.FGProduit_Prix != null && FHPesees.PoidsNet != null)
                {

                    switch (FHPesees.FGProduit_UniteVente)
                    {
                        case 1:
                            FHPesees.TotalPrix = FHPesees.PoidsNet * FHPesees.FGProduit_Prix;
                            break;

                        case 2:
                            FHPesees.TotalPrix = (FHPesees.PoidsNet / 1000) * FHPesees.FGProduit_Prix;
                            break;

                        case 3:
                            FHPesees.TotalPrix = FHPesees.FGProduit_Prix;
                            break;

                        default:
                            FHPesees.TotalPrix = 0;
                            break;
                    }

                }
                TotalPrix = FHPesees.TotalPrix;

                // Communes
                if (FHMouvement_Commune != null)
                {
                    // Communes are appended, not merged, so each call adds one row per commune
                    // held by this object, copying its code and town fields.
                    foreach (var item in FHMouvement_Commune)
                    {
                        FHPesees.FHMouvement_Commune.Add(new FHMouvement_Commune()
                        {
                            FGCommune = item.FGCommune,
                            FGCommune_CodeInsee = item.FGCommune_CodeInsee,
                            FGCommune_Code_Postal = item.FGCommune_Code_Postal,
                            FGCommune_Ville = item.FGCommune_Ville
                        });
                    }
                }


                #region Code aléatoire
                // A code is drawn only when none is set, and only while the count of entry-type
                // rows is below the range width maxCodeAleatoire - minCodeAleatoire. Draws repeat
                // until one is unused by entry-type rows; a failed count just causes another draw.
                // Otherwise CodeAleatoire stays null and the row gets null.
                if (CodeAleatoire == null)
                {
                    using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
                    {
                        if (Repository<FHPesees>.Count(w => w.Type == (int)ETypePesee.PeseeEntree) < VelvaVo.Parametrage.Parametres.maxCodeAleatoire - VelvaVo.Parametrage.Parametres.minCodeAleatoire)
                        {
                            do
                            {
                                int codeAleatoire = TirageAleatoire(rnd, VelvaVo.Parametrage.Parametres.minCodeAleatoire, VelvaVo.Parametrage.Parametres.maxCodeAleatoire);
                                try
                                {
                                    if (Repository<FHPesees>.Count(w => w.CodeAleatoire == codeAleatoire && w.Type == (int)ETypePesee.PeseeEntree) == 0)
                                    {
                                        CodeAleatoire = codeAleatoire;
                                    }
                                }
                                catch (Exception) { }
                            } while (CodeAleatoire == null);
                        }
                    }
                }
                FHPesees.CodeAleatoire = CodeAleatoire;
                #endregion

                try
                {
                    // Assigned once: one more than the highest NumeroJournalier among rows whose
                    // DateHeure1 falls today, counting null numbers and an empty day as 0. If
                    // today's highest is 14, this row gets 15; the first row of the day gets 1.
                    // Errors only reach the console and leave the number null.
                    if (FHPesees.NumeroJournalier == null)
                    {
                        DateTime dtDebut = DateTime.Now.Date;
                        DateTime dtFin = DateTime.Now.Date.AddDays(1);

                        FHPesees.NumeroJournalier = 1 + Repository<FHPesees>.Max(w => w.DateHeure1 >= dtDebut && w.DateHeure1 < dtFin, x => x.NumeroJournalier == null ? 0 : x.NumeroJournalier.Value, 0);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }


                try
                {
                    // A direction already on the row is kept. Exit: 1 when Poids1 exceeds Poids2,
                    // otherwise 2, equal weights included. With-tare: the activity's
                    // SensParDefaut. Other types leave it unset.
                    if (FHPesees.FGSensMouvement_Sens == null || FHPesees.FGSensMouvement_Sens == 0)
                    {
                        switch (TypePesee)
                        {
                            case ETypePesee.PeseeSortie:

                                if (FHPesees.Poids1 != null && FHPesees.Poids2 != null)
                                {
                                    if (FHPesees.Poids1 > FHPesees.Poids2)
                                    {
                                        FHPesees.FGSensMouvement_Sens = 1;
                                    }
                                    else
                                    {
                                        FHPesees.FGSensMouvement_Sens = 2;
                                    }
                                }
                                break;

                            case ETypePesee.PeseeAvecTare:
                                if (PAActivite != null)
                                {
                                    FHPesees.FGSensMouvement_Sens = PAActivite.SensParDefaut;
                                }
                                break;

                            default:
                            case ETypePesee.Inconnu:
                            case ETypePesee.PeseeEntree:
                            case ETypePesee.PeseeAutonome:
                                break;
                        }
                        // The entity is looked up only when this object has none, and applied only
                        // when exactly one row has that Sens. Zero or several matches leave the
                        // row's id and designation unchanged. A match is stored on this object
                        // too.
                        if (FGSensMouvement == null)
                        {
                            try
                            {
                                var sens = FHPesees.FGSensMouvement_Sens;
                                List<FGSensMouvement> lFGSensMouvement = Repository<FGSensMouvement>.Get(w => w.Sens == sens);
                                if (lFGSensMouvement != null && lFGSensMouvement.Count == 1)
                                {
                                    FGSensMouvement = lFGSensMouvement.FirstOrDefault();
                                    if (FGSensMouvement != null)
                                    {
                                        FHPesees.FGSensMouvement_Id = FGSensMouvement.Id;
                                        FHPesees.FGSensMouvement_Designation = FGSensMouvement.Designation;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        #endregion

        /// <summary>
        /// Returns a value from min inclusive to max exclusive, built from four cryptographic
        /// random bytes reduced modulo the range width; when max is not above min it returns min.
        /// Example: min 1000 and max 10000 give width 9000, and a raw value of 123456 gives 1000 +
        /// 6456 = 7456. long and ulong arithmetic keeps max - min from overflowing int.
        /// </summary>
        private static int TirageAleatoire(RandomNumberGenerator rnd, int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            byte[] octets = new byte[4];
            rnd.GetBytes(octets);
            uint valeur = BitConverter.ToUInt32(octets, 0);
            return (int)(min + (long)(valeur % (ulong)((long)max - min)));
        }
    }
}
