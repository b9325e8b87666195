/*
 * Runs the identification step for a group of devices, deciding on each Execute call whether a
 * badge, keypad or button entry, relay input, licence plate or RFID tag identifies the user.
 * Execute first tries a shortcut for Pont groups whose only active inputs are relay inputs and
 * that have one kiosk. It then either hands off to the base step or, when the
 * EtapeAvantIdentification setting is on, runs a button dialog on kiosks listed in
 * borneAvecGestionPlan before polling each active input. Initialisation must run before Execute:
 * it rebuilds that list and starts the kiosk entries. The constructor loads the button texts that
 * are compared against kiosk replies.
 */
using BelriRen;
using System;
using System.Collections.Generic;
using ZennoTor.GestionPeripheriques;
using ZennoTor;
using System.Drawing;
using ZennoTor.Actions;
using ZennoTor.Saisies;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using System.Linq;
using RALVALIN_LAPI;
using System.Text;
using ValmeTia;
using TelneTec;
using System.IO;

namespace VelvaVo.Processus.Etapes
{
    /// <summary>
    /// Adds a per-kiosk pre-identification dialog and a shortcut for Pont groups to the base
    /// identification step. Everything beyond the base is switched by the EtapeAvantIdentification
    /// setting, except the shortcut, the text loading in the constructor and the final wait message
    /// in Initialisation.
    /// </summary>
    public class EtapeIdentificationSpecifique : EtapeIdentification
    {
        /// <summary>
        /// Texts of the dialog buttons. Execute compares the text a kiosk reports back against them
        /// to tell which button was chosen, so each must match the reported text exactly. The first
        /// constructor may replace each default with the whole content of a text file, trailing
        /// newline included. messageIdentification and messageDocuments share a default, which
        /// Execute tolerates because it handles both in the same branch.
        /// </summary>
        private string messagePlan = "BIEN PRIS CONNAISSANCE DU PLAN DE CIRCULATION", messageIdentification = "IDENTIFICATION", messageAppelSalleDeCommande = "APPEL SALLE DE COMMANDE", messageDocuments = "IDENTIFICATION";
        /// <summary>
        /// Ids of kiosks that currently run the plan dialog. Initialisation fills it from the
        /// SensPassage rules, and Execute removes a kiosk once its user picks the identification or
        /// documents button. The badge and keypad branches of Execute skip every kiosk still
        /// listed. Initialisation assigns a new list, so removals last only until the next
        /// initialisation.
        /// </summary>
        List<int> borneAvecGestionPlan = new List<int>();

        /// <summary>
        /// Reads plan.txt, badge.txt, interphone.txt and documents.txt from the image folder, each
        /// overriding one button text when the file exists; a missing file keeps the default. Any
        /// exception ends the loading silently: texts already read stay, later ones keep their
        /// defaults, and the step is still built because the base constructor has already run.
        /// </summary>
        public EtapeIdentificationSpecifique(bool RetenterSiEchec, List<ActionEtape> ActionEtape, List<Saisie> Saisie, Func<GroupePeripherique, Process> FonctionSelectionProcess) : base(RetenterSiEchec, ActionEtape, Saisie, FonctionSelectionProcess)
        {
            try
            {
                // getDossierImages returns an empty string when no folder is set, so the path
                // becomes a bare file name that File.Exists and File.ReadAllText resolve against
                // the process's current directory.
                string imageFileName = getDossierImages() + "plan.txt";
                if (File.Exists(imageFileName))
                {
                    messagePlan = File.ReadAllText(imageFileName);
                }
                imageFileName = getDossierImages() + "badge.txt";
                if (File.Exists(imageFileName))
                {
                    messageIdentification = File.ReadAllText(imageFileName);
                }
                imageFileName = getDossierImages() + "interphone.txt";
                if (File.Exists(imageFileName))
                {
                    messageAppelSalleDeCommande = File.ReadAllText(imageFileName);
                }
                imageFileName = getDossierImages() + "documents.txt";
                if (File.Exists(imageFileName))
                {
                    messageDocuments = File.ReadAllText(imageFileName);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the step without the ActionEtape list and reads no text files, so every button
        /// text keeps its built-in default.
        /// </summary>
        public EtapeIdentificationSpecifique(List<Saisie> Saisie, Func<GroupePeripherique, Process> FonctionSelectionProcess) : base(Saisie, FonctionSelectionProcess)
        {
        }

        /// <summary>
        /// Returns Reussie or Echec when an input concludes, and EnCours when none did. The order
        /// is: the Pont shortcut, then either base.Execute when EtapeAvantIdentification is off, or
        /// the plan dialog on listed kiosks followed by the scan of each active Saisie. It relies
        /// on Initialisation having filled borneAvecGestionPlan and launched the kiosk entries;
        /// with an empty list the dialog phase does nothing.
        /// </summary>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            // The same group is looked up by Id in the GroupesPeripheriques registry, whose types
            // carry SensPassage and FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne. A null group
            // skips the lookup and leaves this null, which disables the shortcut.
            GroupesPeripheriques.GroupePeripherique groupePontSpecifique = null;
            if (groupePeripherique != null)
            {
                groupePontSpecifique = GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.GroupePeripherique>(groupePeripherique.Id);
            }

            // The shortcut needs a non-null Saisie list and the group to be a Pont in both
            // representations. Otherwise processing goes straight to the setting test below.
            if (Saisie != null && groupePeripherique is Pont && groupePontSpecifique != null && groupePontSpecifique is GroupesPeripheriques.Pont)
            {
                // Stays true when no active entry other than ActivationRelaisEntree exists, which
                // includes an empty list or a list of inactive entries. Example: an inactive
                // LectureBadge plus an active ActivationRelaisEntree keeps it true, while one
                // active SaisieClavier sets it false and the loop stops there.
                bool aucuneSaisieParametree = true;
                foreach (Saisie s in Saisie)
                {
                    if (s.Active && !(s is ActivationRelaisEntree))
                    {
                        aucuneSaisieParametree = false;
                        break;
                    }
                }
                if (aucuneSaisieParametree)
                {
                    // Exactly one active kiosk is required; with none, or with two, the shortcut
                    // is skipped. The Where query is deferred, so Count and each FirstOrDefault
                    // below re-run it over the group's current device list.
                    var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                    if (listeBorne != null && listeBorne.Count() == 1)
                    {
                        // FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne on the Pont receives the
                        // single kiosk and returns a flag and a list of actions. When Item1 is
                        // true, the actions run, the kiosk is marked in use and the step ends with
                        // Reussie. A null result or a false Item1 is not a failure: processing
                        // continues on the normal path.
                        Tuple<bool, List<ActionEtape>> r = (groupePontSpecifique as GroupesPeripheriques.Pont).FonctionRelaisEntreeActiveEntreeEtUneSeuleBorne(listeBorne.FirstOrDefault());
                        if (r != null && r.Item1)
                        {
                            if (r.Item2 != null)
                            {
                                // Actions run in list order, with null entries skipped, before the
                                // kiosk is marked in use.
                                foreach (ActionEtape action in r.Item2)
                                {
                                    if (action != null)
                                    {
                                        action.Execute(groupePeripherique);
                                    }
                                }
                            }
                            listeBorne.FirstOrDefault().EnCoursDUtilisation = true;
                            return EResultatEtape.Reussie;
                        }
                    }
                }
            }

            // With the setting off, everything except the shortcut is left to the base step. The
            // dialog and the per-input scan below run only with the setting on, matching the
            // switch in Initialisation.
            if (!Properties.Settings.Default.EtapeAvantIdentification)
            {
                return base.Execute(groupePeripherique);
            }
            else
            {
                // On met en place la possibilité de proposer l'affichage d'un message pour indiquer de prendre un plan de circulation
                try
                {
                    // Dialog phase: for each active kiosk still listed in borneAvecGestionPlan,
                    // reads the kiosk's entry state and moves its dialog one screen forward. This
                    // phase can end the step with Echec but never with Reussie; otherwise
                    // execution continues to the input scan. Any exception here is swallowed, so a
                    // device error only skips the rest of the dialog for this call.
                    var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                    if (listeBorne != null)
                    {
                        foreach (Peripherique p in listeBorne)
                        {
                            if (borneAvecGestionPlan.Contains(p.Id))
                            {
                                // LectureEtatSaisie writes the four state values back into this
                                // array: slot 0 saisieSouhaitee, slot 1 saisieEnCours, slot 2
                                // saisieLueComplete, slot 3 the text read. The casts below run
                                // only after a successful reply, when the slots have been filled.
                                object[] parametres = new object[4];
                                CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LectureEtatSaisie"), parametres, false);
                                // A false result from GestionCommandes.Execute, a null Retour, or
                                // any reply whose string form differs from FonctionReussie leaves
                                // this kiosk untouched for this call.
                                if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                {
                                    if (commande.Retour != null)
                                    {
                                        if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                        {
                                            bool saisieSouhaitee = (bool)parametres[0];
                                            bool saisieEnCours = (bool)parametres[1];
                                            bool saisieLueComplete = (bool)parametres[2];
                                            string RetourLue = (string)parametres[3];

                                            // When saisieSouhaitee is set, RetourLue is matched
                                            // against the button texts. Example for one kiosk: the
                                            // first call finds nothing pending and shows the plan
                                            // button. Once it is pressed, the next call sees
                                            // messagePlan and shows the identification and
                                            // control-room buttons. Choosing identification
                                            // removes the kiosk from the list and cancels its
                                            // entry asynchronously, so later in this same call the
                                            // input scan already treats it as an ordinary kiosk.
                                            if (saisieSouhaitee)
                                            {
                                                // Plan button chosen: the next screen offers two
                                                // buttons, identification with badge.png and the
                                                // control-room call with interphone.png, in that
                                                // order.
                                                if (RetourLue == messagePlan)
                                                {
                                                    parametres = new object[1];
                                                    List<Tuple<string, byte[]>> messagesStandBy = new List<Tuple<string, byte[]>>();
                                                    // A missing image leaves the stream empty, so the
                                                    // button gets a zero-length byte array next to its
                                                    // text. An existing image is re-encoded as PNG,
                                                    // whatever its file format.
                                                    string imageFileName = getDossierImages() + "badge.png";
                                                    MemoryStream imageStream = new MemoryStream();
                                                    if (File.Exists(imageFileName))
                                                    {
                                                        Image.FromFile(imageFileName).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                                                    }
                                                    // Each tuple pairs a button text with its image
                                                    // bytes, and LanceSaisieBoutons receives the whole
                                                    // list as its single argument.
                                                    messagesStandBy.Add(new Tuple<string, byte[]>(messageIdentification, imageStream.ToArray()));
                                                    imageFileName = getDossierImages() + "interphone.png";
                                                    imageStream = new MemoryStream();
                                                    if (File.Exists(imageFileName))
                                                    {
                                                        Image.FromFile(imageFileName).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                                                    }
                                                    messagesStandBy.Add(new Tuple<string, byte[]>(messageAppelSalleDeCommande, imageStream.ToArray()));
                                                    parametres[0] = messagesStandBy;
                                                    // The success of this launch is not acted on. The
                                                    // choice made on the new screen is picked up through
                                                    // LectureEtatSaisie on a later call.
                                                    commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieBoutons"), parametres, false);
                                                    if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                    {
                                                        if (commande.Retour != null)
                                                        {
                                                            if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                            {

                                                            }
                                                        }
                                                    }
                                                }
                                                else if (RetourLue == messageIdentification || RetourLue == messageDocuments)
                                                {
                                                    // On retire la borne de la liste
                                                    borneAvecGestionPlan.Remove(p.Id);
                                                    // On annule la saisie en cours
                                                    GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AnnuleSaisie"), null, false));
                                                }
                                                else if (RetourLue == messageAppelSalleDeCommande)
                                                {
                                                    // Control-room button chosen: a single documents
                                                    // button with documents.png is shown. Choosing it
                                                    // reports messageDocuments, which the identification
                                                    // branch above turns into leaving the dialog.
                                                    parametres = new object[1];
                                                    List<Tuple<string, byte[]>> messagesStandBy = new List<Tuple<string, byte[]>>();
                                                    string imageFileName = getDossierImages() + "documents.png";
                                                    MemoryStream imageStream = new MemoryStream();
                                                    if (File.Exists(imageFileName))
                                                    {
                                                        Image.FromFile(imageFileName).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                                                    }
                                                    messagesStandBy.Add(new Tuple<string, byte[]>(messageDocuments, imageStream.ToArray()));
                                                    parametres[0] = messagesStandBy;
                                                    commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieBoutons"), parametres, false);
                                                    if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                    {
                                                        if (commande.Retour != null)
                                                        {
                                                            if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                            {

                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Any other text, including an empty one, ends the
                                                    // whole step with Echec before the input scan is
                                                    // reached, and later listed kiosks are not examined
                                                    // in this call.
                                                    return EResultatEtape.Echec;
                                                }
                                            }
                                            else if (saisieEnCours)
                                            {
                                                // No choice yet but an entry running on the kiosk:
                                                // the step ends with Echec for this call.
                                                return EResultatEtape.Echec;
                                            }
                                            else if (!saisieLueComplete)
                                            {
                                                // Nothing chosen, running or complete: the dialog
                                                // starts with the single plan button and plan.png.
                                                // When saisieLueComplete is set and nothing else is,
                                                // this kiosk is left as it is.
                                                parametres = new object[1];
                                                List<Tuple<string, byte[]>> messagesStandBy = new List<Tuple<string, byte[]>>();
                                                string imageFileName = getDossierImages() + "plan.png";
                                                MemoryStream imageStream = new MemoryStream();
                                                if (File.Exists(imageFileName))
                                                {
                                                    Image.FromFile(imageFileName).Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                                                }
                                                messagesStandBy.Add(new Tuple<string, byte[]>(messagePlan, imageStream.ToArray()));
                                                parametres[0] = messagesStandBy;
                                                commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieBoutons"), parametres, false);
                                                if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                {
                                                    if (commande.Retour != null)
                                                    {
                                                        if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                        {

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
                catch (Exception)
                {

                }



                // Starts as EnCours and changes only through a failed keypad launch or the relay
                // input branch. The badge, keypad result, plate and RFID branches return directly
                // instead.
                EResultatEtape resultat = EResultatEtape.EnCours;
                try
                {
                    // Inputs are examined in list order, and the first one that concludes decides
                    // the step. The type tests are separate ifs rather than else-ifs, so every
                    // active Saisie reaches all five tests.
                    foreach (Saisie saisie in Saisie)
                    {
                        if (saisie.Active)
                        {
                            // Badge branch: tries every active kiosk that is not running the plan
                            // dialog and stops at the first that yields a non-empty, successfully
                            // cleared code.
                            if (saisie is LectureBadge)
                            {
                                // Lecture d'un badge sur un matériel
                                var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                                if (listeBorne != null)
                                {
                                    foreach (Peripherique p in listeBorne)
                                    {
                                        if (!borneAvecGestionPlan.Contains(p.Id))
                                        {
                                            // A 255-byte buffer and a length, both passed by
                                            // reference; the explicit by-ref parameter types
                                            // select that LectureBadge overload. After the call,
                                            // slot 0 holds the bytes and slot 1 the count, for
                                            // example 4 for a four-character code, and the bytes
                                            // are decoded as ASCII into codeBadge.
                                            object[] param = new object[] { new byte[255], 0 };
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LectureBadge", new Type[] { typeof(byte[]).MakeByRefType(), typeof(int).MakeByRefType() }), param, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        // On récupère le code badge
                                                        string codeBadge = Encoding.ASCII.GetString((byte[])param[0], 0, (int)param[1]);
                                                        // Si on n'a pas remonté de badge on ne demande pas à effacer
                                                        if (codeBadge.Length > 0)
                                                        {
                                                            // A code of length 0 means no badge, and the loop
                                                            // moves to the next kiosk without clearing.
                                                            // Otherwise EffaceBadge is sent, and validation
                                                            // proceeds only if that command completes.
                                                            if (GestionCommandes.Execute(new CommandePeripherique(p, p.GetType().GetMethod("EffaceBadge"), null, false), Etape.TimeoutCmdPeripherique))
                                                            {
                                                                if (commande.Retour != null)
                                                                {
                                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                    {
                                                                        // The kiosk is marked in use before
                                                                        // VerificationCodeBadge runs and released again on
                                                                        // rejection. The validation actions run on both
                                                                        // outcomes, before the result is returned.
                                                                        p.EnCoursDUtilisation = true;
                                                                        // On vérifie le code
                                                                        Tuple<bool, List<ActionEtape>> resultatValidation = (saisie as LectureBadge).VerificationCodeBadge(groupePeripherique, p, codeBadge);
                                                                        if (resultatValidation.Item2 != null)
                                                                        {
                                                                            foreach (ActionEtape action in resultatValidation.Item2)
                                                                            {
                                                                                if (action != null)
                                                                                {
                                                                                    action.Execute(groupePeripherique);
                                                                                }
                                                                            }
                                                                        }
                                                                        if (resultatValidation.Item1)
                                                                        {
                                                                            return EResultatEtape.Reussie;
                                                                        }
                                                                        else
                                                                        {
                                                                            p.EnCoursDUtilisation = false;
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
                            }


                            // Keypad branch: for each active kiosk outside the plan dialog, reads
                            // the entry state. A ready entry ends the step, a kiosk with no entry
                            // wanted and none complete is relaunched, and any other state leaves
                            // the kiosk alone.
                            if (saisie is SaisieClavier)
                            {
                                // Déclenchement de la saisie clavier sur un matériel
                                var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                                if (listeBorne != null)
                                {
                                    foreach (Peripherique p in listeBorne)
                                    {
                                        if (!borneAvecGestionPlan.Contains(p.Id))
                                        {
                                            // Same four-slot state read as in the dialog phase:
                                            // slot 0 saisieSouhaitee, slot 1 saisieEnCours, slot 2
                                            // saisieLueComplete, slot 3 the text entered.
                                            object[] parametres = new object[4];
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LectureEtatSaisie"), parametres, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        bool saisieSouhaitee = (bool)parametres[0];
                                                        bool saisieEnCours = (bool)parametres[1];
                                                        bool saisieLueComplete = (bool)parametres[2];
                                                        string RetourLue = (string)parametres[3];

                                                        // An entry is ready: the entry line is blanked, the
                                                        // kiosk is marked in use, and ValidationSaisie
                                                        // judges RetourLue. Its actions run before the
                                                        // outcome is applied. Acceptance keeps the kiosk in
                                                        // use and returns Reussie; rejection frees the kiosk
                                                        // and returns Echec.
                                                        if (saisieSouhaitee)
                                                        {
                                                            parametres = new object[2];
                                                            parametres[0] = (saisie as SaisieClavier).NoLigneSaisie;
                                                            parametres[1] = ("");
                                                            // AfficheMessage takes a line number and a text. The
                                                            // blank text is sent through ExecuteAsync and its
                                                            // outcome is not checked.
                                                            GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), parametres, false));
                                                            p.EnCoursDUtilisation = true;
                                                            Tuple<bool, List<ActionEtape>> resultatValidation = (saisie as SaisieClavier).ValidationSaisie(groupePeripherique, p, RetourLue);
                                                            if (resultatValidation.Item2 != null)
                                                            {
                                                                foreach (ActionEtape action in resultatValidation.Item2)
                                                                {
                                                                    if (action != null)
                                                                    {
                                                                        action.Execute(groupePeripherique);
                                                                    }
                                                                }
                                                            }
                                                            if (resultatValidation.Item1)
                                                            {
                                                                p.EnCoursDUtilisation = true;
                                                                return EResultatEtape.Reussie;
                                                            }
                                                            else
                                                            {
                                                                p.EnCoursDUtilisation = false;
                                                                return EResultatEtape.Echec;
                                                            }
                                                        }
                                                        else if (!saisieLueComplete)
                                                        {
                                                            // No entry wanted and the last one not complete: the
                                                            // entry is relaunched. The flag records whether the
                                                            // launch command succeeded in whichever of the three
                                                            // modes applies.
                                                            bool pasDeProblemeLancementSaisie = false;
                                                            // On efface la saisie en cours
                                                            parametres = new object[2];
                                                            parametres[0] = (saisie as SaisieClavier).NoLigneSaisie;
                                                            // Fourteen spaces overwrite the previous text on the
                                                            // entry line. Both display commands go through
                                                            // ExecuteAsync, and their outcome is not checked
                                                            // before the launch below.
                                                            parametres[1] = ("              ");
                                                            GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), parametres, false));
                                                            // On écrit le titre en 1ère ligne
                                                            parametres = new object[2];
                                                            parametres[0] = (saisie as SaisieClavier).NoLigneTitre;
                                                            // The title text comes from the message catalogue
                                                            // for the group's LangueId and the entry's
                                                            // TitreMessageId converted to int, and it is written
                                                            // on NoLigneTitre.
                                                            parametres[1] = (ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32((saisie as SaisieClavier).TitreMessageId)));
                                                            GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), parametres, false));

                                                            // Mode choice, first match wins: buttons when the
                                                            // entry allows them and the kiosk's
                                                            // gestionListeBoutons is set; else a list when
                                                            // SaisieParListeSiPossible and gestionListe are set;
                                                            // else free entry with Numerique, NbCaracteresMax
                                                            // and the line and column position. Example: an
                                                            // entry allowing both buttons and a list, on a kiosk
                                                            // with only gestionListe, gets the list.
                                                            if ((saisie as SaisieClavier).SaisieParBoutonsSiPossible && (p as Borne).gestionListeBoutons)
                                                            {
                                                                parametres = new object[1];
                                                                // GetBoutons builds the button list for this group
                                                                // and kiosk, which is sent as the only argument.
                                                                parametres[0] = (saisie as SaisieClavier).GetBoutons(groupePeripherique, p);
                                                                commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieBoutons"), parametres, false);
                                                                if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                                {
                                                                    if (commande.Retour != null)
                                                                    {
                                                                        if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                        {
                                                                            // EnCours is set on the Saisie itself, not per
                                                                            // kiosk, so one successful launch on any kiosk sets
                                                                            // it.
                                                                            saisie.EnCours = true;
                                                                            pasDeProblemeLancementSaisie = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if ((saisie as SaisieClavier).SaisieParListeSiPossible && (p as Borne).gestionListe)
                                                            {
                                                                // List launch arguments: the list built for this
                                                                // group and kiosk, the ListeParSaisieIntuitive flag
                                                                // and an empty string.
                                                                parametres = new object[3];
                                                                parametres[0] = (saisie as SaisieClavier).GetListe(groupePeripherique, p);
                                                                parametres[1] = (saisie as SaisieClavier).ListeParSaisieIntuitive;
                                                                parametres[2] = ("");
                                                                commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieListe"), parametres, false);
                                                                if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                                {
                                                                    if (commande.Retour != null)
                                                                    {
                                                                        if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                        {
                                                                            saisie.EnCours = true;
                                                                            pasDeProblemeLancementSaisie = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                parametres = new object[4];
                                                                parametres[0] = (saisie as SaisieClavier).Numerique;
                                                                parametres[1] = (saisie as SaisieClavier).NbCaracteresMax;
                                                                parametres[2] = (saisie as SaisieClavier).NoLigneSaisie;
                                                                parametres[3] = (saisie as SaisieClavier).NoColonneSaisie;
                                                                commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisie"), parametres, false);
                                                                if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                                                {
                                                                    if (commande.Retour != null)
                                                                    {
                                                                        if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                                        {
                                                                            saisie.EnCours = true;
                                                                            pasDeProblemeLancementSaisie = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // A failed launch records Echec without returning,
                                                            // so later kiosks and later inputs are still tried.
                                                            // Only the relay branch or a direct return can
                                                            // replace that result.
                                                            if (!pasDeProblemeLancementSaisie)
                                                            {
                                                                resultat = EResultatEtape.Echec;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Relay input branch: finds the active device whose type and Id match
                            // TypePeripherique and NoPeripherique. A kiosk is read with
                            // LectureRelaisEntree and a ModuleES with LectureEntree; other device
                            // types are ignored. An active input ends the scan with Reussie or
                            // Echec, while an inactive input leaves resultat unchanged.
                            if (saisie is ActivationRelaisEntree)
                            {
                                ActivationRelaisEntree saisieActivationRelaisEntree = (saisie as ActivationRelaisEntree);
                                // FirstOrDefault gives null when no active device matches, and the
                                // branch then does nothing.
                                var peripherique = groupePeripherique.Peripherique.FirstOrDefault(w => w.Actif && w.TypePeripherique == saisieActivationRelaisEntree.TypePeripherique && w.Id == saisieActivationRelaisEntree.NoPeripherique);
                                if (peripherique != null)
                                {
                                    if (peripherique is Borne)
                                    {
                                        Borne borne = peripherique as Borne;
                                        // Slot 0 carries NoRelais in, and slot 1 receives the
                                        // input state as a bool; the initial 0 is replaced before
                                        // the call.
                                        object[] parametres = new object[] { 0, false };
                                        parametres[0] = (saisie as ActivationRelaisEntree).NoRelais;
                                        CommandePeripherique commande = new CommandePeripherique(borne, borne.GetType().GetMethod("LectureRelaisEntree"), parametres, false);
                                        if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                        {
                                            if (commande.Retour != null)
                                            {
                                                if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                {
                                                    if ((bool)parametres[1])
                                                    {
                                                        // RelaisEntreeActive supplies the outcome and the
                                                        // actions, and the actions run first. A true Item1
                                                        // marks the kiosk in use and sets Reussie; a false
                                                        // Item1 or a null result sets Echec. Each break
                                                        // leaves the foreach over Saisie, so later inputs
                                                        // are not examined and resultat is returned.
                                                        Tuple<bool, List<ActionEtape>> r = saisieActivationRelaisEntree.RelaisEntreeActive();
                                                        if (r != null)
                                                        {
                                                            if (r.Item2 != null)
                                                            {
                                                                foreach (ActionEtape action in r.Item2)
                                                                {
                                                                    if (action != null)
                                                                    {
                                                                        action.Execute(groupePeripherique);
                                                                    }
                                                                }
                                                            }
                                                            if (r.Item1)
                                                            {
                                                                borne.EnCoursDUtilisation = true;
                                                                resultat = EResultatEtape.Reussie;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                resultat = EResultatEtape.Echec;
                                                                break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            resultat = EResultatEtape.Echec;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (peripherique is ModuleES)
                                    {
                                        // Same handling as the kiosk case, read through
                                        // LectureEntree, with the ModuleES marked in use on
                                        // success.
                                        ModuleES module = peripherique as ModuleES;
                                        object[] parametres = new object[] { 0, false };
                                        parametres[0] = (saisie as ActivationRelaisEntree).NoRelais;
                                        CommandePeripherique commande = new CommandePeripherique(module, module.GetType().GetMethod("LectureEntree"), parametres, false);
                                        if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                        {
                                            if (commande.Retour != null)
                                            {
                                                if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                {
                                                    // Only a true input state in slot 1 reaches the
                                                    // callback; otherwise the scan moves on.
                                                    if ((bool)parametres[1])
                                                    {
                                                        Tuple<bool, List<ActionEtape>> r = saisieActivationRelaisEntree.RelaisEntreeActive();
                                                        if (r != null)
                                                        {
                                                            if (r.Item2 != null)
                                                            {
                                                                foreach (ActionEtape action in r.Item2)
                                                                {
                                                                    if (action != null)
                                                                    {
                                                                        action.Execute(groupePeripherique);
                                                                    }
                                                                }
                                                            }
                                                            if (r.Item1)
                                                            {
                                                                module.EnCoursDUtilisation = true;
                                                                resultat = EResultatEtape.Reussie;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                resultat = EResultatEtape.Echec;
                                                                break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            resultat = EResultatEtape.Echec;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Plate branch: only LAPI devices whose ModeFonctionnement, cast to
                            // int, is 1 or 2 are polled, and any other value skips the device.
                            // Dequeue must return a Plaque with a non-empty Immatriculation;
                            // otherwise the next device is tried.
                            if (saisie is LecturePlaque)
                            {
                                // Lecture d'une plaque sur un matériel
                                var listeLAPI = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.LAPI);
                                if (listeLAPI != null)
                                {
                                    foreach (Peripherique p in listeLAPI)
                                    {
                                        // On teste le mode de fonctionnement
                                        if ((int)(p as LAPI).ModeFonctionnement == 1 || (int)(p as LAPI).ModeFonctionnement == 2)
                                        {
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("Dequeue"), null, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour is Plaque)
                                                    {
                                                        Plaque plaque = commande.Retour as Plaque;
                                                        if (plaque.Immatriculation.Length > 0)
                                                        {
                                                            // Validation receives the plate text, its
                                                            // FichierPhoto and its Direction, and its actions
                                                            // run before the outcome is applied.
                                                            Tuple<bool, List<ActionEtape>> resultatValidation = (saisie as LecturePlaque).VerificationPlaqueImmatriculation(groupePeripherique, p, plaque.Immatriculation, plaque.FichierPhoto, plaque.Direction);

                                                            if (resultatValidation.Item2 != null)
                                                            {
                                                                foreach (ActionEtape action in resultatValidation.Item2)
                                                                {
                                                                    if (action != null)
                                                                    {
                                                                        action.Execute(groupePeripherique);
                                                                    }
                                                                }
                                                            }
                                                            // On acceptance, the reader is marked in use and, in
                                                            // mode 2 only, every active kiosk of the group as
                                                            // well; a mode 1 reader leaves the kiosks free. On
                                                            // rejection, the reader is freed and the step ends
                                                            // with Echec.
                                                            if (resultatValidation.Item1)
                                                            {
                                                                p.EnCoursDUtilisation = true;
                                                                if ((int)(p as LAPI).ModeFonctionnement == 2)
                                                                {
                                                                    var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                                                                    if (listeBorne != null)
                                                                    {
                                                                        foreach (Peripherique b in listeBorne)
                                                                        {
                                                                            b.EnCoursDUtilisation = true;
                                                                        }
                                                                    }
                                                                }
                                                                return EResultatEtape.Reussie;
                                                            }
                                                            else
                                                            {
                                                                p.EnCoursDUtilisation = false;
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


                            // RFID branch: asks each active receiver for LastOrDefault and needs a
                            // Tag with a non-empty Code. Kiosks linked to the receiver through its
                            // TagRFID Borne_Id are marked in use before validation and freed again
                            // on rejection. A failed lookup of those kiosks is ignored, and
                            // validation still runs.
                            if (saisie is LectureRFID)
                            { // Lecture tag RFID
                                var listeRFID = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.TagRFID_RecepteurTelecommande);
                                if (listeRFID != null)
                                {
                                    foreach (Peripherique p in listeRFID)
                                    {
                                        CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LastOrDefault"), null, false);
                                        if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                        {
                                            if (commande.Retour != null)
                                            {
                                                if (commande.Retour is Tag)
                                                {
                                                    Tag tag = commande.Retour as Tag;
                                                    // An empty code counts as no tag, and the next
                                                    // receiver is tried.
                                                    if (tag.Code.Length > 0)
                                                    {
                                                        // On va chercher les bornes liées au tag pour les filtrer dans le traitement
                                                        IEnumerable<Peripherique> peripheriquesLiesTag = null;
                                                        try
                                                        {
                                                            // The receiver's configuration is looked up by Id. A
                                                            // null result or a null Borne_Id leaves
                                                            // peripheriquesLiesTag null, so no kiosk is marked
                                                            // or freed.
                                                            Peripheriques.TagRFID tagRFID = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.TagRFID>(p.Id) as Peripheriques.TagRFID;
                                                            if (tagRFID != null)
                                                            {
                                                                if (tagRFID.Borne_Id != null)
                                                                {
                                                                    // Where is deferred: this query is evaluated once
                                                                    // when marking and again when freeing, each time
                                                                    // against the group's current devices, so both loops
                                                                    // act on whichever active kiosks match at that
                                                                    // moment.
                                                                    peripheriquesLiesTag = groupePeripherique.Peripherique.Where(w => w.Actif && w.Id == tagRFID.Borne_Id && w.TypePeripherique == ETypePeripherique.Borne);
                                                                    if (peripheriquesLiesTag != null)
                                                                    {
                                                                        foreach (Peripherique pTag in peripheriquesLiesTag)
                                                                        {
                                                                            pTag.EnCoursDUtilisation = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception) { }
                                                        // VerificationCode judges the tag code, and its
                                                        // actions run before the outcome is applied.
                                                        Tuple<bool, List<ActionEtape>> resultatValidation = (saisie as LectureRFID).VerificationCode(groupePeripherique, p, tag.Code);

                                                        if (resultatValidation.Item2 != null)
                                                        {
                                                            foreach (ActionEtape action in resultatValidation.Item2)
                                                            {
                                                                if (action != null)
                                                                {
                                                                    action.Execute(groupePeripherique);
                                                                }
                                                            }
                                                        }
                                                        // Acceptance keeps the linked kiosks in use and
                                                        // marks the receiver. Rejection frees the linked
                                                        // kiosks, then the receiver, and returns Echec.
                                                        if (resultatValidation.Item1)
                                                        {
                                                            p.EnCoursDUtilisation = true;
                                                            return EResultatEtape.Reussie;
                                                        }
                                                        else
                                                        {
                                                            // On remet en dispo les bornes
                                                            try
                                                            {
                                                                if (peripheriquesLiesTag != null)
                                                                {
                                                                    foreach (Peripherique pTag in peripheriquesLiesTag)
                                                                    {
                                                                        pTag.EnCoursDUtilisation = false;
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception) { }

                                                            p.EnCoursDUtilisation = false;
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
                catch (Exception ex)
                {
                    // Any exception in the scan is logged as an Exception event carrying the
                    // step's type name, the group Id and the message, and the step then reports
                    // Echec.
                    ZennoTor.GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                    resultat = EResultatEtape.Echec;
                }
                // EnCours when no input concluded; Echec after a failed keypad launch or a refused
                // relay input; Reussie after an accepted relay input.
                return resultat;
            }
        }

        /// <summary>
        /// Prepares the group before Execute. With EtapeAvantIdentification on, it rebuilds
        /// borneAvecGestionPlan, launches the keypad entry on every active kiosk, clears badges and
        /// RFID receivers, and calls BloquerFermeProcess on the matching devices. With the setting
        /// off, the base step initialises instead. Either way, the AttenteIdentification message is
        /// sent to the group at the end.
        /// </summary>
        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            if (Properties.Settings.Default.EtapeAvantIdentification)
            {
                // A fresh list is created on each initialisation, so kiosks that left the dialog
                // in the previous cycle are considered again.
                borneAvecGestionPlan = new List<int>();

                GroupesPeripheriques.GroupePeripherique groupePontSpecifique = null;
                if (groupePeripherique != null)
                {
                    groupePontSpecifique = GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.GroupePeripherique>(groupePeripherique.Id);
                }
                try
                {
                    // On met en place la possibilité de proposer l'affichage d'un message pour indiquer de prendre un plan de circulation
                    try
                    {
                        var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                        if (listeBorne != null)
                        {
                            foreach (Peripherique p in listeBorne)
                            {
                                // Each kiosk's configuration is looked up by Id. If it, or the
                                // Pont-side group, is missing, applicationPlan stays false and the
                                // kiosk is not listed.
                                Peripheriques.Borne borne = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(p.Id) as Peripheriques.Borne;
                                bool applicationPlan = false;
                                if (groupePontSpecifique != null && borne != null)
                                {
                                    // A group SensPassage of 1 or 4 applies the plan to every
                                    // kiosk, 2 applies it to none, and any other value defers to
                                    // the kiosk's own SensPassage being 1 or 4. Examples: group 3
                                    // with kiosk 4 gives listed, group 2 gives never listed, and
                                    // group 1 with a kiosk lacking gestionListeBoutons gives not
                                    // listed.
                                    if (groupePontSpecifique.SensPassage == 1 || groupePontSpecifique.SensPassage == 4)
                                    {
                                        applicationPlan = true;
                                    }
                                    else if (groupePontSpecifique.SensPassage == 2)
                                    {
                                        applicationPlan = false;
                                    }
                                    else
                                    {
                                        if (borne.SensPassage == 1 || borne.SensPassage == 4)
                                        {
                                            applicationPlan = true;
                                        }
                                    }
                                }
                                // The kiosk must also support gestionListeBoutons, read from the
                                // group's own device object, because the dialog runs entirely on
                                // button screens.
                                if (applicationPlan && (p as Borne).gestionListeBoutons)
                                {
                                    borneAvecGestionPlan.Add(p.Id);
                                }
                            }
                        }
                    }
                    catch (Exception) { }

                    // On nettoie toutes les bornes avant de travailler
                    foreach (Saisie saisie in Saisie)
                    {
                        // Starts the keypad entry on every active kiosk, including those in
                        // borneAvecGestionPlan, with the same blanking, title and three-way mode
                        // choice as the relaunch in Execute. Launch failures are ignored here, and
                        // EnCours is set only on success. An exception ends the launches for this
                        // Saisie but not the other preparations.
                        if (saisie.Active && saisie is SaisieClavier)
                        {
                            // On efface le message en cours
                            try
                            {
                                // Déclenchement de la saisie clavier sur un matériel
                                var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                                if (listeBorne != null)
                                {
                                    foreach (Peripherique p in listeBorne)
                                    {
                                        object[] parametres = new object[2];
                                        parametres[0] = (saisie as SaisieClavier).NoLigneSaisie;
                                        parametres[1] = ("              ");
                                        GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), parametres, false));
                                        // On écrit le titre en 1ère ligne
                                        parametres = new object[2];
                                        parametres[0] = (saisie as SaisieClavier).NoLigneTitre;
                                        parametres[1] = (ZennoTor.Messages.Messages.getLibelleMessage(groupePeripherique.LangueId, Convert.ToInt32((saisie as SaisieClavier).TitreMessageId)));
                                        GestionCommandes.ExecuteAsync(new CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), parametres, false));
                                        if ((saisie as SaisieClavier).SaisieParBoutonsSiPossible && (p as Borne).gestionListeBoutons)
                                        {
                                            parametres = new object[1];
                                            parametres[0] = (saisie as SaisieClavier).GetBoutons(groupePeripherique, p);
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieBoutons"), parametres, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisie.EnCours = true;
                                                    }
                                                }
                                            }
                                        }
                                        else if ((saisie as SaisieClavier).SaisieParListeSiPossible && (p as Borne).gestionListe)
                                        {
                                            parametres = new object[3];
                                            parametres[0] = (saisie as SaisieClavier).GetListe(groupePeripherique, p);
                                            parametres[1] = (saisie as SaisieClavier).ListeParSaisieIntuitive;
                                            parametres[2] = ("");
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisieListe"), parametres, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                                    {
                                                        saisie.EnCours = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            parametres = new object[4];
                                            parametres[0] = (saisie as SaisieClavier).Numerique;
                                            parametres[1] = (saisie as SaisieClavier).NbCaracteresMax;
                                            parametres[2] = (saisie as SaisieClavier).NoLigneSaisie;
                                            parametres[3] = (saisie as SaisieClavier).NoColonneSaisie;
                                            CommandePeripherique commande = new CommandePeripherique(p, p.GetType().GetMethod("LanceSaisie"), parametres, false);
                                            if (GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                                            {
                                                if (commande.Retour != null)
                                                {
                                                    if (commande.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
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
                        // For an active LectureBadge entry, EffaceBadge is sent to each active
                        // kiosk before Execute starts reading, and the result is ignored. An
                        // exception here is caught only by the outer handler, which then skips the
                        // remaining preparations.
                        if (saisie.Active && saisie is LectureBadge)
                        {
                            // Lecture d'un badge sur un matériel
                            var listeBorne = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                            if (listeBorne != null)
                            {
                                foreach (Peripherique p in listeBorne)
                                {
                                    GestionCommandes.Execute(new CommandePeripherique(p, p.GetType().GetMethod("EffaceBadge"), null, false), Etape.TimeoutCmdPeripherique);
                                }
                            }
                        }
                        // For an active LectureRFID entry, Clear is sent to each active receiver,
                        // and the result is ignored.
                        if (saisie.Active && saisie is LectureRFID)
                        { // Lecture tag RFID
                            var listeRFID = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.TagRFID_RecepteurTelecommande);
                            if (listeRFID != null)
                            {
                                foreach (Peripherique p in listeRFID)
                                {
                                    GestionCommandes.Execute(new CommandePeripherique(p, p.GetType().GetMethod("Clear"), null, false), Etape.TimeoutCmdPeripherique);
                                }
                            }
                        }
                    }

                    try
                    {
                        // Devices whose type has the numeric value 6 receive BloquerFermeProcess;
                        // errors are ignored.
                        var listePeripheriques = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == (ETypePeripherique)6);
                        if (listePeripheriques != null)
                        {
                            foreach (Peripherique p in listePeripheriques)
                            {
                                GestionCommandes.Execute(new CommandePeripherique(p, p.GetType().GetMethod("BloquerFermeProcess"), null, false), Etape.TimeoutCmdPeripherique);
                            }
                        }
                    }
                    catch (Exception) { }
                }
                catch (Exception ex)
                {
                    // Logs any exception escaping the preparations as an Exception event; nothing
                    // is rethrown.
                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                }
            }
            else
            {
                base.Initialisation(groupePeripherique);
            }

            try
            {
                // Affiche le message par défaut sur les bornes (si applicable)
                string message = Messages.MessagesBorne.GetMessage(Messages.MessagesBorne.EMessageBorne.AttenteIdentification);
                // Runs after either branch, so the wait text is sent even when the base step
                // initialised; errors are ignored.
                groupePeripherique.setMessage(3, message);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds nothing to the base cleanup. borneAvecGestionPlan keeps its contents until the next
        /// Initialisation replaces it.
        /// </summary>
        public override void Terminaison(GroupePeripherique groupePeripherique)
        {
            base.Terminaison(groupePeripherique);
        }

        /// <summary>
        /// Returns the DossierImages setting with a backslash appended, so a setting of Images
        /// gives Images\ and callers build Images\plan.png. Returns an empty string when the
        /// setting is empty or cannot be read.
        /// </summary>
        private string getDossierImages()
        {
            string dossier = "";
            try
            {
                // Any exception while reading the setting is swallowed, and the empty default is
                // returned.
                if (Properties.Settings.Default.DossierImages.Length > 0)
                {
                    dossier = Properties.Settings.Default.DossierImages + @"\";
                }
            }
            catch (Exception)
            {

            }
            return dossier;
        }

    }


}
