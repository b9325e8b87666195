/*
 * Builds and runs a bridge weighing in three ways: as a step-by-step process run later by the
 * bridge's general process, as a direct manual read of the indicator, or as a record saved from a
 * weight typed in by hand. getProcess turns a Pont and a Pesee into an ordered list of steps: LAPI
 * validation, controls, inputs, weighing, more controls, optional transfer-quay steps, recording,
 * printing and evacuation. It falls back to getProcessErreur if building fails. The manual methods
 * reserve the bridge, read a stable weight from the first indicator, check and save the Pesee,
 * then release the reservation after a delay. They report each stage through flags on a result
 * object passed by ref.
 */
using RenleNix;
using EvbeNex;
using ElroVex;
using NorreVel;
using TelneTec;
using RalroTix;
using ZennoTor;
using ZennoTor.Actions;
using ZennoTor.Controles;
using ZennoTor.Impressions;
using ZennoTor.Saisies;
using GartaVia;
using BelriRen;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Gestion;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Historiques;
using VelvaVo.Impression;
using VelvaVo.Messages;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using VelvaVo.Processus.Etapes;
using VelvaVo.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvbeRel.Work;
using Peripherique = RalroTix.Peripherique;

namespace VelvaVo.Processus
{
    /// <summary>
    /// Stateless static holder: every method works only on the Pont, Pesee and records passed in,
    /// plus the shared singletons it queries, such as GestionQuaiTransfert,
    /// GestionGroupesPeripheriques and Parametres.
    /// </summary>
    public static class Pesage
    {
        /// <summary>
        /// Returns the "PESAGE" process whose steps run in the order they are appended to etapes,
        /// so moving a region changes the runtime sequence. The first try block only sets
        /// Pesee.saisieEtControlePourPeseeAutonome and swallows its own errors, so a failure there
        /// never stops the process from being built. Any exception in the second block is logged
        /// and the error process is returned instead.
        /// </summary>
        public static ZennoTor.Process getProcess(Pont Pont, Pesee Pesee)
        {
            try
            {
                // Only an autonomous weighing needs a derived type for inputs and controls. Other
                // types keep saisieEtControlePourPeseeAutonome unchanged.
                if (Pesee.TypePesee == Pesee.ETypePesee.PeseeAutonome)
                {
                    // The bridge's passage direction decides first: Entree maps to PeseeEntree,
                    // Sortie to PeseeSortie. Any other value maps to PeseeAvecTare, which then
                    // triggers the terminal lookup below.
                    switch (Pont.SensPassage)
                    {
                        case (int)Pont.ESensPassage.Entree: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeEntree; break;
                        case (int)Pont.ESensPassage.Sortie: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeSortie; break;
                        default: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeAvecTare; break;
                    }
                    // Falls back to the terminal only when the bridge gave no direction. For
                    // example, a bridge set neither Entree nor Sortie, with an in-use terminal set
                    // Sortie, ends as PeseeSortie.
                    if (Pesee.saisieEtControlePourPeseeAutonome == Pesee.ETypePesee.PeseeAvecTare)
                    {
                        // Takes the first peripheral of the bridge group that is in use and is a
                        // ValmeTia.Borne. If none exists, the value stays PeseeAvecTare.
                        Peripherique aep = Pont.AMKGroupePeripherique.Peripherique.FirstOrDefault(w => w.EnCoursDUtilisation && w is ValmeTia.Borne);
                        if (aep != null)
                        {
                            // The group entry is resolved to the managed Borne by its Id. If that
                            // returns null, the PeseeAvecTare chosen from the bridge remains.
                            Borne Borne = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Borne>(aep.Id);
                            if (Borne != null)
                            {
                                // Same mapping as for the bridge, applied to the terminal's own
                                // direction. A terminal with neither direction sets PeseeAvecTare
                                // again.
                                switch (Borne.SensPassage)
                                {
                                    case (int)Borne.ESensPassage.Entree: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeEntree; break;
                                    case (int)Borne.ESensPassage.Sortie: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeSortie; break;
                                    default: Pesee.saisieEtControlePourPeseeAutonome = Pesee.ETypePesee.PeseeAvecTare; break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            try
            {
                // etapes collects steps in execution order. actions and controles are reassigned
                // with fresh lists for each region, so a step never shares its lists with a later
                // one.
                List<Etape> etapes = new List<Etape>();
                List<ActionEtape> actions;
                List<Controle> controles;

                #region Saisies LAPI
                try
                {
                    // A validation step is added only when the weighing was identified by the LAPI
                    // camera. Errors while building it are swallowed, and the process simply goes
                    // on without that step.
                    if (Pesee.IdentificationParCameraLAPI)
                    {
                        List<ActionEtape> actionsLAPI = new List<ActionEtape>();
                        actionsLAPI.Add(new ZennoTor.Actions.ActionAfficheMessage(false, true, false, ETypePeripherique.Borne, 3, 60004, false));
                        bool afficher_entree = true;
                        bool afficher_sortie = true;
                        // The camera's direction limits which choices the validation step offers.
                        // Entree turns off the exit flag, Sortie turns off the entry flag, and any
                        // other value leaves both on.
                        switch (Pesee.SensPassageCameraLAPI)
                        {
                            case (int)Pont.ESensPassage.Entree: afficher_sortie = false; break;
                            case (int)Pont.ESensPassage.Sortie: afficher_entree = false; break;
                        }

                        etapes.Add(new EtapeValidation(false,
                                                                    actionsLAPI,
                                                                    afficher_entree,
                                                                    afficher_sortie));
                    }
                }
                catch (Exception) { }
                #endregion

                #region Controles
                // First control step: planning, zone, passage direction, radioactivity and LAPI
                // checks run as one EtapeControle, in the order they are added. The same message
                // code is sent to the terminal and to the display.
                actions = new List<ActionEtape>();
                controles = new List<Controle>();
                controles.Add(new ControleUnique(Pont.FonctionExecuteControlePlanning));
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleZone));
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleSensPassage));
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleRadioactivite));
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleLAPI));
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60016, true));
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60016));
                // controles was just filled with five checks, so this step is always added here.
                if (controles.Count > 0)
                    etapes.Add(new EtapeControle(false, actions, controles));
                #endregion

                #region SaisiePoidsActivite
                // When the Pesee reports an unknown activity, an activity input step is inserted
                // before the movement inputs, so later inputs are built for a known activity.
                if (Pesee.PAActiviteInconnue())
                {
                    List<ActionEtape> actions3 = new List<ActionEtape>();
                    List<Saisie> saisies3 = GestionSaisies.ConstructionSaisieActivite(Pont.FonctionGetListe, Pont.FonctionValidationSaisie);
                    etapes.Add(new EtapeSaisie(false, actions3, saisies3));
                }
                #endregion

                #region SaisieInformationMouvement
                actions = new List<ActionEtape>();
                // The movement inputs come from the Pesee itself, so the set of fields depends on
                // that weighing. The bridge supplies the list provider and the validation
                // callback.
                List<Saisie> saisies = GestionSaisies.ConstructionSaisies(Pesee, Pont.FonctionGetListe, Pont.FonctionValidationSaisie);
                etapes.Add(new EtapeSaisie(false, actions, saisies));
                #endregion

                #region EtapePesage
                // Weighing step: two message codes go to both the terminal and the display, with a
                // short timed pause from the bridge's setting. The last constructor argument is
                // passed as 10.
                actions = new List<ActionEtape>();
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60006, true));
                actions.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 3, 60007, true));
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60006));
                actions.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Afficheur, 0, 60007));
                actions.Add(new ActionTemporisation(true, false, true, Pont.TemporisationCourteMessage));
                etapes.Add(new EtapePesage(false,
                                                            actions,
                                                            10));
                #endregion

                #region Controle
                // Second control step, run after the weight is taken: overload and
                // movement-direction checks. Both need the weight that the previous step acquired.
                actions = new List<ActionEtape>();
                controles = new List<Controle>();
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleSurcharge));
                controles.Add(new ControleUnique(Pont.FonctionExecuteControleSensMouvement));
                if (controles.Count > 0)
                    etapes.Add(new EtapeControle(false, actions, controles));
                #endregion

                #region Attente acquittement pont quai chargement
                // The transfer-quay steps exist only when the quay manager singleton is active,
                // and they sit between the weight checks and the recording.
                if (GestionQuaiTransfert.GetInstance().Active)
                {
                    // When entry acknowledgement is enabled, a wait-for-loading-quay control comes
                    // first. It is the only control step here built with true as its first
                    // argument.
                    if (GestionQuaiTransfert.GetInstance().acquittementPeseeEntree)
                    {
                        List<ActionEtape> actions1 = new List<ActionEtape>();
                        List<Controle> controles1 = new List<Controle>();
                        controles1.Add(new ControleUnique(Pont.FonctionExecuteControleAttenteQuaiChargement));
                        etapes.Add(new EtapeControle(true, actions1, controles1));
                    }
                    List<ActionEtape> actions2 = new List<ActionEtape>();
                    List<Controle> controles2 = new List<Controle>();
                    // The blocking loading-quay control is added whenever the quay is active,
                    // whether or not the acknowledgement wait was added.
                    controles2.Add(new ControleUnique(Pont.FonctionExecuteControleBloquantQuaiChargement));
                    etapes.Add(new EtapeControle(false, actions2, controles2));
                }
                #endregion

                #region Enregistrement
                // Recording comes after all checks and quay gates, so a weighing stopped earlier
                // by a control step is never reached here. Pont.FonctionEnregistrement does the
                // saving.
                List<ActionEtape> actions5 = new List<ActionEtape>();
                etapes.Add(new EtapeEnregistrement(false, actions5, Pont.FonctionEnregistrement));
                #endregion

                #region Etape quai de transfert
                // Only an entry weighing with an active quay gets the routing control toward the
                // upper or lower quay. It is followed by an input step whose input list is empty.
                if (GestionQuaiTransfert.GetInstance().Active && Pesee.TypePesee == Pesee.ETypePesee.PeseeEntree)
                {
                    List<ActionEtape> actions1 = new List<ActionEtape>();
                    List<Controle> controles1 = new List<Controle>();
                    controles1.Add(new ControleUnique(Pont.FonctionProcessusEntreeVersHautQuai));
                    controles1.Add(new ControleUnique(Pont.FonctionProcessusEntreeVersBasQuai));
                    etapes.Add(new EtapeControle(false, actions1, controles1));

                    List<ActionEtape> actions2 = new List<ActionEtape>();
                    List<Saisie> saisies2 = new List<Saisie>();
                    etapes.Add(new EtapeSaisie(false, actions2, saisies2));
                }
                #endregion

                #region ImpressionPesee
                // The weighing ticket is printed on the terminal through Pont.ImpressionPesee,
                // with a short timed pause taken from the bridge setting.
                List<ActionEtape> actions6 = new List<ActionEtape>();
                List<ZennoTor.Impressions.Impression> impressions = new List<ZennoTor.Impressions.Impression>();
                impressions.Add(new ZennoTor.Impressions.Impression(ETypePeripherique.Borne, true, null, 0, Pont.ImpressionPesee));
                actions6.Add(new ActionTemporisation(false, true, false, Pont.TemporisationCourteMessage));
                etapes.Add(new EtapeImpression(false, actions6, impressions));
                #endregion

                #region AttenteEvacuation
                // Evacuation step: when the quay is active, a separate control step showing the
                // destination is added before it. Otherwise message 60009 is shown on the terminal
                // and display within the evacuation step itself.
                actions = new List<ActionEtape>();
                if (GestionQuaiTransfert.GetInstance().Active)
                {
                    List<ActionEtape> actions1 = new List<ActionEtape>();
                    List<Controle> controles1 = new List<Controle>();
                    controles1.Add(new ControleUnique(Pont.AfficheMessageDestination));
                    etapes.Add(new EtapeControle(false, actions1, controles1));
                }
                else
                {
                    actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60009));
                    actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60009));
                }
                // Release relays for type PL are set on the terminal, the I/O module and the
                // indicator for every weighing, before the type-specific relays below.
                actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_PL, true, true));
                actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_PL, true, true));
                actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_PL, true));
                try
                {
                    // Each barrier of the bridge group gets its own open action only if the rules
                    // below allow it. Barriers that fail to resolve to a managed Barriere are
                    // skipped.
                    IEnumerable<Peripherique> result = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is LanbeNo.Barriere);
                    if (result != null)
                        foreach (RalroTix.Peripherique w in result)
                        {
                            Barriere Barriere = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Barriere>(w.Id);
                            if (Barriere != null)
                            {
                                bool ouvrir = false;
                                // A barrier tied to a terminal opens only when that terminal is
                                // the first in-use terminal of the bridge. Its direction setting
                                // is then ignored. With no in-use terminal it stays shut.
                                if (Barriere.Borne_Id != null)
                                {
                                    Peripherique Pborne = Pont.AMKGroupePeripherique.Peripherique.Where(x => x.EnCoursDUtilisation && x is ValmeTia.Borne).FirstOrDefault();
                                    if (Pborne != null)
                                    {
                                        Borne borne = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Borne>(Pborne.Id);
                                        if (borne != null)
                                        {
                                            if (borne.Id == Barriere.Borne_Id)
                                                ouvrir = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // A barrier without a terminal opens according to its opening
                                    // direction and the weighing type. For example, EntreeEtTare
                                    // opens for PeseeEntree or PeseeAvecTare but not for
                                    // PeseeSortie. An autonomous weighing matches only the default
                                    // case.
                                    switch (Barriere.SensPassageOuverture)
                                    {
                                        case (int)Barriere.ESensPassageOuverture.Entree:
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeEntree)
                                                ouvrir = true;
                                            break;
                                        case (int)Barriere.ESensPassageOuverture.Sortie:
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeSortie)
                                                ouvrir = true;
                                            break;
                                        case (int)Barriere.ESensPassageOuverture.Tare:
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeAvecTare)
                                                ouvrir = true;
                                            break;
                                        case (int)Barriere.ESensPassageOuverture.EntreeEtTare:
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeEntree || Pesee.TypePesee == Pesee.ETypePesee.PeseeAvecTare)
                                                ouvrir = true;
                                            break;
                                        case (int)Barriere.ESensPassageOuverture.SortieEtTare:
                                            if (Pesee.TypePesee == Pesee.ETypePesee.PeseeSortie || Pesee.TypePesee == Pesee.ETypePesee.PeseeAvecTare)
                                                ouvrir = true;
                                            break;
                                        // An opening direction outside the listed values always
                                        // opens the barrier.
                                        default:
                                            ouvrir = true;
                                            break;
                                    }
                                }
                                // The open command targets this barrier by id, so other barriers
                                // in the group are left as they are.
                                if (ouvrir)
                                    actions.Add(new ActionPeripherique(true, false, false, ETypePeripherique.Barriere, "OuvrirSiNonBloquee", null, null, Barriere.RalroTix.Id));
                            }
                        }
                }
                catch (Exception)
                {
                    // If scanning the barriers throws, one untargeted open command is added
                    // instead, so the vehicle is not left without a barrier action.
                    actions.Add(new ActionPeripherique(true, false, false, ETypePeripherique.Barriere, "OuvrirSiNonBloquee", null));
                }
                // Type-specific release relays. An autonomous weighing gets all three (entry, exit
                // and tare), each on the terminal, I/O module and indicator. The other types get
                // only their own three. Inconnu adds none.
                switch (Pesee.TypePesee)
                {
                    case Pesee.ETypePesee.PeseeAutonome:
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Entree, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Entree, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Entree, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Sortie, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Sortie, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Sortie, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Tare, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Tare, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Tare, true));
                        break;
                    case Pesee.ETypePesee.PeseeEntree:
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Entree, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Entree, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Entree, true));
                        break;
                    case Pesee.ETypePesee.PeseeSortie:
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Sortie, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Sortie, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Sortie, true));
                        break;
                    case Pesee.ETypePesee.PeseeAvecTare:
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Tare, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Tare, true, true));
                        actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Tare, true));
                        break;
                    case Pesee.ETypePesee.Inconnu:
                        break;
                }
                // Both ways of ending the evacuation wait are optional and independent. evac is 27
                // only when EvacuationPontParESC is on, and temp carries the bridge's evacuation
                // delay only when EvacuationPontParTemporisation is on. Each stays null otherwise.
                byte? evac = null;
                int? temp = null;
                if (Pont.EvacuationPontParESC)
                    evac = 27;
                if (Pont.EvacuationPontParTemporisation)
                    temp = Pont.TemporisationEvacuationPont;
                etapes.Add(new EtapeAttenteEvacuation(false, actions, evac, temp));
                #endregion

                // The process is identified as 101 with the name "PESAGE" and carries every step
                // appended above.
                return new ZennoTor.Process(101, "PESAGE", etapes);
            }
            catch (Exception e)
            {
                // The log source is built from the current stack frame's method, as type name and
                // method name. It sits alongside the exception message.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }
            // Reached only after an exception while building steps, so the caller always gets a
            // runnable process.
            return getProcessErreur(Pont);
        }

        /// <summary>
        /// Builds the fallback "ERREUR" process (102): one evacuation step that shows message 60007
        /// on the terminal and display, then waits TemporisationMessage. It applies the same
        /// optional end-of-wait rules as the normal evacuation.
        /// </summary>
        public static ZennoTor.Process getProcessErreur(Pont Pont)
        {
            List<Etape> etapes = new List<Etape>();
            try
            {
                #region Messages d'erreur
                List<ActionEtape> actions = new List<ActionEtape>();
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60007, true));
                actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60007));
                actions.Add(new ActionTemporisation(true, false, false, Pont.TemporisationMessage));
                byte? evac = null;
                int? temp = null;
                if (Pont.EvacuationPontParESC)
                    evac = 27;
                if (Pont.EvacuationPontParTemporisation)
                    temp = Pont.TemporisationEvacuationPont;
                etapes.Add(new EtapeAttenteEvacuation(false, actions, evac, temp));
                #endregion
            }
            catch (Exception e)
            {
                // If even this fails, the error is logged and the process is returned with
                // whatever steps were added, possibly none.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }
            return new ZennoTor.Process(102, "ERREUR", etapes);
        }

        #region Méthode PesageManuel
        /// <summary>
        /// Takes a stable weight on demand without saving a weighing, and reports the gross weight
        /// and DSD number through the result. Flags are set step by step, so the first false flag
        /// shows where the attempt stopped.
        /// </summary>
        public static void PrisePoidsImmobiliteManuel(Pont Pont, ref ResultatPrisePoidsImmobilite ResultatPrisePoidsImmobilite)
        {
            if (Pont != null)
            {
                ResultatPrisePoidsImmobilite.PontExiste = true;
                if (Pont.Actif && !Pont.getHorsService())
                {
                    // PontDisponible is set together with PontActif, right after the active and
                    // in-service check.
                    ResultatPrisePoidsImmobilite.PontActif = true;
                    ResultatPrisePoidsImmobilite.PontDisponible = true;
                    int IdReservation = -1;
                    // Reserves the bridge for one minute. IdReservation starts at -1 and is filled
                    // by the call. Every path after a successful reservation ends in
                    // finReservation.
                    if (Pont.demandeReservation(new TimeSpan(0, 1, 0), ref IdReservation))
                    {
                        ResultatPrisePoidsImmobilite.ReservationRessourcePont = true;
                        int wait = 0;
                        // Polls up to 50 times every 200 ms, at most about 10 seconds, until the
                        // bridge's general process reaches its reservation step. The code carries
                        // on after the limit even if that step was never seen.
                        for (int i = 0; i < 50; i++)
                        {
                            wait += 200;
                            System.Threading.Thread.Sleep(200);
                            if (Pont.AMKProcessGeneral.EtapeEnCours is EtapeReservationRessource)
                                break;
                        }

                        // All terminals of the group are collected, but only the first indicator
                        // is used. A missing or inactive indicator releases the reservation at
                        // once.
                        List<Peripherique> bornes = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is ValmeTia.Borne).ToList();
                        ElroVex.Indicateur indicateur = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is ElroVex.Indicateur).FirstOrDefault() as ElroVex.Indicateur;
                        if (indicateur != null && indicateur.Actif)
                        {
                            ResultatPrisePoidsImmobilite.IndicateurDisponible = true;

                            Etape etapeApres = null;
                            // Terminals show the operator-weighing message in a background task,
                            // so the indicator read below does not wait for them. Only active
                            // terminals are written to.
                            Task tbornes = new Task(() =>
                            {
                                foreach (Peripherique w in bornes)
                                {
                                    ValmeTia.Borne borne = w as ValmeTia.Borne;
                                    if (borne.Actif)
                                        borne.AfficheMessage(3, MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PeseeOperateurEnCours));
                                }
                            });
                            tbornes.Start();

                            EReponseFonction eReponse = EReponseFonction.ErreurInconnue;
                            // Up to three attempts at a stable weight, 250 ms apart after each
                            // failure. eReponse starts as ErreurInconnue, so success must come
                            // from an actual read.
                            for (int i = 0; i < 3; i++)
                            {
                                eReponse = indicateur.PoidsImmobilite();
                                if (eReponse == EReponseFonction.FonctionReussie)
                                    break;
                                System.Threading.Thread.Sleep(250);
                            }
                            if (eReponse == EReponseFonction.FonctionReussie)
                            {
                                ResultatPrisePoidsImmobilite.PesageImmobilite = true;

                                // Indicator values are copied into locals right after the
                                // successful read, so later reads on the indicator cannot change
                                // what is reported.
                                decimal indicateur_pBrut = indicateur.pBrut;
                                decimal indicateur_pTare = indicateur.pTare;
                                decimal indicateur_pNet = indicateur.pNet;
                                DateTime indicateur_pDateHeure = indicateur.pDateHeure;
                                int indicateur_noDSD = indicateur.noDSD;

                                // Only the gross weight and DSD number are returned. Tare, net and
                                // timestamp are read but not put into the result.
                                ResultatPrisePoidsImmobilite.Poids = indicateur_pBrut;
                                ResultatPrisePoidsImmobilite.NoDSD = indicateur_noDSD;

                                // On success the reservation is released in the background after
                                // TemporisationMessage, leaving the bridge's message up. On
                                // failure it is released immediately.
                                Task titem = new Task(() =>
                                {
                                    System.Threading.Thread.Sleep(Pont.TemporisationMessage);
                                    Pont.finReservation(IdReservation, etapeApres);
                                });
                                titem.Start();
                            }
                            else
                                Pont.finReservation(IdReservation, etapeApres);
                        }
                        else
                            Pont.finReservation(IdReservation);
                    }
                }
            }
        }

        /// <summary>
        /// Full manual weighing: reserves the bridge, reads a stable weight, builds a Pesee from
        /// FHPesees and PAActivite_Id, runs the radioactivity and overload checks, saves, and then
        /// prepares the evacuation step. The result flags record each stage reached. The
        /// reservation is always released after TemporisationMessage once it was granted.
        /// </summary>
        public static void PesageManuel(Pont Pont, int? Borne_Id, EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, ref ResultatPesage ResultatPesage, List<DataImpression> Impressions, List<DataAction> Actions)
        {
            if (Pont != null)
            {
                ResultatPesage.PontExiste = true;
                if (Pont.Actif && !Pont.getHorsService())
                {
                    ResultatPesage.PontActif = true;
                    {
                        ResultatPesage.PontDisponible = true;
                        int IdReservation = -1;
                        // Same one-minute reservation and up-to-10-second wait for the reservation
                        // step as PrisePoidsImmobiliteManuel.
                        if (Pont.demandeReservation(new TimeSpan(0, 1, 0), ref IdReservation))
                        {
                            ResultatPesage.ReservationRessourcePont = true;
                            int wait = 0;
                            for (int i = 0; i < 50; i++)
                            {
                                wait += 200;
                                System.Threading.Thread.Sleep(200);
                                if (Pont.AMKProcessGeneral.EtapeEnCours is EtapeReservationRessource)
                                    break;
                            }

                            List<Peripherique> bornes = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is ValmeTia.Borne).ToList();
                            ElroVex.Indicateur indicateur = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is ElroVex.Indicateur).FirstOrDefault() as ElroVex.Indicateur;
                            // etapeApres stays null unless the weighing is saved and the
                            // evacuation step is built. The delayed release at the end passes
                            // whatever it holds.
                            Etape etapeApres = null;
                            if (indicateur != null && indicateur.Actif)
                            {
                                ResultatPesage.IndicateurDisponible = true;

                                Task tbornes = new Task(() =>
                                {
                                    foreach (Peripherique w in bornes)
                                    {
                                        ValmeTia.Borne borne = w as ValmeTia.Borne;
                                        if (borne.Actif)
                                            borne.AfficheMessage(3, MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PeseeOperateurEnCours));
                                    }
                                });
                                tbornes.Start();


                                EReponseFonction eReponse = EReponseFonction.ErreurInconnue;
                                for (int i = 0; i < 3; i++)
                                {
                                    eReponse = indicateur.PoidsImmobilite();
                                    if (eReponse == EReponseFonction.FonctionReussie)
                                        break;
                                    System.Threading.Thread.Sleep(250);
                                }
                                if (eReponse == EReponseFonction.FonctionReussie)
                                {
                                    ResultatPesage.PesageImmobilite = true;

                                    decimal indicateur_pBrut = indicateur.pBrut;
                                    decimal indicateur_pTare = indicateur.pTare;
                                    decimal indicateur_pNet = indicateur.pNet;
                                    DateTime indicateur_pDateHeure = indicateur.pDateHeure;
                                    int indicateur_noDSD = indicateur.noDSD;

                                    // The Pesee is built only after a successful stable read, from
                                    // the caller's record and activity id.
                                    Pesee Pesee = new Pesee(FHPesees, true, PAActivite_Id, false);
                                    try
                                    {
                                        // Axle weights are set only if the indicator offers axle
                                        // reading. Errors there are swallowed, so a weighing
                                        // without axles still goes on.
                                        if (indicateur.FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureEssieux))
                                            Pesee.setEssieux(indicateur_pBrut, indicateur.essieux);
                                    }
                                    catch (Exception) { }
                                    // The copied weights, DSD number and timestamp, together with
                                    // the bridge group and indicator, fill the Pesee before any
                                    // check runs.
                                    Pesee.setPesee(indicateur_noDSD, indicateur_pBrut, indicateur_pTare, indicateur_pNet, indicateur_pDateHeure, Pont.AMKGroupePeripherique, indicateur);

                                    // When the radioactivity check fails, nothing is saved and no
                                    // failure flag is set. Only IndicateurDisponible and
                                    // PesageImmobilite show how far it got.
                                    if (GestionMouvement.ControleRadioactivite(Pesee, true))
                                    {
                                        decimal Surcharge = 0;
                                        // The overload check receives the gross weight and fills
                                        // Surcharge by ref. Surcharge is set false only when the
                                        // check passes, and true in the else branch.
                                        if (GestionMouvement.ControleSurchage(Pesee, indicateur_pBrut, true, ref Surcharge))
                                        {
                                            ResultatPesage.Surcharge = false;
                                            // Saving returns false on failure. For an exit
                                            // weighing the else branch then works out why.
                                            if (Pesee.EnregistrementEnBaseDeDonnees(false))
                                            {
                                                ResultatPesage.EnregistrementEnBaseDeDonnees = true;
                                                ResultatPesage.FHMouvement_Id = Pesee.Id;

                                                try
                                                {
                                                    // For an exit weighing on a bridge linked to at
                                                    // least one access point, the open entry access
                                                    // record of the same badge or vehicle is turned into
                                                    // an exit, stamped with DateHeure2. Any error here
                                                    // is swallowed.
                                                    var pontOrigines = GroupesPeripheriques.GestionGroupesPeripheriques.getGroupesPeripheriques<PointAcces>().Where(w => ((PointAcces)w).PMPont_Id == Pont.Id);
                                                    if (pontOrigines != null && pontOrigines.Count() > 0 && Pesee.TypePesee == Pesee.ETypePesee.PeseeSortie)
                                                    {
                                                        using (workEntities entities = new workEntities())
                                                        {
                                                            // Matches the first non-cancelled entry access by
                                                            // badge id or vehicle id. When none matches, nothing
                                                            // is updated.
                                                            EvbeRel.Work.FHAcces acces = entities.FHAcces.FirstOrDefault(w => w.Type == (int)EvbeRel.Work.FHAcces.EType.Entree
                                                                                                                                && w.Annule == false
                                                                                                                                && (w.FGBadge_Id == Pesee.FGBadge.Id || w.FGVehicule_Id == Pesee.FGVehicule.Id));
                                                            if (acces != null)
                                                            {
                                                                acces.Type = (int)EvbeRel.Work.FHAcces.EType.Sortie;
                                                                acces.DateHeure2 = Pesee.DateHeure2;
                                                                Repository<EvbeRel.Work.FHAcces>.Update(entities, acces);
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception) { }

                                                // Each requested print runs in one background task,
                                                // and only when the Pesee has an activity. A null
                                                // list skips printing, and an empty list starts a
                                                // task that prints nothing.
                                                if (Impressions != null)
                                                {
                                                    Task timpressions = new Task(() =>
                                                    {
                                                        Impressions impressions = new Impressions(Pesee);
                                                        foreach (DataImpression dataImpression in Impressions)
                                                        {
                                                            if (Pesee.PAActivite != null)
                                                                impressions.LanceImpressionManuelle(Pesee.PAActivite.Id, dataImpression);
                                                        }
                                                    });
                                                    timpressions.Start();
                                                }

                                                #region Bornes, écrans, imprimantes, barrières
                                                try
                                                {
                                                    List<ActionEtape> actions = new List<ActionEtape>();
                                                    // With random-code identification on this bridge and
                                                    // a code present, the terminal alternates between
                                                    // the identifier text with the code and the
                                                    // wait-for-evacuation message.
                                                    if (Pont.IdentificationParCodeAleatoireSurUnPont && Pesee.CodeAleatoire.HasValue)
                                                    {
                                                        List<string> messages = new List<string>();
                                                        messages.Add(MessagesBorne.GetMessageConstruit(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Identifiant), Pesee.CodeAleatoire.ToString(), " ", false));
                                                        messages.Add(MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.AttenteEvacuationPont));
                                                        actions.Add(new ActionAfficheMessageAlternant(false, false, false, true, ETypePeripherique.Borne, 3, messages, 3, false));
                                                    }
                                                    actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60009, false));
                                                    actions.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60009));
                                                    // Terminal relays receive Borne_Id, while the I/O
                                                    // module and indicator relays do not. Unlike
                                                    // getProcess, the barrier open command here is
                                                    // untargeted.
                                                    actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_PL, true, false, Borne_Id));
                                                    actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_PL, true, false));
                                                    actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_PL, true));
                                                    actions.Add(new ActionPeripherique(true, false, false, ETypePeripherique.Barriere, "OuvrirSiNonBloquee", null));
                                                    // Same rule as getProcess: autonomous gets the
                                                    // entry, exit and tare relays, each other type gets
                                                    // only its own, and Inconnu gets none.
                                                    switch (Pesee.TypePesee)
                                                    {
                                                        case Pesee.ETypePesee.PeseeAutonome:
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Entree, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Entree, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Entree, true));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Sortie, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Sortie, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Sortie, true));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Tare, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Tare, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Tare, true));
                                                            break;
                                                        case Pesee.ETypePesee.PeseeEntree:
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Entree, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Entree, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Entree, true));
                                                            break;
                                                        case Pesee.ETypePesee.PeseeSortie:
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Sortie, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Sortie, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Sortie, true));
                                                            break;
                                                        case Pesee.ETypePesee.PeseeAvecTare:
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.Autorisation_evacuation_Tare, true, false, Borne_Id));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.Autorisation_evacuation_Tare, true, false));
                                                            actions.Add(new ActionRelais(true, false, false, ETypePeripherique.Indicateur, ETypeActionRelais.Autorisation_evacuation_Tare, true));
                                                            break;
                                                        case Pesee.ETypePesee.Inconnu:
                                                            break;
                                                    }
                                                    byte? evac = null;
                                                    int? temp = null;
                                                    if (Pont.EvacuationPontParESC)
                                                        evac = 27;
                                                    if (Pont.EvacuationPontParTemporisation)
                                                        temp = Pont.TemporisationEvacuationPont;
                                                    // The evacuation step is not added to any process
                                                    // here. It is kept in etapeApres and handed to
                                                    // finReservation when the reservation ends.
                                                    etapeApres = new EtapeAttenteEvacuation(false, actions, evac, temp);
                                                }
                                                catch (Exception) { }
                                                #endregion

                                                #region Enregistrement nouveau véhicule
                                                try
                                                {
                                                    // New vehicles are registered from this Pesee only
                                                    // when the global parameter allows it. Failures are
                                                    // swallowed after the save has already succeeded.
                                                    if (Parametres.EnregistrementDesNouveauxVehicules)
                                                    {
                                                        GestionVehicule.enregistrementNouveauVehicule(Pesee);
                                                    }
                                                }
                                                catch (Exception) { }
                                                #endregion
                                            }
                                            else
                                            {
                                                // Only exit weighings are diagnosed. A missing first
                                                // weighing takes priority over a second weighing
                                                // already done, and only the second case reports the
                                                // Pesee id.
                                                if (Pesee.TypePesee == Pesee.ETypePesee.PeseeSortie)
                                                {
                                                    if (Pesee.PremierePeseeInexistante())
                                                    {
                                                        ResultatPesage.PremierePeseeInexistante = true;
                                                    }
                                                    else if (Pesee.DeuxiemePeseeDejaEffectuee())
                                                    {
                                                        ResultatPesage.DeuxiemePeseeDejaEffectuee = true;
                                                        ResultatPesage.FHMouvement_Id = Pesee.Id;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ResultatPesage.Surcharge = true;
                                        }

                                    }
                                }
                            }

                            // Runs whenever the reservation was granted, including after failed
                            // reads or checks. It waits TemporisationMessage, then releases with
                            // etapeApres.
                            Task titem = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Pont.TemporisationMessage);
                                Pont.finReservation(IdReservation, etapeApres);
                            });
                            titem.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a weighing from a weight typed in by hand, with no bridge, indicator or checks.
        /// Prints run synchronously on the calling thread. Failure diagnosis for exit weighings
        /// matches PesageManuel.
        /// </summary>
        public static void PesageAvecSaisiePoids(EvbeRel.Work.FHPesees FHPesees, string PAActivite_Id, ref ResultatPesage ResultatPesage, List<DataImpression> Impressions, List<DataAction> Actions)
        {
            Pesee Pesee = new Pesee(FHPesees, true, PAActivite_Id, false);

            // A record number above zero is kept. Zero or a negative number sets Numero to null,
            // so the save step decides the number.
            if (FHPesees.Numero > 0)
                Pesee.Numero = FHPesees.Numero;
            else
                Pesee.Numero = null;
            // A non-empty creation site id is copied to the Pesee. Its designation is looked up
            // and written onto FHPesees, and lookup errors are swallowed.
            if (FHPesees.V_SiteCreation_Id != null && FHPesees.V_SiteCreation_Id.Length > 0)
            {
                Pesee.SiteId = FHPesees.V_SiteCreation_Id;
                try
                {
                    EvbeRel.Work.V_Site site = Repository<EvbeRel.Work.V_Site>.GetFirstOrDefault(w => w.Id == FHPesees.V_SiteCreation_Id);
                    if (site != null)
                        FHPesees.V_SiteCreation_Designation = site.Designation;
                }
                catch (Exception) { }
            }

            // Only a successful save sets the result id and triggers prints.
            if (Pesee.EnregistrementEnBaseDeDonnees(false))
            {
                ResultatPesage.EnregistrementEnBaseDeDonnees = true;
                ResultatPesage.FHMouvement_Id = Pesee.Id;
                if (Impressions != null)
                {
                    // Prints are started only when the Pesee has an activity, using that
                    // activity's id for each requested print.
                    Impressions impressions = new Impressions(Pesee);
                    foreach (DataImpression dataImpression in Impressions)
                    {
                        if (Pesee.PAActivite != null)
                            impressions.LanceImpressionManuelle(Pesee.PAActivite.Id, dataImpression);
                    }
                }
            }
            else
            {
                // For an exit weighing whose save failed, a missing first weighing is reported
                // before any check for a second weighing already done.
                if (Pesee.TypePesee == Pesee.ETypePesee.PeseeSortie)
                {
                    if (Pesee.PremierePeseeInexistante())
                    {
                        ResultatPesage.PremierePeseeInexistante = true;
                        return;
                    }
                    else if (Pesee.DeuxiemePeseeDejaEffectuee())
                    {
                        ResultatPesage.DeuxiemePeseeDejaEffectuee = true;
                        ResultatPesage.FHMouvement_Id = Pesee.Id;
                    }
                }
            }
        }
        #endregion
    }
}
