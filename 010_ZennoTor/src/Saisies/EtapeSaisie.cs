/*
 * Runs an ordered list of input prompts on a kiosk terminal, doing one small unit of work each
 * time Execute is called and returning EnCours until the list is finished. Each call looks at the
 * prompt at indiceSaisieEnCours. A missing, inactive or non-keyboard prompt is skipped in the
 * current direction. A SaisieClavier is either launched on the first active, in-use Borne of the
 * group (blank line, title, then a button, list or free-text capture) or, once launched, polled
 * for its state and then validated, retried or backed out of. The index, the direction flag
 * sensIndiceArriere and saisieAInitialiser persist between calls, and Initialisation resets them
 * before a new pass. The step succeeds when the index passes the end of the list, and fails when
 * it drops below zero, when no suitable Borne is found or when a capture cannot be launched.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor.Saisies
{
    /// <summary>
    /// The retry flag and action list go to the Etape base; every constructor and method of this
    /// class works only on the Saisie list and the three state fields.
    /// </summary>
    public class EtapeSaisie : Etape
    {
        /// <summary>
        /// Touches de saisie disponibles 
        /// </summary>
        public virtual List<Saisie> Saisie { get; private set; }

        /// <summary>
        /// Position in Saisie of the prompt being handled. It may reach -1 or Saisie.Count, which
        /// Execute turns into Echec or Reussie respectively.
        /// </summary>
        private Int32 _indiceSaisieEnCours = 0;
        /// <summary>
        /// Indice en cours des saisies
        /// </summary>
        public Int32 indiceSaisieEnCours
        {
            get { return _indiceSaisieEnCours; }
            set
            {
                // Si changement de l'indice de saisie, on initialise une nouvelle saisie
                if (_indiceSaisieEnCours != value)
                {
                    // Assigning the same value leaves the flag alone, so a capture already running
                    // on the same prompt keeps being polled instead of relaunched.
                    saisieAInitialiser = true;
                }
                _indiceSaisieEnCours = value;
            }
        }
        /// <summary>
        /// Direction used when skipping missing, inactive or non-keyboard prompts. It becomes true
        /// after the user backs out of a prompt, so skipping keeps moving toward index 0, and
        /// becomes false again once a prompt is accepted.
        /// </summary>
        private bool sensIndiceArriere = false;
        /// <summary>
        /// True when the current prompt must be launched on the terminal at the next Execute, false
        /// while a launched capture is being polled. It starts true so the first call launches.
        /// </summary>
        private bool saisieAInitialiser = true;

        public EtapeSaisie(bool RetenterSiEchec, List<ActionEtape> ActionEtape, List<Saisie> Saisie)
            : base(RetenterSiEchec, ActionEtape)
        {
            // The list is kept as given; a null or empty list makes Execute report Reussie
            // immediately.
            this.Saisie = Saisie;
        }

        public EtapeSaisie(List<Saisie> Saisie)
            : base(false, null)
        {
            // Builds a step with no retry and a null action list, for steps that only collect
            // input.
            this.Saisie = Saisie;
        }

        /// <summary>
        /// Callers keep invoking this until it returns something other than EnCours, because each
        /// call either skips one prompt, launches one capture or reads one capture state. Any
        /// exception escaping the body is queued as an event and reported as Echec.
        /// </summary>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            EResultatEtape resultatEtape = EResultatEtape.EnCours;

            // Skipping example: with three prompts where index 1 is inactive, a forward pass goes
            // from 0 to 1 on one call and from 1 to 2 on the next. After backing out of 2, the
            // index goes to 1 and then to 0, one call each.
            try
            {
                //On regarde si la liste des saisies est à nulle ou vide, dans ce cas on valide l'étape directement
                if (Saisie == null || Saisie.Count == 0)
                    resultatEtape = EResultatEtape.Reussie;
                else
                {
                    // Récupération de la saisie en cours
                    Saisie saisieEnCours = Saisie.ElementAtOrDefault(indiceSaisieEnCours);
                    // Saisie inexistante
                    if (saisieEnCours == null)
                        indiceSaisieEnCours = sensIndiceArriere ? indiceSaisieEnCours - 1 : indiceSaisieEnCours + 1;
                    // Saisie inactive
                    else if (!saisieEnCours.Active)
                        indiceSaisieEnCours = sensIndiceArriere ? indiceSaisieEnCours - 1 : indiceSaisieEnCours + 1;
                    // Saisie non null
                    else
                    {


                        // Si la saisie est une instance d'un type SaisieClavier
                        if (saisieEnCours is SaisieClavier)
                        {
                            // Recherche de la première borne utilisée et active
                            Peripherique peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne
                                                                                              && w.EnCoursDUtilisation).FirstOrDefault();
                            // Si on en a trouvé une on commence la saisie (la saisie se fait au clavier : ByteClavier ou touches)
                            if (peripherique != null)
                            {
                                // The query already required Actif, so this re-reads the same
                                // flag; if it reads false the step fails.
                                if (peripherique.Actif)
                                {
                                    // Polling branch: a capture was launched on an earlier call,
                                    // so the terminal is asked for its state instead of being
                                    // asked to start again.
                                    if (!saisieAInitialiser)
                                    {
                                        // The four slots are read back by position after the call:
                                        // abandoned flag, finished flag, too-many-digits flag,
                                        // then the typed value.
                                        object[] parametres = new object[4];
                                        // The terminal method is looked up by name on the runtime
                                        // type through reflection; GetMethod returns null if that
                                        // type has no public method of this name.
                                        CommandePeripherique commandeEtatSaisie = new CommandePeripherique(peripherique,
                                                          peripherique.GetType().GetMethod("LectureEtatSaisie"), parametres, false);
                                        // S'il n'y a pas de timeout
                                        if (GestionCommandes.Execute(commandeEtatSaisie, TimeoutCmdPeripherique))
                                        {
                                            // Si la commande nous a bien retourné un résultat
                                            if (commandeEtatSaisie.Retour != null)
                                            {
                                                // Si la commande s'est bien déroulée
                                                if (commandeEtatSaisie.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                {
                                                    // Lecture de la réponse de la commande Etat de Saisie
                                                    bool abandonnee = false;
                                                    bool termine = false;
                                                    // These defaults match the catch below. With
                                                    // trop_de_digits true and both other flags false,
                                                    // none of the branches further down changes any
                                                    // state, and the next call simply polls again.
                                                    bool trop_de_digits = true;
                                                    string valeur = "";
                                                    // Unboxing a null or non-bool slot to bool throws,
                                                    // which sends control to the catch and restores the
                                                    // neutral defaults.
                                                    try
                                                    {
                                                        abandonnee = (bool)parametres[0];
                                                        termine = (bool)parametres[1];
                                                        trop_de_digits = (bool)parametres[2];
                                                        valeur = (string)parametres[3];
                                                    }
                                                    catch (Exception)
                                                    {
                                                        abandonnee = false;
                                                        termine = false;
                                                        trop_de_digits = true;
                                                        valeur = "";
                                                    }
                                                    // Si la saisie a été abandonnée (appui Annul)
                                                    try
                                                    {
                                                        // termine is tested before abandonnee, so when both
                                                        // are set the step moves back rather than validating
                                                        // the value.
                                                        if (termine)
                                                        {
                                                            // On fait un retour en arrière dans la liste des saisies
                                                            saisieEnCours.EnCours = false;
                                                            // The setter sees a new value and sets
                                                            // saisieAInitialiser, so the previous prompt is
                                                            // relaunched on the next call. From index 0 this
                                                            // gives -1, and the check at the end of Execute
                                                            // fails the step.
                                                            indiceSaisieEnCours--;
                                                            // Backward direction makes any inactive prompts
                                                            // before this one be skipped downward until an
                                                            // active one or -1 is reached.
                                                            sensIndiceArriere = true;
                                                            // Affichage ligne vide
                                                            object[] parametresAffichage = new object[2];
                                                            parametresAffichage[0] = (saisieEnCours as SaisieClavier).NoLigneSaisie;
                                                            // The blank text is twice the terminal's line width
                                                            // in spaces, written at the capture line. For a
                                                            // 20-character line that is 40 spaces.
                                                            parametresAffichage[1] = new String(' ', (int)(peripherique as ValmeTia.Borne).nbCaracteresLigneAfficheur * 2);
                                                            CommandePeripherique commandeAffichageMessage = new CommandePeripherique(peripherique,
                                                                                    peripherique.GetType().GetMethod("AfficheMessage"), parametresAffichage, false);
                                                            // Queued without waiting, so its outcome does not
                                                            // affect the step result.
                                                            GestionCommandes.ExecuteAsync(commandeAffichageMessage);
                                                        }
                                                        // Si la saisie a été stoppée (validation, mais pas assez de digit)
                                                        else if (abandonnee)
                                                        {
                                                            // Affichage ligne vide
                                                            object[] parametresAffichage = new object[2];
                                                            parametresAffichage[0] = (saisieEnCours as SaisieClavier).NoLigneSaisie;
                                                            parametresAffichage[1] = new String(' ', (int)(peripherique as ValmeTia.Borne).nbCaracteresLigneAfficheur * 2);
                                                            CommandePeripherique commandeAffichageMessage = new CommandePeripherique(peripherique,
                                                                                    peripherique.GetType().GetMethod("AfficheMessage"), parametresAffichage, false);
                                                            // Like the wipe above, this is only queued, so it is
                                                            // not guaranteed to be done before ValidationSaisie
                                                            // and its actions run.
                                                            GestionCommandes.ExecuteAsync(commandeAffichageMessage);
                                                            // On indique que la saisie n'est plus en cours
                                                            saisieEnCours.EnCours = false;
                                                            // On valide la saisie en endectuant les actions de validation, s'il y en a, et on met à jour en cons^quence l'indice de saisie
                                                            Tuple<bool, List<ActionEtape>> actions = (saisieEnCours as SaisieClavier).ValidationSaisie(groupePeripherique, peripherique, valeur);
                                                            // Item1 tells whether the value is accepted and
                                                            // Item2 lists actions to run. The actions run
                                                            // whatever the verdict, and null entries are
                                                            // skipped.
                                                            if (actions.Item2 != null)
                                                            {
                                                                foreach (var action in actions.Item2)
                                                                {
                                                                    if (action != null) action.Execute(groupePeripherique);
                                                                }
                                                            }
                                                            if (actions.Item1)
                                                            {
                                                                // Moving forward makes the setter request a launch
                                                                // of the next prompt, and the direction is reset to
                                                                // forward.
                                                                indiceSaisieEnCours++;
                                                                sensIndiceArriere = false;
                                                            }
                                                            else
                                                            {
                                                                if (saisieEnCours.RetenterSiEchec)
                                                                {
                                                                    // The index does not change here, so the setter
                                                                    // would not raise the flag; setting it directly
                                                                    // makes the same prompt relaunch on the next call.
                                                                    // The early return also skips the end-of-list check
                                                                    // and the status message.
                                                                    saisieAInitialiser = true;
                                                                    return EResultatEtape.EnCours;
                                                                }                                                      
                                                                else return EResultatEtape.Echec;
                                                            }
                                                            
                                                        }

                                                        else
                                                        {
                                                            // Si pas assez de digit, on ne fait rien (on attend que l'utilisateur entre le bon nombre de digits) sinon on relance une saisie.
                                                            if (!trop_de_digits)
                                                            {
                                                                // Neither flag set and trop_de_digits false: the
                                                                // same prompt is relaunched on the next call. When
                                                                // trop_de_digits is true nothing changes and polling
                                                                // continues.
                                                                saisieEnCours.EnCours = false;
                                                                saisieAInitialiser = true;
                                                            }     
                                                        }
                                                    }
                                                    catch (Exception)
                                                    { }

                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Launch branch. ok records whether the chosen capture
                                        // command reported FonctionReussie; if it did not, the
                                        // step fails and saisieAInitialiser stays true.
                                        bool ok = false;
                                        // Affichage ligne vide
                                        object[] parametresAffichageValeur = new object[2];
                                        parametresAffichageValeur[0] = (saisieEnCours as SaisieClavier).NoLigneSaisie;
                                        parametresAffichageValeur[1] = new String(' ', (int)(peripherique as ValmeTia.Borne).nbCaracteresLigneAfficheur * 2);
                                        CommandePeripherique commandeAffichageValeur = new CommandePeripherique(peripherique, peripherique.GetType().GetMethod("AfficheMessage"), parametresAffichageValeur
                                                                                                                , false);
                                        // The capture line is blanked synchronously, waiting up to
                                        // TimeoutCmdPeripherique, before the title is sent. Its
                                        // result is ignored.
                                        GestionCommandes.Execute(commandeAffichageValeur, TimeoutCmdPeripherique);
                                        object[] parametresAffichage = new object[2];
                                        parametresAffichage[0] = (saisieEnCours as SaisieClavier).NoLigneTitre;
                                        // The title text comes from the message catalogue in the
                                        // group's language. TitreMessageId goes through
                                        // Convert.ToInt32, which throws on a non-numeric string,
                                        // and that ends in the outer catch with Echec.
                                        parametresAffichage[1] = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32((saisieEnCours as SaisieClavier).TitreMessageId));
                                        CommandePeripherique commandeAffichageMessage = new CommandePeripherique(peripherique,
                                                                                    peripherique.GetType().GetMethod("AfficheMessage"), parametresAffichage, false);
                                        GestionCommandes.ExecuteAsync(commandeAffichageMessage);

                                        // S'il y a des boutons et que la borne gère la liste de boutons
                                        if ((saisieEnCours as SaisieClavier).SaisieParBoutonsSiPossible && (peripherique as ValmeTia.Borne).gestionListeBoutons)
                                        {
                                            // Lancement de la commande de saisie de boutons
                                            object[] parametresListeBoutons = new object[1];
                                            // Buttons win over a list, and a list wins over free
                                            // text. Each mode needs both the prompt's flag and the
                                            // Borne's matching capability, otherwise the next mode
                                            // is tried.
                                            parametresListeBoutons[0] = (saisieEnCours as SaisieClavier).GetBoutons(groupePeripherique, peripherique);
                                            CommandePeripherique commandeListeBoutons = new CommandePeripherique(peripherique,
                                                                       peripherique.GetType().GetMethod("LanceSaisieBoutons"), parametresListeBoutons, false);
                                            if (GestionCommandes.Execute(commandeListeBoutons, TimeoutCmdPeripherique))
                                            {
                                                // Si la commande nous a bien retourné un résultat
                                                if (commandeListeBoutons.Retour != null)
                                                {
                                                    // Si la commande s'est bien déroulée
                                                    if (commandeListeBoutons.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisieEnCours.EnCours = true;
                                                        ok = true;
                                                        // The next call sees saisieAInitialiser false and
                                                        // goes to the polling branch instead of launching
                                                        // again.
                                                        saisieAInitialiser = false;
                                                    }
                                                }
                                            }
                                        }

                                        // S'il y a une liste à afficher à la place et que la borne gère la liste
                                        else if ((saisieEnCours as SaisieClavier).SaisieParListeSiPossible && (peripherique as ValmeTia.Borne).gestionListe)
                                        {
                                            // Lancement de la commande de saisie de liste
                                            object[] parametresAffichageListe = new object[3];
                                            // Three arguments are passed in this order: the list
                                            // built for this group and terminal, the
                                            // intuitive-entry flag, and the pre-filled value.
                                            parametresAffichageListe[0] = (saisieEnCours as SaisieClavier).GetListe(groupePeripherique, peripherique);
                                            parametresAffichageListe[1] = (saisieEnCours as SaisieClavier).ListeParSaisieIntuitive;
                                            parametresAffichageListe[2] = (saisieEnCours as SaisieClavier).ValeurPreRenseignee;
                                            CommandePeripherique commandeListe = new CommandePeripherique(peripherique,
                                                                       peripherique.GetType().GetMethod("LanceSaisieListe"), parametresAffichageListe, false);
                                            if (GestionCommandes.Execute(commandeListe, TimeoutCmdPeripherique))
                                            {
                                                // Si la commande nous a bien retourné un résultat
                                                if (commandeListe.Retour != null)
                                                {
                                                    // Si la commande s'est bien déroulée
                                                    if (commandeListe.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisieEnCours.EnCours = true;
                                                        ok = true;
                                                        saisieAInitialiser = false;
                                                    }
                                                }
                                            }
                                        }

                                        else
                                        {
                                            // Lancement de la commande de saisie
                                            object[] parametresAffichage1 = new object[4];
                                            // Free-text capture takes the numeric flag, the
                                            // maximum number of characters, and the line and
                                            // column where typing is shown.
                                            parametresAffichage1[0] = (saisieEnCours as SaisieClavier).Numerique;
                                            parametresAffichage1[1] = (saisieEnCours as SaisieClavier).NbCaracteresMax;
                                            parametresAffichage1[2] = (saisieEnCours as SaisieClavier).NoLigneSaisie;
                                            parametresAffichage1[3] = (saisieEnCours as SaisieClavier).NoColonneSaisie;
                                            CommandePeripherique commande = new CommandePeripherique(peripherique,
                                                                        peripherique.GetType().GetMethod("LanceSaisie"), parametresAffichage1, false);
                                            // S'il n'y a pas de timeout
                                            if (GestionCommandes.Execute(commande, TimeoutCmdPeripherique))
                                            {
                                                // Si la commande nous a bien retourné un résultat
                                                if (commande.Retour != null)
                                                {
                                                    // Si la commande s'est bien déroulée
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisieEnCours.EnCours = true;
                                                        ok = true;
                                                        // Same success handling as the button and list
                                                        // modes.
                                                        saisieAInitialiser = false;
                                                    }
                                                }
                                            }
                                        }
                                        if (!ok)
                                        {
                                            // A launch that timed out, returned null or did not
                                            // report FonctionReussie ends the whole step, not just
                                            // this prompt.
                                            resultatEtape = EResultatEtape.Echec;
                                        }
                                    }
                                }
                                else
                                {
                                    resultatEtape = EResultatEtape.Echec;
                                }
                            }
                            else
                            {
                                // No active, in-use Borne in the group, so a keyboard prompt
                                // cannot run and the step fails.
                                resultatEtape = EResultatEtape.Echec;
                            }
                        }
                        // Si la saisie n'est pas une instance d'un type SaisieClavier
                        else
                        {
                            // Passage à la saisie suivante
                            indiceSaisieEnCours = sensIndiceArriere ? indiceSaisieEnCours - 1 : indiceSaisieEnCours + 1;
                        }
                    }
                    // Si nous avons fini toutes les saisies
                    if (indiceSaisieEnCours >= Saisie.Count)
                        resultatEtape = EResultatEtape.Reussie;
                    // Si l'indice est inférieur à zéro
                    else if (indiceSaisieEnCours < 0)
                    {
                        // Reached after backing out of the first prompt, or after skipping
                        // backward past index 0.
                        resultatEtape = EResultatEtape.Echec;
                    }
                    // Positionnement du message affiché pour l'étape de saisie
                    else
                    {
                        try
                        {
                            // While prompts remain, a catalogue message for the group's language
                            // is passed to setMessage with 3. Failures here are swallowed so they
                            // cannot change the step result.
                            String message = Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, 60037);
                            groupePeripherique.setMessage(3, message);
                        }
                        catch (Exception)
                        { }
                    }
                }

            }
            catch (Exception ex)
            {
                // Enfilage de l'erreur dans les évènements
                try
                {
                    // The logging call is guarded itself, so a failure to queue the event still
                    // leads to Echec.
                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(),
                  groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                }
                catch (Exception)
                {}
                resultatEtape = EResultatEtape.Echec;
            }
            // EnCours here means the caller must call Execute again for the current prompt.
            return resultatEtape;
        }

        /// <summary>
        /// Procédure d'initialisation de l'étape
        /// </summary>
        /// <param name="groupePeripherique">Le groupe de périphérique pour lequel on effectue l'étape</param>
        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            // Puts the pass back on the first prompt, moving forward with a fresh launch. The
            // prompts' own Active and EnCours flags are left untouched.
            try
            {
                // On met le compteur de saisie à 0 et on réinitialise le sens
                indiceSaisieEnCours = 0;
                // saisieAInitialiser is set explicitly because the setter only raises it when the
                // index actually changes, for example not when it was already 0.
                sensIndiceArriere = false;
                saisieAInitialiser = true;
            }
            catch (Exception ex)
            {
                // Not wrapped in its own try, so an exception while queuing the event propagates
                // to the caller.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(),
                groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
        /// <summary>
        /// Active ou désactive l'une des saisies de l'étape
        /// </summary>
        /// <param name="Id">Identifiant de la saisie à activer/désactiver</param>
        /// <param name="Active">Active la saisie</param>
        public void setSaisieActif(object Id, bool Active)
        {
            // Pour chaque saisie
            foreach (Saisie saisie in Saisie)
            {
                // Si l'identifiant est celui passé en paramètre, on met à jour le flag
                if (Equals(saisie.Id, Id))
                {
                    // Only the first prompt whose Id matches through object.Equals is changed, so
                    // boxed values compare by value. An unknown Id changes nothing, and the new
                    // Active value takes effect at the next Execute.
                    saisie.Active = Active;
                    break;
                }
            }
        }
    }
}
