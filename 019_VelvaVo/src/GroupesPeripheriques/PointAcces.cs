/*
 * Models one access point, a group of peripherals, and builds the process that drives it. The
 * configured type picks one of three layouts: the general flow, HautQuai or BasQuai. The
 * constructor copies settings from a PMPointAcces record, clamps the timings and wraps the
 * peripherals in a RalroTix.GroupesPeripheriques.PointAcces. It then builds a ProcessGeneral from
 * an identification step, a hors-service step and a resource-reservation step, and registers it
 * with GestionMoniteursProcess. That process calls back into the verification, selection and
 * control methods here; each returns an accept flag and a list of ActionEtape to play on bornes,
 * displays and relays. The shared Mouvement, which the plate check here assigns, is read by the
 * later controls, and points sharing a bridge reserve one another through GroupesAccesReserves.
 */
using System;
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
using VelvaVo.Messages;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using VelvaVo.Processus;
using VelvaVo.Properties;
using ETypeAcces = VelvaVo.Historiques.Acces.ETypeAcces;
using Peripherique = VelvaVo.Peripheriques.Peripherique;

namespace VelvaVo.GroupesPeripheriques
{
    /// <summary>
    /// Access point group that adds bridge reservation, plate reading, radioactivity, direction and
    /// depotage controls on top of GroupePeripherique. Which identification and selection callbacks
    /// are wired in depends on Type.
    /// </summary>
    public class PointAcces : GroupePeripherique
    {
        /// <summary>
        /// Raw type code from PMPointAcces.Type. The constructor uses it to choose the process
        /// layout, and Type == 1 is the flag passed to the RalroTix group.
        /// </summary>
        public int Type { get; private set; }

        /// <summary>
        /// Type du point d'accès (PMPointAcces.Type ; 3 et 4 : haut et bas de quai)
        /// </summary>
        public enum ETypePointAcces { Entree = 0, Depotage = 1, EntreeSortie = 2 }
        /// <summary>
        /// Id of the bridge this access point is tied to, or null. When it is set, plate reading
        /// purges stale entries, reservation messages are added, and the bridge-state gates in
        /// FonctionDebutPointAccesPont and FonctionFinPointAccesPont take effect.
        /// </summary>
        public int? PMPont_Id { get; private set; }
        /// <summary>
        /// Destination that an entry weighing must match for a Depotage access to pass
        /// FonctionExecuteControleDepotage. It stays empty when the record has no destination, so
        /// only weighings with an empty destination id can then match.
        /// </summary>
        public string FGDestination_Id { get; private set; } = "";
        /// <summary>
        /// Number of seconds a free bridge may wait before FonctionDebutPointAccesPont gives up and
        /// rolls back the pending access. It defaults to 20 and is overwritten only by a non-null
        /// configured value.
        /// </summary>
        public int? DelaiAccesPont { get; private set; } = 20;
        /// <summary>
        /// Time at which FonctionDebutPointAccesPont first saw the bridge free for the current
        /// access. It is null when no wait is running and is reset to null whenever that method
        /// accepts.
        /// </summary>
        public DateTime? debutAccesPont = null;
        /// <summary>
        /// Reservations this point holds on other access points of the same bridge. Item1 is the
        /// other group's Id and Item2 the reservation number that group returned. The list is
        /// filled by ReservationPointAccesPont and released by FinReservationPointAccesPont.
        /// </summary>
        private System.Collections.Generic.List<Tuple<int, int>> GroupesAccesReserves = new System.Collections.Generic.List<Tuple<int, int>>();
        /// <summary>
        /// The base constructor receives the id, designation, active flag and direction of passage
        /// from the same record. Everything below must run in order: the sleep values and
        /// AMKGroupePeripherique are both passed into the ProcessGeneral built at the end.
        /// </summary>
        public PointAcces(EvbeRel.Work.PMPointAcces PMPointAcces) : base(PMPointAcces, PMPointAcces.Id,
            PMPointAcces.Designation, PMPointAcces.Actif, PMPointAcces.SensPassage)
        {
            this.Type = PMPointAcces.Type;
            try
            {
                // Clamps the main-task interval to the range 150–1500. For example, a setting of
                // 100 becomes 150, 2000 becomes 1500 and 500 is kept. If reading the setting
                // throws, SleepTachePrincipal keeps whatever value it already had.
                if (Settings.Default.IntervalleTachePrincipaleAcces < 150)
                    SleepTachePrincipal = 150;
                else if (Settings.Default.IntervalleTachePrincipaleAcces > 1500)
                    SleepTachePrincipal = 1500;
                else
                    SleepTachePrincipal = Settings.Default.IntervalleTachePrincipaleAcces;
            }
            catch (Exception e)
            { }
            // Fixed timings handed to the process and used by the message actions below. The
            // short, long and normal message delays are 1, 3000 and 1000.
            this.SleepTachePeripherique = 100;
            this.TemporisationCourteMessage = 1;
            this.TemporisationLongueMessage = 3000;
            this.TemporisationMessage = 1000;

            // Each optional link is copied only when present, so FGDestination_Id stays "",
            // PMPont_Id stays null and DelaiAccesPont stays 20 otherwise.
            if (PMPointAcces.FGDestination != null)
            {
                this.FGDestination_Id = PMPointAcces.FGDestination.Id;
            }

            if (PMPointAcces.PMPont != null)
            {
                this.PMPont_Id = PMPointAcces.PMPont.Id;
            }

            if (PMPointAcces.DelaiAccesPont != null)
            {
                this.DelaiAccesPont = PMPointAcces.DelaiAccesPont.Value;
            }

            // Collects the RalroTix device behind each peripheral so that the RalroTix-side group
            // can be built over the same hardware.
            System.Collections.Generic.List<RalroTix.Peripherique> ListePeripheriquesAMK =
                new System.Collections.Generic.List<RalroTix.Peripherique>();
            foreach (Peripherique peripherique in this.ListePeripheriques)
            {
                ListePeripheriquesAMK.Add(peripherique.RalroTix);
            }

            // The last argument is true only for Type 1, which the enum above names Depotage. This
            // group must exist before the process builders run, because each of them casts it back
            // to hand it to ProcessGeneral.
            this.AMKGroupePeripherique = new RalroTix.GroupesPeripheriques.PointAcces(
                this.Id, this.Designation, ListePeripheriquesAMK, this.Actif, this.Type == 1);

            // Type 3 and 4 get the badge-only quay flows. Every other value, including 0–2 and any
            // unknown code, gets the general flow with optional plate and RFID readers.
            switch (PMPointAcces.Type)
            {
                case 3:
                    this.CreationProcessusGeneralHautQuai();
                    break;
                case 4:
                    this.CreationProcessusGeneralBasQuai();
                    break;
                default:
                    this.CreationProcessusGeneral();
                    break;
            }

        }

        /// <summary>
        /// Builds the HautQuai process. Identification accepts a badge only and checks it with
        /// FonctionVerificationCodeBadgeQuaiHaut, then selects the next process through
        /// FonctionSelectionProcessHautQuai. Any exception is logged as an event with this class
        /// and method name, and no process is registered in that case.
        /// </summary>
        private void CreationProcessusGeneralHautQuai()
        {
            try
            {
                //ETAPES
                //CODE ERREUR RECU
                System.Collections.Generic.List<ActionEtape> ListeCodeIncorrect = new System.Collections.Generic.List<ActionEtape>();
                // On an incorrect code the identification step first waits
                // TemporisationCourteMessage before any message actions appended below.
                ListeCodeIncorrect.Add(new ActionTemporisation(false, true, true, this.TemporisationCourteMessage));

                //Saisies
                System.Collections.Generic.List<Saisie> ListeSaisies = new System.Collections.Generic.List<Saisie>();
                // The only input accepted at identification is a badge read. Its result goes to
                // the HautQuai-specific verification, not to the general
                // FonctionVerificationCodeBadge.
                ListeSaisies.Add(new LectureBadge(1, true, FonctionVerificationCodeBadgeQuaiHaut));

                bool AuthentificationRequise = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is TagRFID && (peripherique as TagRFID).Actif)
                        {
                            AuthentificationRequise = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                // The loop keeps going after a match, so BorneExiste only records whether at least
                // one Borne is among the peripherals.
                bool BorneExiste = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is Borne)
                        {
                            BorneExiste = true;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                if (BorneExiste)
                {
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, 0, 1, 60001));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, 0, 3, 60003));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60003));
                }


                EtapeIdentification EtapeIdentification = new EtapeIdentification(true,
                    ListeCodeIncorrect, ListeSaisies, this.FonctionSelectionProcessHautQuai);

                //ATTENTE_SORTIE_TRANSFERT
                System.Collections.Generic.List<ActionEtape> ListeEtapeAttenteSortieTransfert = new System.Collections.Generic.List<ActionEtape>();
                // Actions for the hors-service step: two messages, the HorsService relay on both
                // the ModuleEntreesSorties and the Borne, and the same message on the Afficheur.
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, 0, 1, 60001));
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, 0, 3, 60012));
                ListeEtapeAttenteSortieTransfert.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.HorsService, true));
                ListeEtapeAttenteSortieTransfert.Add(new ActionRelais(true, false, false,
                   RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.HorsService, true));
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60012));
                EtapeHorsService EtapeAttenteSortieTransfert = new EtapeHorsService(true, ListeEtapeAttenteSortieTransfert);

                // A fresh empty list is used, so the reservation step of this flow plays no
                // actions of its own.
                ListeEtapeAttenteSortieTransfert = new System.Collections.Generic.List<ActionEtape>();
                EtapeReservationRessource EtapeReservationPont = new EtapeReservationRessource(true, ListeEtapeAttenteSortieTransfert);

                //PROCESSUS PRINCIPAL
                this.AMKProcessGeneral = new ProcessGeneral(this.AMKGroupePeripherique as RalroTix.GroupesPeripheriques.PointAcces,
                this.SleepTachePrincipal, this.SleepTachePeripherique, EtapeIdentification, EtapeAttenteSortieTransfert, EtapeReservationPont);
                GestionMoniteursProcess.GetInstance().addProcess(this.AMKProcessGeneral);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name, this);
            }
        }

        /// <summary>
        /// Builds the BasQuai process. It follows the same layout as the HautQuai builder, except
        /// that the badge is checked by FonctionVerificationCodeBadgeQuaiBas, the next process is
        /// chosen by FonctionSelectionProcessBasQuai, and the hors-service Afficheur line shows
        /// 60001 instead of 60012.
        /// </summary>
        private void CreationProcessusGeneralBasQuai()
        {
            try
            {
                //ETAPES
                //CODE ERREUR RECU
                System.Collections.Generic.List<ActionEtape> ListeCodeIncorrect = new System.Collections.Generic.List<ActionEtape>();
                // On an incorrect code the identification step first waits
                // TemporisationCourteMessage, before any messages added further down.
                ListeCodeIncorrect.Add(new ActionTemporisation(false, true, true, this.TemporisationCourteMessage));

                //Saisies
                System.Collections.Generic.List<Saisie> ListeSaisies = new System.Collections.Generic.List<Saisie>();
                // A badge is the only identification input, and
                // FonctionVerificationCodeBadgeQuaiBas decides whether it is accepted.
                ListeSaisies.Add(new LectureBadge(1, true, FonctionVerificationCodeBadgeQuaiBas));

                bool AuthentificationRequise = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is TagRFID && (peripherique as TagRFID).Actif)
                        {
                            AuthentificationRequise = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                // The loop does not break, so the flag is simply true when at least one Borne
                // exists.
                bool BorneExiste = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is Borne)
                        {
                            BorneExiste = true;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                // Identification messages are added only when the group contains a Borne.
                if (BorneExiste)
                {
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, 0, 1, 60001));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, 0, 3, 60003));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60003));
                }

                EtapeIdentification EtapeIdentification = new EtapeIdentification(true,
                    ListeCodeIncorrect, ListeSaisies, this.FonctionSelectionProcessBasQuai);

                //ATTENTE_SORTIE_TRANSFERT
                System.Collections.Generic.List<ActionEtape> ListeEtapeAttenteSortieTransfert = new System.Collections.Generic.List<ActionEtape>();
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, 0, 1, 60001));
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, 0, 3, 60012));
                ListeEtapeAttenteSortieTransfert.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.HorsService, true));
                ListeEtapeAttenteSortieTransfert.Add(new ActionRelais(true, false, false,
                   RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.HorsService, true));
                ListeEtapeAttenteSortieTransfert.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60001));
                EtapeHorsService EtapeAttenteSortieTransfert = new EtapeHorsService(true, ListeEtapeAttenteSortieTransfert);

                // The reservation step gets a new empty action list.
                ListeEtapeAttenteSortieTransfert = new System.Collections.Generic.List<ActionEtape>();
                EtapeReservationRessource EtapeReservationPont = new EtapeReservationRessource(true, ListeEtapeAttenteSortieTransfert);

                //PROCESSUS PRINCIPAL
                this.AMKProcessGeneral = new ProcessGeneral(this.AMKGroupePeripherique as RalroTix.GroupesPeripheriques.PointAcces,
                this.SleepTachePrincipal, this.SleepTachePeripherique, EtapeIdentification, EtapeAttenteSortieTransfert, EtapeReservationPont);
                GestionMoniteursProcess.GetInstance().addProcess(this.AMKProcessGeneral);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name, this);
            }
        }

        /// <summary>
        /// Builds the general access process. The identification step can take a badge, a plate
        /// when a LAPI camera is in mode 1 or 2, an RFID tag when any TagRFID is active, and relay
        /// inputs from modules and bornes. The chosen process is then picked by
        /// FonctionSelectionProcess from the resulting Mouvement. Steps for refusal and bridge
        /// reservation follow, and any exception is logged with the method name.
        /// </summary>
        private void CreationProcessusGeneral()
        {
            try
            {
                //ETAPES

                //CODE ERREUR RECU
                System.Collections.Generic.List<ActionEtape> ListeCodeIncorrect = new System.Collections.Generic.List<ActionEtape>();
                //ACTION FIN ACCES PONT
                ListeCodeIncorrect.Add(new ActionUnique(true, false, false, FinReservationPointAccesPont));
                //ACTION DEBUT ACCES PONT
                ListeCodeIncorrect.Add(new ActionUnique(false, true, false, ReservationPointAccesPont));
                // After the two ActionUnique calls that end and start bridge reservations, all
                // eight relay kinds (red and green lights, incorrect code and waiting code) are
                // driven on both the Borne and the ModuleEntreesSorties.
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuRouge, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuVert, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuRouge, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuVert, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeAttente, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeAttente, false));

                //Saisies
                System.Collections.Generic.List<Saisie> ListeSaisies = new System.Collections.Generic.List<Saisie>();
                // Badge reading is always available. Its result goes through the overridden
                // FonctionVerificationCodeBadge, which adds red lights and a message on failure.
                ListeSaisies.Add(new LectureBadge(1, true, FonctionVerificationCodeBadge));

                // Only a camera whose ModeFonctionnement is 1 or 2 enables plate reading. A camera
                // in any other mode is ignored here, although it still counts for IHMLapiExiste
                // below.
                bool CameraLAPIExiste = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is CameraLAPI)
                        {
                            if ((peripherique as CameraLAPI).ModeFonctionnement == 1 ||
                                (peripherique as CameraLAPI).ModeFonctionnement == 2)
                            {
                                CameraLAPIExiste = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                }
                if (CameraLAPIExiste)
                {
                    // A plate read is routed to FonctionVerificationPlaqueLAPI, which can itself
                    // create the Mouvement.
                    ListeSaisies.Add(new LecturePlaque(1, true, true, FonctionVerificationPlaqueLAPI));
                }


                bool AuthentificationRequise = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is TagRFID && (peripherique as TagRFID).Actif)
                        {
                            AuthentificationRequise = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                // An RFID reader input is added only if at least one active TagRFID peripheral
                // exists.
                if (AuthentificationRequise)
                {
                    ListeSaisies.Add(new LectureRFID(1, true, FonctionVerificationCodeTagRFID));
                }

                //RELAIS ENTREE
                try
                {
                    // For each module or borne, looks up which relay number is assigned to the
                    // CodeAttente action and which to CodeIncorrect. Other peripheral kinds leave
                    // both lookups null and add nothing.
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        int? relaisEnAttente = null;
                        int? relaisAnomalie = null;
                        if (peripherique is ModuleES)
                        {
                            relaisEnAttente = (peripherique as ModuleES).RalroTix.LectureNoRelaisPourUnTypeAction(
                                RalroTix.ETypeActionRelais.CodeAttente);
                            relaisAnomalie = (peripherique as ModuleES).RalroTix.LectureNoRelaisPourUnTypeAction(
                                RalroTix.ETypeActionRelais.CodeIncorrect);
                        }
                        else if (peripherique is Borne)
                        {
                            relaisEnAttente = (peripherique as Borne).RalroTix.LectureNoRelaisPourUnTypeAction(
                                RalroTix.ETypeActionRelais.CodeAttente);
                            relaisAnomalie = (peripherique as Borne).RalroTix.LectureNoRelaisPourUnTypeAction(
                                RalroTix.ETypeActionRelais.CodeIncorrect);
                        }

                        // When both actions share one relay, an extra input with id 3 is
                        // registered on that relay. For example, with CodeAttente and
                        // CodeIncorrect both on relay 5, three inputs (ids 3, 1 and 2) all watch
                        // relay 5. With relays 5 and 6, only ids 1 and 2 are added.
                        if (relaisEnAttente != null && relaisAnomalie != null && relaisEnAttente == relaisAnomalie)
                        {
                            ListeSaisies.Add(new ActivationRelaisEntree(peripherique, 3, true,
                                peripherique.RalroTix.TypePeripherique, peripherique.Id,
                                relaisEnAttente.Value, FonctionRelaisEntreeActive));
                        }

                        // Input id 1 watches the CodeAttente relay and id 2 the CodeIncorrect
                        // relay. Every one of them reports to FonctionRelaisEntreeActive.
                        if (relaisEnAttente != null)
                        {
                            ListeSaisies.Add(new ActivationRelaisEntree(peripherique, 1, true,
                                peripherique.RalroTix.TypePeripherique, peripherique.Id,
                                relaisEnAttente.Value, FonctionRelaisEntreeActive));
                        }

                        if (relaisAnomalie != null)
                        {
                            ListeSaisies.Add(new ActivationRelaisEntree(peripherique, 2, true,
                                peripherique.RalroTix.TypePeripherique, peripherique.Id,
                                relaisAnomalie.Value, FonctionRelaisEntreeActive));
                        }
                    }
                }
                catch (Exception e)
                {
                }


                // A Borne takes priority: if both a Borne and a CameraLAPI exist, only the Borne
                // message set is added.
                bool BorneExiste = false;
                bool IHMLapiExiste = false;
                try
                {
                    foreach (Peripherique peripherique in this.ListePeripheriques)
                    {
                        if (peripherique is Borne)
                        {
                            BorneExiste = true;
                        }
                        else if (peripherique is CameraLAPI)
                        {
                            IHMLapiExiste = true;
                        }
                    }
                }
                catch (Exception e)
                {
                }
                if (BorneExiste)
                {
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60003));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60003));
                }
                else if (IHMLapiExiste)
                {
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60001));
                    ListeCodeIncorrect.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60001));
                }

                // The identification step plays ListeCodeIncorrect when a code is rejected,
                // listens to the inputs gathered above, and uses FonctionSelectionProcess once an
                // input is accepted.
                EtapeIdentification EtapeIdentification = new EtapeIdentification(true,
                    ListeCodeIncorrect, ListeSaisies, this.FonctionSelectionProcess);

                //ACCES_REFUSE
                System.Collections.Generic.List<ActionEtape> ListeEtapeAccesRefuse = new System.Collections.Generic.List<ActionEtape>();
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuRouge, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuVert, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuRouge, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuVert, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeAttente, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                ListeCodeIncorrect.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeAttente, false));
                ListeEtapeAccesRefuse.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                ListeEtapeAccesRefuse.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60012));
                ListeEtapeAccesRefuse.Add(new ActionRelais(true, false, false, ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.HorsService, false));
                ListeEtapeAccesRefuse.Add(new ActionRelais(true, false, false, ETypePeripherique.Borne, RalroTix.ETypeActionRelais.HorsService, false));
                ListeEtapeAccesRefuse.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Afficheur, 0, 60012));
                EtapeHorsService EtapeHorsService = new EtapeHorsService(true, ListeEtapeAccesRefuse);

                //RESERVATION_HAUT_DE_QUAI
                System.Collections.Generic.List<ActionEtape> ListeReservationPont = new System.Collections.Generic.List<ActionEtape>();

                if (this.PMPont_Id != null)
                {
                    ListeReservationPont.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 1, 60001));
                    ListeReservationPont.Add(new ActionAfficheMessage(true, false, false, ETypePeripherique.Borne, 3, 60009));
                    ListeReservationPont.Add(new ActionAfficheMessage(true, false, false,
                        ETypePeripherique.Afficheur, 0, 60009));
                }

                EtapeReservationRessource EtapeReservationRessource = new EtapeReservationRessource(true, ListeReservationPont);

                //PROCESSUS PRINCIPAL
                this.AMKProcessGeneral = new ProcessGeneral(this.AMKGroupePeripherique as RalroTix.GroupesPeripheriques.PointAcces,
                this.SleepTachePrincipal, this.SleepTachePeripherique, EtapeIdentification, EtapeHorsService, EtapeReservationRessource);
                GestionMoniteursProcess.GetInstance().addProcess(this.AMKProcessGeneral);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name, this);
            }
        }

        private Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionRelaisEntreeActive(object peripherique, int sens)
        {
            bool ok = false;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();

            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Handles one plate read from a LAPI camera. It may purge stale access entries and records
        /// the camera reading, then builds the Mouvement from the vehicle or its single badge. It
        /// returns true only when that Mouvement is an Acces, together with the messages to show.
        /// The plate must be non-null, since it is trimmed.
        /// </summary>
        private Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionVerificationPlaqueLAPI(RalroTix.GroupesPeripheriques.GroupePeripherique AMKGroupePeripherique, RalroTix.Peripherique RalroTix, object Id, string immatriculation, string fichierPhoto, int direction)
        {
            bool ok = false;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();

            try
            {
                // With a bridge linked, deletes every open access entry (Type 1, not cancelled)
                // for which no open entry weighing (Type 1) exists with the same badge or the same
                // vehicle. Entries whose badge has TypePassage 2 are kept. Any failure here is
                // only written to the console, and the method carries on.
                if (PMPont_Id != null)
                {
                    using (workEntities _Context = new workEntities())
                    {
                        System.Collections.Generic.List<FHAcces> ListeAcces = _Context.FHAcces
                            .Where(w => w.Type == 1 && w.Annule == false).ToList();
                        System.Collections.Generic.List<FHPesees> ListePesees = _Context.FHPesees
                            .Where(w => w.Type == 1 && w.Annule == false).ToList();
                        System.Collections.Generic.List<Guid> ListeMouvementId = new System.Collections.Generic.List<Guid>();
                        if (ListeAcces != null)
                        {
                            foreach (FHAcces accesE in ListeAcces)
                            {
                                if (ListePesees.FirstOrDefault(w => w.FGBadge_Id == accesE.FGBadge_Id ||
                                                                  w.FGVehicule_Id == accesE.FGVehicule_Id) == null)
                                {
                                    //Pas un véhicule quittant le site
                                    FGBadge FGBadgeE = _Context.FGBadge.FirstOrDefault(w => w.Id == accesE.FGBadge_Id);
                                    if (FGBadgeE != null && FGBadgeE.TypePassage == 2)
                                        continue;

                                    ListeMouvementId.Add(accesE.Id);
                                }
                            }
                        }

                        // Ids are collected first and deleted in a second loop. Each entry is
                        // reloaded by id and Type 1 before Repository.Delete, so an entry already
                        // gone is skipped.
                        foreach (Guid item in ListeMouvementId)
                        {
                            FHAcces AccesE = _Context.FHAcces.FirstOrDefault(w => w.Type == 1 && w.Id == item);
                            if (AccesE != null)
                                Repository<FHAcces>.Delete(_Context, AccesE);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            //Retour en erreur si on n'est pas en entrée
            if (PMPont_Id != null && direction < 0)
                return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);

            FGVehicule FGVehicule = null;
            Guid? FHCameraLAPIId = null;

            // The vehicle is looked up with the plate, trimmed, as its Id. The camera peripheral
            // is found by the id of the RalroTix device that reported the read.
            FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == immatriculation.Trim());
            CameraLAPI CameraLapi = GestionGroupesPeripheriques
                .getPeripherique<CameraLAPI>(RalroTix.Id) as CameraLAPI;

            try
            {
                // Records the reading, noting whether the vehicle is known, together with its id
                // or "" and the photo file. If this fails, a database exception event is logged
                // and FHCameraLAPIId stays null, so the Passage below gets no link to the reading.
                FHCameraLAPIId = ReconnaissancePlaque.AjoutFHCameraLAPI(CameraLapi, FGVehicule != null,
                    FGVehicule != null ? FGVehicule.Id : "", immatriculation, fichierPhoto);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name, this);
            }

            if (FGVehicule == null)
            {
                ok = false;
                message.Add(new ActionAfficheMessage(true, true, true,
                    ETypePeripherique.Borne, 3, 60033, true, null));
                message.Add(new ActionAfficheMessage(true, true, true,
                            ETypePeripherique.Afficheur, 0, 60033, null, null));
                message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage));
            }
            else
            {
                if (FGVehicule.Actif)
                {
                    FGBadge FGBadge = null;
                    try
                    {
                        // A badge is used only when exactly one badge is linked to the vehicle.
                        // With zero or several, FGBadge stays null and the Mouvement is built from
                        // the vehicle alone. Errors while counting are swallowed and lead to the
                        // same result.
                        if (Repository<FGBadge>.Count(w => w.FGVehicule.Id == FGVehicule.Id.Trim()) == 1)
                        {
                            FGBadge = Repository<FGBadge>.GetFirstOrDefault(w => w.FGVehicule.Id == FGVehicule.Id.Trim());
                        }
                    }
                    catch (Exception e)
                    {
                    }
                    // An inactive single badge is treated like having no badge: the vehicle
                    // overload of FGBadgeToMouvement is used instead.
                    if (FGBadge != null && FGBadge.Actif)
                    {
                        Mouvement = GestionMouvement.FGBadgeToMouvement(FGBadge, this);
                    }
                    else
                    {
                        Mouvement = GestionMouvement.FGBadgeToMouvement(this, FGVehicule);
                    }

                    if (Mouvement != null)
                    {
                        // The RalroTix device that read the plate is attached to an Acces. A
                        // Passage instead gets the id of the camera reading when one was recorded.
                        if (Mouvement is Acces)
                        {
                            (Mouvement as Acces).setBorne(RalroTix);
                        }


                        if (Mouvement is Passage && FHCameraLAPIId != null)
                        {
                            (Mouvement as Passage).setReconnaissancePlaque(FHCameraLAPIId.Value);
                        }


                        // Stores the plate on the camera as pending, then accepts only if the
                        // Mouvement is an Acces. A Passage therefore shows the plate but returns
                        // false.
                        CameraLapi.ImmatriculationEnAttente = immatriculation;

                        ok = Mouvement is Acces;
                        string message1 = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGVehicule", true), immatriculation.Trim(), ": ", false);
                        message.Add(new ActionAfficheMessage(true, true, true,
                        ETypePeripherique.Borne, 3, message1, true, null));
                        message.Add(new ActionAfficheMessage(true, true, true,
                                    ETypePeripherique.Afficheur, 0, message1));
                        message.Add(new ActionTemporisation(false, true, true, this.TemporisationCourteMessage));
                    }
                    else
                    {
                        // No Mouvement could be built for an active vehicle: 60007 is shown,
                        // followed by a long wait, and the result stays false.
                        message.Add(new ActionAfficheMessage(true, true, true,
                            ETypePeripherique.Borne, 3, 60007, true, null));
                        message.Add(new ActionAfficheMessage(true, true, true,
                                    ETypePeripherique.Afficheur, 0, 60007));
                        message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage));
                    }
                }
                else
                {
                    // Inactive vehicle: 60011 is shown, then after a long wait 60038 appears on
                    // the Afficheur for four times the long delay (4 × 3000 = 12000). An
                    // ErreurPesage alarm carries the CodeDesactive text followed by the plate.
                    message.Add(new ActionAfficheMessage(true, true, true,
                         ETypePeripherique.Borne, 3, 60011, true, null));
                    message.Add(new ActionAfficheMessage(true, true, true,
                                    ETypePeripherique.Afficheur, 0, 60011));
                    message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage));
                    message.Add(new ActionAfficheMessage(true, true, true,
                                    ETypePeripherique.Afficheur, 0, 60038));
                    message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage * 4));
                    string messageAlarme = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.CodeDesactive).Trim();
                    messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + immatriculation.Trim();
                    GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation,
                        messageAlarme);

                }

            }

            // Whatever the outcome, the plate is also forwarded to GestionApport when that
            // singleton is active.
            if (Gestion.GestionApport.GetInstance().Active)
            {
                Gestion.GestionApport.GetInstance().SendImmatriculation(immatriculation);
            }
            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Chooses the process that follows a successful identification. An Acces Mouvement gets
        /// the depotage authorisation process; a null Mouvement or any other kind gets the error
        /// process.
        /// </summary>
        private ZennoTor.Process FonctionSelectionProcess(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            if (Mouvement is Acces)
            {
                return AutorisationAccesDepotage.getProcess(this, Mouvement as Acces);
            }

            return AutorisationAccesDepotage.getProcessErreur(this);
        }
        

        /// <summary>
        /// Called through the ActionUnique in the general flow's incorrect-code actions. For each
        /// other active PointAcces on the same bridge that is currently at its identification step,
        /// it asks for a reservation lasting 59 min 59 s. It records the group id and reservation
        /// number when the request succeeds. It always returns true, and earlier entries are
        /// dropped without being released.
        /// </summary>
        protected bool ReservationPointAccesPont()
        {
            if (this.PMPont_Id != null)
            {
                this.GroupesAccesReserves = new System.Collections.Generic.List<Tuple<int, int>>();
                foreach (GroupePeripherique GroupePeripheriqueAcces in GestionGroupesPeripheriques.getGroupesPeripheriques<PointAcces>(w => w.Actif && w.Id != this.Id))
                {
                    if (GroupePeripheriqueAcces is PointAcces)
                    {
                        // Only points waiting at EtapeIdentification are reserved, so a neighbour
                        // already processing a vehicle is left alone.
                        if ((GroupePeripheriqueAcces as PointAcces).PMPont_Id == this.PMPont_Id && (GroupePeripheriqueAcces as PointAcces).AMKProcessGeneral.EtapeEnCours is EtapeIdentification)
                        {
                            int NoReservation = -1;
                            if ((GroupePeripheriqueAcces as PointAcces).demandeReservation(new TimeSpan(0, 59, 59), ref NoReservation))
                            {
                                this.GroupesAccesReserves.Add(new Tuple<int, int>(GroupePeripheriqueAcces.Id, NoReservation));
                            }
                        }


                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Releases every recorded reservation, handing each released group an
        /// EtapeAttenteEvacuation built with an empty action list. Groups that can no longer be
        /// found are skipped. The list is then emptied so that a second call releases nothing, and
        /// the method always returns true.
        /// </summary>
        protected bool FinReservationPointAccesPont()
        {
            if (this.GroupesAccesReserves != null)
            {
                foreach (var reservation in this.GroupesAccesReserves)
                {
                    GroupePeripherique w = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(reservation.Item1);
                    if (w != null)
                    {
                        w.finReservation(reservation.Item2, new EtapeAttenteEvacuation(false, new System.Collections.Generic.List<ActionEtape>(), 27, 1));
                    }
                }
            }

            this.GroupesAccesReserves = new System.Collections.Generic.List<Tuple<int, int>>();
            return true;
        }

        public override Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionVerificationCodeTagRFID(RalroTix.GroupesPeripheriques.GroupePeripherique AMKGroupePeripherique, RalroTix.Peripherique RalroTix, object Id, string codeLu)
        {
            Tuple<bool, System.Collections.Generic.List<ActionEtape>> result = base.FonctionVerificationCodeTagRFID(AMKGroupePeripherique, RalroTix, Id, codeLu);

            if (result != null && result.Item1 == false)
            {
                result.Item2.Add(new ActionAfficheMessage(false, false, true,
                                ETypePeripherique.Borne, 3, 60022, true, null)); //CODE INCORRECT
                result.Item2.Add(new ActionAfficheMessage(false, false, true,
                    ETypePeripherique.Afficheur, 0, 60022, null, null));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                    ETypePeripherique.Borne, global::RalroTix.ETypeActionRelais.FeuRouge, true, true));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                   ETypePeripherique.ModuleEntreesSorties, global::RalroTix.ETypeActionRelais.FeuRouge, true));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                   ETypePeripherique.Indicateur, global::RalroTix.ETypeActionRelais.FeuRouge, true));
                result.Item2.Add(new ActionTemporisation(false, false, true, this.TemporisationLongueMessage));
            }

            return result;
        }

        /// <summary>
        /// Same decoration as the RFID override, applied to a rejected badge. The red lights end up
        /// ahead of the base actions, and 60022 plus a long wait come after them.
        /// </summary>
        public override Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionVerificationCodeBadge(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string codeBadgeLu)
        {
            Tuple<bool, System.Collections.Generic.List<ActionEtape>> result = base.FonctionVerificationCodeBadge(GroupePeripherique, Peripherique, Id, codeBadgeLu);
            if (result != null && result.Item1 == false)
            {
                result.Item2.Add(new ActionAfficheMessage(false, false, true,
                                ETypePeripherique.Borne, 3, 60022, true, null)); //CODE INCORRECT
                result.Item2.Add(new ActionAfficheMessage(false, false, true,
                    ETypePeripherique.Afficheur, 0, 60022, null, null));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                    ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuRouge, true, true));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                   ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuRouge, true));
                result.Item2.Insert(0, new ActionRelais(false, false, true,
                   ETypePeripherique.Indicateur, RalroTix.ETypeActionRelais.FeuRouge, true));
                result.Item2.Add(new ActionTemporisation(false, false, true, this.TemporisationLongueMessage));
            }

            return result;
        }

        public override Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionExecuteControleZone(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            return base.FonctionExecuteControleZone(GroupePeripherique);
        }

        /// <summary>
        /// Checks that the access direction fits this point. Simple and Depotage accesses always
        /// pass. Otherwise SensPassage 1 requires an Entree, 2 requires a Sortie, and 0 or any
        /// other value allows both. A missing or non-Acces Mouvement passes. For example,
        /// SensPassage 1 with a Sortie access gives false.
        /// </summary>
        public override Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionExecuteControleSensPassage(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();
            string Titre = this.Designation;

            try
            {
                if (this.Mouvement != null && this.Mouvement is Acces)
                {
                    if ((this.Mouvement as Acces).TypeAcces == ETypeAcces.Simple || (this.Mouvement as Acces).TypeAcces == ETypeAcces.Depotage)
                    {
                        ok = true;
                    }
                    else
                    {
                        switch (this.SensPassage)
                        {
                            case 1: //ENTREE
                                ok = (this.Mouvement as Acces).TypeAcces == ETypeAcces.Entree;
                                break;
                            case 2://SORTIE
                                ok = (this.Mouvement as Acces).TypeAcces == ETypeAcces.Sortie;
                                break;
                            case 0: //ENTREE ET SORTIE
                            default:
                                ok = true;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

            if (!ok)
            {
                message.Add(new ActionAfficheMessage(true, true, true,
                    ETypePeripherique.Borne, 3, 60020, true, null)); //SENS INTERDIT
                message.Add(new ActionAfficheMessage(true, true, true,
                   ETypePeripherique.Afficheur, 0, 60020, null, null)); //SENS INTERDIT
                message.Add(new ActionTemporisation(true, true, true, this.TemporisationMessage));
                string messageAlarme = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.SensPassageInterdit).Trim();
                if (this.Mouvement.FGBadge != null)
                {
                    messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGBadge", false) + " : " + this.Mouvement.FGBadge.Id;
                }
                else if (this.Mouvement.FGVehicule != null)
                {
                    messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + this.Mouvement.FGVehicule.Id;
                }
                GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Titre, Titre, messageAlarme);

            }

            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Checks the latest reading of each active radioactivity detector that applies to this
        /// access. It returns false with messages and an alarm when that reading is in alarm.
        /// Without applicable detectors or readings it returns true. Any exception, for instance a
        /// Mouvement that is not an Acces, is swallowed and keeps the current ok value.
        /// </summary>
        public override Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionExecuteControleRadioactivite(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = true;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();
            try
            {
                var ListeDetecteurRadioactivite = this.ListePeripheriques.Where(w => w is DetecteurRadioactivite);
                if (ListeDetecteurRadioactivite != null)
                {
                    foreach (Peripherique detecteur in ListeDetecteurRadioactivite)
                    {
                        if (detecteur.Actif)
                        {
                            bool PriseMesure = false;
                            // A detector tied to a borne measures only when that borne is the one
                            // used by the access: PMBorne2_Id for a Sortie and PMBorne1_Id for
                            // every other type.
                            if ((detecteur as DetecteurRadioactivite).Borne_Id != null)
                            {
                                if ((this.Mouvement as Acces).TypeAcces == ETypeAcces.Sortie)
                                {
                                    if ((detecteur as DetecteurRadioactivite).Borne_Id ==
                                        (this.Mouvement as Acces).PMBorne2_Id)
                                    {
                                        PriseMesure = true;
                                    }
                                }
                                else
                                {
                                    if ((detecteur as DetecteurRadioactivite).Borne_Id ==
                                        (this.Mouvement as Acces).PMBorne1_Id)
                                    {
                                        PriseMesure = true;
                                    }
                                }
                            }
                            else
                            {

                                if (detecteur is DetecteurRadioactivite)
                                {
                                    // A detector with no borne uses SensPassagePriseMesure
                                    // instead. 1 measures for anything but a Sortie, 2 only for a
                                    // Sortie, and null or any other value always measures.
                                    if ((detecteur as DetecteurRadioactivite).SensPassagePriseMesure != null)
                                    {
                                        switch ((detecteur as DetecteurRadioactivite).SensPassagePriseMesure)
                                        {
                                            case 1: //ENTREE
                                                if ((this.Mouvement as Acces).TypeAcces !=
                                                    ETypeAcces.Sortie)
                                                {
                                                    PriseMesure = true;
                                                }

                                                break;
                                            case 2: //SORTIE
                                                if ((this.Mouvement as Acces).TypeAcces ==
                                                    ETypeAcces.Sortie)
                                                {
                                                    PriseMesure = true;
                                                }

                                                break;
                                            default:
                                                PriseMesure = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        PriseMesure = true;
                                    }
                                }
                            }

                            if (PriseMesure)
                            {
                                // Takes the reading with the highest Numero for this detector. It
                                // is used only if no passage has claimed it yet through either
                                // FHPassage or FHPassage1, so a reading is never attached to two
                                // movements.
                                FHRadioactivite FHRadioactivite = Repository<FHRadioactivite>
                                    .GetLastOrDefaultOrder(w => w.PMDetecteurRadioactivite_Id == detecteur.Id,
                                        z => z.Numero);
                                if (FHRadioactivite != null)
                                {
                                    if (FHRadioactivite.FHPassage.Count == 0 && FHRadioactivite.FHPassage1.Count == 0)
                                    {
                                        (this.Mouvement as Acces).setRadioactivite(FHRadioactivite.Id);
                                        // The reading is attached to the access first, so it is
                                        // recorded even when it passes. Any of the three alarm
                                        // flags then refuses the access and raises an ErreurPesage
                                        // alarm, adding the vehicle id when one is known.
                                        if (FHRadioactivite.Alarme || FHRadioactivite.AlarmeVoie1 ||
                                            FHRadioactivite.AlarmeVoie2)
                                        {
                                            ok = false;
                                            string message1 = MessagesBorne.GetMessageConstruit(MessagesBorne.GetLibelleTable("FGVehicule", true), MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Radioactif).Trim(), ": ", false);
                                            message.Add(new ActionAfficheMessage(true, true, true,
                                                ETypePeripherique.Borne, 3, message1, true, null));
                                            message.Add(new ActionAfficheMessage(true, true, true,
                                                ETypePeripherique.Afficheur, 0, message1, null, null));
                                            message.Add(new ActionTemporisation(true, true, true, this.TemporisationMessage));
                                            string messageAlarme = MessagesBorne.GetLibelleTable("FGVehicule", true) + " : " + MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.Radioactif).Trim();
                                            if (Mouvement != null && Mouvement.FGVehicule != null)
                                            {
                                                messageAlarme += "\r" + MessagesBorne.GetLibelleTable("FGVehicule", false) + " : " + Mouvement.FGVehicule.Id;
                                            }
                                            GestionAlarme.AjoutAlarme(GestionAlarme.ENiveauAlarme.ErreurPesage, Designation, Designation, messageAlarme);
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
            }


            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Accepts a non-Depotage Acces outright. A Depotage Acces passes only if an entry weighing
        /// (Type 1) exists for its badge, or else its vehicle, and that weighing's destination
        /// equals FGDestination_Id. A null or non-Acces Mouvement, or any error, gives false with
        /// no messages.
        /// </summary>
        public Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionExecuteControleDepotage(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = false;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();

            try
            {
                if (this.Mouvement != null && this.Mouvement is Acces)
                {
                    if ((this.Mouvement as Acces).TypeAcces == ETypeAcces.Depotage)
                    {
                        FHPesees FHPeseesE = null;
                        // Entry weighings are identified by Type 1. The lookup takes the first
                        // match and does not filter on Annule, unlike the other weighing queries
                        // in this class.
                        int TypePeseeEntree = 1;
                        if (this.Mouvement.FGBadge != null)
                        {
                            FHPeseesE = Repository<FHPesees>
                                .GetFirstOrDefault(w => w.FGBadge_Id == this.Mouvement.FGBadge.Id
                                                        && w.Type == TypePeseeEntree);
                        }
                        else if (this.Mouvement.FGVehicule != null)
                        {
                            FHPeseesE = Repository<FHPesees>
                                .GetFirstOrDefault(w => w.FGVehicule_Id == this.Mouvement.FGVehicule.Id
                                                        && w.Type == TypePeseeEntree);
                        }

                        if (FHPeseesE != null && FHPeseesE.FGDestination_Id == this.FGDestination_Id)
                        {
                            ok = true;
                        }
                    }
                    else
                    {
                        ok = true;
                    }
                }
            }
            catch (Exception e)
            {
            }

            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Badge check for the HautQuai flow. A rejected badge shows two fixed lines on the borne
        /// and returns false after a long wait. An accepted badge looks up the open entry weighing
        /// for the Mouvement's badge and hands its id, or null, to
        /// GestionQuaiTransfert.ProcessusHautDeQuai, whose result is returned as is. A null base
        /// result returns false with only the wait.
        /// </summary>
        public Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionVerificationCodeBadgeQuaiHaut(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string codeBadgeLu)
        {
            Tuple<bool, System.Collections.Generic.List<ActionEtape>> result = base.FonctionVerificationCodeBadge(GroupePeripherique, Peripherique, Id, codeBadgeLu);
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();
            bool ErreurCode = false;

            if (result != null)
            {
                if (result.Item1 == false)
                {
                    ErreurCode = false;
                    message.Add(new ActionAfficheMessage(false, false, true,
                        ETypePeripherique.Borne, 3, "BADGE INCONNU", null, null));
                    message.Add(new ActionAfficheMessage(false, false, true,
                        ETypePeripherique.Borne, 4, "CONTACTEZ L'OPERATEUR", null, null));
                }
                else
                {
                    Guid? FHPeseeId = null;
                    FHPesees FHPeseesE = null;


                    try
                    {
                        // Any failure in this lookup is swallowed, and ProcessusHautDeQuai is then
                        // called with a null weighing id.
                        using (workEntities _Context = new workEntities())
                        {
                            FHPeseesE = Repository<FHPesees>.GetFirstOrDefault(_Context, w =>
                                w.Type == 1 &&
                                w.Annule == false &&
                                w.FGBadge_Id == this.Mouvement.FGBadge.Id);

                            if (FHPeseesE != null)
                            {
                                FHPeseeId = FHPeseesE.Id;
                            }

                        }

                    }
                    catch (Exception e)
                    {

                    }


                    return Gestion.GestionQuaiTransfert.GetInstance().ProcessusHautDeQuai(FHPeseeId, this);
                }
            }

            message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage));
            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ErreurCode, message);
        }

        /// <summary>
        /// Badge check for the BasQuai flow. Here ErreurCode is the value returned as the accept
        /// flag, so true means the badge is allowed. It is true only when the badge's open entry
        /// weighing goes to GestionQuaiTransfert's destinationBasQuai and at least one benne of
        /// this site is in Etat 4. Every other branch shows two borne lines, and all paths end with
        /// a long wait.
        /// </summary>
        public Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionVerificationCodeBadgeQuaiBas(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique, RalroTix.Peripherique Peripherique, object Id, string codeBadgeLu)
        {
            Tuple<bool, System.Collections.Generic.List<ActionEtape>> result = base.FonctionVerificationCodeBadge(GroupePeripherique, Peripherique, Id, codeBadgeLu);
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();
            bool ErreurCode = false;

            if (result != null)
            {
                if (result.Item1 == false)
                {
                    ErreurCode = false;
                    message.Add(new ActionAfficheMessage(false, false, true,
                        ETypePeripherique.Borne, 3, "BADGE INCONNU", null, null));
                    message.Add(new ActionAfficheMessage(false, false, true,
                        ETypePeripherique.Borne, 4, "CONTACTEZ L'OPERATEUR", null, null));
                }
                else
                {
                    try
                    {
                        using (workEntities _Context = new workEntities())
                        {
                            FHPesees FHPeseesE = Repository<FHPesees>.GetFirstOrDefault(_Context, w =>
                                w.Type == 1 &&
                                w.Annule == false &&
                                w.FGBadge_Id == this.Mouvement.FGBadge.Id);

                            if (FHPeseesE != null && FHPeseesE.FGDestination_Id == GestionQuaiTransfert.GetInstance().destinationBasQuai)
                            {
                                string FGProduitId = FHPeseesE.FGProduit_Id;
                                System.Collections.Generic.List<FGBenne> ListeBenne = null;

                                // With no site configured, only bennes with no site are
                                // considered; otherwise only bennes of Parametres.V_SiteId. For
                                // example, two matching bennes give a count of 2 and the badge is
                                // accepted.
                                if (string.IsNullOrEmpty(Parametres.V_SiteId))
                                {
                                    ListeBenne = Repository<FGBenne>.Get(w =>
                                        w.Etat == 4 && w.V_Site == null);
                                }
                                else
                                {
                                    ListeBenne = Repository<FGBenne>.Get(w =>
                                        w.Etat == 4 && w.V_Site.Id == Parametres.V_SiteId);
                                }

                                if (ListeBenne != null && ListeBenne.Count() > 0)
                                {
                                    ErreurCode = true;
                                }
                                else
                                {
                                    ErreurCode = false;
                                    message.Add(new ActionAfficheMessage(false, false, true,
                                        ETypePeripherique.Borne, 3, "AUCUNE BENNE EN", null, null));
                                    message.Add(new ActionAfficheMessage(false, false, true,
                                        ETypePeripherique.Borne, 4, "ATTENTE D'ENLEVEMENT", null, null));
                                }
                            }
                            else
                            {
                                // No open weighing, or one to another destination, refuses the
                                // badge with a fixed two-line message.
                                ErreurCode = false;
                                message.Add(new ActionAfficheMessage(false, false, true,
                                    ETypePeripherique.Borne, 3, "ACCES INTERDIT", null, null));
                                message.Add(new ActionAfficheMessage(false, false, true,
                                    ETypePeripherique.Borne, 4, "CONTACTEZ L'OPERATEUR", null, null));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An error during the database work shows a single line and refuses the
                        // badge.
                        message.Add(new ActionAfficheMessage(false, false, true,
                            ETypePeripherique.Borne, 3, "ERREUR - CONTACTEZ L'OPERATEUR", null, null));
                        ErreurCode = false;
                    }
                }
            }

            message.Add(new ActionTemporisation(false, true, true, this.TemporisationLongueMessage));
            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ErreurCode, message);
        }

        /// <summary>
        /// Builds the process that follows a HautQuai identification: a single
        /// EtapeAttenteEvacuation with no actions, created with the arguments 27 and 20, under
        /// number 211. If building fails, the exception is logged and the error process from
        /// AutorisationAccesDepotage is returned.
        /// </summary>
        private ZennoTor.Process FonctionSelectionProcessHautQuai(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            try
            {
                System.Collections.Generic.List<ZennoTor.Etape> listeEtapes = new System.Collections.Generic.List<ZennoTor.Etape>();

                System.Collections.Generic.List<ZennoTor.Actions.ActionEtape> listeOperationAttenteEvacuation =
                    new System.Collections.Generic.List<ZennoTor.Actions.ActionEtape>();


                listeEtapes.Add(new EtapeAttenteEvacuation(false, listeOperationAttenteEvacuation, 27, 20));



                return new ZennoTor.Process(211, "HAUT QUAI", listeEtapes);
            }
            catch (Exception e)
            {
               GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                    new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                    new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            return AutorisationAccesDepotage.getProcessErreur(this);
        }

        private ZennoTor.Process FonctionSelectionProcessBasQuai(RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            try
            {
                System.Collections.Generic.List<ZennoTor.Etape> listeEtapes = new System.Collections.Generic.List<ZennoTor.Etape>();

                System.Collections.Generic.List<ZennoTor.Actions.ActionEtape> listeOperationTransfertBenne =
                    new System.Collections.Generic.List<ZennoTor.Actions.ActionEtape>();
                //Saisies
                System.Collections.Generic.List<ZennoTor.Saisies.Saisie> ListeSaisies = new System.Collections.Generic.List<ZennoTor.Saisies.Saisie>();
                ListeSaisies.Add(new SaisieClavier(1, true, true, 60036, 3, false, 15,
                    4, 1, true, true, FonctionGetListeBenne, FonctionValidationSaisieBenne, ""));
                ListeSaisies.Add(new SaisieClavier(2, true, true, 60037, 3, false, 15,
                    4, 1, true, true, FonctionGetListeBenne, FonctionValidationSaisieBenne, ""));



                // The keyboard step comes first in the list so that the benne entries are taken
                // before the evacuation wait.
                listeEtapes.Add(new EtapeSaisie(false, listeOperationTransfertBenne, ListeSaisies));

                //ETAPE ATTENTE SORTIE BAS QUAI
                System.Collections.Generic.List<ZennoTor.Actions.ActionEtape> listeOperationAttenteEvacuation =
                    new System.Collections.Generic.List<ZennoTor.Actions.ActionEtape>()
                    {
                        new ZennoTor.Actions.ActionAfficheMessage(true, false, false, 0, 3,
                            "DONNEES ENREGISTREES")
                    ,new ZennoTor.Actions.ActionAfficheMessage(true, false, false, 0, 4,
                            " ")
                    };

                listeEtapes.Add(new EtapeAttenteEvacuation(false, listeOperationAttenteEvacuation, 27, 20));



                return new ZennoTor.Process(211, "BAS QUAI", listeEtapes);
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message,
                     new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." +
                     new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            return AutorisationAccesDepotage.getProcessErreur(this);
        }

        /// <summary>
        /// Decides whether the access may go ahead with respect to the linked bridge, and returns
        /// true in these cases: no bridge, bridge not found, bridge without a process, or a bridge
        /// process not at EtapePontLibre. While the bridge is free, the first call stamps
        /// debutAccesPont and returns false. Later calls return false until DelaiAccesPont seconds
        /// have passed; the access is then rolled back and the call returns true.
        /// </summary>
        public Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionDebutPointAccesPont(
            RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = false;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();

            if (this.PMPont_Id != null)
            {
                Pont Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(this.PMPont_Id.Value) as Pont;
                if (Pont != null)
                {
                    if (Pont.AMKProcessGeneral != null)
                    {
                        if (!(Pont.AMKProcessGeneral.EtapeEnCours is EtapePontLibre))
                        {
                            ok = true;
                        }

                        // Example: stamped at 10:00:00 with a delay of 20. At 10:00:15 the elapsed
                        // 15 s keeps ok false. At 10:00:21, 21 > 20 triggers the rollback below
                        // and ok becomes true.
                        if (this.debutAccesPont != null && !ok)
                        {
                            if (((DateTime.Now - this.debutAccesPont.Value).TotalSeconds > this.DelaiAccesPont))
                            {
                                if (Mouvement != null && Mouvement is Acces)
                                {
                                    try
                                    {
                                        using (workEntities _Contexte = new workEntities())
                                        {
                                            FHAcces FHAccesE = null;
                                            Guid? FHAccesId = (this.Mouvement as Acces).Id;
                                            // The rollback depends on the access type. An Entree
                                            // or Simple entry is marked cancelled. A Sortie entry
                                            // is turned back into an open entry (Type 1) with
                                            // every second-borne, second-point and second-tag
                                            // field cleared. Inconnu and Depotage entries are left
                                            // untouched. Database errors are only written to the
                                            // console, and ok still becomes true.
                                            switch ((this.Mouvement as Acces).TypeAcces)
                                            {
                                                case ETypeAcces.Entree:
                                                case ETypeAcces.Simple:
                                                    FHAccesE = Repository<FHAcces>.GetFirstOrDefault(
                                                        _Contexte, w => w.Id == FHAccesId);
                                                    if (FHAccesE != null)
                                                    {
                                                        FHAccesE.Annule = true;
                                                        Repository<FHAcces>.Update(_Contexte, FHAccesE);
                                                    }

                                                    break;
                                                case ETypeAcces.Sortie:
                                                    FHAccesE = Repository<FHAcces>.GetFirstOrDefault(
                                                        _Contexte, w => w.Id == FHAccesId);
                                                    if (FHAccesE != null)
                                                    {
                                                        FHAccesE.Type = 1;
                                                        FHAccesE.DateHeure2 = null;
                                                        FHAccesE.PMBorne2_Designation = null;
                                                        FHAccesE.PMBorne2_Id = null;
                                                        FHAccesE.PMPointPassage2_Designation = null;
                                                        FHAccesE.PMPointPassage2_Id = null;
                                                        FHAccesE.PMTagRFID2_Designation = null;
                                                        FHAccesE.PMTagRFID2_Id = null;
                                                        Repository<FHAcces>.Update(_Contexte, FHAccesE);
                                                    }

                                                    break;
                                                case ETypeAcces.Inconnu:
                                                    break;
                                                case ETypeAcces.Depotage:
                                                    break;
                                            }

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Console.WriteLine(e.Message);
                                    }
                                }

                                ok = true;
                            }
                        }
                        else
                        {
                            this.debutAccesPont = DateTime.Now;
                        }
                    }
                    else
                    {
                        ok = true;
                    }
                }
                else
                {
                    ok = true;
                }
            }
            else
            {
                ok = true;
            }

            // On acceptance, the timer is cleared so the next access starts a fresh wait. Pending
            // data on every RALVALIN_LAPI.LAPI device of the group is cleared, with errors
            // ignored. All eight light and code relays on the borne and the module are then
            // switched with the last flag false.
            if (ok)
            {
                this.debutAccesPont = null;
                //Purge fichier LAPI
                try
                {
                    System.Collections.Generic.List<RalroTix.Peripherique> ListePeripheriquesLAPI = GroupePeripherique.Peripherique
                        .Where(w => w is RALVALIN_LAPI.LAPI)
                        .ToList();
                    if (ListePeripheriquesLAPI != null)
                    {
                        foreach (RalroTix.Peripherique peripherique in ListePeripheriquesLAPI)
                        {
                            (peripherique as RALVALIN_LAPI.LAPI).Clear();
                        }
                    }
                }
                catch (Exception e)
                {

                }

                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuRouge, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.FeuVert, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuRouge, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.FeuVert, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.Borne, RalroTix.ETypeActionRelais.CodeAttente, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeIncorrect, false));
                message.Add(new ActionRelais(true, false, false,
                    RalroTix.ETypePeripherique.ModuleEntreesSorties, RalroTix.ETypeActionRelais.CodeAttente, false));
            }


            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }

        /// <summary>
        /// Decides whether the bridge has finished with this access. It returns true when the
        /// bridge process is at EtapeHorsService or EtapePontLibre, or when no bridge, bridge group
        /// or bridge process is found. On true it also releases every reservation held on
        /// neighbouring access points. No actions are ever returned.
        /// </summary>
        public Tuple<bool, System.Collections.Generic.List<ActionEtape>> FonctionFinPointAccesPont(
            RalroTix.GroupesPeripheriques.GroupePeripherique GroupePeripherique)
        {
            bool ok = false;
            System.Collections.Generic.List<ActionEtape> message = new System.Collections.Generic.List<ActionEtape>();

            if (this.PMPont_Id != null)
            {
                Pont Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(this.PMPont_Id.Value) as Pont;
                if (Pont != null)
                {
                    if (Pont.AMKProcessGeneral != null)
                    {
                        if (Pont.AMKProcessGeneral.EtapeEnCours is EtapeHorsService ||
                            Pont.AMKProcessGeneral.EtapeEnCours is EtapePontLibre)
                        {
                            ok = true;
                        }
                    }
                    else
                    {
                        ok = true;
                    }
                }
                else
                {
                    ok = true;
                }
            }
            else
            {
                ok = true;
            }

            if (ok)
            {
                this.FinReservationPointAccesPont();
            }

            return new Tuple<bool, System.Collections.Generic.List<ActionEtape>>(ok, message);
        }
    }
}
