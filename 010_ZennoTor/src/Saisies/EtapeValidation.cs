/*
 * Waits for a yes-or-no confirmation from the group's devices, one poll per Execute call: it
 * returns EnCours while nothing was pressed, then Reussie or Echec once an input is seen. It first
 * checks every active, in-use Borne: its entry-validation, exit-validation and cancel relays, then
 * one keypress. Only if none of that decided does it read the same three inputs on active lighting
 * devices. ValidationEntree and ValidationSortie decide whether the entry and exit relays mean
 * success or failure, and cancel always fails. Once decided, the device that answered stays in use
 * and the others of its kind are released; Initialisation first empties the Borne keyboard
 * buffers.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using ZennoTor.GestionPeripheriques;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor.Saisies
{
    public class EtapeValidation : Etape
    {
        /// <summary>
        /// Result when the entry-validation input is on: true gives Reussie, false gives Echec. The
        /// parameterless constructor keeps true.
        /// </summary>
        public Boolean ValidationEntree = true;
        /// <summary>
        /// Same rule for the exit-validation input.
        /// </summary>
        public Boolean ValidationSortie = true;
        public EtapeValidation(Boolean RetenterSiEchec, List<ActionEtape> ActionEtape,Boolean ValidationEntree,Boolean ValidationSortie)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.ValidationEntree = ValidationEntree;
            this.ValidationSortie = ValidationSortie;
        }

       
        /// <summary>
        /// Constructeur pour Etape de Validation sans Actions
        /// </summary>
        public EtapeValidation()
            : base(false, null)
        {
        }

        /// <summary>
        /// Each relay or key read that times out, or leaves a non-bool or non-byte result, counts
        /// as no press, so the call returns EnCours and is retried by the caller.
        /// </summary>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            EResultatEtape resultatEtape = EResultatEtape.EnCours;

            try
            {
                IEnumerable<Peripherique> peripheriques = null;
                // Id of the Borne whose input decided the result; -1 means no Borne answered.
                int PeripheriqueId = -1;
                // Test s'il y a un appui sur relai Entrée et un appui sur la touche d'entrée
                if (resultatEtape == EResultatEtape.EnCours)
                {
                   
                    // Récupération d'une instance de borne
                    peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne && w.EnCoursDUtilisation);
                    if (peripheriques != null)
                    {
                        // Every in-use Borne is read even after one has answered. Within one
                        // device the checks run entry, exit, cancel, then key, and each hit
                        // overwrites resultatEtape and PeripheriqueId, so the last hit in that
                        // order decides. For example, entry pressed together with N gives Echec.
                        foreach (Peripherique peripherique in peripheriques)
                        {

                            // Si le périphérique est Actif
                            if (peripherique.Actif)
                            {
                                // Lecture des relais d'entrée de validation et de sortie de validation
                                Int32? relaisEntreeValidation = peripherique.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationEntree);
                                Int32? relaisSortieValidation = peripherique.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationSortie);
                                
                                // Each relay number is null when the device has no relay for that
                                // action, and the matching read is then skipped.
                                Int32? relaisAbandon = peripherique.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeAnnulation);

                                // Si le relais d'entrée de validation est défini
                                if (relaisEntreeValidation != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    // Slot 0 carries the relay number to LectureRelaisEntree, and
                                    // slot 1 is read back as the relay state.
                                    parametresLecture[0] = relaisEntreeValidation.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(peripherique,
                                                                   peripherique.GetType().GetMethod("LectureRelaisEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                // Recorded so that only this Borne stays in use
                                                // after the step.
                                                PeripheriqueId = peripherique.Id;
                                                // Renvoi du retour de la Validation pour l'entrée
                                                if (ValidationEntree)
                                                    resultatEtape = EResultatEtape.Reussie;
                                                else
                                                {
                                                    resultatEtape = EResultatEtape.Echec;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (relaisSortieValidation != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    parametresLecture[0] = relaisSortieValidation.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(peripherique,
                                                                            peripherique.GetType().GetMethod("LectureRelaisEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                PeripheriqueId = peripherique.Id;
                                                // Renvoi du retour de la Validation pour la sortie
                                                if (ValidationSortie)
                                                    resultatEtape = EResultatEtape.Reussie;
                                                else
                                                    resultatEtape = EResultatEtape.Echec;
                                            }
                                        }
                                    }
                                }
                                // A cancel press gives Echec whatever ValidationEntree and
                                // ValidationSortie say.
                                if (relaisAbandon != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    parametresLecture[0] = relaisAbandon.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(peripherique,
                                                                   peripherique.GetType().GetMethod("LectureRelaisEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                PeripheriqueId = peripherique.Id;
                                                resultatEtape = EResultatEtape.Echec;
                                            }
                                        }
                                    }
                                }

                                // Lecture des touches de la borne ByteClavier
                              
                                    
                                    // Envoi de la commande de lecture de la touche du byteClavier
                                    object[] parametresLectureTouche = new object[2];
                                    // On veut effacer le tampon du byteClavier
                                    parametresLectureTouche[1] = true;
                              

                                    // Slot 1 is set to true before the call and slot 0 is read
                                    // back as the key byte.
                                    CommandePeripherique commandeLectureTouche = new CommandePeripherique(peripherique,
                                                    peripherique.GetType().GetMethod("LectureTouche"), parametresLectureTouche, false);
                                    if (GestionCommandes.Execute(commandeLectureTouche, TimeoutCmdPeripherique))
                                    {
                                        // On regarde la touche validé ou abandonner
                                        if (parametresLectureTouche[0] is Byte)
                                        {
                                            // Only the listed byte values decide the result; any
                                            // other byte leaves it as it was after the relay
                                            // checks.
                                            switch ((byte)parametresLectureTouche[0])
                                            {
                                                case 13: //'\r' //'entree du clavier'
                                                case 79: //'O'
                                                case 89: //'Y'
                                                case 111://'o'
                                                case 121://'y'
                                                    PeripheriqueId = peripherique.Id;
                                                    resultatEtape = EResultatEtape.Reussie;
                                                    break;
                                                case 9: //'\t'
                                                case 27: //'Echap'
                                                case 110: //'n'
                                                case 78: //'N'
                                                    PeripheriqueId = peripherique.Id;
                                                    resultatEtape = EResultatEtape.Echec;
                                                    break;
                                            }
                                        }
                                    }
                                
                            }
                        }
                    }
                }
                // Identique mais pour Eclairage
                if (resultatEtape == EResultatEtape.EnCours)
                {
                    // Recherche de l'éclairage si elle existe
                    IEnumerable<Peripherique> peripheriquesEclairage = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Eclairage);
                    if (peripheriquesEclairage != null)
                    {
                        // Used only to choose which lighting device stays in use; it does not
                        // affect the Borne release below.
                        int PeripheriqueIdEclairage = -1;
                        // Unlike Bornes, lighting devices are read whether or not they are in use,
                        // and through LectureEntree rather than LectureRelaisEntree.
                        foreach (Peripherique eclairage in peripheriquesEclairage)
                        {


                            // Si le périphérique Eclairage est Actif
                            if (eclairage.Actif)
                            {
                                // Lecture des relais d'entrée de validation et de sortie de validation d'éclairage
                                Int32? relaisEntreeValidation = eclairage.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationEntree);
                                Int32? relaisSortieValidation = eclairage.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationSortie);
                               
                                Int32? relaisAbandon = eclairage.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeAnnulation);

                                // Si le relais d'entrée de validation est défini
                                if (relaisEntreeValidation != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    parametresLecture[0] = relaisEntreeValidation.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(eclairage,
                                                                eclairage.GetType().GetMethod("LectureEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                PeripheriqueIdEclairage = eclairage.Id;
                                                // Renvoi du retout 
                                                if (ValidationEntree)
                                                    resultatEtape = EResultatEtape.Reussie;
                                                else
                                                    resultatEtape = EResultatEtape.Echec;
                                            }
                                        }
                                    }
                                }
                                if (relaisSortieValidation != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    parametresLecture[0] = relaisSortieValidation.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(eclairage,
                                                                           eclairage.GetType().GetMethod("LectureEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                PeripheriqueIdEclairage = eclairage.Id;
                                                // Renvoi du retour de la Validation pour la sortie
                                                if (ValidationSortie)
                                                    resultatEtape = EResultatEtape.Reussie;
                                                else
                                                    resultatEtape = EResultatEtape.Echec;
                                            }
                                        }
                                    }
                                }
                                if (relaisAbandon != null)
                                {
                                    object[] parametresLecture = new object[2];
                                    parametresLecture[0] = relaisAbandon.Value;
                                    CommandePeripherique commandeEnvoi = new CommandePeripherique(eclairage,
                                                                 eclairage.GetType().GetMethod("LectureEntree"), parametresLecture, false);
                                    if (GestionCommandes.Execute(commandeEnvoi, TimeoutCmdPeripherique))
                                    {
                                        if (parametresLecture[1] is bool)
                                        {
                                            if ((bool)parametresLecture[1])
                                            {
                                                PeripheriqueIdEclairage = eclairage.Id;
                                                resultatEtape = EResultatEtape.Echec;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Si validé
                        if (resultatEtape != EResultatEtape.EnCours)
                        {
                            foreach (Peripherique eclairage in peripheriquesEclairage)
                            {
                                // The lighting device that answered keeps EnCoursDUtilisation true
                                // and every other active lighting device is set to false.
                                eclairage.EnCoursDUtilisation = (PeripheriqueIdEclairage == eclairage.Id) ? true : false;
                            }
                        }
                    }

                }


                // Ajout de la désignation du périphérique que l'on a utilisé
                if (resultatEtape != EResultatEtape.EnCours && peripheriques != null)
                {
                    // peripheriques is a deferred query, so this loop runs the filter again and
                    // visits only Bornes that are still active and in use. When the decision came
                    // from a lighting device, PeripheriqueId is still -1 and every such Borne is
                    // released.
                    foreach (Peripherique peripherique in peripheriques)
                    {
                        peripherique.EnCoursDUtilisation = (PeripheriqueId == peripherique.Id) ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Enfilage de l'erreur dans les évènements
                try
                {
                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(),
                  groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                }
                catch (Exception)
                {}
                // Any exception in the reads ends the step with Echec rather than leaving it
                // pending.
                resultatEtape = EResultatEtape.Echec;
            }
            return resultatEtape;
        }

        /// <summary>
        /// Empties the keyboard buffer of each in-use Borne by doing one key read with slot 1 set
        /// to true and discarding the key, so presses made before the step are not seen by the
        /// first Execute.
        /// </summary>
        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            try
            {

                // Lecture des périphériques de type Borne
                IEnumerable<Peripherique> peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne && w.EnCoursDUtilisation);

                if (peripheriques != null)
                {
                    foreach (Peripherique peripherique in peripheriques)
                    {
                        // Lecture de la touche du byteClavier
                        object[] parametresClavier = new object[2];
                        // On veut effacer le tampon du byteClavier
                        parametresClavier[1] = true;
                        CommandePeripherique commandeClavier = new CommandePeripherique(peripherique,
                                                        peripherique.GetType().GetMethod("LectureTouche"), parametresClavier, false);
                        // Result and timeout are ignored; a Borne that fails without throwing does
                        // not stop the others.
                        GestionCommandes.Execute(commandeClavier, TimeoutCmdPeripherique);
                    }
                }

            }
            catch (Exception ex)
            {
                // Not wrapped in its own try, so an exception while queuing the event propagates
                // to the caller.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(),
                groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
    }
}
