/*
 * Runs the transfer-quay workflow over the work database. At the top, ProcessusHautDeQuai takes an
 * entry weighing and reserves the first authorized location whose active container is empty or
 * filling, switching its relay when set. At the bottom, EnlevementBenne closes the full
 * container's lot, detaches it and puts the brought empty container in its place.
 * MiseAJourApresPeseeDeSortie then checks the exit weighing against the container's cumulative
 * weight and resets it to empty. One shared instance holds the PGQuaiTransfert settings, read once
 * at construction.
 */
using EvbeRel.Work;
using RalroTix;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Historiques;
using VelvaVo.Peripheriques;
using VelvaVo.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZennoTor.Actions;
using Peripherique = VelvaVo.Peripheriques.Peripherique;

namespace VelvaVo.Gestion
{
    /// <summary>
    /// Quai de transfert : en haut de quai les véhicules pesés en entrée vident dans la benne d'un emplacement,
    /// en bas de quai les bennes pleines sont enlevées ; configuration PGQuaiTransfert, écouteur HTTP ListenerHTTPQuaiTransfert
    /// </summary>
    public class GestionQuaiTransfert : IDisposable
    {
        #region Etats

        // PMEmplacement.Etat : 0 interdit, 1 autorisé, 2 chargement en cours
        // FGBenne.Etat : 0 vide, 1 en remplissage, 2 chargement en cours, 4 à enlever
        private const int EtatVide = 0;
        private const int EtatEnRemplissage = 1;
        private const int EtatChargement = 2;
        private const int EtatAEnlever = 4;

        #endregion

        #region Variables

        /// <summary>
        /// Created on first GetInstance and cleared by Dispose; verrou guards both so concurrent
        /// calls share one instance.
        /// </summary>
        private static GestionQuaiTransfert instance;
        private static readonly object verrou = new object();

        /// <summary>
        /// Null when PrefixeHTTPQuaiTransfert is empty or no configuration row exists.
        /// </summary>
        private ListenerHTTPQuaiTransfert listenerHTTP;

        /// <summary>
        /// True only when a PGQuaiTransfert row was read; while false, MiseAJourApresPeseeDeSortie
        /// does nothing.
        /// </summary>
        public bool Active { get; private set; }
        public bool acquittementPeseeEntree { get; private set; }
        public string destinationHautQuai { get; private set; }
        public string destinationBasQuai { get; private set; }
        public bool controleEnSortie { get; private set; }
        /// <summary>
        /// Tolerance on the gap between exit net weight and container cumul; null disables the
        /// check.
        /// </summary>
        public decimal? deltaPoidsNetControleEnSortie { get; private set; }
        /// <summary>
        /// Margin taken off a container's payload; null counts as 0.
        /// </summary>
        public decimal? deltaSeuilMaxBenne { get; private set; }

        /// <summary>
        /// Point d'accès du haut de quai (PMPointAcces de type 3)
        /// </summary>
        public PMPointPassage PMPointPassageHautQuai { get; private set; }

        #endregion

        #region Constructeur

        public static GestionQuaiTransfert GetInstance()
        {
            lock (verrou)
            {
                // A construction failure is logged inside the constructor, so an inactive instance
                // is still returned and cached.
                if (instance == null)
                    instance = new GestionQuaiTransfert();
                return instance;
            }
        }

        private GestionQuaiTransfert()
        {
            try
            {
                PGQuaiTransfert configuration = Repository<PGQuaiTransfert>.GetFirstOrDefault();
                if (configuration != null)
                {
                    // == true maps a null setting to false.
                    acquittementPeseeEntree = configuration.AcquittementPeseeEntree == true;
                    // A missing destination leaves its Id null.
                    destinationHautQuai = configuration.FGDestination_QuaiHaut?.Id;
                    destinationBasQuai = configuration.FGDestination_QuaiBas?.Id;
                    controleEnSortie = configuration.ControleEnSortie;
                    deltaPoidsNetControleEnSortie = configuration.DeltaPoidsNetControleEnSortie;
                    deltaSeuilMaxBenne = configuration.DeltaSeuilMaxBenne;
                    // First active access point of type 3, or null when none exists; it has no
                    // effect on Active.
                    PMPointPassageHautQuai = Repository<PMPointAcces>.GetFirstOrDefault(w => w.Actif && w.Type == 3);
                    // Set before the listener is built, so a listener failure leaves the quay
                    // active though the exception is logged.
                    Active = true;

                    if (!String.IsNullOrEmpty(Settings.Default.PrefixeHTTPQuaiTransfert))
                        listenerHTTP = new ListenerHTTPQuaiTransfert(Settings.Default.PrefixeHTTPQuaiTransfert.Split(';'));
                }
            }
            catch (Exception e)
            {
                // new StackFrame() is the current method, here the constructor, so the source
                // reads as the type name followed by ".ctor".
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }

        public void Dispose()
        {
            lock (verrou)
            {
                if (listenerHTTP != null)
                {
                    listenerHTTP.Dispose();
                    listenerHTTP = null;
                }
                Active = false;
                // Clears the cache only for this instance, so the next GetInstance rereads the
                // configuration.
                if (instance == this)
                    instance = null;
            }
        }

        #endregion

        #region Bennes

        /// <summary>
        /// Etat d'une benne selon son cumul de poids, sa charge utile (PTAC - tare - DeltaSeuilMaxBenne) et son emplacement
        /// </summary>
        public int CalculEtatBenne(workEntities db, FGBenne benne)
        {
            // A null cumulative weight counts as empty.
            decimal cumul = benne.CumulPoids ?? 0;
            // Tested first, so an empty container on a forbidden location stays empty rather than
            // to be removed.
            if (cumul <= 0)
                return EtatVide;
            // Example: PTAC 26000, Tare 8000 and deltaSeuilMaxBenne 500 give a threshold of 17500,
            // and a cumul of 17500 or more is to be removed. Without PTAC this test is skipped.
            if (benne.PTAC.HasValue && cumul >= benne.PTAC.Value - (benne.Tare ?? 0) - (deltaSeuilMaxBenne ?? 0))
                return EtatAEnlever;
            // benne commencée sur un emplacement interdit : à enlever
            if (benne.PMEmplacement != null && benne.PMEmplacement.Etat == 0)
                return EtatAEnlever;
            // Any other positive cumul, on an authorized or loading location or with none, is
            // filling.
            return EtatEnRemplissage;
        }

        /// <summary>
        /// Poids vidé en haut de quai par un véhicule pesé en entrée : brut de la pesée moins la tare du véhicule
        /// </summary>
        public decimal CalculPoidsTheorique(workEntities db, FHPesees pesee)
        {
            if (pesee == null)
                return 0;
            // PoidsBrut first, then Poids1, then 0.
            decimal brut = pesee.PoidsBrut ?? pesee.Poids1 ?? 0;
            decimal? tare = pesee.PoidsTare;
            // The vehicle's tare is read only when the weighing has none; an unknown vehicle
            // leaves the tare null.
            if (!tare.HasValue && pesee.FGVehicule_Id != null)
                tare = Repository<FGVehicule>.GetFirstOrDefault(db, w => w.Id == pesee.FGVehicule_Id)?.Tare;
            // No tare, or a gross at or below the tare, gives 0 rather than a negative weight;
            // gross 24000 and tare 9000 give 15000.
            if (!tare.HasValue || brut <= tare.Value)
                return 0;
            return brut - tare.Value;
        }

        /// <summary>
        /// Haut de quai : le véhicule de la pesée d'entrée est dirigé vers un emplacement autorisé dont la benne reçoit son produit
        /// </summary>
        public Tuple<bool, List<ActionEtape>> ProcessusHautDeQuai(Guid? FHPeseeId, PointAcces pointAcces)
        {
            // Stays false unless both updates succeed; it is returned with the messages even after
            // an exception.
            bool ok = false;
            List<ActionEtape> message = new List<ActionEtape>();
            try
            {
                using (workEntities db = new workEntities())
                {
                    // A missing Id is treated like an unknown weighing.
                    FHPesees pesee = FHPeseeId.HasValue ? Repository<FHPesees>.GetFirstOrDefault(db, w => w.Id == FHPeseeId.Value) : null;
                    if (pesee == null)
                    {
                        message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 3, "AUCUNE PESEE", null, null));
                        message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 4, "D'ENTREE", null, null));
                        return new Tuple<bool, List<ActionEtape>>(false, message);
                    }
                    // Only authorized locations (state 1) are tried, in Id order, so the lowest Id
                    // wins.
                    foreach (PMEmplacement emplacement in Repository<PMEmplacement>.Get(db, w => w.Etat == 1).OrderBy(w => w.Id))
                    {
                        // A location with no product accepts any load; one with a product accepts
                        // only the weighing's product.
                        if (emplacement.FGProduit != null && emplacement.FGProduit.Id != pesee.FGProduit_Id)
                            continue;
                        // Only an active container that is empty or filling can receive the load.
                        FGBenne benne = Repository<FGBenne>.GetFirstOrDefault(db, w => w.PMEmplacement.Id == emplacement.Id && w.Actif && (w.Etat == EtatVide || w.Etat == EtatEnRemplissage));
                        if (benne == null)
                            continue;

                        // Both move to loading, which drops them from the state 1 and
                        // empty/filling searches, so the next vehicle is sent elsewhere.
                        emplacement.Etat = EtatChargement;
                        benne.Etat = EtatChargement;
                        benne.FHPesees_Id = pesee.Id;
                        // The product comes from the location, or else from the weighing's product
                        // looked up by Id.
                        if (benne.FGProduit == null)
                            benne.FGProduit = emplacement.FGProduit ?? Repository<FGProduit>.GetFirstOrDefault(db, w => w.Id == pesee.FGProduit_Id);
                        // && short-circuits: the container's Update isn't called when the
                        // location's fails.
                        if (Repository<PMEmplacement>.Update(db, emplacement) && Repository<FGBenne>.Update(db, benne))
                        {
                            ok = true;
                            message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 3, "EMPLACEMENT", null, null));
                            message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 4, emplacement.Designation, null, null));
                            // The relay is switched only when the location has a relay number and
                            // an access point was given.
                            if (emplacement.NoRelais.HasValue && pointAcces != null)
                                CommandeRelaisEmplacement(pointAcces, emplacement.NoRelais.Value, true);
                        }
                        // The loop stops at the first location with a usable container, even if
                        // its updates failed, so no later location is tried.
                        break;
                    }
                    // Reached when no location qualified or the updates failed.
                    if (!ok)
                    {
                        message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 3, "AUCUN EMPLACEMENT", null, null));
                        message.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 4, "DISPONIBLE", null, null));
                    }
                }
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Bas de quai : la benne à enlever saisie quitte son emplacement (son lot est clos), la benne vide apportée (Mouvement.FGBenne) prend sa place ;
        /// la pesée d'entrée du véhicule porte la benne enlevée pour le contrôle de la pesée de sortie
        /// </summary>
        public bool EnlevementBenne(Mouvement mouvement, string saisie, bool gestionListe)
        {
            try
            {
                using (workEntities db = new workEntities())
                {
                    FGBenne benne = null;
                    // List mode matches the typed text against CalcReference, ignoring case and
                    // surrounding spaces, filtering in memory over every container to remove. A
                    // null saisie throws inside the try and yields false.
                    if (gestionListe)
                        benne = Repository<FGBenne>.Get(db, w => w.Etat == EtatAEnlever).FirstOrDefault(w => w.CalcReference != null && w.CalcReference.ToUpper().Trim(' ') == saisie.ToUpper().Trim(' '));
                    else
                        benne = Repository<FGBenne>.GetFirstOrDefault(db, w => w.Id == saisie && w.Etat == EtatAEnlever);
                    // Only a container in state 4 can be removed; otherwise false is returned with
                    // no change.
                    if (benne == null)
                        return false;

                    // Read before the container is detached below, for the lot and the
                    // replacement.
                    PMEmplacement emplacement = benne.PMEmplacement;
                    if (benne.FHLotPeseesBenne_Id.HasValue)
                    {
                        FHLotPeseesBenne lot = Repository<FHLotPeseesBenne>.GetFirstOrDefault(db, w => w.Id == benne.FHLotPeseesBenne_Id.Value);
                        if (lot != null)
                        {
                            // The end time is truncated to whole seconds: 10:15:42.718 becomes
                            // 10:15:42.
                            lot.DateHeureFin = DateTime.Now.TruncateMilliseconds();
                            lot.FGBenne_CumulPoids = benne.CumulPoids;
                            if (emplacement != null)
                            {
                                lot.PMEmplacement_Id = emplacement.Id;
                                lot.PMEmplacement_Designation = emplacement.Designation;
                                lot.PMTypeEmplacement_Id = emplacement.PMTypeEmplacement?.Id;
                            }
                            Repository<FHLotPeseesBenne>.Update(db, lot);
                        }
                    }

                    // A replacement happens only when the removed container had a location and the
                    // vehicle brought a different container.
                    if (emplacement != null && mouvement.FGBenne != null && mouvement.FGBenne.Id != benne.Id)
                    {
                        FGBenne benneVide = Repository<FGBenne>.GetFirstOrDefault(db, w => w.Id == mouvement.FGBenne.Id);
                        if (benneVide != null)
                        {
                            // The empty container takes the location, the site and the location's
                            // product, and starts empty.
                            benneVide.PMEmplacement = emplacement;
                            benneVide.V_Site = benne.V_Site;
                            benneVide.FGProduit = emplacement.FGProduit;
                            benneVide.Etat = EtatVide;
                            Repository<FGBenne>.Update(db, benneVide);
                        }
                    }

                    // The state stays 4 with no location, the pair MiseAJourApresPeseeDeSortie
                    // requires before resetting.
                    benne.PMEmplacement = null;
                    // The result reflects only this update; the lot, replacement and weighing
                    // updates aren't checked.
                    bool ok = Repository<FGBenne>.Update(db, benne);

                    if (mouvement.FGBadge != null)
                    {
                        // The entry weighing (type 1, not cancelled) of the vehicle's badge gets
                        // the removed container's Id, for the exit check.
                        FHPesees peseeEntree = Repository<FHPesees>.GetFirstOrDefault(db, w => w.Type == 1 && w.Annule == false && w.FGBadge_Id == mouvement.FGBadge.Id);
                        if (peseeEntree != null)
                        {
                            peseeEntree.FGBenne_Id = benne.Id;
                            Repository<FHPesees>.Update(db, peseeEntree);
                        }
                    }
                    return ok;
                }
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
            return false;
        }

        /// <summary>
        /// Après la pesée de sortie du véhicule qui emporte une benne enlevée : contrôle du poids net contre le cumul de la benne
        /// (ControleEnSortie, DeltaPoidsNetControleEnSortie), puis la benne est remise à vide
        /// </summary>
        public void MiseAJourApresPeseeDeSortie(workEntities db, FHPesees pesee)
        {
            // Acts only when the quay is active and the weighing is an exit weighing that carries
            // a container.
            if (!Active || pesee == null || pesee.Type != (int)Pesee.ETypePesee.PeseeSortie || pesee.FGBenne_Id == null)
                return;
            FGBenne benne = Repository<FGBenne>.GetFirstOrDefault(db, w => w.Id == pesee.FGBenne_Id);
            // The container must be off its location and still to be removed, as EnlevementBenne
            // leaves it; otherwise nothing changes.
            if (benne == null || benne.PMEmplacement != null || benne.Etat != EtatAEnlever)
                return;

            // Example: net 15200, cumul 15000, delta 100 gives a difference of 200 above 100, so
            // an alarm is raised. A difference equal to the delta raises none, and a null net or
            // delta skips the check.
            if (controleEnSortie && deltaPoidsNetControleEnSortie.HasValue && pesee.PoidsNet.HasValue
                && Math.Abs(pesee.PoidsNet.Value - (benne.CumulPoids ?? 0)) > deltaPoidsNetControleEnSortie.Value)
            {
                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, "Quai de transfert", pesee.PMPointPassage2_Designation,
                    "Benne " + benne.Id + " : poids net " + pesee.PoidsNet.Value + " / cumul " + (benne.CumulPoids ?? 0));
            }

            // The reset happens whether or not an alarm was raised; the weighing and lot links are
            // cleared.
            benne.CumulPoids = 0;
            benne.FHPesees_Id = null;
            benne.FHLotPeseesBenne_Id = null;
            benne.Etat = EtatVide;
            // Saved in the caller's context; the result isn't checked.
            Repository<FGBenne>.Update(db, benne);
        }

        #endregion

        #region Relais

        /// <summary>
        /// Writes the relay output on every ModuleES of the group; each write is tried up to three
        /// times, pausing 250 ms after each failed attempt, the last included.
        /// </summary>
        private static void CommandeRelaisEmplacement(GroupePeripherique groupe, int noRelais, bool etat)
        {
            foreach (Peripherique per in groupe.ListePeripheriques)
            {
                if (per is ModuleES)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        TelneTec.ModuleES moduleES = (per as ModuleES).RalroTix as TelneTec.ModuleES;
                        if (moduleES.EcritureSortie(noRelais, etat) == EReponseFonction.FonctionReussie)
                            break;
                        System.Threading.Thread.Sleep(250);
                    }
                }
            }
        }

        #endregion
    }
}
