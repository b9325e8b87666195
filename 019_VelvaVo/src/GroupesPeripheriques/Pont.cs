/*
 * Turns one configured weighbridge into a running peripheral group for the weighing engine: the
 * constructor copies the bridge settings, adds its indicator, builds the RalroTix bridge and then
 * the general process with its free, identification, out-of-service and reservation stages. The
 * remaining methods are callbacks that the process and its stages call back into. The
 * identification callbacks (plate, random code, entry relay) set the inherited Mouvement.
 * Selection, input, control, routing, recording and printing callbacks then read that same
 * Mouvement, so they only make sense after an identification has succeeded. Most callbacks return
 * a pass/fail flag together with the display actions to play on the terminal and display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroTix;
using ZennoTor;
using ZennoTor.Actions;
using ZennoTor.Saisies;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Gestion;
using VelvaVo.Historiques;
using VelvaVo.Impression;
using VelvaVo.Messages;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using VelvaVo.Processus;
using VelvaVo.Processus.Etapes;
using VelvaVo.Properties;
using Peripherique = VelvaVo.Peripheriques.Peripherique;

namespace VelvaVo.GroupesPeripheriques
{
    public class Pont : GroupePeripherique
    {
        /// <summary>
        /// Sens de passage du pont (PMPont.SensPassage ; 0 : entrée et sortie)
        /// </summary>
        public enum ESensPassage { Entree = 1, Sortie = 2 }

        /// <summary>
        /// Vrai dès qu'un pont est identifié par code aléatoire (le ticket porte alors le code)
        /// </summary>
        public static bool IdentificationParCodeAleatoireSurUnPont { get; private set; } = false;

        /// <summary>
        /// Weight threshold passed to the RalroTix bridge when the group is built.
        /// </summary>
        public decimal SeuilBas { get; private set; }
        public bool MasquerPoidsSurBorne { get; private set; }
        public bool EvacuationPontParESC { get; private set; }
        public bool EvacuationPontParTemporisation { get; private set; }
        public int? TemporisationEvacuationPont { get; private set; }
        public bool IdentificationParCodeAleatoire { get; private set; }
        public bool IdentificationParCodeBadge { get; private set; }
        public bool AvecGestionQuaiTransfert { get; private set; }
        /// <summary>
        /// Stays null unless transfer dock management is on and the configured I/O module is found
        /// among the peripherals.
        /// </summary>
        public ModuleES ModuleES_QuaiTransfert { get; private set; } = null;

        /// <summary>
        /// The order inside this constructor matters: the indicator must be added before the
        /// RalroTix peripheral list is copied, and the RalroTix group must exist before
        /// CreationProcessusGeneral casts it.
        /// </summary>
        public Pont(PMPont PMPont) : base(PMPont, PMPont.Id, PMPont.Designation, PMPont.Actif, PMPont.SensPassage)
        {
            this.SeuilBas = PMPont.SeuilBas;
            this.MasquerPoidsSurBorne = PMPont.MasquerPoidsSurBorne;
            this.EvacuationPontParESC = PMPont.EvacuationPontParESC;
            this.EvacuationPontParTemporisation = PMPont.EvacuationPontParTemporisation;
            this.TemporisationEvacuationPont = PMPont.TemporisationEvacuationPont;
            // If the setting is a nullable bool, a null value gives false here, so random code
            // identification stays off unless it is set explicitly.
            this.IdentificationParCodeAleatoire = PMPont.IdentificationParCodeAleatoire == true;
            // The opposite convention to the line above: a null value gives true, so badge
            // identification stays on unless it is explicitly set to false.
            this.IdentificationParCodeBadge = PMPont.IdentificationParCodeBadge != false;
            if (this.IdentificationParCodeAleatoire)
            {
                IdentificationParCodeAleatoireSurUnPont = true;
            }
            this.AvecGestionQuaiTransfert = PMPont.GestionQuaiTransfert == true;

            // ajout de l'indicateur du pont
            if (PMPont.PMIndicateur != null)
            {
                try
                {
                    // The indicator is reloaded from the repository by the Id of the bridge's
                    // linked indicator. If it is missing or the read throws, the bridge is still
                    // built without it. IndicateurDuPont then returns null and the overload and
                    // movement direction controls pass.
                    PMIndicateur pm = Repository<PMIndicateur>.GetFirstOrDefault(w => w.Id == PMPont.PMIndicateur.Id);
                    if (pm != null)
                    {
                        ListePeripheriques.Add(new Indicateur(pm));
                    }
                }
                catch (Exception e)
                {
                    // The error is logged against this bridge, and construction goes on so the
                    // rest of the group is still built.
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "Pont.Pont", this);
                }
            }

            if (this.AvecGestionQuaiTransfert && PMPont.PMModuleES_QuaiTransfert != null)
            {
                // The module is looked up among the peripherals already in the list by type and
                // Id. If no peripheral matches, the as cast leaves the property null.
                this.ModuleES_QuaiTransfert = ListePeripheriques.FirstOrDefault(w => w is ModuleES && w.Id == PMPont.PMModuleES_QuaiTransfert.Value) as ModuleES;
            }

            // The RalroTix peripheral list mirrors ListePeripheriques in the same order, so the
            // indicator added above is part of the RalroTix group.
            List<RalroTix.Peripherique> ListePeripheriquesAMK = new List<RalroTix.Peripherique>();
            foreach (Peripherique peripherique in this.ListePeripheriques)
            {
                ListePeripheriquesAMK.Add(peripherique.RalroTix);
            }

            // SeuilBas is handed to the RalroTix bridge here. CreationProcessusGeneral needs this
            // group and casts it back to RalroTix.GroupesPeripheriques.Pont.
            this.AMKGroupePeripherique = new RalroTix.GroupesPeripheriques.Pont(this.Id, this.Designation, ListePeripheriquesAMK, this.Actif, this.SeuilBas);

            this.CreationProcessusGeneral();
        }

        /// <summary>
        /// Builds the four stages and registers the resulting process with the monitor. Any
        /// exception is logged. If it is thrown before the assignment, AMKProcessGeneral is not set
        /// by this method and nothing is registered.
        /// </summary>
        private void CreationProcessusGeneral()
        {
            try
            {
                //PONT LIBRE
                List<ActionEtape> ListePontLibre = new List<ActionEtape>();
                ListePontLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                ListePontLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60002));
                ListePontLibre.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60002));
                ListePontLibre.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuVert, true));
                ListePontLibre.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.FeuVert, true));
                ListePontLibre.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuRouge, false));
                ListePontLibre.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.FeuRouge, false));
                EtapePontLibre EtapePontLibre = new EtapePontLibre(true, ListePontLibre);

                //IDENTIFICATION
                List<ActionEtape> ListeIdentification = new List<ActionEtape>();
                // Identification reverses the lights of the free stage: green goes off and red
                // comes on, on both the terminal and the I/O module, before the prompts are shown.
                ListeIdentification.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuVert, false));
                ListeIdentification.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.FeuVert, false));
                ListeIdentification.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuRouge, true));
                ListeIdentification.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.FeuRouge, true));
                ListeIdentification.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                ListeIdentification.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60003));
                ListeIdentification.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60003));

                // sans saisie active (pont d'entrée identifié par code aléatoire), l'entrée de relais de l'unique borne ouvre la pesée
                List<Saisie> ListeSaisies = new List<Saisie>();
                // Badge reading is always in the list, with IdentificationParCodeBadge passed as
                // its second argument.
                ListeSaisies.Add(new LectureBadge(1, this.IdentificationParCodeBadge, FonctionVerificationCodeBadge));
                // Keyboard entry of a random code is added only when random codes are on and the
                // bridge is not entry-only. For example, SensPassage 0 or 2 adds it, while
                // SensPassage 1 does not. An entry bridge opens its weighing through
                // FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne instead. The expected length
                // comes from Parametres.LongueurCodeAleatoire.
                if (this.IdentificationParCodeAleatoire && this.SensPassage != (int)ESensPassage.Entree)
                {
                    ListeSaisies.Add(new SaisieClavier(2, true, true, MessagesBorne.GetIdMessage(MessagesBorne.EMessageBorne.Identifiant), 3, true,
                        Parametres.LongueurCodeAleatoire, 4, 1, FonctionVerificationCodeAleatoire, ""));
                }
                // Plate reading is added when any camera has ModeFonctionnement 1 or 2. This test
                // does not look at Actif, unlike the RFID test below.
                if (this.ListePeripheriques.Any(w => w is CameraLAPI && ((w as CameraLAPI).ModeFonctionnement == 1 || (w as CameraLAPI).ModeFonctionnement == 2)))
                {
                    ListeSaisies.Add(new LecturePlaque(1, true, true, FonctionVerificationPlaqueLAPI));
                }
                // RFID reading is added only when at least one tag reader is active.
                if (this.ListePeripheriques.Any(w => w is TagRFID && w.Actif))
                {
                    ListeSaisies.Add(new LectureRFID(1, true, FonctionVerificationCodeTagRFID));
                }

                // FonctionSelectionProcess is passed to the stage. The stage uses it to pick the
                // process to run after a successful identification.
                EtapeIdentificationSpecifique EtapeIdentification = new EtapeIdentificationSpecifique(true, ListeIdentification, ListeSaisies, this.FonctionSelectionProcess);

                //HORS SERVICE
                List<ActionEtape> ListeHorsService = new List<ActionEtape>();
                ListeHorsService.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                ListeHorsService.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60005));
                ListeHorsService.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60005));
                // The same two relays appear twice in this list. They are switched on with flags
                // (true, false, false) and switched off with flags (false, true, false).
                ListeHorsService.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.HorsService, true));
                ListeHorsService.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.HorsService, true));
                ListeHorsService.Add(new ActionRelais(false, true, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.HorsService, false));
                ListeHorsService.Add(new ActionRelais(false, true, false, ETypePeripherique.Borne, ETypeActionRelais.HorsService, false));
                EtapeHorsService EtapeHorsService = new EtapeHorsService(true, ListeHorsService);

                //RESERVATION (PESEE OPERATEUR)
                List<ActionEtape> ListeReservation = new List<ActionEtape>();
                ListeReservation.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60013));
                ListeReservation.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60013));
                EtapeReservationRessource EtapeReservationRessource = new EtapeReservationRessource(true, ListeReservation);

                //PROCESSUS PRINCIPAL
                this.AMKProcessGeneral = new ProcessGeneral(this.AMKGroupePeripherique as RalroTix.GroupesPeripheriques.Pont,
                    this.SleepTachePrincipal, this.SleepTachePeripherique, this.MasquerPoidsSurBorne,
                    EtapePontLibre, EtapeIdentification, EtapeHorsService, EtapeReservationRessource);
                // The process runs only once it is registered with the monitor singleton.
                GestionMoniteursProcess.GetInstance().addProcess(this.AMKProcessGeneral);
            }
            catch (Exception e)
            {
                // The method name is obtained at runtime through a StackFrame, which gives the
                // same "type.method" form as the literal names used elsewhere.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name, this);
            }
        }

        /// <summary>
        /// Selection depends only on the runtime type of Mouvement. A Pesee goes to the weighing
        /// process and an Acces goes to the access process. Any other value, including null, gets
        /// the weighing error process.
        /// </summary>
        private ZennoTor.Process FonctionSelectionProcess(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            if (Mouvement is Pesee)
            {
                return Pesage.getProcess(this, Mouvement as Pesee);
            }
            if (Mouvement is Acces)
            {
                return AutorisationAccesDepotage.getProcess(this, Mouvement as Acces);
            }
            return Pesage.getProcessErreur(this);
        }

        /// <summary>
        /// The trimmed plate is matched exactly against FGVehicule.Id. For example, a read of "
        /// AB123CD " looks up "AB123CD".
        /// </summary>
        private Tuple<bool, List<ActionEtape>> FonctionVerificationPlaqueLAPI(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string immatriculation, string fichierPhoto)
        {
            bool ok = false;
            List<ActionEtape> message = new List<ActionEtape>();
            FGVehicule FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == immatriculation.Trim());
            Guid? FHCameraLAPIId = null;
            try
            {
                // The camera read is recorded even for an unknown plate, with false and an empty
                // vehicle Id. If the write throws, the check goes on, but FHCameraLAPIId stays
                // null and no plate recognition is attached to the passage.
                FHCameraLAPIId = ReconnaissancePlaque.AjoutFHCameraLAPI(GestionGroupesPeripheriques.getPeripherique<CameraLAPI>(Peripherique.Id), FGVehicule != null,
                    FGVehicule != null ? FGVehicule.Id : "", immatriculation, fichierPhoto);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, "Pont.FonctionVerificationPlaqueLAPI", this);
            }
            // A known but inactive vehicle leaves Mouvement untouched and ok false. For an active
            // vehicle, ok is true only if a movement was actually built from it.
            if (FGVehicule != null && FGVehicule.Actif)
            {
                Mouvement = GestionMouvement.FGBadgeToMouvement(this, FGVehicule);
                if (Mouvement is Passage && FHCameraLAPIId != null)
                {
                    (Mouvement as Passage).setReconnaissancePlaque(FHCameraLAPIId.Value);
                }
                ok = Mouvement != null;
            }
            if (ok)
            {
                // On success, the terminal and display show the vehicle table label joined to the
                // plate with ": ".
                string message1 = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGVehicule", true), immatriculation.Trim(), ": ", false);
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message1, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message1));
            }
            else
            {
                // Message 60033 is used when the plate matches no vehicle. Message 60011 is used
                // when the vehicle exists but is inactive or no movement was built. A delay of
                // TemporisationMessage follows either message.
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, FGVehicule == null ? 60033 : 60011, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, FGVehicule == null ? 60033 : 60011));
                message.Add(new ActionTemporisation(false, true, true, this.TemporisationMessage));
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Validates a typed random code against open entry weighings. On success it replaces
        /// Mouvement with a Pesee built from that record. On failure it raises a weighing alarm
        /// that quotes the typed text.
        /// </summary>
        private Tuple<bool, List<ActionEtape>> FonctionVerificationCodeAleatoire(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string saisie)
        {
            bool ok = false;
            List<ActionEtape> message = new List<ActionEtape>();
            int code;
            FHPesees FHPesees = null;
            // Input that is not an integer leaves FHPesees null and goes to the failure branch.
            // For example, " 0427 " parses to 427, while "42A7" fails.
            if (int.TryParse(saisie.Trim(), out code))
            {
                // The first entry weighing with that code that is not cancelled is taken. Exit
                // weighings and cancelled records never match.
                FHPesees = Repository<FHPesees>.GetFirstOrDefault(w => w.CodeAleatoire == code && w.Type == (int)Pesee.ETypePesee.PeseeEntree && w.Annule == false);
            }
            if (FHPesees != null)
            {
                Mouvement = new Pesee(FHPesees, false);
                (Mouvement as Pesee).setBorne(Peripherique);
                ok = true;
                string message1 = MessagesBorne.GetMessageConstruit(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Identifiant), saisie.Trim(), ": ", false);
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, message1, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, message1));
            }
            else
            {
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60010, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60010));
                message.Add(new ActionTemporisation(false, true, true, this.TemporisationMessage));
                // The alarm text joins the unknown code message and the identifier label with the
                // raw input. A carriage return separates the two parts.
                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation,
                    MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeInconnu).Trim() + "\r" + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Identifiant).Trim() + " : " + saisie.Trim());
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Pont d'entrée sans saisie d'identification et avec une seule borne : l'entrée de relais "code en attente" de la borne
        /// ouvre une pesée d'entrée identifiée ensuite par son code aléatoire.
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne(RalroTix.Peripherique peripherique)
        {
            bool ok = false;
            List<ActionEtape> message = new List<ActionEtape>();
            try
            {
                // This applies only on an entry-only bridge and only when the caller is a
                // ValmeTia.Borne. Any other case returns false with no actions.
                if (this.SensPassage == (int)ESensPassage.Entree && peripherique is ValmeTia.Borne)
                {
                    int? noRelais = peripherique.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.CodeAttente);
                    bool actif = false;
                    // The sign of the configured relay number selects the expected state: the
                    // absolute value is the input to read. For example, 3 succeeds when input 3
                    // reads active, and -3 succeeds when input 3 reads inactive. A failed read, or
                    // no relay configured for the waiting-code action, gives false.
                    if (noRelais.HasValue && (peripherique as ValmeTia.Borne).LectureRelaisEntree(Math.Abs(noRelais.Value), ref actif) == EReponseFonction.FonctionReussie
                        && actif == (noRelais.Value > 0))
                    {
                        // The new entry weighing has no vehicle yet. According to the method's own
                        // summary, it is identified later by its random code.
                        Pesee pesee = new Pesee((FGVehicule)null);
                        pesee._TypePesee = Pesee.ETypePesee.PeseeEntree;
                        pesee.setBorne(peripherique);
                        Mouvement = pesee;
                        ok = true;
                        message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, 60006, true));
                        message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, 60006));
                    }
                }
            }
            catch (Exception e)
            {
                // An exception leaves ok false and the message list as built so far, and is logged
                // against this bridge.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "Pont.FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne", this);
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        #region Saisies
        /// <summary>
        /// Supplies the choice list for an input. Id -1 is the activity input. A Guid Id is a
        /// configured input of the current weighing. Anything else is handled by
        /// FonctionGetListeBenne.
        /// </summary>
        public List<string> FonctionGetListe(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id)
        {
            if (Id is int && (int)Id == -1)
            {
                // ModeFonctionnementActivite 1 lists active products and 2 lists active third
                // parties, both by CalcReference. Any other value lists active activities by
                // Designation. A null repository result gives an empty list.
                switch (Parametres.ModeFonctionnementActivite)
                {
                    case 1:
                        List<FGProduit> produits = Repository<FGProduit>.Get(w => w.Actif);
                        return produits != null ? produits.Select(w => w.CalcReference).ToList() : new List<string>();
                    case 2:
                        List<FGTiers> tiers = Repository<FGTiers>.Get(w => w.Actif);
                        return tiers != null ? tiers.Select(w => w.CalcReference).ToList() : new List<string>();
                }
                List<PAActivite> activites = Repository<PAActivite>.Get(w => w.Actif);
                return activites != null ? activites.Select(w => w.Designation).ToList() : new List<string>();
            }
            if (Id is Guid && Mouvement is Pesee)
            {
                return GestionSaisies.ConstructionListe(Mouvement as Pesee, (Guid)Id);
            }
            return FonctionGetListeBenne(GroupePeripherique, Peripherique, Id);
        }

        /// <summary>
        /// Validates a typed or selected value. Errors become message 60014 or 60015 followed by a
        /// delay, and the flag is true only when no error code was set.
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionValidationSaisie(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string saisie)
        {
            List<ActionEtape> message = new List<ActionEtape>();
            // gestionListe is true only for a terminal that manages lists. It tells the setters
            // whether the value came from a list.
            bool gestionListe = Peripherique is ValmeTia.Borne && (Peripherique as ValmeTia.Borne).gestionListe;
            int erreur = 0;
            // When Mouvement is null, Id -1 is not a Guid, so this case falls through to
            // FonctionValidationSaisieBenne.
            if (Id is int && (int)Id == -1 && Mouvement != null)
            {
                bool ok;
                switch (Parametres.ModeFonctionnementActivite)
                {
                    case 1: ok = Mouvement.setFGProduit(saisie, gestionListe, false); break;
                    case 2: ok = Mouvement.setFGTiers(saisie, gestionListe, false); break;
                    default: ok = Mouvement.setPAActivite(saisie, gestionListe); break;
                }
                if (!ok)
                    erreur = 60014;
            }
            else if (Id is Guid && Mouvement is Pesee)
            {
                // Only a missing mandatory value gets 60015. Every other non-successful result
                // gets the generic 60014.
                switch (GestionSaisies.ValiditationSaisie(Mouvement as Pesee, (Guid)Id, gestionListe, false, saisie))
                {
                    case GestionSaisies.RetourValidationSaisie.Reussie: break;
                    case GestionSaisies.RetourValidationSaisie.EchecDonneeObligoire: erreur = 60015; break;
                    default: erreur = 60014; break;
                }
            }
            else
            {
                return FonctionValidationSaisieBenne(GroupePeripherique, Peripherique, Id, saisie);
            }
            if (erreur != 0)
            {
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, erreur, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, erreur));
                message.Add(new ActionTemporisation(false, true, true, this.TemporisationMessage));
            }
            return new Tuple<bool, List<ActionEtape>>(erreur == 0, message);
        }
        #endregion

        #region Controles
        /// <summary>
        /// Shared tail of the controls. On success it returns true with no actions and raises no
        /// alarm. On failure it shows the message, adds a delay whose first flag is true (unlike
        /// the identification failures), and raises a weighing alarm.
        /// </summary>
        private Tuple<bool, List<ActionEtape>> ResultatControle(bool ok, int messageId, string alarme)
        {
            List<ActionEtape> message = new List<ActionEtape>();
            if (!ok)
            {
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Borne, 3, messageId, true));
                message.Add(new ActionAfficheMessage(true, true, true, ETypePeripherique.Afficheur, 0, messageId));
                message.Add(new ActionTemporisation(true, true, true, this.TemporisationMessage));
                // The alarm names the badge when there is one, otherwise the vehicle, otherwise
                // nothing more.
                if (Mouvement != null && Mouvement.FGBadge != null)
                    alarme += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + Mouvement.FGBadge.Id;
                else if (Mouvement != null && Mouvement.FGVehicule != null)
                    alarme += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + Mouvement.FGVehicule.Id;
                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, alarme);
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Returns the first ElroVex indicator in the RalroTix group, or null when the bridge has
        /// none.
        /// </summary>
        private ElroVex.Indicateur IndicateurDuPont()
        {
            return this.AMKGroupePeripherique.Peripherique.FirstOrDefault(w => w is ElroVex.Indicateur) as ElroVex.Indicateur;
        }

        /// <summary>
        /// An entry bridge refuses exit weighings and an exit bridge refuses entry weighings. A
        /// bridge with SensPassage 0, or a movement that is not a Pesee, always passes.
        /// </summary>
        public override Tuple<bool, List<ActionEtape>> FonctionExecuteControleSensPassage(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            if (Mouvement is Pesee)
            {
                switch (this.SensPassage)
                {
                    case (int)ESensPassage.Entree:
                        ok = (Mouvement as Pesee).TypePesee != Pesee.ETypePesee.PeseeSortie;
                        break;
                    case (int)ESensPassage.Sortie:
                        ok = (Mouvement as Pesee).TypePesee != Pesee.ETypePesee.PeseeEntree;
                        break;
                }
            }
            return ResultatControle(ok, 60020, MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.SensPassageInterdit).Trim());
        }

        public override Tuple<bool, List<ActionEtape>> FonctionExecuteControleRadioactivite(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            try
            {
                if (Mouvement is Pesee)
                {
                    Pesee pesee = Mouvement as Pesee;
                    // An autonomous weighing is checked as the type stored in
                    // saisieEtControlePourPeseeAutonome, so the direction rules below see entry or
                    // exit.
                    Pesee.ETypePesee typePesee = pesee.TypePesee == Pesee.ETypePesee.PeseeAutonome ? pesee.saisieEtControlePourPeseeAutonome : pesee.TypePesee;
                    foreach (DetecteurRadioactivite detecteur in this.ListePeripheriques.Where(w => w is DetecteurRadioactivite && w.Actif))
                    {
                        bool PriseMesure;
                        // A detector tied to a terminal measures when that terminal is the
                        // weighing's second terminal for an exit, or its first terminal otherwise.
                        // A detector without a terminal uses SensPassagePriseMesure: 1 means
                        // anything but exit, 2 means exit only, and any other value means always.
                        if (detecteur.Borne_Id != null)
                            PriseMesure = detecteur.Borne_Id == (typePesee == Pesee.ETypePesee.PeseeSortie ? pesee.PMBorne2_Id : pesee.PMBorne1_Id);
                        else if (detecteur.SensPassagePriseMesure == 1)
                            PriseMesure = typePesee != Pesee.ETypePesee.PeseeSortie;
                        else if (detecteur.SensPassagePriseMesure == 2)
                            PriseMesure = typePesee == Pesee.ETypePesee.PeseeSortie;
                        else
                            PriseMesure = true;
                        if (PriseMesure)
                        {
                            // Only the detector's highest-numbered record is used, and only if no
                            // passage has claimed it yet through either link. That prevents one
                            // reading from being reused for a second weighing.
                            FHRadioactivite FHRadioactivite = Repository<FHRadioactivite>.GetLastOrDefaultOrder(w => w.PMDetecteurRadioactivite_Id == detecteur.Id, z => z.Numero);
                            if (FHRadioactivite != null && FHRadioactivite.FHPassage.Count == 0 && FHRadioactivite.FHPassage1.Count == 0)
                            {
                                pesee.setRadioactivite(FHRadioactivite.Id);
                                // Any alarm flag on any measuring detector fails the control.
                                // Nothing sets ok back to true, so one alarm is enough even when
                                // other detectors are clear.
                                if (FHRadioactivite.Alarme || FHRadioactivite.AlarmeVoie1 || FHRadioactivite.AlarmeVoie2)
                                    ok = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // After an exception, ok keeps the value reached so far. An exception before any
                // alarm therefore lets the control pass.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "Pont.FonctionExecuteControleRadioactivite", this);
            }
            return ResultatControle(ok, 60024, MessagesBorne.GetLibelleTable("FGVehicule", true) + " : " + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Radioactif).Trim());
        }

        public Tuple<bool, List<ActionEtape>> FonctionExecuteControleSurcharge(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            ElroVex.Indicateur indicateur = IndicateurDuPont();
            if (Mouvement is Pesee && indicateur != null)
            {
                // poidsMaximum only receives the ref output. The control result comes from the
                // returned bool, compared against the indicator's current gross weight.
                decimal poidsMaximum = 0;
                ok = GestionMouvement.ControleSurchage(Mouvement as Pesee, indicateur.pBrut, false, ref poidsMaximum);
            }
            return ResultatControle(ok, 60017, MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Surcharge).Trim());
        }

        /// <summary>
        /// Le sens du mouvement (FGSensMouvement.Sens) doit être celui des poids : 1, premier poids supérieur ; 2, inférieur
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionExecuteControleSensMouvement(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            ElroVex.Indicateur indicateur = IndicateurDuPont();
            Pesee pesee = Mouvement as Pesee;
            // This check runs only on an exit weighing that has a first weight and a movement
            // direction with a value. In every other case it passes.
            if (pesee != null && indicateur != null && pesee.TypePesee == Pesee.ETypePesee.PeseeSortie && pesee.Poids1 != null
                && pesee.FGSensMouvement != null && pesee.FGSensMouvement.Sens != null)
            {
                // Direction 1 requires a strictly heavier first weight, and direction 2 allows
                // equal weights. For example, with Poids1 12000: gross 8000 passes for direction
                // 1, while gross 12000 fails for direction 1 and passes for direction 2. Any other
                // direction value passes.
                if (pesee.FGSensMouvement.Sens == 1)
                    ok = pesee.Poids1 > indicateur.pBrut;
                else if (pesee.FGSensMouvement.Sens == 2)
                    ok = pesee.Poids1 <= indicateur.pBrut;
            }
            return ResultatControle(ok, 60014, MessagesBorne.GetLibelleTable("FGSensMouvement", true) + " : " + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ErreurDonneeNonValide).Trim());
        }

        /// <summary>
        /// Pesée d'entrée d'un pont de quai de transfert : attente de l'acquittement du quai (dateHeureEvenementQuai)
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionExecuteControleAttenteQuaiChargement(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            List<ActionEtape> message = new List<ActionEtape>();
            Pesee pesee = Mouvement as Pesee;
            // The control stays false until the dock event time is set. It builds its own messages
            // instead of calling ResultatControle, so no alarm is raised and no delay is added.
            if (this.AvecGestionQuaiTransfert && pesee != null && pesee.TypePesee == Pesee.ETypePesee.PeseeEntree && pesee.dateHeureEvenementQuai == null)
            {
                ok = false;
                message.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60039, true));
                message.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60039));
            }
            return new Tuple<bool, List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Pesée d'entrée d'un pont de quai de transfert : la destination doit être connue pour orienter le véhicule
        /// </summary>
        public Tuple<bool, List<ActionEtape>> FonctionExecuteControleBloquantQuaiChargement(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            Pesee pesee = Mouvement as Pesee;
            // With dock management on, an entry weighing without a destination fails with 60015
            // and an alarm through ResultatControle.
            if (this.AvecGestionQuaiTransfert && pesee != null && pesee.TypePesee == Pesee.ETypePesee.PeseeEntree)
            {
                ok = pesee.FGDestination != null;
            }
            return ResultatControle(ok, 60015, MessagesBorne.GetLibelleTable("FGDestination", true) + " : " + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.ErreurDonneeObligatoire).Trim());
        }
        #endregion

        #region Quai de transfert
        /// <summary>
        /// Always returns true. It shows the "go to" text followed by the destination, then waits
        /// for TemporisationMessage.
        /// </summary>
        private Tuple<bool, List<ActionEtape>> MessageAllerA(string destination)
        {
            List<ActionEtape> message = new List<ActionEtape>();
            string message1 = MessagesBorne.GetMessageConstruit(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.AllerA), destination, " ", false);
            message.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, message1, true));
            message.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, message1));
            message.Add(new ActionTemporisation(true, false, false, this.TemporisationMessage));
            return new Tuple<bool, List<ActionEtape>>(true, message);
        }

        private bool DestinationBasQuai()
        {
            // True only when the movement's destination Id equals the lower dock destination held
            // by the GestionQuaiTransfert singleton.
            return Mouvement != null && Mouvement.FGDestination != null && Mouvement.FGDestination.Id == GestionQuaiTransfert.GetInstance().destinationBasQuai;
        }

        public Tuple<bool, List<ActionEtape>> FonctionProcessusEntreeVersHautQuai(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            // The upper dock route is any known destination other than the lower dock, and only
            // when dock management is on. In every other case the callback returns true with no
            // actions.
            if (this.AvecGestionQuaiTransfert && Mouvement != null && Mouvement.FGDestination != null && !DestinationBasQuai())
            {
                return MessageAllerA(Mouvement.FGDestination.Designation);
            }
            return new Tuple<bool, List<ActionEtape>>(true, new List<ActionEtape>());
        }

        public Tuple<bool, List<ActionEtape>> FonctionProcessusEntreeVersBasQuai(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            // With dock management off, or a destination other than the lower dock, this returns
            // true with no actions.
            if (this.AvecGestionQuaiTransfert && DestinationBasQuai())
            {
                return MessageAllerA(Mouvement.FGDestination.Designation);
            }
            return new Tuple<bool, List<ActionEtape>>(true, new List<ActionEtape>());
        }

        public Tuple<bool, List<ActionEtape>> AfficheMessageDestination(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            // Unlike the two routing callbacks above, this one does not test
            // AvecGestionQuaiTransfert. It shows the destination whenever one is set.
            if (Mouvement != null && Mouvement.FGDestination != null)
            {
                return MessageAllerA(Mouvement.FGDestination.Designation);
            }
            return new Tuple<bool, List<ActionEtape>>(true, new List<ActionEtape>());
        }
        #endregion

        #region Enregistrement / Impression
        /// <summary>
        /// Stores the weighing taken by the process. A Pesee is filled and then saved. An Acces
        /// goes through FonctionEnregistrementAcces. A null or other movement returns false.
        /// </summary>
        public bool FonctionEnregistrement(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, int noDSD, decimal pBrut, decimal pTare, decimal pNet, DateTime pDateHeure)
        {
            bool ret = false;
            try
            {
                if (Mouvement is Pesee)
                {
                    Pesee pesee = Mouvement as Pesee;
                    try
                    {
                        // Axle weights are read only from an indicator that reports axle reading
                        // as available. Any error there is swallowed so the weighing itself is
                        // still recorded.
                        if (Peripherique is ElroVex.Indicateur && (Peripherique as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureEssieux))
                            pesee.setEssieux(pBrut, (Peripherique as ElroVex.Indicateur).essieux);
                    }
                    catch (Exception) { }
                    // The database write happens only after setPesee accepts the DSD number,
                    // weights and time. If setPesee refuses them, the result stays false.
                    if (pesee.setPesee(noDSD, pBrut, pTare, pNet, pDateHeure, GroupePeripherique, Peripherique))
                    {
                        ret = pesee.EnregistrementEnBaseDeDonnees(false);
                    }
                }
                else if (Mouvement is Acces)
                {
                    ret = FonctionEnregistrementAcces();
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and makes the recording return false.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "Pont.FonctionEnregistrement", this);
            }
            return ret;
        }

        /// <summary>
        /// Only a Pesee is printed. The message 60018 action is added before the automatic printing
        /// starts, and the flag is the printing result. Any other movement returns false with no
        /// actions.
        /// </summary>
        public Tuple<bool, List<ActionEtape>> ImpressionPesee(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique)
        {
            bool ret = false;
            List<ActionEtape> message = new List<ActionEtape>();
            if (Mouvement is Pesee)
            {
                message.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60018, true));
                ret = new Impressions(Mouvement as Pesee).LanceImpressionsAutomatiques(Peripherique);
            }
            return new Tuple<bool, List<ActionEtape>>(ret, message);
        }
        #endregion
    }
}
