/*
 * Runs one bulk-loading cycle on the group's first indicator as a polled state machine.
 * Initialisation cancels any running cycle, clears pending key presses and arms the wait-for-data
 * state. After that, each Execute call reads the indicator's cycle state and advances
 * EtatChargementVrac. While waiting, the injected callback receives EcritureParametresChargement
 * and may call it to store the loading parameters, which moves the step to launch. The launch
 * state sends DepartCycle once the indicator reports no active cycle, and the step succeeds when
 * the indicator returns to rienEnCours; a final result resets the state, so Initialisation must
 * run again before reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Défini l'etape du chargement vrac de calculs 
    /// </summary>
    public class EtapeChargementVrac : Etape
    {
        /// <summary>
        /// Défini l'etat du cycle sur l'indicateur
        /// </summary>
        public enum EEtatChargementVrac { RienEnCours, AttenteInitialisationDonnees, LancementCycle, ErreurLancement, ChargementEnCours }

        /// <summary>
        /// Etat du chargement en cours
        /// </summary>
        public EEtatChargementVrac EtatChargementVrac { get; private set; }

        /// <summary>
        /// Délai de dépassement de la commande pour le chargement
        /// </summary>
        protected static int TimeoutCmdPeripheriqueChargement = 10000;
        /// <summary>
        /// Parametres de chargement à executer 
        /// </summary>
        public bool ChargementBrut { get; private set; }
        /// <summary>
        /// Consigne de chargement
        /// </summary>
        public decimal Consigne { get; private set; }
        /// <summary>
        /// Parametres de chargement à executer
        /// </summary>
        public decimal PV { get; private set; }
        /// <summary>
        /// Parametres de chargement à executer
        /// </summary>
        public decimal EDJ { get; private set; }
        /// <summary>
        /// Touche d'annulation de chargement
        /// </summary>
        public byte? ToucheAnnulation { get; private set; }
        /// <summary>
        /// Fonction pour récupperer les parametres de chargement, retourne la liste des actions à executer (les récuperer via pollworker.TagRFID)
        /// </summary>
        private Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, Func<bool,decimal,decimal,decimal, bool>, Tuple<bool, List<Actions.ActionEtape>>> EvenementAttenteInitialisationDonnees = null;

        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="RetenterSiEchec">Doit on relancer le processus en cas d'échec de ce dernier</param>
        /// <param name="ActionEtape">Liste des actions à prendre à certaines étape</param>
        /// <param name="EvenementAttenteInitialisationDonnees">Fonction pour récupperer les parametres de chargement, retourne la liste des actions à executer (les récuperer via pollworker.TagRFID)</param>
        public EtapeChargementVrac(bool RetenterSiEchec, List<Actions.ActionEtape> ActionEtape, Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, Func<bool, decimal, decimal, decimal, bool>, Tuple<bool, List<Actions.ActionEtape>>> EvenementAttenteInitialisationDonnees, byte? ToucheAnnulation = null)
            : base(RetenterSiEchec, ActionEtape)
        {
            // Used only in the waiting state of Execute; when null, that state fails the step at
            // once.
            this.EvenementAttenteInitialisationDonnees = EvenementAttenteInitialisationDonnees;
            // When null, Execute never reads terminal keys and Initialisation skips clearing them.
            this.ToucheAnnulation = ToucheAnnulation;
        }
        /// <summary>
        /// Constructeur utilisé pour les serialisations (Xml)
        /// </summary>
        public EtapeChargementVrac() : base(false, null) { }
        /// <summary>
        /// Défini les parametres de chargement, retourne si le résultat est positif (défini l'état de chargement à lancer)
        /// </summary>
        public bool EcritureParametresChargement(bool ChargementBrut, decimal Consigne, decimal PV, decimal EDJ)
        {
            // Parameters are accepted only while waiting for data, so a call before
            // Initialisation, after launch or during loading returns false and leaves the stored
            // values unchanged.
            if (EtatChargementVrac == EEtatChargementVrac.AttenteInitialisationDonnees)
            {
                this.ChargementBrut = ChargementBrut;
                this.Consigne = Consigne;
                this.PV = PV;
                this.EDJ = EDJ;
                // Moving to LancementCycle is what lets the next Execute send DepartCycle with the
                // four values just stored.
                EtatChargementVrac = EEtatChargementVrac.LancementCycle;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Execution de l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        /// <returns>Resultat de l'execution (réussie, raté ou en cours)</returns>
        public override EResultatEtape Execute(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            // EnCours is the default, so any path that sets nothing (a failed state read, a
            // pending launch, an ongoing load) asks the caller to call again.
            EResultatEtape Resultat = EResultatEtape.EnCours;
            try
            {
                //Recherche le 1er indicateur du groupe peripherique
                ElroVex.Indicateur Indicateur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == RalroTix.ETypePeripherique.Indicateur) as ElroVex.Indicateur;
                // Only a placeholder boxed into the parameter array; the value actually used is
                // the one read back after a successful command.
                ElroVex.Indicateur.EtatCycleChargement etatCycleChargement = 0;
                if (Indicateur != null)
                {
                    // The indicator is picked by type alone, so an inactive first indicator fails
                    // the step even if the group holds another active one.
                    if (Indicateur.Actif)
                    {
                        bool read = false;
                        //Récup de l'état du cycle sur l'indicateur
                        object[] Parametres = { etatCycleChargement };
                        // LectureEtatCycleChargement returns the state through an out parameter,
                        // so the value is read back from slot 0 of this same array.
                        GestionPeripheriques.CommandePeripherique commande = new GestionPeripheriques.CommandePeripherique(Indicateur, Indicateur.GetType().GetMethod("LectureEtatCycleChargement"), Parametres);//methode avec parametres OUT
                        if (GestionPeripheriques.GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                        {
                            if (commande.Retour != null)
                            {
                                // Retour is compared through its string form, so it matches
                                // whether the device returns the enum value or its name.
                                if (commande.Retour.ToString() == RalroTix.EReponseFonction.FonctionReussie.ToString())
                                {
                                    etatCycleChargement = (ElroVex.Indicateur.EtatCycleChargement)Parametres[0];
                                    read = true;
                                }
                            }
                        }
                        // When the read fails (timeout, null reply or non-success), no state logic
                        // runs and the result stays EnCours, so the next call simply retries the
                        // read.
                        if (read)
                        {
                            switch (EtatChargementVrac)
                            {
                                // Reached when Initialisation has not run or did not finish, or
                                // after a previous run ended; the step cannot proceed without
                                // re-initialising.
                                case EEtatChargementVrac.RienEnCours:
                                    Resultat = EResultatEtape.Echec;
                                    break;
                                case EEtatChargementVrac.AttenteInitialisationDonnees:
                                    if (EvenementAttenteInitialisationDonnees != null)
                                    {
                                        // An exception thrown by the callback or its actions is
                                        // swallowed without logging and leaves the result EnCours,
                                        // so the callback is called again next time.
                                        try
                                        {
                                            // The callback gets this step's writer, so calling it,
                                            // for example with (true, 500, pv, edj), switches the
                                            // state to LancementCycle before the callback even
                                            // returns.
                                            var start = EvenementAttenteInitialisationDonnees(groupePeripherique, Indicateur, EcritureParametresChargement);
                                            if (start != null)
                                            {
                                                if (start.Item2 != null)
                                                {
                                                    // Returned actions run whether the callback reports
                                                    // success or not; null entries are skipped.
                                                    foreach (Actions.ActionEtape action in start.Item2)
                                                    {
                                                        if (action != null)
                                                            action.Execute(groupePeripherique);
                                                    }
                                                }
                                                // A true flag keeps the step running; if the
                                                // callback did not call the writer, the state is
                                                // still waiting and the callback runs again on the
                                                // next Execute.
                                                if (start.Item1)
                                                {
                                                    //nothing, on continue, les parametres sont injectés
                                                }
                                                else
                                                {
                                                    Resultat = EResultatEtape.Echec;
                                                }
                                            }
                                            else
                                            {
                                                // A null tuple is treated like a refusal.
                                                Resultat = EResultatEtape.Echec;
                                            }
                                        }
                                        catch (Exception)
                                        {                                           
                                        }
                                    }
                                    else
                                    {
                                        Resultat = EResultatEtape.Echec;
                                    }
                                    break;
                                case EEtatChargementVrac.LancementCycle:
                                    //Control Dep en premier
                                    switch (etatCycleChargement)
                                    {
                                        // Any state showing a cycle already under way refuses the
                                        // launch instead of starting another cycle over it.
                                        case ElroVex.Indicateur.EtatCycleChargement.gv:
                                        case ElroVex.Indicateur.EtatCycleChargement.autoriseACharger:
                                        case ElroVex.Indicateur.EtatCycleChargement.tarageOk:
                                        case ElroVex.Indicateur.EtatCycleChargement.chargementEnCours:
                                        case ElroVex.Indicateur.EtatCycleChargement.pv:
                                        case ElroVex.Indicateur.EtatCycleChargement.cycleSuspendu:
                                            //force un refus si le cycle est en cours
                                            Resultat = EResultatEtape.Echec;
                                            break;
                                        // Only an idle or cancelled indicator is sent DepartCycle.
                                        case ElroVex.Indicateur.EtatCycleChargement.rienEnCours:
                                        case ElroVex.Indicateur.EtatCycleChargement.cycleAnnule:
                                            //on lance le cycle dans ces cas-là uniquement, sinon on fait une erreur
                                        { 
                                                // GetMethod finds DepartCycle by name only, so this
                                                // array must match its parameter order and types or
                                                // the call fails when invoked.
                                                object[] parametres = { ChargementBrut, Consigne, PV, EDJ };
                                                GestionPeripheriques.CommandePeripherique commande2 = new GestionPeripheriques.CommandePeripherique(Indicateur, Indicateur.GetType().GetMethod("DepartCycle"), parametres);
                                                // Starting the cycle uses the longer 10000 ms
                                                // loading timeout instead of TimeoutCmdPeripherique.
                                                if (GestionPeripheriques.GestionCommandes.Execute(commande2, TimeoutCmdPeripheriqueChargement))
                                                {
                                                    if (commande2.Retour != null)
                                                    {
                                                        if (commande2.Retour.ToString() == RalroTix.EReponseFonction.FonctionReussie.ToString())
                                                        {
                                                            // If the start is not confirmed, the state stays
                                                            // LancementCycle and the result EnCours, so
                                                            // DepartCycle is sent again on the next call while
                                                            // the indicator still reads idle or cancelled.
                                                            EtatChargementVrac = EEtatChargementVrac.ChargementEnCours;
                                                        }
                                                    }
                                                }
                                        }
                                            break;
                                        default:
                                            Resultat = EResultatEtape.Echec;
                                            break;
                                    }
                                    break;
                                // This state keeps the step EnCours without any device call.
                                case EEtatChargementVrac.ErreurLancement:
                                    break;
                                case EEtatChargementVrac.ChargementEnCours:
                                    switch (etatCycleChargement)
                                    {
                                        // Back to idle after the cycle was started means loading
                                        // finished, which ends the step as successful.
                                        case ElroVex.Indicateur.EtatCycleChargement.rienEnCours:
                                            Resultat = EResultatEtape.Reussie;
                                            break;
                                        case ElroVex.Indicateur.EtatCycleChargement.gv:
                                        case ElroVex.Indicateur.EtatCycleChargement.autoriseACharger:
                                        case ElroVex.Indicateur.EtatCycleChargement.tarageOk:
                                        case ElroVex.Indicateur.EtatCycleChargement.chargementEnCours:
                                        case ElroVex.Indicateur.EtatCycleChargement.pv:
                                        case ElroVex.Indicateur.EtatCycleChargement.cycleSuspendu:
                                            // Each pass checks in-use terminals for the cancel
                                            // key; with no key configured, the step just waits for
                                            // the indicator.
                                            if (ToucheAnnulation != null)
                                            {
                                                var Bornes = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Borne && w.EnCoursDUtilisation);
                                                if (Bornes != null)
                                                {
                                                    foreach (RalroTix.Peripherique Borne in Bornes)
                                                    {
                                                        byte Touche = 0;
                                                        // With effacer set to true the key is consumed, so
                                                        // one press is acted on only once.
                                                        if (lectureTouche(Borne as ValmeTia.Borne, out Touche, true))
                                                        {
                                                            if (Touche == ToucheAnnulation)
                                                            {
                                                                //on applique l'annulation
                                                                annulationChargement(Indicateur);
                                                                // This break leaves only the terminal loop; the
                                                                // result stays EnCours, and the step fails if a
                                                                // later read returns cycleAnnule.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            //On NE change PAS le resultat, on reste en cours
                                            break;
                                        // A cancelled cycle, whether from the key or from the
                                        // indicator itself, ends the step in failure.
                                        case ElroVex.Indicateur.EtatCycleChargement.cycleAnnule:
                                        default:
                                            Resultat = EResultatEtape.Echec;
                                            break;
                                    }
                                    break;
                                default:
                                    Resultat = EResultatEtape.Echec;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        Resultat = EResultatEtape.Echec;
                    }
                }
                else
                {
                    // A group with no indicator fails the step.
                    Resultat = EResultatEtape.Echec;
                }
            }
            catch (Exception ex)
            {
                //Type,DateHeure,emetteur,IDGp,TypeGP,IdPeripherique,TypePer,CaseSelect,Message
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                // Any exception, including a failed reflection lookup, is logged with the group id
                // and fails the step.
                Resultat = EResultatEtape.Echec;
            }
            // Any final result clears the state to RienEnCours, so after a Reussie here the next
            // Execute returns Echec until Initialisation runs again.
            if (Resultat != EResultatEtape.EnCours) EtatChargementVrac = EEtatChargementVrac.RienEnCours;
            return Resultat;
        }
        /// <summary>
        /// Initialisation avant le lancement (pas les actions avant)
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public override void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
                // Same first-indicator lookup as in Execute but without the Actif check, so the
                // cancel is sent even to an inactive indicator.
                ElroVex.Indicateur Indicateur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == RalroTix.ETypePeripherique.Indicateur) as ElroVex.Indicateur;
                if (Indicateur != null)
                {
                    // The result is ignored; clearing any leftover cycle gives the launch state a
                    // chance to find the indicator idle or cancelled.
                    annulationChargement(Indicateur);//1- on annule un cycle en cours s'il y a
                }
                if (ToucheAnnulation != null)
                {
                    var Bornes = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Borne && w.EnCoursDUtilisation);
                    if (Bornes != null)
                    {
                        foreach (RalroTix.Peripherique Borne in Bornes)
                        {
                            byte Touche = 0;
                            // Keys pressed before the step are read and cleared here, so an old
                            // press of the cancel key cannot abort the new cycle.
                            lectureTouche(Borne as ValmeTia.Borne, out Touche, true);//1- on lit les touches prealables éventuelles
                        }
                    }

                }
                // Set last inside the try: if anything above throws, the state keeps its previous
                // value, which is RienEnCours after any finished run, and Execute then fails.
                EtatChargementVrac = EEtatChargementVrac.AttenteInitialisationDonnees;
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
        #region private
        /// <summary>
        /// Lecture de la derniere touche pressée sur une borne
        /// </summary>
        /// <param name="borne">Borne a tester</param>
        /// <param name="Touche">Touche pressée</param>
        /// <param name="effacer">Doit-on effacer la touche</param>
        /// <returns>Vrai si la requete a reussi</returns>
        private bool lectureTouche(ValmeTia.Borne borne, out byte Touche, bool effacer)
        {
            bool Resultat = false;
            Touche = 0;
            try
            {
                // Slot 0 is the placeholder for the returned key and slot 1 the clear flag; the
                // lookup below selects the LectureTouche overload taking a by-reference byte and a
                // bool.
                object[] parametres = { (byte)0, effacer };
                GestionPeripheriques.CommandePeripherique commande = new GestionPeripheriques.CommandePeripherique(borne, borne.GetType().GetMethod("LectureTouche", new Type[] { typeof(byte).MakeByRefType(), typeof(bool) }), parametres);//methode avec parametres OUT
                // Key reads use the shared device timeout, not the longer loading one.
                if (GestionPeripheriques.GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                {
                    if (commande.Retour != null)
                    {
                        if (commande.Retour.ToString() == RalroTix.EReponseFonction.FonctionReussie.ToString())
                        {
                            // The key is read from slot 0 only after a confirmed success;
                            // otherwise Touche stays 0 and the method returns false.
                            Touche = (byte)parametres[0];
                            Resultat = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged without a group id, since only the terminal is known here; the caller
                // just sees false.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), null, null, null, null, "", ex.Message));
            }
            return Resultat;
        }
        /// <summary>
        /// Annulation d'un cycle de chargement en cours
        /// </summary>
        /// <param name="indicateur">Indicateur</param>
        /// <returns>Vrai si réussie, sinon faux</returns>
        private bool annulationChargement(ElroVex.Indicateur indicateur)
        {
            bool Resultat = false;
            try
            {
                GestionPeripheriques.CommandePeripherique commande = new GestionPeripheriques.CommandePeripherique(indicateur, indicateur.GetType().GetMethod("AnnulationCycle"));
                if (GestionPeripheriques.GestionCommandes.Execute(commande, Etape.TimeoutCmdPeripherique))
                {
                    if (commande.Retour != null)
                    {
                        if (commande.Retour.ToString() == RalroTix.EReponseFonction.FonctionReussie.ToString())
                        {
                            // Only a FonctionReussie reply gives true; a timeout, null reply or
                            // exception gives false, and both callers ignore the result.
                            Resultat = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), null, null, null, null, "", ex.Message));
            }
            return Resultat;
        }
        #endregion
    }
}
