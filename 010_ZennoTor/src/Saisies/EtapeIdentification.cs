/*
 * Polls a peripheral group's active devices for one of several configured inputs and hands each
 * reading to the matching Saisie object for verification. The inputs are a badge read on a
 * terminal, a keyboard, button or list entry on a terminal, an input relay, a plate dequeued from
 * a LAPI reader, or an RFID tag. Initialisation releases every peripheral, clears old readings,
 * arms keyboard entry and, on a Pont, locks its barriers. Execute returns Reussie or Echec as soon
 * as one reading is verified, after running the actions the verification returned. Otherwise it
 * returns EnCours, and Terminaison cancels entries and empties the readers. Every device call is a
 * CommandePeripherique that names the device method by reflection and carries an object array the
 * results are read back from, while the EnCoursDUtilisation flag on each peripheral is the state
 * these methods share.
 */
namespace ZennoTor.Saisies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using ValmeTia;
    using TelneTec;
    using RalroTix;
    using RalroTix.GroupesPeripheriques;
    using ZennoTor.Actions;
    using ZennoTor.GestionPeripheriques;
    using ZennoTor.Messages;
    using RALVALIN_LAPI;
    using BelriRen;
    using ElroVex;

    /// <summary>
    /// Identification step built on Etape. Its behaviour is driven entirely by the Saisie list:
    /// each active Saisie decides which device type is polled and which verification method judges
    /// the reading.
    /// </summary>
    public class EtapeIdentification : Etape
    {
        /// <summary>
        /// Delegate that picks a Process for a peripheral group. It is set only by the
        /// constructors, may be null, and is read only by SelectionProcess.
        /// </summary>
        private Func<GroupePeripherique, Process> FonctionSelectionProcess;
        /// <summary>
        /// Configured inputs, in the order Execute and Initialisation visit them. The first reading
        /// that a Saisie verifies or rejects ends Execute, so list order decides which input wins
        /// when several devices have data at once.
        /// </summary>
        public virtual List<Saisie> Saisie { get; private set; }

        /// <summary>
        /// Full constructor: RetenterSiEchec and ActionEtape go straight to the Etape base, and the
        /// Saisie list and selection delegate are stored as given.
        /// </summary>
        public EtapeIdentification(bool RetenterSiEchec, List<ActionEtape> ActionEtape, List<Saisie> Saisie, Func<GroupePeripherique, Process> FonctionSelectionProcess)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.Saisie = Saisie;
            this.FonctionSelectionProcess = FonctionSelectionProcess;
        }
        /// <summary>
        /// Short constructor: the base receives false for retry and a null action list. The inputs
        /// and selection delegate are stored as in the full constructor.
        /// </summary>
        public EtapeIdentification(List<Saisie> Saisie, Func<GroupePeripherique, Process> FonctionSelectionProcess)
            : base(false, null)
        {
            this.Saisie = Saisie;
            this.FonctionSelectionProcess = FonctionSelectionProcess;
        }

        /// <summary>
        /// Makes one pass over the active inputs and returns at the first reading a verification
        /// method accepts (Reussie) or rejects (Echec). If no device has a usable reading, it
        /// returns EnCours. The exception is a keyboard entry that could not be launched on a
        /// terminal, which leaves Echec as the fallback result. Any exception escaping the branches
        /// is logged as an event and yields Echec.
        /// </summary>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            // Default result when no input concludes the step. Only a failed keyboard launch
            // changes it before the final return; every verified or rejected reading returns
            // directly.
            EResultatEtape retour = EResultatEtape.EnCours;
            
            try
            {
                // Attendre la présence d'un véhicule
                try
                {
                    string s = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, 60031);
                    groupePeripherique.setMessage(3, s);
                }
                catch (Exception)
                { }

                // Inputs are tried in list order. Within one input, devices are tried in the
                // group's peripheral order, and the first device with a reading ends the whole
                // call.
                foreach (Saisie saisie in Saisie)
                {
                    // Inactive inputs are skipped entirely, so their devices are not even queried
                    // on this pass.
                    if (saisie.Active)
                    {
                        // Badge input: every active terminal is asked for a badge. Only a
                        // non-empty read is verified; an empty or failed read moves on to the next
                        // terminal.
                        if (saisie is LectureBadge)
                        {
                            // Where never yields null, so the loop simply runs zero times when the
                            // group has no active terminal.
                            var borneBadge = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                            if (borneBadge != null)
                            {
                                foreach (Peripherique peripheriqueBadge in borneBadge)
                                {
                                    // Argument array for the device's LectureBadge(ref byte[], ref
                                    // int): slot 0 is a 255-byte buffer and slot 1 the length.
                                    // Both are by-ref, so the results are read back from this same
                                    // array after the call.
                                    object[] obj = new object[] { new byte[255], 0 };
                                    // The explicit by-ref parameter types select the LectureBadge
                                    // overload taking (ref byte[], ref int), so a different
                                    // overload on the device type is not picked.
                                    CommandePeripherique cmd = new CommandePeripherique(peripheriqueBadge, peripheriqueBadge.GetType().GetMethod("LectureBadge", new Type[] { typeof(Byte[]).MakeByRefType(), typeof(int).MakeByRefType() }), obj);

                                    // Execute returns false when the command did not complete
                                    // within TimeoutCmdPeripherique. In that case the terminal is
                                    // skipped and nothing is read from obj.
                                    if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                    {
                                        if (cmd.Retour != null)
                                        {
                                            // The return value is compared by its string form with
                                            // the enum name, so any Retour whose ToString is
                                            // "FonctionReussie" counts as success.
                                            if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                            {
                                                // Decodes only the bytes the device reported. For
                                                // example, with slot 1 set to 6 and the buffer
                                                // starting with the ASCII bytes of "A1B2C3",
                                                // donneeLue is "A1B2C3". A reported length above 255
                                                // or below zero makes GetString throw, and the outer
                                                // catch turns that into Echec.
                                                string donneeLue = Encoding.ASCII.GetString((byte[])obj[0], 0, (int)obj[1]);
                                                // A zero-length read means no badge was presented,
                                                // so the next terminal is tried and the step stays
                                                // EnCours.
                                                if (donneeLue.Length > 0)
                                                {
                                                    // The terminal is flagged as in use before
                                                    // verification so that the returned actions already
                                                    // see it as taken. The flag is kept on success and
                                                    // cleared on a rejected badge.
                                                    peripheriqueBadge.EnCoursDUtilisation = true;
                                                    // donnée lue
                                                    Tuple<bool, List<ActionEtape>> tmp = ((LectureBadge)saisie).VerificationCodeBadge(groupePeripherique, peripheriqueBadge, donneeLue);
                                                    // exécution des actions
                                                    if (tmp.Item2 != null)
                                                        foreach (ActionEtape action in tmp.Item2)
                                                        {
                                                            // Null entries in the action list are skipped. The
                                                            // actions run before the badge is erased and before
                                                            // the result is returned, whatever the verdict.
                                                            if (action != null)
                                                                action.Execute(groupePeripherique);
                                                        }

                                                    // on efface le badge
                                                    GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBadge, peripheriqueBadge.GetType().GetMethod("EffaceBadge")), TimeoutCmdPeripherique);

                                                    // By this point the badge erase has only been queued
                                                    // asynchronously, so the verdict is returned without
                                                    // waiting for the terminal to finish erasing.
                                                    if (tmp.Item1)
                                                    {
                                                        // saisie bonne, on change d etape
                                                        return EResultatEtape.Reussie;
                                                    }
                                                    else
                                                    {
                                                        // saisie mauvaise, on relance une lecture de badge
                                                        peripheriqueBadge.EnCoursDUtilisation = false;
                                                        // Releasing the terminal before returning Echec lets
                                                        // a later pass read the next badge on it.
                                                        return EResultatEtape.Echec;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Keyboard input on terminals: each terminal's entry state is read. A
                        // validated entry is verified at once; if no entry is running, a new one
                        // is started in button, list or free-text mode.
                        if (saisie is SaisieClavier)
                        {
                            var borne = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                            if (borne != null)
                            {
                                foreach (Peripherique peripheriqueBorne in borne)
                                {
                                    // on demande l'état de la saisie au cas ou une saisie est déja validée
                                    object[] objE = new object[4];
                                    // LectureEtatSaisie fills four slots that are read back below:
                                    // validated flag, cancelled flag, in-progress flag and the
                                    // entered text. The method is looked up by name alone, so it
                                    // must not be overloaded on the device type.
                                    CommandePeripherique cmdE = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LectureEtatSaisie"), objE);
                                    if (GestionCommandes.Execute(cmdE, TimeoutCmdPeripherique))
                                    {
                                        if (cmdE.Retour != null)
                                        {
                                            if (cmdE.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                            {
                                                // The unboxing casts assume the device filled every
                                                // slot. A slot left null throws here, and the outer
                                                // catch turns that into Echec.
                                                bool pSaisie = (bool)objE[0];
                                                bool pSaisieAnnulee = (bool)objE[1];
                                                bool pSaisieEnCours = (bool)objE[2];
                                                string pChaineSaisie = (string)objE[3];

                                                // A validated entry is consumed at once. The input
                                                // line is blanked, the terminal is marked in use and
                                                // the text goes to ValidationSaisie, whose verdict
                                                // ends Execute.
                                                if (pSaisie)
                                                {
                                                    // on efface la saisie
                                                    object[] objAM = new object[2];
                                                    // Writing an empty string on the configured input
                                                    // line removes the typed text from the terminal
                                                    // display before the entry is verified.
                                                    objAM[0] = ((SaisieClavier)saisie).NoLigneSaisie;
                                                    objAM[1] = "";
                                                    CommandePeripherique cmdAM = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), objAM);
                                                    GestionCommandes.ExecuteAsync(cmdAM);
                                                    // saisie bonne, on change d etape
                                                    peripheriqueBorne.EnCoursDUtilisation = true;

                                                    // verification de la saisie
                                                    Tuple<bool, List<ActionEtape>> tmp = ((SaisieClavier)saisie).ValidationSaisie(groupePeripherique, peripheriqueBorne, pChaineSaisie);
                                                    // exécution des actions
                                                    if (tmp.Item2 != null)
                                                    foreach (ActionEtape action in tmp.Item2)
                                                    {
                                                        if (action != null)
                                                            action.Execute(groupePeripherique);
                                                    }

                                                    // The actions have already run at this point, so a
                                                    // rejected entry has still triggered whatever the
                                                    // validation chose to execute.
                                                    if (tmp.Item1)
                                                    {
                                                        // The terminal stays in use after an accepted entry,
                                                        // so it is not released until Initialisation resets
                                                        // every peripheral.
                                                        peripheriqueBorne.EnCoursDUtilisation = true;
                                                        return EResultatEtape.Reussie;
                                                    }
                                                    else
                                                    {
                                                        // saisie mauvaise
                                                        peripheriqueBorne.EnCoursDUtilisation = false;
                                                        // On a rejected entry the terminal is released.
                                                        // Because pSaisie is then presumably cleared by the
                                                        // device, a later pass reaches the launch branch and
                                                        // starts a new entry.
                                                        return EResultatEtape.Echec;
                                                    }
                                                }

                                                // Only when no entry is running is a new one
                                                // started. If an entry is already in progress and
                                                // not yet validated, nothing is sent and the loop
                                                // moves to the next terminal.
                                                if (!pSaisieEnCours)
                                                {
                                                    // Tracks whether one of the three launch commands
                                                    // succeeded. It stays false if the command timed
                                                    // out, returned null or returned any non-success
                                                    // value.
                                                    bool lanceSaisie = false;
                                                    // on efface la saisie
                                                    object[] objAM = new object[2];
                                                    objAM[0] = ((SaisieClavier)saisie).NoLigneSaisie;
                                                    // Fourteen spaces are written over the input line to
                                                    // blank any previous text before the title and new
                                                    // entry are shown.
                                                    objAM[1] = "              ";
                                                    CommandePeripherique cmdAM = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), objAM);
                                                    GestionCommandes.ExecuteAsync(cmdAM);
                                                    // on affiche le titre
                                                    object[] objAMT = new object[2];
                                                    objAMT[0] = ((SaisieClavier)saisie).NoLigneTitre;
                                                    // The title text comes from the localized message
                                                    // whose id is the input's TitreMessageId.
                                                    // Convert.ToInt32 throws on a non-numeric id, which
                                                    // ends the pass through the outer catch.
                                                    objAMT[1] = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(((SaisieClavier)saisie).TitreMessageId));
                                                    CommandePeripherique cmdAMT = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), objAMT);
                                                    GestionCommandes.ExecuteAsync(cmdAMT);

                                                    // on décide de faire une saisie par bouton si possible
                                                    if (((SaisieClavier)saisie).SaisieParBoutonsSiPossible && ((Borne)peripheriqueBorne).gestionListeBoutons)
                                                    {
                                                        // Button mode is used only if the input asks for it
                                                        // and the terminal supports button lists. The single
                                                        // argument is the button set returned by GetBoutons
                                                        // for this group and terminal.
                                                        objE = new object[1];
                                                        objE[0] = ((SaisieClavier)saisie).GetBoutons(groupePeripherique, peripheriqueBorne);

                                                        cmdE = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisieBoutons"), objE);
                                                        if (GestionCommandes.Execute(cmdE, TimeoutCmdPeripherique))
                                                        {
                                                            if (cmdE.Retour != null)
                                                            {
                                                                if (cmdE.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                {
                                                                    saisie.EnCours = true;
                                                                    lanceSaisie = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (((SaisieClavier)saisie).SaisieParListeSiPossible && ((Borne)peripheriqueBorne).gestionListe)
                                                    {
                                                        // List mode is tried next, under the same two
                                                        // conditions applied to lists. The arguments are the
                                                        // list from GetListe, the intuitive-entry flag and
                                                        // an empty string in the third slot.
                                                        objE = new object[3];
                                                        objE[0] = ((SaisieClavier)saisie).GetListe(groupePeripherique, peripheriqueBorne);
                                                        objE[1] = ((SaisieClavier)saisie).ListeParSaisieIntuitive;
                                                        objE[2] = "";

                                                        cmdE = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisieListe"), objE);
                                                        if (GestionCommandes.Execute(cmdE, TimeoutCmdPeripherique))
                                                        {
                                                            if (cmdE.Retour != null)
                                                            {
                                                                if (cmdE.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                {
                                                                    saisie.EnCours = true;
                                                                    lanceSaisie = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {

                                                        // on lance la demande de saisie
                                                        objE = new object[4];
                                                        // Fallback free-text entry: numeric flag, maximum
                                                        // length, and the line and column where typing
                                                        // appears on the display.
                                                        objE[0] = ((SaisieClavier)saisie).Numerique;
                                                        objE[1] = ((SaisieClavier)saisie).NbCaracteresMax;
                                                        objE[2] = ((SaisieClavier)saisie).NoLigneSaisie;
                                                        objE[3] = ((SaisieClavier)saisie).NoColonneSaisie;

                                                        cmdE = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisie"), objE);
                                                        if (GestionCommandes.Execute(cmdE, TimeoutCmdPeripherique))
                                                        {
                                                            if (cmdE.Retour != null)
                                                            {
                                                                if (cmdE.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                {
                                                                    saisie.EnCours = true;
                                                                    lanceSaisie = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A launch that did not succeed does not stop the
                                                    // loop. It only turns the fallback result into
                                                    // Echec, and a later input or terminal can still
                                                    // return Reussie.
                                                    if (!lanceSaisie)
                                                    {
                                                        // This is the only place where Echec is set without
                                                        // returning immediately.
                                                        retour = EResultatEtape.Echec;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // Input relay: one device is chosen by the input's peripheral type and id.
                        // Its relay state is read and, when active, RelaisEntreeActive gives the
                        // verdict and actions.
                        if (saisie is ActivationRelaisEntree)
                        {
                            ActivationRelaisEntree saisieActivationRelaisEntree = saisie as ActivationRelaisEntree;
                            // FirstOrDefault picks the first active peripheral matching both type
                            // and id. If none matches, this input is skipped silently on every
                            // pass.
                            var relaisEntree = groupePeripherique.Peripherique.FirstOrDefault(w => w.Actif == true && w.TypePeripherique == saisieActivationRelaisEntree.TypePeripherique && w.Id == saisieActivationRelaisEntree.NoPeripherique);
                            if (relaisEntree != null)
                            {
                                // A terminal is read with LectureRelaisEntree and an I/O module
                                // with LectureEntreeCyclique. Any other device type with a
                                // matching id is ignored.
                                if (relaisEntree is Borne)
                                {
                                    Borne borneRelaisEntree = relaisEntree as Borne;
                                    // on lit le relais et on l'execute
                                    object[] obj = new object[2];
                                    // Slot 0 is the relay number and slot 1 receives the relay
                                    // state, read back after the call. Its preset false means a
                                    // call that does not write it is treated as inactive.
                                    obj[0] = ((ActivationRelaisEntree)saisie).NoRelais;
                                    obj[1] = false;

                                    CommandePeripherique cmd = new CommandePeripherique(borneRelaisEntree, borneRelaisEntree.GetType().GetMethod("LectureRelaisEntree"), obj);

                                    if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                    {
                                        if (cmd.Retour != null)
                                        {
                                            if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                            {
                                                // An inactive relay just falls through, so the step
                                                // stays EnCours until the relay closes on a later
                                                // pass.
                                                bool etatRelaisEntree = (bool)obj[1];
                                                if (etatRelaisEntree == true)
                                                {
                                                    // Unlike the other verification calls,
                                                    // RelaisEntreeActive receives no reading or device.
                                                    // Its verdict depends only on the input object
                                                    // itself.
                                                    Tuple<bool, List<ActionEtape>> tmp = saisieActivationRelaisEntree.RelaisEntreeActive();
                                                    if (tmp != null)
                                                    {
                                                        // exécution des actions
                                                        if (tmp.Item2 != null)
                                                            foreach (ActionEtape action in tmp.Item2)
                                                            {
                                                                if (action != null)
                                                                    action.Execute(groupePeripherique);
                                                            }

                                                        // On acceptance the terminal is marked in use. On
                                                        // refusal Echec is returned without touching the
                                                        // flag, so the relay branch never releases the
                                                        // device here.
                                                        if (tmp.Item1)
                                                        {
                                                            borneRelaisEntree.EnCoursDUtilisation = true;
                                                            // saisie bonne, on change d etape
                                                            return EResultatEtape.Reussie;
                                                        }
                                                        else
                                                        {
                                                            // saisie mauvaise
                                                            return EResultatEtape.Echec;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null result from RelaisEntreeActive is treated
                                                        // as a refusal, and no action is run.
                                                        return EResultatEtape.Echec;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (relaisEntree is ModuleES)
                                {
                                    // The peripheral was matched on type and id, and this branch
                                    // is entered only when it is a ModuleES, so the cast yields a
                                    // module.
                                    ModuleES moduleES = relaisEntree as TelneTec.ModuleES;

                                    // on lit le relais et on l'execute
                                    object[] obj = new object[4];
                                    obj[0] = ((ActivationRelaisEntree)saisie).NoRelais;
                                    obj[1] = false;
                                    obj[2] = false;
                                    // Arguments for LectureEntreeCyclique: relay number, state
                                    // read back from slot 1, then false and 500. Initialisation
                                    // sends the same call with true in the third slot.
                                    obj[3] = 500;

                                    CommandePeripherique cmd = new CommandePeripherique(moduleES, moduleES.GetType().GetMethod("LectureEntreeCyclique"), obj);

                                    if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                    {
                                        if (cmd.Retour != null)
                                        {
                                            if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                            {
                                                // Same decision path as the terminal relay: an
                                                // active input is verified, and an inactive one
                                                // leaves the step EnCours.
                                                bool etatRelaisEntree = (bool)obj[1];
                                                if (etatRelaisEntree == true)
                                                {
                                                    Tuple<bool, List<ActionEtape>> tmp = saisieActivationRelaisEntree.RelaisEntreeActive();
                                                    if (tmp != null)
                                                    {
                                                        // exécution des actions
                                                        if (tmp.Item2 != null)
                                                            foreach (ActionEtape action in tmp.Item2)
                                                            {
                                                                if (action != null)
                                                                    action.Execute(groupePeripherique);
                                                            }

                                                        // Only the module is flagged in use on acceptance. A
                                                        // refusal returns Echec without clearing the flag.
                                                        if (tmp.Item1)
                                                        {
                                                            moduleES.EnCoursDUtilisation = true;
                                                            // saisie bonne, on change d etape
                                                            return EResultatEtape.Reussie;
                                                        }
                                                        else
                                                        {
                                                            // saisie mauvaise
                                                            return EResultatEtape.Echec;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null verdict is handled as a refusal, exactly
                                                        // like the terminal branch.
                                                        return EResultatEtape.Echec;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Plate input: each active LAPI reader working in Entrant or Sortant mode
                        // has one plate dequeued and verified. Plates from readers in other modes
                        // are left in their queue.
                        if (saisie is LecturePlaque)
                        {
                            var lapi = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.LAPI);
                            if (lapi != null)
                            {
                                // The foreach casts every active LAPI-typed peripheral to LAPI. A
                                // peripheral of another class with that type would throw, and the
                                // outer catch would turn that into Echec.
                                foreach (LAPI ianpr in lapi)
                                {
                                    if (ianpr.ModeFonctionnement == ModeFonctionnement.Entrant || ianpr.ModeFonctionnement == ModeFonctionnement.Sortant)
                                    {
                                        // On dépile l'immatriculation de la lapi
                                        CommandePeripherique cmd = new CommandePeripherique(ianpr, ianpr.GetType().GetMethod("Dequeue"));

                                        // Dequeue removes the plate from the reader, so each plate
                                        // is verified at most once even when the verdict is Echec.
                                        if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                        {
                                            if (cmd.Retour != null)
                                            {
                                                // A result that is not a Plaque, such as an empty
                                                // queue that yields null, skips this reader.
                                                if (cmd.Retour != null && cmd.Retour is Plaque)
                                                {
                                                    string plaqueLue = (cmd.Retour as Plaque).Immatriculation;
                                                    string photo = (cmd.Retour as Plaque).FichierPhoto;
                                                    int direction = (cmd.Retour as Plaque).Direction;
                                                    // A plate with an empty registration is discarded
                                                    // without verification. It has already been
                                                    // dequeued, so it is lost.
                                                    if (plaqueLue.Length > 0)
                                                    {
                                                        // The photo file and direction travel with the plate
                                                        // to the verification, which may use them in the
                                                        // actions it returns.
                                                        Tuple<bool, List<ActionEtape>> tmp = ((LecturePlaque)saisie).VerificationPlaqueImmatriculation(groupePeripherique, ianpr, plaqueLue, photo, direction);
                                                        // exécution des actions
                                                        if (tmp.Item2 != null)
                                                            foreach (ActionEtape action in tmp.Item2)
                                                            {
                                                                if (action != null)
                                                                    action.Execute(groupePeripherique);
                                                            }

                                                        if (tmp.Item1)
                                                        {
                                                            // Accepted plates keep the reader in use, while
                                                            // rejected plates release it so that the next
                                                            // dequeued plate can be checked on a later pass.
                                                            ianpr.EnCoursDUtilisation = true;
                                                            // saisie bonne, on change d etape
                                                            return EResultatEtape.Reussie;
                                                        }
                                                        else
                                                        {
                                                            // saisie mauvaise, on relance une lecture de plaque
                                                            ianpr.EnCoursDUtilisation = false;
                                                            return EResultatEtape.Echec;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // RFID input: each active tag/remote receiver returns its latest tag. A
                        // non-empty code is verified, with the group's terminal marked in use
                        // alongside when there is exactly one.
                        if (saisie is LectureRFID)
                        {
                            var RFID = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.TagRFID_RecepteurTelecommande);
                            if (RFID != null)
                            {
                                foreach (Peripherique RFIDPeripherique in RFID)
                                {
                                    // On lit le peripherique RFID
                                    CommandePeripherique cmd = new CommandePeripherique(RFIDPeripherique, RFIDPeripherique.GetType().GetMethod("LastOrDefault"));

                                    // The receiver is asked through its LastOrDefault method,
                                    // looked up by name on the device type. Whether that call also
                                    // removes the tag depends on the device; Initialisation and
                                    // Terminaison empty it with Clear.
                                    if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                    {
                                        if (cmd.Retour != null)
                                        {
                                            if (cmd.Retour != null && cmd.Retour is Tag)
                                            {
                                                // Only a Tag result carries a code. Any other
                                                // result, or an empty code, skips the receiver
                                                // without verification.
                                                string code = (cmd.Retour as Tag).Code;
                                                if (code.Length > 0)
                                                {
                                                    Peripherique borne = null;
                                                    try
                                                    {
                                                        // The terminal is chosen only when the group has
                                                        // exactly one active terminal. With zero or several,
                                                        // borne stays null and no terminal is flagged.
                                                        var borneBadge = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                                                        if (borneBadge != null)
                                                        {
                                                            if (borneBadge.Count() == 1)
                                                            {
                                                                borne = borneBadge.FirstOrDefault();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception) { }
                                                    // The terminal is flagged before verification so
                                                    // that the returned actions see it as taken during
                                                    // the check.
                                                    if (borne != null)
                                                        borne.EnCoursDUtilisation = true;
                                                    // The receiver and the raw code are passed to
                                                    // VerificationCode, whose tuple supplies the verdict
                                                    // and the actions run below.
                                                    Tuple<bool, List<ActionEtape>> tmp = ((LectureRFID)saisie).VerificationCode(groupePeripherique, RFIDPeripherique, code);
                                                    // exécution des actions
                                                    if (tmp.Item2 != null)
                                                        foreach (ActionEtape action in tmp.Item2)
                                                        {
                                                            if (action != null)
                                                                action.Execute(groupePeripherique);
                                                        }

                                                    // On acceptance the receiver is also flagged, and
                                                    // the terminal keeps the flag set before
                                                    // verification.
                                                    if (tmp.Item1)
                                                    {
                                                        RFIDPeripherique.EnCoursDUtilisation = true;
                                                        // saisie bonne, on change d etape
                                                        return EResultatEtape.Reussie;
                                                    }
                                                    else
                                                    {
                                                        // On refusal both the terminal and the receiver are
                                                        // released so that a new tag can be handled on the
                                                        // next pass.
                                                        if (borne != null)
                                                            borne.EnCoursDUtilisation = false;
                                                        // saisie mauvaise, on relance une lecture de tag
                                                        RFIDPeripherique.EnCoursDUtilisation = false;
                                                        return EResultatEtape.Echec;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from a device command, cast or verification ends the pass. It is
                // queued as an Exception event carrying this step's type name, the group's id and
                // type, and the exception message.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", e.Message));
                retour = EResultatEtape.Echec;
            }
            // Reached only when no input returned. The value is EnCours, or Echec if a keyboard
            // launch failed or an exception was caught.
            return retour;
        }

        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            try
            {
                // on libere les périphériques
                foreach (Peripherique ianpr in groupePeripherique.Peripherique)
                {
                    // Every peripheral, active or not, is released here, including any still
                    // flagged from an accepted reading in the previous cycle.
                    ianpr.EnCoursDUtilisation = false;
                }

                // Only active inputs prepare their devices. Plate input needs no preparation here,
                // so LAPI queues are left as they are.
                foreach (Saisie saisie in Saisie)
                {
                    if (saisie.Active)
                    {
                        if (saisie is ActivationRelaisEntree)
                        {
                            ActivationRelaisEntree saisieActivationRelaisEntree = saisie as ActivationRelaisEntree;
                            var relaisEntree = groupePeripherique.Peripherique.FirstOrDefault(w => w.Actif == true && w.TypePeripherique == saisieActivationRelaisEntree.TypePeripherique && w.Id == saisieActivationRelaisEntree.NoPeripherique);
                            if (relaisEntree != null)
                            {
                                // Only an I/O module relay is prepared; a terminal relay gets no
                                // call here. The third slot is true where Execute passes false,
                                // and the result of the call is not checked.
                                if (relaisEntree is ModuleES)
                                {
                                    ModuleES moduleES = relaisEntree as TelneTec.ModuleES;

                                    // on lit le relais et on l'execute
                                    object[] obj = new object[4];
                                    obj[0] = ((ActivationRelaisEntree)saisie).NoRelais;
                                    obj[1] = false;
                                    obj[2] = true;
                                    obj[3] = 500;

                                    CommandePeripherique cmd = new CommandePeripherique(moduleES, moduleES.GetType().GetMethod("LectureEntreeCyclique"), obj);

                                    GestionCommandes.Execute(cmd, TimeoutCmdPeripherique);
                                }
                            }
                        }
                        if (saisie is SaisieClavier)
                        {
                            try
                            {
                                // The whole keyboard preparation sits in its own try, so a
                                // terminal error only skips the remaining keyboard setup. Badge,
                                // RFID and barrier preparation still run.
                                var borne = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                                if (borne != null)
                                {
                                    foreach (Peripherique peripheriqueBorne in borne)
                                    {
                                        GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AnnuleSaisie")));
                                        GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), new object[] { 1, new string(' ', ((Borne)peripheriqueBorne).nbCaracteresLigneAfficheur * 2) }));
                                    }
                                    // A second pass runs over the same terminals, so the cancel
                                    // and clear commands for every terminal are issued before any
                                    // new entry is launched.
                                    foreach (Peripherique peripheriqueBorne in borne)
                                    {
                                        // on efface la ligne saisie
                                        object[] objAM = new object[2];
                                        objAM[0] = ((SaisieClavier)saisie).NoLigneSaisie;
                                        // Sixteen spaces blank the input line before the title is
                                        // written.
                                        objAM[1] = "                ";
                                        CommandePeripherique cmdAM = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), objAM);
                                        GestionCommandes.ExecuteAsync(cmdAM);
                                        // on affiche le titre
                                        object[] objAMT = new object[2];
                                        objAMT[0] = ((SaisieClavier)saisie).NoLigneTitre;
                                        // On a Vigile terminal whose title line is 1 or 3, the
                                        // title is forced to exactly 16 characters followed by 16
                                        // spaces. Any other terminal or line receives the
                                        // localized text unchanged.
                                        if (peripheriqueBorne is Vigile && (((SaisieClavier)saisie).NoLigneTitre == 1 || ((SaisieClavier)saisie).NoLigneTitre == 3))
                                        {
                                            string s = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(((SaisieClavier)saisie).TitreMessageId));
                                            // Padding with 16 spaces guarantees Substring(0, 16)
                                            // never runs past the end. For example, "Code" becomes
                                            // "Code" plus 12 spaces, then 16 more spaces, giving
                                            // 32 characters. A 25-character title keeps only its
                                            // first 16 characters.
                                            if (s.Length < 16) s += new string(' ', 16);
                                            objAMT[1] = s.Substring(0, 16) + new string(' ', 16);
                                        }
                                        else
                                            objAMT[1] = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32(((SaisieClavier)saisie).TitreMessageId));
                                        CommandePeripherique cmdAMT = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), objAMT);
                                        GestionCommandes.ExecuteAsync(cmdAMT);

                                        // on décide de faire une saisie par bouton si possible
                                        if (((SaisieClavier)saisie).SaisieParBoutonsSiPossible && ((Borne)peripheriqueBorne).gestionListeBoutons)
                                        {

                                            // Same three-way launch as in Execute, with buttons,
                                            // then list, then free entry. Here a failed launch
                                            // leaves EnCours unset and does not affect any result.
                                            object[] obj = new object[1];
                                            obj[0] = ((SaisieClavier)saisie).GetBoutons(groupePeripherique, peripheriqueBorne);

                                            CommandePeripherique cmd = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisieBoutons"), obj);
                                            if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                            {
                                                if (cmd.Retour != null)
                                                {
                                                    if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisie.EnCours = true;
                                                    }
                                                }
                                            }
                                        }
                                        else if (((SaisieClavier)saisie).SaisieParListeSiPossible && ((Borne)peripheriqueBorne).gestionListe)
                                        {
                                            // The list arguments match Execute's list launch: the
                                            // list from GetListe, the intuitive-entry flag and an
                                            // empty string.
                                            object[] obj = new object[3];
                                            obj[0] = ((SaisieClavier)saisie).GetListe(groupePeripherique, peripheriqueBorne);
                                            obj[1] = ((SaisieClavier)saisie).ListeParSaisieIntuitive;
                                            obj[2] = "";

                                            CommandePeripherique cmd = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisieListe"), obj);
                                            if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                            {
                                                if (cmd.Retour != null)
                                                {
                                                    if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisie.EnCours = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // on lance la demande de saisie
                                            object[] obj = new object[4];
                                            // The free-entry arguments are numeric flag, maximum
                                            // length, line and column, identical to the launch in
                                            // Execute.
                                            obj[0] = ((SaisieClavier)saisie).Numerique;
                                            obj[1] = ((SaisieClavier)saisie).NbCaracteresMax;
                                            obj[2] = ((SaisieClavier)saisie).NoLigneSaisie;
                                            obj[3] = ((SaisieClavier)saisie).NoColonneSaisie;

                                            CommandePeripherique cmd = new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("LanceSaisie"), obj);
                                            if (GestionCommandes.Execute(cmd, TimeoutCmdPeripherique))
                                            {
                                                if (cmd.Retour != null)
                                                {
                                                    if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisie.EnCours = true;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            catch (Exception) { }
                        }
                        // Badges left on the group's terminals are erased synchronously, each call
                        // bounded by TimeoutCmdPeripherique, so an old badge is not read as a new
                        // one.
                        if (saisie is LectureBadge)
                        {
                            var borneBadge = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                            if (borneBadge != null)
                            {
                                foreach (Peripherique peripheriqueBadge in borneBadge)
                                {
                                    // on efface le badge
                                    GestionCommandes.Execute(new CommandePeripherique(peripheriqueBadge, peripheriqueBadge.GetType().GetMethod("EffaceBadge")), TimeoutCmdPeripherique);
                                }
                            }
                        }
                        // Every active RFID receiver is emptied with Clear, so an earlier tag is
                        // not verified again.
                        if (saisie is LectureRFID)
                        {
                            var RFID = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.TagRFID_RecepteurTelecommande);
                            if (RFID != null)
                            {
                                foreach (Peripherique RFIDPeripherique in RFID)
                                {
                                    // on efface le badge
                                    GestionCommandes.Execute(new CommandePeripherique(RFIDPeripherique, RFIDPeripherique.GetType().GetMethod("Clear")), TimeoutCmdPeripherique);
                                }
                            }
                        }
                    }
                }

                try
                {
                    // on bloque le process afin de ne pas avoir d'action en attendant
                    if (groupePeripherique is Pont)
                    {
                        // Only a Pont group locks its process. BloquerFermeProcess is sent
                        // synchronously to every active barrier peripheral, and failures are
                        // swallowed.
                        var pont = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Barriere);
                        if (pont != null)
                        {
                            foreach (Peripherique ponts in pont)
                            {
                                GestionCommandes.Execute(new CommandePeripherique(ponts, ponts.GetType().GetMethod("BloquerFermeProcess")), TimeoutCmdPeripherique);
                            }
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    // Attendre la présence d'un véhicule
                    string s = ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, 60031);
                    // The message is shown last, after the devices have been prepared. A failure
                    // to show it is ignored.
                    groupePeripherique.setMessage(3, s);
                }
                catch (Exception) { }
            }
            catch (Exception e)
            {
                // An exception outside the inner try blocks, such as while releasing peripherals
                // or preparing a relay, stops the remaining preparation and is queued as an
                // Exception event.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", e.Message));
            }
        }

        public override void Terminaison(GroupePeripherique groupePeripherique)
        {
            try
            {

                // on efface les saisie clavier
                var borne = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.Borne);
                if (borne != null)
                {
                    foreach (Peripherique peripheriqueBorne in borne)
                    {
                        // The badge erase, entry cancel and display clear are all queued
                        // asynchronously. Terminaison does not wait for the terminals to finish
                        // them.
                        GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("EffaceBadge")));

                        GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AnnuleSaisie")));
                        GestionCommandes.ExecuteAsync(new CommandePeripherique(peripheriqueBorne, peripheriqueBorne.GetType().GetMethod("AfficheMessage"), new object[] { 1, new string(' ', ((Borne)peripheriqueBorne).nbCaracteresLigneAfficheur * 2) }));

                    }
                }

                var lapi = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.LAPI);
                if (lapi != null)
                {
                    foreach (LAPI ianpr in lapi)
                    {
                        if (ianpr.ModeFonctionnement == ModeFonctionnement.Entrant || ianpr.ModeFonctionnement == ModeFonctionnement.Sortant)
                        {
                            // Plate queues are emptied only on a Pont and only for Entrant or
                            // Sortant readers. Otherwise unread plates stay queued for the next
                            // Execute.
                            if (groupePeripherique is Pont)
                                // on vide la liste des plaques
                                GestionCommandes.ExecuteAsync(new CommandePeripherique(ianpr, ianpr.GetType().GetMethod("Clear")));
                        }
                    }

                }

                var RFID = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == ETypePeripherique.TagRFID_RecepteurTelecommande);
                if (RFID != null)
                {
                    // RFID receivers are cleared synchronously, unlike the terminal commands
                    // above, each call bounded by TimeoutCmdPeripherique.
                    foreach (Peripherique RFIDPeripherique in RFID)
                    {
                        // on vide le peripherique RFID
                        GestionCommandes.Execute(new CommandePeripherique(RFIDPeripherique, RFIDPeripherique.GetType().GetMethod("Clear")), TimeoutCmdPeripherique);
                    }
                }
            }
            catch (Exception e)
            {
                // A cleanup exception is only logged as an event; no result is returned to the
                // caller.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", e.Message));
            }
        }

        /// <summary>
        /// Returns null when no selection delegate was supplied; otherwise returns whatever the
        /// delegate picks for this group.
        /// </summary>
        public Process SelectionProcess(GroupePeripherique groupePeripherique)
        {
            if (this.FonctionSelectionProcess == null)
                return null;
            else
                return this.FonctionSelectionProcess(groupePeripherique);
        }
    }
}
