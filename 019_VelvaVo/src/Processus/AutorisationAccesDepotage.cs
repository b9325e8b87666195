/*
 * Builds the step sequences for the access process at a dumping point, along with its error
 * fallback. getProcess appends steps in a fixed order. First comes a check step that holds the
 * group's control functions and its message, recording, relay and timing actions. An input step
 * follows when the passage has no activity yet. Then comes an evacuation wait step, with a relay
 * control step placed before or after it depending on whether the access point has a PMPont_Id. If
 * building fails, the exception is logged as an event and the single-step process from
 * getProcessErreur is returned instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RalroTix.GroupesPeripheriques;
using ZennoTor;
using ZennoTor.Actions;
using ZennoTor.Controles;
using ZennoTor.Saisies;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Historiques;
using VelvaVo.Processus.Etapes;
using RalroTix;
using VelvaVo.Gestion;
using GroupePeripherique = VelvaVo.GroupesPeripheriques.GroupePeripherique;
using PointAcces = VelvaVo.GroupesPeripheriques.PointAcces;
using Pont = VelvaVo.GroupesPeripheriques.Pont;
using Process = ZennoTor.Process;

namespace VelvaVo.Processus
{
    public static class AutorisationAccesDepotage
    {
        /// <summary>
        /// Retourne le processus d'accès au point de depotage
        /// </summary>
        /// <param name="GroupePeripherique">Groupe peripherique</param>
        /// <param name="Passage">Premier passage</param>
        /// <returns>Processus > Etape > (Controle, Action)</returns>
        public static Process getProcess(GroupePeripherique GroupePeripherique, Acces Passage)
        {
            // A failure anywhere in building is caught below and logged, and the error process is
            // returned instead of the exception propagating.
            try
            {
                // The order of Add calls on this list fixes the order of the steps in the returned
                // Process.
                List<Etape> process = new List<Etape>();


                #region LISTE ACTIONS PROCESSUS
                // Holds the actions of the step currently being built; it is replaced with a new
                // list for the evacuation step, so the check step keeps its own list.
                List<ActionEtape> actionEtape = new List<ActionEtape>();
                List<Controle> actionControle = new List<Controle>();

                /*##########################################################################################*/
                /*          C H E C K                                                                       */
                /*##########################################################################################*/
                #region CHECK
                actionControle.Add(new ControleUnique(GroupePeripherique.FonctionExecuteControlePlanning));
                actionControle.Add(new ControleUnique(GroupePeripherique.FonctionExecuteControleZone));
                actionControle.Add(new ControleUnique(GroupePeripherique.FonctionExecuteControleSensPassage));
                actionControle.Add(new ControleUnique(GroupePeripherique.FonctionExecuteControleRadioactivite));
                // The dumping control exists only on PointAcces, so other group types get the same
                // control list without it.
                if (GroupePeripherique is PointAcces)
                    actionControle.Add(new ControleUnique((GroupePeripherique as PointAcces).FonctionExecuteControleDepotage));
                actionControle.Add(new ControleUnique(GroupePeripherique.FonctionExecuteControleLAPI));

                // Messages are paired by device type, Borne then Afficheur, with the same message
                // number; only the Borne variant passes 3 and a trailing true.
                actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60016, true));
                actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60016));
                actionEtape.Add(new ActionUnique(false, true, false, GroupePeripherique.FonctionEnregistrementAcces));
                // When apport management is inactive, a second message pair follows the recording.
                // When it is active, only the relay and timing actions follow.
                if (!Gestion.GestionApport.GetInstance().Active)
                {
                    actionEtape.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Borne, 3, 60022, true));
                    actionEtape.Add(new ActionAfficheMessage(false, false, true, ETypePeripherique.Afficheur, 0, 60022));
                }
                actionEtape.Add(new ActionRelais(false, false, true, ETypePeripherique.Borne, ETypeActionRelais.EcranPont, true, true));
                actionEtape.Add(new ActionRelais(false, false, true, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.EcranPont, true));
                actionEtape.Add(new ActionTemporisation(false, false, true, GroupePeripherique.TemporisationMessage));

                // Both lists gathered above become the content of the single check step.
                process.Add(new EtapeControle(false, actionEtape, actionControle));
                #endregion
                /*##########################################################################################*/
                /*          S A I S I E S                                                                   */
                /*##########################################################################################*/
                #region SAISIES
                if (Passage.PAActivite == null)
                {
                    // The input step gets an empty action list; only the activity inputs built
                    // with null arguments fill it.
                    List<ActionEtape> actionEtapeSaisies = new List<ActionEtape>();
                    // INVOCATION DES SAISIES
                    List<Saisie> saisieActivite = GestionSaisies.ConstructionSaisieActivite(null, null);

                    // AJOUT D'UNE ETAPE DE SAISIE
                    process.Add(new EtapeSaisie(false, actionEtapeSaisies, saisieActivite));
                }
                #endregion
                /*##########################################################################################*/
                /*          E V A C U A T I O N                                                             */
                /*##########################################################################################*/
                #region EVACUATION
                actionEtape = new List<ActionEtape>();

                // Apport management state is read again here. When it is inactive, the evacuation
                // actions show a message, switch the green lights and send OuvrirSiNonBloquee to
                // the barrier.
                if (!Gestion.GestionApport.GetInstance().Active)
                {
                    actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60021, true));
                    actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60021));
                    actionEtape.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, ETypeActionRelais.FeuVert, true, true));
                    actionEtape.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, ETypeActionRelais.FeuVert, true));
                    // This control step is added straight to process rather than to actionEtape,
                    // so it lands before the evacuation wait step. A PointAcces with a PMPont_Id
                    // skips it and gets its relay control after the wait instead.
                    if (!(GroupePeripherique is PointAcces && (GroupePeripherique as PointAcces).PMPont_Id != null))
                        process.Add(new EtapeControle(false, new List<ActionEtape>(), new List<Controle>() { new ControleUnique(GroupePeripherique.FonctionActivationRelaisSpecifique) }));
                    actionEtape.Add(new ActionPeripherique(true, false, false, ETypePeripherique.Barriere, "OuvrirSiNonBloquee"));
                }

                // The delay stays null for a Pont without EvacuationPontParTemporisation, and
                // takes TemporisationEvacuationPont for a Pont that has it. It is 10 for any other
                // group type; for example, a PointAcces waits with a delay of 10.
                int? delaiEvacuationPont = null;
                if (GroupePeripherique is Pont)
                {
                    if ((GroupePeripherique as Pont).EvacuationPontParTemporisation)
                        delaiEvacuationPont = (GroupePeripherique as Pont).TemporisationEvacuationPont;
                }
                else
                    delaiEvacuationPont = 10; // Defaut, si ce n'est pas un Pont

                // The wait step carries the evacuation actions (empty when apport management is
                // active), a fixed byte 27 and the delay, which may be null.
                process.Add(new EtapeAttenteEvacuation(false, actionEtape, (byte)27, delaiEvacuationPont));

                // For a PointAcces with a PMPont_Id, the begin, relay and end functions run as one
                // control step after the wait. It is the only step here built with true as its
                // first argument.
                if (GroupePeripherique is PointAcces && (GroupePeripherique as PointAcces).PMPont_Id != null)
                    process.Add(new EtapeControle(true, new List<ActionEtape>(), new List<Controle>() { new ControleUnique((GroupePeripherique as PointAcces).FonctionDebutPointAccesPont), new ControleUnique(GroupePeripherique.FonctionActivationRelaisSpecifique), new ControleUnique((GroupePeripherique as PointAcces).FonctionFinPointAccesPont) }));
                #endregion
                #endregion

                // The normal access process is tagged 201 and ACCES; the error variant below uses
                // 202 and ERREUR.
                return new Process(201, "ACCES", process);
            }
            catch (Exception Exc)
            {
                // Frame 0 of a new StackTrace is the current method, so the event source reads as
                // the declaring class name, a dot and getProcess.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exc.Message, new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name + "." + new StackTrace().GetFrame(0).GetMethod().Name);
            }
            // Reached only after an exception, since the try block returns on success.
            return getProcessErreur(GroupePeripherique);
        }

        /// <summary>
        /// Retourne le processus d'erreur d'un processus d'accès
        /// </summary>
        /// <param name="GroupePeripherique">Groupe peripherique</param>
        /// <returns>Processus > Etape > (Controle, Action)</returns>
        public static Process getProcessErreur(GroupePeripherique GroupePeripherique)
        {
            // Declared outside the try, so a failure partway through still returns a Process
            // holding whatever steps were added, possibly none.
            List<Etape> process = new List<Etape>();
            try
            {
                List<ActionEtape> actionEtape = new List<ActionEtape>();
                actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60007, true));
                actionEtape.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60007));

                // The timing uses the group's TemporisationMessage, the same value the check step
                // uses after its messages.
                actionEtape.Add(new ActionTemporisation(true, false, false, GroupePeripherique.TemporisationMessage));
                // All error actions go into one EtapePontLibre step, which is the only step of
                // this process.
                process.Add(new EtapePontLibre(false, actionEtape));
            }
            catch (Exception Exc)
            {
                // Logged the same way as in getProcess. The exception is not rethrown, and the
                // process built so far is still returned.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exc.Message, new StackTrace().GetFrame(0).GetMethod().ReflectedType.Name + "." + new StackTrace().GetFrame(0).GetMethod().Name);
            }
            return new Process(202, "ERREUR", process);
        }
    }
}
