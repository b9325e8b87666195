/*
 * Builds an abstract group of peripherals for a passage point and runs its identification and
 * access checks. The constructor loads the group's peripherals from the point's configuration
 * records into ListePeripheriques. Most peripheral types are limited by static quota counters in
 * GestionGroupesPeripheriques, which each group decrements as it is built, so the order in which
 * groups are constructed decides which devices are kept. The public Fonction methods take RalroTix
 * group and peripheral objects. Each returns a success flag with a list of ActionEtape display,
 * delay and relay steps, and raises alarms or events when it refuses. The badge and tag
 * identification methods set the shared Mouvement property, and the planning, zone, LAPI, relay,
 * access-recording and benne methods all read that property, so identification has to come first.
 */
using ZennoTor;
using ZennoTor.Actions;
using RalroTix;
using ValmeTia;
using VelvaVo.Donnees;
using System;
using System.Collections.Generic;
using VelvaVo.Evenements;
using System.Diagnostics;
using System.Linq;
using RalroTix.GroupesPeripheriques;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using VelvaVo.Historiques;
using EvbeRel.Params;
using System.Data.Entity.Validation;
using VelvaVo.Messages;
using VelvaVo.Gestion;
using EvbeRel.Work;
using System.Runtime.InteropServices.WindowsRuntime;
using RALVALIN_LAPI;

namespace VelvaVo.GroupesPeripheriques
{
    /// <summary>
    /// Abstract base for the concrete groups, which must supply the direction and radioactivity
    /// controls. The planning and zone controls branch on whether the instance is a Pont or a
    /// PointAcces, and treat any other subclass generically.
    /// </summary>
    public abstract class GroupePeripherique
    {
        public int Id { get; protected set; }

        public string Designation { get; protected set; }


        public bool Actif { get; protected set; }

        /// <summary>
        /// Filled only by the constructor, in this order: bornes, radioactivity detectors, cameras,
        /// LAPI cameras, ES modules, barriers, RFID tags, displays. A record whose lookup fails or
        /// whose construction throws is simply absent. FonctionExecuteControleLAPI later filters
        /// this list for CameraLAPI entries.
        /// </summary>
        public List<VelvaVo.Peripheriques.Peripherique> ListePeripheriques { get; protected set; } = new List<VelvaVo.Peripheriques.Peripherique>();

        public int SensPassage { get; protected set; }

        public int SleepTachePrincipal { get; protected set; } = 700;
        public int SleepTachePeripherique { get; protected set; } = 150;

        /// <summary>
        /// TemporisationMessage is the delay queued after refusal messages throughout this class.
        /// TemporisationCourteMessage follows the benne confirmations in
        /// FonctionValidationSaisieBenne.
        /// </summary>
        public int TemporisationMessage { get; protected set; } = 1000;
        public int TemporisationCourteMessage { get; protected set; } = 500;
        public int TemporisationLongueMessage { get; protected set; } = 2500;

        public bool ModeAutonomeDisponible { get; protected set; }

        /// <summary>
        /// Null by default and never assigned in this class. While it is null, getHorsService
        /// returns false, setHorsService does nothing, and FonctionEnregistrementAcces passes null
        /// to setAcces.
        /// </summary>
        public RalroTix.GroupesPeripheriques.GroupePeripherique AMKGroupePeripherique { get; protected set; } = null;
        /// <summary>
        /// Null by default and never assigned in this class. While it is null, reservation requests
        /// and releases return false and AucunProcessusEnCours reports true.
        /// </summary>
        public ProcessGeneral AMKProcessGeneral { get; protected set; } = null;

        /// <summary>
        /// Current movement, overwritten by each identification call, including with null when a
        /// movement cannot be built. The control, relay, access-recording and benne methods read
        /// it, and this class never clears it between vehicles.
        /// </summary>
        public Mouvement Mouvement { get; protected set; } = null;

        /// <summary>
        /// Planning of the passage point itself, taken from PMPointPassage.
        /// FonctionExecuteControlePlanning checks it separately from the site-wide planning and
        /// from the badge's own planning.
        /// </summary>
        public PBPlanning PBPlanning { get; protected set; } = null;

        /// <summary>
        /// PMPointPassage must be non-null, because its properties are read before any error
        /// handling. Each peripheral type except the bornes draws on its own shared static quota.
        /// So the order in which groups are constructed, not the order of the calls below, decides
        /// which group keeps its devices once a quota runs out.
        /// </summary>
        public GroupePeripherique(PMPointPassage PMPointPassage, int Id, string Designation, bool Actif, int SensPassage)
        {
            this.Id = Id;
            this.Designation = Designation;
            this.Actif = Actif;
            this.SensPassage = SensPassage;
            this.PBPlanning = PMPointPassage.PBPlanning;
            this.ModeAutonomeDisponible = PMPointPassage.ModeAutonomeDisponible;

            // ajout de bornes
            this.AjoutBornes(PMPointPassage.PMBorne);

            // ajout de détecteurs
            this.AjoutDetecteurs(PMPointPassage.PMDetecteurRadioactivite);

            // ajout de caméra
            this.AjoutCameras(PMPointPassage.PMCamera);

            // ajout de camera LAPI
            this.AjoutCamerasLAPI(PMPointPassage.PMCameraLAPI);

            // ajout de modules ES
            this.AjoutModulesES(PMPointPassage.PMModuleES);

            // ajout de barrière
            this.AjoutBarrieres(PMPointPassage.PMBarriere);

            // ajout de tags rfid
            this.AjoutTagRFIDs(PMPointPassage.PMTagRFID);

            // ajout d'afficheurs
            this.AjoutAfficheurs(PMPointPassage.PMAfficheur);

            // The configured command timeout is clamped into 1000..60000 and stored in the static
            // Etape.TimeoutCmdPeripherique, which all groups share. Each constructed group
            // rewrites it with the same clamped setting. For example, a setting of 400 becomes
            // 1000, 90000 becomes 60000, and 5000 is kept unchanged.
            int idsleep = Properties.Settings.Default.TimeoutCommandePeripherique;
            if (idsleep < 1000)
            {
                idsleep = 1000;
            }
            if (idsleep > 60000)
            {
                idsleep = 60000;
            }
            Etape.TimeoutCmdPeripherique = idsleep;
        }

        /// <summary>
        /// Unlike the other Ajout methods, bornes are not counted against a quota. They are all
        /// considered when GestionGroupesPeripheriques.pesageAutomatiqueAutorise is true, and none
        /// are added, with no warning, when it is false. The outer catch logs any remaining
        /// exception against this group instead of letting it reach the constructor.
        /// </summary>
        protected void AjoutBornes(ICollection<PMBorne> PMBornes)
        {
            try
            {
                if (PMBornes != null)
                {
                    if (GestionGroupesPeripheriques.pesageAutomatiqueAutorise)
                    {
                        foreach (PMBorne itemPMBorne in PMBornes)
                        {
                            PMBorne pm = null;
                            try
                            {
                                // Each configured item is looked up again by Id through the
                                // repository. A database exception is logged as ExceptionBDD
                                // without the group reference and leaves pm null. That item is
                                // then skipped and the loop moves on to the next one.
                                pm = Repository<PMBorne>.GetFirstOrDefault(w => w.Id == itemPMBorne.Id);
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }
                            if (pm != null)
                            {
                                try
                                {
                                    // A failure while building the Borne from its record is logged
                                    // as a plain Exception with this group attached, and only that
                                    // item is lost.
                                    ListePeripheriques.Add(new VelvaVo.Peripheriques.Borne(pm));
                                }
                                catch (Exception e)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
            }
        }

        /// <summary>
        /// Each detector consumes one unit of the static nbPortiquesRadioactivite quota, which all
        /// groups share. Example: with a quota of 1 and two detectors configured here, the first is
        /// looked up and added and the counter drops to 0; the second only produces a warning
        /// event. There is no outer try here, so an exception raised while building the warning
        /// reaches the constructor.
        /// </summary>
        protected void AjoutDetecteurs(ICollection<PMDetecteurRadioactivite> PMDetecteursRadioactivite)
        {
            if (PMDetecteursRadioactivite != null)
            {
                foreach (PMDetecteurRadioactivite itemPMDetecteurRadioactivite in PMDetecteursRadioactivite)
                {
                    if (GestionGroupesPeripheriques.nbPortiquesRadioactivite > 0)
                    {
                        PMDetecteurRadioactivite pm = null;
                        try
                        {
                            // A lookup failure is logged as ExceptionBDD and leaves pm null, so
                            // the detector is not added.
                            pm = Repository<PMDetecteurRadioactivite>.GetFirstOrDefault(w => w.Id == itemPMDetecteurRadioactivite.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.DetecteurRadioactivite(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        // The counter is decremented whether or not the lookup or construction
                        // succeeded, so a detector that failed to load still uses up its slot.
                        GestionGroupesPeripheriques.nbPortiquesRadioactivite--;
                    }
                    else
                    {
                        // The over-quota warning is built from messages 91060 and 91061 in French
                        // around the item's CalcReference, and the item is left out of
                        // ListePeripheriques.
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMDetecteurRadioactivite.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as AjoutDetecteurs, using the shared nbCameras quota. Each
        /// configured camera takes one unit, even when loading fails. Once the quota is at zero or
        /// below, a camera only produces a warning event.
        /// </summary>
        protected void AjoutCameras(ICollection<PMCamera> PMCameras)
        {
            if (PMCameras != null)
            {
                foreach (PMCamera itemPMCamera in PMCameras)
                {
                    if (GestionGroupesPeripheriques.nbCameras > 0)
                    {
                        PMCamera pm = null;
                        try
                        {
                            pm = Repository<PMCamera>.GetFirstOrDefault(w => w.Id == itemPMCamera.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.Camera(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbCameras--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMCamera.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the nbCamerasLAPI quota. Only the CameraLAPI entries added here are read by
        /// FonctionExecuteControleLAPI, so a LAPI camera refused for quota is never consulted
        /// during the plate checks.
        /// </summary>
        protected void AjoutCamerasLAPI(ICollection<PMCameraLAPI> PMCamerasLAPI)
        {
            if (PMCamerasLAPI != null)
            {
                foreach (PMCameraLAPI itemPMCameraLAPI in PMCamerasLAPI)
                {
                    if (GestionGroupesPeripheriques.nbCamerasLAPI > 0)
                    {
                        PMCameraLAPI pm = null;
                        try
                        {
                            pm = Repository<PMCameraLAPI>.GetFirstOrDefault(w => w.Id == itemPMCameraLAPI.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.CameraLAPI(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbCamerasLAPI--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMCameraLAPI.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Same quota pattern, on nbTagRFIDs. A null collection adds nothing and leaves the counter
        /// untouched.
        /// </summary>
        protected void AjoutTagRFIDs(ICollection<PMTagRFID> pMTagRFIDs)
        {
            if (pMTagRFIDs != null)
            {
                foreach (PMTagRFID itemPMTagRFID in pMTagRFIDs)
                {
                    if (GestionGroupesPeripheriques.nbTagRFIDs > 0)
                    {
                        PMTagRFID pm = null;
                        try
                        {
                            pm = Repository<PMTagRFID>.GetFirstOrDefault(w => w.Id == itemPMTagRFID.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.TagRFID(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbTagRFIDs--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMTagRFID.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Same quota pattern, on nbModulesES. If earlier groups have already used up the counter
        /// when this group is built, every module here only produces a warning.
        /// </summary>
        protected void AjoutModulesES(ICollection<PMModuleES> PMModulesES)
        {
            if (PMModulesES != null)
            {
                foreach (PMModuleES itemPMModuleES in PMModulesES)
                {
                    if (GestionGroupesPeripheriques.nbModulesES > 0)
                    {
                        PMModuleES pm = null;
                        try
                        {
                            pm = Repository<PMModuleES>.GetFirstOrDefault(w => w.Id == itemPMModuleES.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.ModuleES(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbModulesES--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMModuleES.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Same quota pattern, on nbBarrieres. The decrement follows the load attempt, so a barrier
        /// whose repository lookup throws still consumes a slot.
        /// </summary>
        protected void AjoutBarrieres(ICollection<PMBarriere> PMBarrieres)
        {
            if (PMBarrieres != null)
            {
                foreach (PMBarriere itemPMBarriere in PMBarrieres)
                {
                    if (GestionGroupesPeripheriques.nbBarrieres > 0)
                    {
                        PMBarriere pm = null;
                        try
                        {
                            pm = Repository<PMBarriere>.GetFirstOrDefault(w => w.Id == itemPMBarriere.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.Barriere(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbBarrieres--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMBarriere.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Same quota pattern, on nbAfficheurs. This is the last peripheral type added by the
        /// constructor.
        /// </summary>
        protected void AjoutAfficheurs(ICollection<PMAfficheur> PMAfficheurs)
        {
            if (PMAfficheurs != null)
            {
                foreach (PMAfficheur itemPMAfficheur in PMAfficheurs)
                {
                    if (GestionGroupesPeripheriques.nbAfficheurs > 0)
                    {
                        PMAfficheur pm = null;
                        try
                        {
                            pm = Repository<PMAfficheur>.GetFirstOrDefault(w => w.Id == itemPMAfficheur.Id);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        if (pm != null)
                        {
                            try
                            {
                                ListePeripheriques.Add(new VelvaVo.Peripheriques.Afficheur(pm));
                            }
                            catch (Exception e)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                            }
                        }
                        GestionGroupesPeripheriques.nbAfficheurs--;
                    }
                    else
                    {
                        String message = GestionMessages.getMessage(91060, true, "FR") + ": " + itemPMAfficheur.CalcReference + " " + GestionMessages.getMessage(91061, true, "FR");
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Out of service is the inverse of the RalroTix group's Actif flag, and this class's own
        /// Actif property is not consulted. It reads false whenever no group is attached.
        /// </summary>
        public bool getHorsService()
        {
            if (AMKGroupePeripherique != null)
            {
                return !AMKGroupePeripherique.Actif;
            }
            return false;
        }

        /// <summary>
        /// Writes through to the RalroTix group's Actif flag, inverted. While AMKGroupePeripherique
        /// is null the call has no effect, so a later getHorsService still returns false.
        /// </summary>
        public void setHorsService(bool HorsService)
        {
            if (AMKGroupePeripherique != null)
            {
                AMKGroupePeripherique.Actif = !HorsService;
            }
        }

        /// <summary>
        /// Delegates to AMKProcessGeneral.DemandeReservation, which can fill IdReservation by
        /// reference. With no process attached it returns false and IdReservation keeps the
        /// caller's value.
        /// </summary>
        public bool demandeReservation(TimeSpan Duree, ref int IdReservation)
        {
            if (AMKProcessGeneral != null)
            {
                return AMKProcessGeneral.DemandeReservation(Duree, ref IdReservation);
            }
            return false;
        }

        /// <summary>
        /// Ends the reservation through the process, passing the optional next step along. Returns
        /// false when no process is attached.
        /// </summary>
        public bool finReservation(int IdReservation, Etape etapeApres = null)
        {
            if (AMKProcessGeneral != null)
            {
                return AMKProcessGeneral.FinReservation(IdReservation, etapeApres);
            }
            return false;
        }

        /// <summary>
        /// Counts as idle only when the current step is an EtapeHorsService, EtapePontLibre,
        /// EtapeIdentification or EtapeAttenteEvacuation. Any other step type counts as a process
        /// in progress, and so does a null current step, since every is-test fails on null. With no
        /// process attached it reports true.
        /// </summary>
        public bool AucunProcessusEnCours()
        {
            if (AMKProcessGeneral != null)
            {
                return ((AMKProcessGeneral.EtapeEnCours is EtapeHorsService) ||
                        (AMKProcessGeneral.EtapeEnCours is EtapePontLibre) ||
                        (AMKProcessGeneral.EtapeEnCours is ZennoTor.Saisies.EtapeIdentification) ||
                        (AMKProcessGeneral.EtapeEnCours is ZennoTor.EtapeAttenteEvacuation));
            }
            return true;
        }

        /// <summary>
        /// Uses the read tag code directly as a badge Id, with no conversion. On success it
        /// replaces Mouvement with one built from the badge and this group. It returns true only
        /// when an active badge yields a movement. Unlike FonctionVerificationCodeBadge, it does
        /// not check the badge's validity dates.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionVerificationCodeTagRFID(RalroTix.GroupesPeripheriques.GroupePeripherique AMKGroupePeripherique, RalroTix.Peripherique RalroTix, Object Id, String codeLu)
        {
            bool ret = false;

            List<ActionEtape> ListeActions = new List<ActionEtape>();
            try
            {
                // on regarde si le code correspond à un badge
                FGBadge badge = null;
                try
                {
                    // A database exception is logged and leaves badge null, which is then handled
                    // like an unknown code.
                    badge = Repository<FGBadge>.GetFirstOrDefault(w => w.Id == codeLu);
                }
                catch (Exception e)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                }
                if (badge == null)
                {
                    ret = false;

                    // Unknown code: message 60010 is shown on the borne and the display, a
                    // TemporisationMessage delay is queued, and an ErreurPesage alarm names the
                    // code read.
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60010, true));
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60010));
                    ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                    String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeInconnu).Trim();
                    message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + codeLu;
                    GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                }
                else if (badge.Actif)
                {
                    // création du mouvement
                    // pesée par véhicule
                    Mouvement = GestionMouvement.FGBadgeToMouvement(badge, this);

                    // The reader peripheral is attached only to Pesee or Acces movements; any
                    // other movement type is accepted without it.
                    if (Mouvement != null)
                    {
                        if (Mouvement is Pesee)
                        {
                            (Mouvement as Pesee).setBorne(RalroTix);
                        }
                        else if (Mouvement is Acces)
                        {
                            (Mouvement as Acces).setBorne(RalroTix);
                        }

                        ret = true;
                        String message = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGBadge", true), codeLu, ": ", false);
                        ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                        ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message));
                    }
                    else
                    {
                        // Active badge, but no movement could be built: message 60007 and a delay
                        // are queued, no alarm is raised, and ret stays false.
                        ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60007, true));
                        ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60007));
                        ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                    }
                }
                else
                {
                    // Inactive badge: message 60011 and a delay are queued, and a CodeDesactive
                    // alarm names the code.
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60011, true));
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60011));
                    ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                    String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeDesactive).Trim();
                    message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + codeLu;
                    GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                }
            }
            catch (Exception)
            {
            }
            // Any exception is swallowed. The caller then gets ret as it stood and whatever steps
            // were queued before the failure.
            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Splits the raw reader input into site and badge codes according to the reader type of
        /// the borne that sent it, and rejects codes whose site is not accepted. It then tries
        /// QR-code identification, a real badge lookup, or both, setting Mouvement on success. The
        /// returned steps are those of the path that decided the outcome, plus any QR refusal steps
        /// when a type 3 QR miss falls through to a failed badge lookup.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionVerificationCodeBadge(RalroTix.GroupesPeripheriques.GroupePeripherique AMKGroupePeripherique, RalroTix.Peripherique RalroTix, Object Id, String codeBadgeLu)
        {
            bool ret = false;
            List<ActionEtape> ListeActions = new List<ActionEtape>();
            try
            {
                String codeSite = "";
                String codeBadge = "";
                // The borne is found among the configured peripherals by the RalroTix peripheral's
                // Id. When none matches, no conversion happens, codeSite and codeBadge stay empty,
                // and the QR path is skipped.
                VelvaVo.Peripheriques.Borne borne = GestionGroupesPeripheriques.getPeripherique<VelvaVo.Peripheriques.Borne>(RalroTix.Id) as VelvaVo.Peripheriques.Borne;
                if (borne != null)
                {
                    switch (borne.TypeLecteurBadge)
                    {
                        // Reader type 1 uses the bar-code conversion, type 2 keeps the raw text,
                        // and every other type, 3 included, uses the badge conversion. Both
                        // conversions return the site code first and the badge code second.
                        case 1:
                            {
                                Tuple<String, String> x = GestionBadge.ConvertionCodeBarreToCodeBaseDeDonnees(codeBadgeLu);
                                codeSite = x.Item1;
                                codeBadge = x.Item2;
                            }
                            break;
                        case 2:
                            {
                                // Type 2 logs the raw input as an Erreur event. It then keeps only
                                // the text before the first CRLF, trimmed; for example "
                                // AB12\r\nX" becomes "AB12". codeSite is never set for this type.
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, codeBadgeLu, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                                codeBadge = codeBadgeLu;
                                if (codeBadge.Contains("\r\n"))
                                {
                                    codeBadge = codeBadge.Substring(0, codeBadge.IndexOf("\r\n"));
                                }
                                codeBadge = codeBadge.Trim();
                            }
                            break;
                        default:
                            {
                                Tuple<String, String> x = GestionBadge.ConvertionCodeBadgeToCodeBaseDeDonnees(codeBadgeLu);
                                codeSite = x.Item1;
                                codeBadge = x.Item2;
                            }
                            break;
                    }
                }

                // gestion du code site sur le badge
                bool gestionCodeSite = false;
                // With site checking on, the code is rejected unless codeSite equals one entry of
                // Parametres.codeSiteBadge; gestionCodeSite ends true only in that rejected case.
                // Example: with the list {"01","02"}, site "03" is rejected and site "02" passes.
                // With the setting off, every site passes.
                if (VelvaVo.Parametrage.Parametres.GestionCodeSiteSurBadge)
                {
                    gestionCodeSite = true;
                    foreach (var site in VelvaVo.Parametrage.Parametres.codeSiteBadge)
                    {
                        if (site == codeSite)
                        {
                            gestionCodeSite = false;
                            break;
                        }
                    }
                }
                if (gestionCodeSite)
                {
                    // Erreur : code site non lisible
                    ret = false;

                    // Rejected site: message 60010 and a delay are queued, and an alarm names the
                    // site code. No QR or badge lookup follows, and ret stays false.
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60010, true));
                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60010));
                    ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                    String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeInconnu).Trim();
                    message += "\r" + GestionMessages.getMessage(10094, true, "FR") + " : " + codeSite;
                    GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                }
                else
                {
                    // QR identification is tried only for reader types 2 and 3, and only when
                    // Parametres.IdentificationParQRCode is set.
                    if (borne != null && (borne.TypeLecteurBadge == 2 || borne.TypeLecteurBadge == 3) && VelvaVo.Parametrage.Parametres.IdentificationParQRCode)
                    {
                        // le mode d'indentification est par code Qr Code
                        // on cherche dans les historiques des mouvements ceux dont l'identification a été faite par code Qr Code

                        String IdentificationPar2DCode = codeBadge;
                        // Type 3 rebuilds the identifier by concatenating the site and badge
                        // parts; for example, site "12" and badge "3456" give "123456".
                        if (borne.TypeLecteurBadge == 3)
                        {
                            // Code Qr Code + code Pin
                            IdentificationPar2DCode = codeSite + codeBadge;
                        }

                        // création du mouvement
                        // mouvement par véhicule
                        Mouvement = GestionMouvement.FGBadgeToMouvement(IdentificationPar2DCode);

                        if (Mouvement != null)
                        {
                            if (Mouvement is Pesee)
                            {
                                (Mouvement as Pesee).setBorne(RalroTix);
                            }
                            else if (Mouvement is Acces)
                            {
                                (Mouvement as Acces).setBorne(RalroTix);
                            }

                            // On QR success the message combines text 90072 with the identifier.
                            // Setting ret to true also prevents the badge lookup below.
                            ret = true;
                            String message = MessagesBorne.GetMessageConstruit(GestionMessages.getMessage(90072, true, "FR"), IdentificationPar2DCode, ": ", false);

                            // affichage du message sur le drive
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message, true));
                        }
                        else
                        {
                            // A QR failure queues message 60007 on the borne and 60010 on the
                            // display. For type 3 these steps stay in the list while the badge
                            // lookup below runs, and are cleared only if that lookup succeeds.
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60007, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60010));
                            ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                        }
                    }

                    // en mode Qr code + code Pin, si ret = false, alors il s'agit d'un vrai badge
                    // en mode code à barre, alors il s'agit d'un vrai badge
                    if (!((borne != null && borne.TypeLecteurBadge == 2 && VelvaVo.Parametrage.Parametres.IdentificationParQRCode) || ret))
                    {
                        // cas d'un véritable badge

                        FGBadge badge = null;
                        // The real-badge lookup runs unless the reader is type 2 in QR mode or QR
                        // identification already succeeded. So type 2 in QR mode never falls back
                        // to badges, type 3 falls back after a QR miss, and without QR mode every
                        // reader type uses it.
                        try
                        {
                            // The lookup uses the converted codeBadge, not the raw input. A lookup
                            // exception is logged and then treated like an unknown badge.
                            badge = Repository<FGBadge>.GetFirstOrDefault(w => w.Id == codeBadge);
                        }
                        catch (Exception e)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, this);
                        }
                        if (badge == null)
                        {
                            ret = false;

                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60010, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60010));
                            ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                            String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeInconnu).Trim();
                            message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + codeBadge;
                            GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                        }
                        else if (badge.Actif)
                        {
                            // An active badge must also pass GestionBadge.DatesValides before a
                            // movement is built. Failing dates give message 60041 and a
                            // PeriodeNonValide alarm.
                            if (GestionBadge.DatesValides(badge))
                            {
                                // création du mouvement
                                // mouvement par badge
                                Mouvement = GestionMouvement.FGBadgeToMouvement(badge, this);

                                if (Mouvement != null)
                                {
                                    if (Mouvement is Pesee)
                                    {
                                        (Mouvement as Pesee).setBorne(RalroTix);
                                    }
                                    else if (Mouvement is Acces)
                                    {
                                        (Mouvement as Acces).setBorne(RalroTix);
                                    }

                                    ret = true;
                                    String message = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGBadge", true), codeBadge, ": ", false);

                                    // affichage du message sur le drive
                                    ListeActions.Clear();
                                    // The list was cleared just above, so that refusal steps
                                    // queued by a failed type 3 QR attempt do not run after a
                                    // successful badge identification.
                                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message));
                                }
                                else
                                {
                                    // Valid badge, but no movement built: message 60007 and a
                                    // delay are queued with no alarm, and any QR refusal steps
                                    // already queued stay ahead of them.
                                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60007, true));
                                    ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60007));
                                    ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                                }
                            }
                            else
                            {
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60041, true));
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60041));
                                ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                                String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PeriodeNonValide).Trim();
                                message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + codeBadge;
                                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                            }
                        }
                        else
                        {
                            // Inactive badge: message 60011 and a delay are queued, and a
                            // CodeDesactive alarm names the converted code.
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60011, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60011));
                            ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                            String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeDesactive).Trim();
                            message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + codeBadge;
                            GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed as in the tag variant, and the partial result is returned.
            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Always returns true. It queues a relay action only when Mouvement is an Acces carrying a
        /// badge: TypePassage 1 queues Synchro_Mise_Manuel_En_Auto and 2 queues
        /// Synchro_Mise_Automatique. Any other value queues nothing, as does a Pesee movement.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionActivationRelaisSpecifique(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ret = true;
            List<ActionEtape> ListeActions = new List<ActionEtape>();
            try
            {
                if (Mouvement != null && Mouvement is Acces && (Mouvement as Acces).FGBadge != null)
                {
                    switch ((Mouvement as Acces).FGBadge.TypePassage)
                    {
                        case 1:
                            ListeActions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Synchro_Mise_Manuel_En_Auto, true));
                            break;
                        case 2:
                            ListeActions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Synchro_Mise_Automatique, true));
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Stamps the access with the current time and the RalroTix group, then saves it with the
        /// argument false. Returns false for a missing or non-Acces movement or when setAcces
        /// refuses; otherwise it returns whatever the save reports.
        /// </summary>
        public virtual bool FonctionEnregistrementAcces()
        {
            bool ret = false;
            if (Mouvement != null && Mouvement is Acces)
            {
                if ((Mouvement as Acces).setAcces(DateTime.Now, AMKGroupePeripherique))
                {
                    ret = (Mouvement as Acces).EnregistrementEnBaseDeDonnees(false);
                }
            }
            return ret;
        }

        /// <summary>
        /// The direction and radioactivity controls have no shared implementation. Each concrete
        /// group decides them and returns the same flag-plus-steps pair as the other controls.
        /// </summary>
        public abstract Tuple<bool, List<ActionEtape>> FonctionExecuteControleSensPassage(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique);

        public abstract Tuple<bool, List<ActionEtape>> FonctionExecuteControleRadioactivite(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique);

        /// <summary>
        /// Runs up to five checks in order, each only while ret is still true, so the alarm text
        /// describes only the first failing check. The order is: badge validity dates, third-party
        /// validity dates, site opening, this point's planning, then the badge's planning.
        /// Mouvement must be non-null, since the first check reads it outside any try block. On
        /// success the step list is empty.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionExecuteControlePlanning(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ret = true;
            String alarme = Designation;
            String messageAlarme = "";

            List<ActionEtape> ListeActions = new List<ActionEtape>();

            // Badge dates are checked only when the movement has a badge; a movement without one
            // goes straight to the third-party and planning checks.
            if (Mouvement.FGBadge != null)
            {
                if (!(GestionBadge.DatesValides(Mouvement.FGBadge)))
                {
                    ret = false;

                    messageAlarme = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PeriodeNonValide).Trim();

                    messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + Mouvement.FGBadge.Id;
                }
            }

            // fiche tiers
            if (ret && Mouvement.FGTiers != null)
            {
                // An exception while reading the third-party dates is ignored and leaves ret as it
                // was, so that check counts as passed.
                try
                {
                    bool erreur = false;
                    // Bounds are compared with today's date at midnight, and a missing bound
                    // imposes no limit. A start later than that midnight, such as tomorrow or
                    // today at 08:00, is an error. An end earlier than that midnight, such as
                    // yesterday, is an error. Bounds stored as today at midnight pass.
                    if (Mouvement.FGTiers.DateDebutValidite.HasValue)
                    {
                        if (Mouvement.FGTiers.DateDebutValidite.Value > DateTime.Now.Date)
                        {
                            erreur = true;
                        }
                    }

                    if (Mouvement.FGTiers.DateFinValidite.HasValue)
                    {
                        if (Mouvement.FGTiers.DateFinValidite.Value < DateTime.Now.Date)
                        {
                            erreur = true;
                        }
                    }

                    if (erreur)
                    {
                        ret = false;
                        messageAlarme = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PeriodeNonValide).Trim();
                        messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGTiers", false) + " : " + Mouvement.FGTiers.CalcReference;
                    }
                }
                catch (Exception)
                {
                }
            }

            // planning site global
            if (ret)
            {
                try
                {
                    // Site-wide opening is checked through GestionPlanningBadge.SiteOuvert. The
                    // site planning reference is added to the message only when
                    // Parametres.PBPlanning is set.
                    if (!GestionPlanningBadge.SiteOuvert())
                    {
                        ret = false;
                        messageAlarme += GestionMessages.getMessage(21005, true, "FR");
                        if (Parametres.PBPlanning != null)
                        {
                            messageAlarme += "\r" + GestionMessages.getMessage(30148, true, "FR") + " - " + MessagesBorne.GetLibelleTable("PBPlanning", false) + " : " + Parametres.PBPlanning.CalcReference;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            
            // planning de la borne
            // planning du site prioritaire
            if (ret)
            {
                try
                {
                    // The point's own planning is checked at the current time. The alarm names the
                    // planning when one is set, then labels the point as a Pont, a PointAcces or a
                    // generic passage point, followed by Id and Designation. Example: a PointAcces
                    // with Id 4 and Designation "Nord" ends the message with " : 4-Nord".
                    if (!GestionPlanningBadge.AccesAutorise(this.PBPlanning, DateTime.Now))
                    {
                        ret = false;
                        if (this.PBPlanning != null)
                        {
                            messageAlarme += GestionMessages.getMessage(30148, true, "FR") + " - " + MessagesBorne.GetLibelleTable("PBPlanning", false) + " : " + this.PBPlanning.CalcReference;
                        }
                        if (this is Pont)
                        {
                            messageAlarme += "\r" + MessagesBorne.GetLibelleTable("PMPont", false);
                        }
                        else if (this is PointAcces)
                        {
                            messageAlarme += "\r" + MessagesBorne.GetLibelleTable("PMPointAcces", false);
                        }
                        else
                        {
                            messageAlarme += "\r" + MessagesBorne.GetLibelleTable("PMPointPassage", false);
                        }
                        messageAlarme += " : " + Id.ToString() + "-" + Designation;
                    }
                }
                catch (Exception)
                {
                }
            }

            // planning du badge
            if (ret)
            {
                try
                {
                    // The badge's own planning is checked last, and this check is skipped for
                    // movements without a badge.
                    if (Mouvement.FGBadge != null && !GestionPlanningBadge.AccesAutorise(Mouvement.FGBadge.PBPlanning, DateTime.Now))
                    {
                        ret = false;
                        if (Mouvement.FGBadge.PBPlanning != null)
                        {
                            messageAlarme += GestionMessages.getMessage(30148, true, "FR") + " - " + MessagesBorne.GetLibelleTable("PBPlanning", false) + " : " + Mouvement.FGBadge.PBPlanning.CalcReference;
                        }
                        messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + Mouvement.FGBadge.Id;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Every failing check leads to the same message 60041, a delay, and a single
            // ErreurPesage alarm titled with the group's Designation.
            if (!ret)
            {
                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60041, true));
                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60041));
                ListeActions.Add(new ActionTemporisation(true, true, true, TemporisationMessage));

                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, alarme, Designation, messageAlarme);
            }

            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Mouvement must be non-null. When the badge is tied to a zone, the point passes only if
        /// that zone lists this group: a PointAcces is matched through PMPointAcces.Id and a Pont
        /// through PMPont.Id, both against this group's Id. Badges without a zone, movements
        /// without a badge, and other subclasses pass. An exception during the lookup makes the
        /// check fail.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionExecuteControleZone(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ret = true;
            List<ActionEtape> ListeActions = new List<ActionEtape>();
            String alarme = Designation;

            try
            {
                if (Mouvement.FGBadge != null && Mouvement.FGBadge.PPZone != null)
                {
                    List<PPZone_GroupePeripherique> listeGroupes = Repository<PPZone_GroupePeripherique>.Get(w => w.PPZone.Id == Mouvement.FGBadge.PPZone.Id);
                    // A null result from the repository leaves ret true. An empty list makes
                    // FirstOrDefault return null, so a Pont or PointAcces is refused.
                    if (listeGroupes != null)
                    {
                        if (this is PointAcces)
                        {
                            ret = listeGroupes.FirstOrDefault(w => w.PMPointAcces != null && w.PMPointAcces.Id == Id) != null;
                        }
                        else if (this is Pont)
                        {
                            ret = listeGroupes.FirstOrDefault(w => w.PMPont != null && w.PMPont.Id == Id) != null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            if (!ret)
            {
                // A refusal queues message 60023 and a delay. The alarm names the badge, or the
                // vehicle when there is no badge.
                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60023, true));
                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60023));
                ListeActions.Add(new ActionTemporisation(true, true, true, TemporisationMessage));

                String message = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ZoneInterdite).Trim();

                if (Mouvement.FGBadge != null)
                {
                    message += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + Mouvement.FGBadge.Id;
                }
                else if (Mouvement.FGVehicule != null)
                {
                    message += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + Mouvement.FGVehicule.Id;
                }

                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, alarme, Designation, message);
            }

            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Once a movement exists, checks or records plates with every active CameraLAPI of this
        /// group. A camera in Verification mode must read a plate matching the movement's vehicle,
        /// otherwise ret becomes false and refusal steps are queued. A camera in Enregistrement
        /// mode stores what it reads and links it to the movement. Several verifying cameras can
        /// each add their own refusal steps and alarm.
        /// </summary>
        public virtual Tuple<bool, List<ActionEtape>> FonctionExecuteControleLAPI(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ret = true;
            List<ActionEtape> ListeActions = new List<ActionEtape>();
            try
            {
                if (Mouvement != null)
                {
                    IEnumerable<VelvaVo.Peripheriques.Peripherique> listeCameras = ListePeripheriques.Where(w => w is VelvaVo.Peripheriques.CameraLAPI);

                    if (listeCameras != null)
                    {
                        foreach (VelvaVo.Peripheriques.CameraLAPI itemCam in listeCameras)
                        {
                            if (itemCam.Actif)
                            {
                                // Verification needs a vehicle on the movement: without FGVehicule
                                // a Verification camera does nothing, and an empty vehicle Id also
                                // skips the check.
                                if (itemCam.ModeFonctionnement == (int)ModeFonctionnement.Verification && Mouvement.FGVehicule != null)
                                {
                                    String immatriculation = Mouvement.FGVehicule.Id;
                                    if (immatriculation.Length > 0)
                                    {
                                        // Each read yields string pairs that are passed to
                                        // comparaisonPlaques after the vehicle Id. The first pair
                                        // that matches stops the loop and, for a Passage movement,
                                        // records the returned recognition id.
                                        List<Tuple<String, String>> lesPlaques = itemCam.LecturePlaques(true);
                                        bool bReco = false;
                                        foreach (Tuple<String, String> item in lesPlaques)
                                        {
                                            Guid? id = null;
                                            if (ReconnaissancePlaque.comparaisonPlaques(itemCam, immatriculation, item.Item1, item.Item2, ref id))
                                            {
                                                if (Mouvement is Passage && id.HasValue)
                                                {
                                                    (Mouvement as Passage).setReconnaissancePlaque(id.Value);
                                                }
                                                bReco = true;
                                                break;
                                            }
                                        }

                                        // When no read plate matched, the same plate-error text is
                                        // shown on the borne and the display, followed by a delay
                                        // and an ErreurPesage alarm.
                                        if (bReco == false)
                                        {
                                            ret = false;

                                            String message = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGVehicule", true), MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ErreurPlaque).Trim(), ": ", false);

                                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message));
                                            ListeActions.Add(new ActionTemporisation(true, true, true, TemporisationMessage));
                                            String message2 = MessagesBorne.GetLibelleTable("FGVehicule", true) + " : " + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ErreurPlaque).Trim();
                                            // The vehicle Id is appended to the alarm only when
                                            // the movement also has a PAActivite.
                                            if (Mouvement != null && Mouvement.PAActivite != null)
                                            {
                                                message2 += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + Mouvement.FGVehicule.Id;
                                            }
                                            GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, message2);
                                        }
                                    }
                                }
                                else if (itemCam.ModeFonctionnement == (int)ModeFonctionnement.Enregistrement)
                                {
                                    bool enregistrement = false;
                                    // A camera SensPassage of 0 records in every direction.
                                    // Otherwise it must equal the movement's TypePesee or
                                    // TypeAcces as an int, and movements of any other type are not
                                    // recorded. Example: a camera set to 2 records only movements
                                    // whose type converts to 2.
                                    if (itemCam.SensPassage == 0)
                                    {
                                        enregistrement = true;
                                    }
                                    else if (Mouvement is Pesee)
                                    {
                                        if (itemCam.SensPassage == (int)(Mouvement as Pesee).TypePesee)
                                        {
                                            enregistrement = true;
                                        }
                                    }
                                    else if (Mouvement is Acces)
                                    {
                                        if (itemCam.SensPassage == (int)(Mouvement as Acces).TypeAcces)
                                        {
                                            enregistrement = true;
                                        }
                                    }

                                    if (enregistrement)
                                    {
                                        List<Tuple<String, String>> lesPlaques = itemCam.LecturePlaques(true);
                                        String plaqueStockee = "";
                                        Guid? identificationRecr = null;

                                        // Every plate read is stored through AjoutFHCameraLAPI,
                                        // but only the last one returning a non-null id is kept.
                                        // If reads A then B are both stored, the movement gets B's
                                        // id and plate.
                                        foreach (Tuple<String, String> item in lesPlaques)
                                        {
                                            Guid? identificationRecrItem = ReconnaissancePlaque.AjoutFHCameraLAPI(itemCam, false, "", item.Item1, item.Item2);
                                            if (identificationRecrItem != null)
                                            {
                                                identificationRecr = identificationRecrItem;
                                                plaqueStockee = item.Item1;
                                            }
                                        }
                                        // For a Passage movement, the kept recognition id is
                                        // recorded and setFGVehicule is called with the stored
                                        // plate.
                                        if (identificationRecr != null && Mouvement is Passage && identificationRecr != null)
                                        {
                                            (Mouvement as Passage).setReconnaissancePlaque(identificationRecr.Value);
                                            (Mouvement as Passage).setFGVehicule(plaqueStockee, false, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception turns the result into false, and steps already queued are kept.
                ret = false;
            }
            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

        /// <summary>
        /// Returns benne references for the selection list named by id. List 1 holds active bennes
        /// with no PMEmplacement; list 2 holds bennes in Etat 4 for the configured site. Only a
        /// boxed int matches, so a long or string id of the same value yields an empty list, as
        /// does any other number.
        /// </summary>
        public List<String> FonctionGetListeBenne(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique, RalroTix.Peripherique peripherique, Object id)
        {
            List<String> listeBenne = new List<String>();

            try
            {
                // cas des benne 
                if (id is int && Convert.ToInt32(id) == 1)
                {
                    try
                    {
                        // A database error for either list is logged as ExceptionBDD, and the
                        // method returns whatever references were collected before it.
                        List<FGBenne> listeBennePlein = Repository<FGBenne>.Get(w => w.Actif && w.PMEmplacement == null);
                        if (listeBennePlein != null && listeBennePlein.Count > 0)
                        {
                            foreach (FGBenne itemFGBenne in listeBennePlein)
                            {
                                listeBenne.Add(itemFGBenne.CalcReference);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
                if (id is int && Convert.ToInt32(id) == 2)
                {
                    try
                    {
                        List<FGBenne> listeBenneVide = null;
                        FHPesees pesee = (Mouvement == null || Mouvement.FGBadge == null) ? null : Repository<FHPesees>.GetFirstOrDefault(w => w.Type == 1 && !w.Annule && w.FGBadge_Id == Mouvement.FGBadge.Id);

                        // With no V_SiteId configured, only bennes with no V_Site qualify;
                        // otherwise only those whose V_Site Id equals the configured value.
                        if (String.IsNullOrEmpty(VelvaVo.Parametrage.Parametres.V_SiteId))
                        {
                            listeBenneVide = Repository<FGBenne>.Get(w => w.Etat == 4 && w.V_Site == null);
                        }
                        else
                        {
                            listeBenneVide = Repository<FGBenne>.Get(w => w.Etat == 4 && w.V_Site.Id == VelvaVo.Parametrage.Parametres.V_SiteId);
                        }
                        if (listeBenneVide != null && listeBenneVide.Count > 0)
                        {
                            foreach (FGBenne itemFGBenne in listeBenneVide)
                            {
                                listeBenne.Add(itemFGBenne.CalcReference);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
            }
            catch (Exception)
            {
            }
            return listeBenne;
        }

        /// <summary>
        /// Applies the benne chosen at the borne for list 1 or 2 to the current movement and
        /// returns the display steps. It returns false with no steps when there is no movement,
        /// when id is another value, or when the peripheral is not a ValmeTia.Borne; in that last
        /// case the null cast throws and the exception is swallowed.
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionValidationSaisieBenne(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique, RalroTix.Peripherique peripherique, Object id, String saisie)
        {
            bool ret = false;

            List<ActionEtape> ListeActions = new List<ActionEtape>();
            string message = "";
            try
            {
                if (id is int && Convert.ToInt32(id) == 1)
                {
                    if (Mouvement != null)
                    {
                        // affectation fgbenne dans le mouvement
                        bool ok = false;
                        // List 1 assigns the typed benne through Mouvement.setFGBenne, passing the
                        // borne's gestionListe. The confirmation text is built whatever the
                        // result.
                        ok = Mouvement.setFGBenne(saisie, (peripherique as ValmeTia.Borne).gestionListe, false);

                        message = MessagesBorne.GetMessageConstruit(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.BenneVide), saisie.Trim(), ": ", false);

                        // On success the BenneVide confirmation is shown with the short delay. The
                        // 60001 branch, with a delay of 1, is reached only if the built message is
                        // empty.
                        if (ok)
                        {
                            // gestion du message sur borne + drive
                            if (message.Length > 0)
                            {
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message));
                                ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationCourteMessage));
                            }
                            else
                            {
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60001, true));
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60001));
                                ListeActions.Add(new ActionTemporisation(false, true, true, 1));
                            }

                            ret = true;
                        }
                        else
                        {
                            // A refusal shows message 60014 with the normal delay, and ret stays
                            // false.
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60014, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60014));
                            ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                        }
                    }
                }
                else if (id is int && Convert.ToInt32(id) == 2)
                {
                    if (Mouvement != null)
                    {
                        // List 2 hands the removal to the GestionQuaiTransfert instance with the
                        // movement and the typed benne, and confirms with the BenneAEnlever text
                        // on success.
                        bool ok = VelvaVo.Gestion.GestionQuaiTransfert.GetInstance().EnlevementBenne(Mouvement, saisie, (peripherique as ValmeTia.Borne).gestionListe);
                        message = MessagesBorne.GetMessageConstruit(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.BenneAEnlever), saisie.Trim(), ": ", false);
                        if (ok)
                        {
                            // gestion du message sur borne + drive
                            if (message.Length > 0)
                            {
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message, true));
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message));
                                ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationCourteMessage));
                            }
                            else
                            {
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60001, true));
                                ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60001));
                                ListeActions.Add(new ActionTemporisation(false, true, true, 1));
                            }

                            ret = true;
                        }
                        else
                        {
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60014, true));
                            ListeActions.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60014));
                            ListeActions.Add(new ActionTemporisation(false, true, true, TemporisationMessage));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // ret is true only after a successful assignment or removal.
            return new Tuple<bool, List<ActionEtape>>(ret, ListeActions);
        }

    }
}
