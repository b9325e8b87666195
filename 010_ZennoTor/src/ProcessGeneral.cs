/*
 * Runs one weighbridge or access point as a state machine of steps, on a background loop that
 * polls the peripherals, updates their displays and advances the current step. The constructor
 * wraps each peripheral in its own TachePeripherique, initialises GestionCommandes for the group
 * and starts Run. Run repeats every SleepTache milliseconds until Dispose raises endThread. Each
 * pass holds verrouEtape while it restarts stalled peripheral tasks, reads the weight indicator on
 * a bridge, raises alarms, picks the out-of-service, reservation, free-bridge or identification
 * step, and then executes the current step and follows its process. Every step change goes through
 * the EtapeEnCours setter, which initialises the new step, records weighing-cycle events and
 * clears the current process when a base step is reached. DemandeReservation and FinReservation
 * hold the group in the reservation step for a set time or until released.
 */
using RenleNix;
using ValmeTia;
using ElroVex;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Saisies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZennoTor
{
    /// <summary>
    /// Owns the loop task and the per-peripheral tasks. Dispose only stops the loop; the loop then
    /// puts the group out of service and disposes those tasks itself.
    /// </summary>
    public class ProcessGeneral : IDisposable
    {
        #region Fields

        #region private

        /// <summary>
        /// Background task running Run. Run also waits on this same task as its pause between
        /// passes. The task cannot finish while it is still running, so each of those waits just
        /// times out.
        /// </summary>
        private Task thread;

        /// <summary>
        /// Stop flag checked at the top of each pass. Once it is set, Run leaves its loop, switches
        /// to EtapeHorsService and disposes the peripheral tasks.
        /// </summary>
        private bool endThread = false;

        /// <summary>
        /// Pass counter of Run, reset to 0 above 10,000,000. It paces the peripheral-task check,
        /// every 50 passes, and the heartbeat log, every 1000 passes.
        /// </summary>
        public int motDeVie { get; private set; } = 0;

        /// <summary>
        /// Pause in milliseconds between passes of Run. The constructor replaces it with
        /// SleepTachePrincipale.
        /// </summary>
        private int SleepTache = 100;
        /// <summary>
        /// Polling period given to each TachePeripherique, including the tasks recreated after a
        /// stall.
        /// </summary>
        private int SleepTachePeripherique = 300;

        private Etape _EtapeEnCours = null;
        private Process _ProcessEnCours = null;

        /// <summary>
        /// Passes spent in EtapePontLibre since the last reset. The setter zeroes it on entering
        /// EtapePontLibre or EtapeIdentification, and Run leaves the free-bridge step only after it
        /// exceeds 7.
        /// </summary>
        private int nbPassagePontLibre = 0;

        /// <summary>
        /// Weighing-cycle tracker. The step setter feeds it step changes and Run feeds it the
        /// highest gross weight. Its stored message goes into the weighing-skipped alarm.
        /// </summary>
        public InfosCyclePesage infosCyclePesage { get; private set; } = new InfosCyclePesage(); 

        /// <summary>
        /// Next cyclic query to send to the bornes. Its member name is passed to GetMethod on the
        /// borne's type. It starts at LectureBorneHorsService, so the first query is not
        /// TestLiaison.
        /// </summary>
        private LectureCycliqueBorne lectureCycliqueBorne = LectureCycliqueBorne.LectureBorneHorsService;
        /// <summary>
        /// Position in a six-pass display cycle, 0 to 5. A bridge sends queries on pass 0, writes
        /// weights on pass 2 and blanks on pass 1. An access point sends queries on pass 2.
        /// </summary>
        private int lectureCycliqueCeTour = 0;

        /// <summary>
        /// Step that was current before the last setter call. The setter uses it to spot a vehicle
        /// that went from the free bridge into identification and left again without weighing.
        /// </summary>
        private Etape OldEtape = null;

        /// <summary>
        /// Set while a reservation holds the group. Run forces EtapeReservationRessource for as
        /// long as it stays true.
        /// </summary>
        private bool _ReservationRessource = false;
        /// <summary>
        /// Recomputed each pass from GroupePeripherique.Actif and true when the group is inactive.
        /// When Run picks a step, it takes priority over a reservation.
        /// </summary>
        private bool _MiseHorsService = false;

        /// <summary>
        /// Identifier of the active reservation. FinReservation and the expiry task act only when
        /// their id matches it. A stale expiry task therefore leaves a newer reservation alone,
        /// unless the two random ids happen to be equal.
        /// </summary>
        private int IdReservationRessource;

        /// <summary>
        /// One-shot request, consumed in the step phase of Run. On that pass it resets the group to
        /// its base step instead of executing the current step.
        /// </summary>
        private bool _DemandeInitialisationEtape = false;

        /// <summary>
        /// When true, bornes on a bridge show centred stars instead of the weight while the step is
        /// EtapeHorsService or EtapeIdentification.
        /// </summary>
        private bool _MasquerPoidsSurBorne = false;

        /// <summary>
        /// Held for a whole pass of Run and by the reservation expiry task. A reservation that
        /// times out can therefore change the step only between passes.
        /// </summary>
        private readonly object verrouEtape = new object();

        #endregion

        #endregion

        #region Properties

        #region private

        /// <summary>
        /// Cyclic borne queries, sent one per cycle in declaration order and wrapping after the
        /// last one. Both the rotation and the pass cycle use the member count, so adding a member
        /// lengthens both.
        /// </summary>
        private enum LectureCycliqueBorne
        {
            TestLiaison,
            LectureBorneHorsService,
            LectureDefautImprimante,
            LectureMessageAffiche,
            Vide
        }

        private bool ReservationRessource
        {
            get { return _ReservationRessource; }
            set { _ReservationRessource = value; }
        }
        private bool MiseHorsService
        {
            get { return _MiseHorsService; }
            set { _MiseHorsService = value; }
        }

        public bool DemandeInitialisationEtape
        {
            get { return _DemandeInitialisationEtape; }
            set { _DemandeInitialisationEtape = value; }
        }

        public bool MasquerPoidsSurBorne
        {
            get { return _MasquerPoidsSurBorne; }
            set { _MasquerPoidsSurBorne = value; }
        }

        /// <summary>
        /// Static pass-through to TachePeripherique.nbErreurCommunicationAutorise, shared by every
        /// instance. A failing read reports 3. A write outside 1 to 10, or a write that fails, is
        /// ignored.
        /// </summary>
        public static int nbErreurCommunicationAutorise
        {
            get
            {
                try
                {
                    return GestionPeripheriques.TachePeripherique.nbErreurCommunicationAutorise;
                }
                catch (Exception ex)
                {
                    return 3;
                }
            }
            set
            {
                try
                {
                    if (value >= 1 && value <= 10)
                        GestionPeripheriques.TachePeripherique.nbErreurCommunicationAutorise = value;
                }
                catch (Exception ex)
                {
                }
            }
        }

        #endregion

        #region public

        /// <summary>
        /// Base step for a bridge. It is null for an access point, which uses EtapeIdentification
        /// as its base step.
        /// </summary>
        public virtual EtapePontLibre EtapePontLibre { get; private set; }

        public virtual EtapeReservationRessource EtapeReservationRessource { get; private set; }

        /// <summary>
        /// Step forced while the group is inactive or its bridge is faulty. Run also executes it
        /// once more when the loop stops.
        /// </summary>
        public virtual EtapeHorsService EtapeHorsService { get; private set; }

        /// <summary>
        /// Base step for an access point. For a bridge it is the step entered when a vehicle is
        /// detected. Its SelectionProcess picks the process that follows it.
        /// </summary>
        public virtual EtapeIdentification EtapeIdentification { get; private set; }

        /// <summary>
        /// Optional step between the free bridge and identification. While it is null, a vehicle on
        /// the bridge leads straight to EtapeIdentification.
        /// </summary>
        public virtual Etape EtapeAvantIdentification { get; private set; }

        /// <summary>
        /// Either a Pont or a PointAcces. The type decides which branch of Run handles it and which
        /// base step a reset goes to.
        /// </summary>
        public virtual GroupePeripherique GroupePeripherique { get; private set; }

        /// <summary>
        /// One polling task per peripheral, matched to its peripheral by Id and Libelle. Run
        /// replaces any entry whose heartbeat stops moving.
        /// </summary>
        public virtual List<TachePeripherique> TachePeripherique { get; private set; }

        /// <summary>
        /// Current step. Every assignment goes through the setter below, which initialises the
        /// step. Assigning the same step again therefore restarts it.
        /// </summary>
        public virtual Etape EtapeEnCours
        {
            get
            {
                return _EtapeEnCours;
            }
            // Order of work in the setter: bridge bookkeeping first, then the base step replaces
            // null, the change is logged, and Initialisation and ActionsAvantEtape run on the new
            // step. Only after that are OldEtape and the new value recorded.
            private set
            {
                try
                {
                    if (GroupePeripherique is Pont)
                    {
                        // Leaving identification for the free bridge, when identification was
                        // itself entered from the free bridge, means a load came on and left
                        // without a weighing. An alarm is then queued with the peak weight and, if
                        // under 4 hours, the time since identification began. Example: after 150
                        // s, TotalSeconds is at least 120 and Convert.ToInt32 rounds 2.5 minutes
                        // to even, appending " - 2 min". After 90 s, " - 90 s" is appended.
                        if (value == EtapePontLibre && _EtapeEnCours == EtapeIdentification && OldEtape == EtapePontLibre)
                        {
                            //pesée sans identification
                            if (infosCyclePesage != null)
                            {
                                var tsIdentification = DateTime.Now - infosCyclePesage.debutIdentification;
                                string msg = infosCyclePesage.messagePoidsBrutMax;
                                if (tsIdentification.TotalHours < 4)
                                {
                                    if (tsIdentification.TotalSeconds >= 120)
                                        msg += " - " + Convert.ToInt32(tsIdentification.TotalMinutes).ToString() + " min";
                                    else
                                        msg += " - " + Convert.ToInt32(tsIdentification.TotalSeconds).ToString() + " s";
                                }
                                GestionAlarmes.Enfile(new Alarme(EAlarme.PassagePontSansPesee, DateTime.Now, GroupePeripherique.Id, typeof(GroupePeripherique), null, null, msg));
                            }
                        }
                        // Tells the cycle tracker when one of the three base steps is entered;
                        // other steps leave it alone. Any exception in this bookkeeping is
                        // swallowed, so the step change still happens.
                        if (infosCyclePesage != null)
                        {
                            if (value == EtapePontLibre)
                            {
                                infosCyclePesage.PassagePontLibre();
                            }
                            else if (value == EtapeIdentification)
                            {
                                infosCyclePesage.PassageEtapeIdentification();
                            }
                            else if (value == EtapeHorsService)
                            {
                                infosCyclePesage.PassageHorsService();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                // A null target becomes the base step for the group type. Entering either base
                // step restarts the free-bridge pass count.
                if (value == null)
                {
                    if (GroupePeripherique is PointAcces)
                        value = EtapeIdentification;
                    else
                        value = EtapePontLibre;
                    nbPassagePontLibre = 0;
                }
                else if (value == EtapeIdentification || value == EtapePontLibre)
                {
                    nbPassagePontLibre = 0;
                }
                // Logs the type name of the new step before that step is initialised.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, value.GetType().ToString(), GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "Changement Etape", ""));
                if (value != null)
                {
                    // Initialisation and ActionsAvantEtape run on every assignment, including when
                    // a retry reassigns the same step.
                    value.Initialisation(GroupePeripherique);
                    value.ActionsAvantEtape(GroupePeripherique);
                }
                OldEtape = _EtapeEnCours;
                _EtapeEnCours = value;
                // True when the new step is EtapePontLibre, EtapeHorsService, EtapeIdentification
                // or EtapeReservationRessource. Reaching any of them drops the running process, so
                // later successful steps no longer follow it.
                if (!(_EtapeEnCours != EtapePontLibre && _EtapeEnCours != EtapeHorsService && _EtapeEnCours != EtapeIdentification) || _EtapeEnCours == EtapeReservationRessource)
                {
                    ProcessEnCours = null;
                }
            }
        }

        /// <summary>
        /// Process whose steps follow identification. Only Run sets it, and the EtapeEnCours setter
        /// clears it.
        /// </summary>
        public virtual Process ProcessEnCours
        {
            get
            {
                return _ProcessEnCours;
            }
            private set
            {
                _ProcessEnCours = value;
            }
        }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Bridge form. It forwards to the shared constructor, which already starts the loop, and
        /// only then sets MasquerPoidsSurBorne. The first passes may therefore run with the default
        /// value, false.
        /// </summary>
        public ProcessGeneral(Pont GroupePeripherique,
            int SleepTachePrincipale, int SleepTachePeripherique, bool MasquerPoidsSurBorne,
            EtapePontLibre EtapePontLibre, EtapeIdentification EtapeIdentification, EtapeHorsService EtapeHorsService, EtapeReservationRessource EtapeReservationRessource)
            : this((GroupePeripherique)GroupePeripherique, SleepTachePrincipale, SleepTachePeripherique, EtapePontLibre, EtapeIdentification, EtapeHorsService, EtapeReservationRessource)
        {
            #region non obligatoire
            this.MasquerPoidsSurBorne = MasquerPoidsSurBorne;
            #endregion
        }

        /// <summary>
        /// Access-point form. It passes null as the free-bridge step, so null targets and resets
        /// lead to EtapeIdentification for this group.
        /// </summary>
        public ProcessGeneral(PointAcces GroupePeripherique,
            int SleepTachePrincipale, int SleepTachePeripherique,
            EtapeIdentification EtapeIdentification, EtapeHorsService EtapeHorsService, EtapeReservationRessource EtapeReservationRessource)
            : this((GroupePeripherique)GroupePeripherique, SleepTachePrincipale, SleepTachePeripherique, null, EtapeIdentification, EtapeHorsService, EtapeReservationRessource)
        {
            
        }

        /// <summary>
        /// Shared construction: stores the steps and timings, builds one TachePeripherique per
        /// non-null peripheral, initialises GestionCommandes and starts Run. No task starts without
        /// a group or a peripheral list. A null group fails at the first log call, and the nested
        /// catch swallows the second failure.
        /// </summary>
        private ProcessGeneral(GroupePeripherique GroupePeripherique,
            int SleepTachePrincipale, int SleepTachePeripherique,
            EtapePontLibre EtapePontLibre, EtapeIdentification EtapeIdentification, EtapeHorsService EtapeHorsService, EtapeReservationRessource EtapeReservationRessource)
        {
            try
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "ProcessGeneral Constructeur", ""));
                this.GroupePeripherique = GroupePeripherique;
                SleepTache = SleepTachePrincipale;
                this.SleepTachePeripherique = SleepTachePeripherique;
                #region EtapePontLibre
                this.EtapePontLibre = EtapePontLibre;
                #endregion

                #region EtapeReservationRessource
                this.EtapeReservationRessource = EtapeReservationRessource;
                #endregion

                #region EtapeHorsService
                this.EtapeHorsService = EtapeHorsService;
                #endregion

                #region EtapeIdentification
                this.EtapeIdentification = EtapeIdentification;
                #endregion

                TachePeripherique = new List<TachePeripherique>();
                if (this.GroupePeripherique != null)
                {
                    if (this.GroupePeripherique.Peripherique != null)
                    {
                        // Drops null entries so the task list and the checks in Run see only real
                        // peripherals. If the collection is not a List<Peripherique>, the as cast
                        // gives null, the call throws, and the catch leaves the collection
                        // unchanged.
                        try
                        {
                            (this.GroupePeripherique.Peripherique as List<Peripherique>).RemoveAll(w => w == null);
                        }
                        catch (Exception ex)
                        {
                        }

                        if (this.GroupePeripherique.Peripherique != null)
                        {
                            foreach (Peripherique item in this.GroupePeripherique.Peripherique)
                            {
                                // Each task gets the peripheral polling period. The tasks are
                                // added in the order of the peripheral collection.
                                TachePeripherique.Add(new TachePeripherique(item, SleepTachePeripherique));
                            }
                        }
                        /************ Initialisation du gestionnaire de commandes **************/
                        GestionCommandes.initialisationGestionCommande(this.GroupePeripherique);
                        /************ Fin Initialisation du gestionnaire de commandes **************/
                        /************ Démarre la tache de gestion principale **************/
                        thread = new Task(Run);
                        // The command manager is initialised for this group before this point,
                        // because Run queues commands through it from its first pass.
                        thread.Start();
                        /************ Fin Démarre la tache de gestion principale **************/
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "", ex.Message));
                }
                catch (Exception ex2)
                {
                }
            }
        }

        /// <summary>
        /// Logs, then calls Dispose, which blocks the finalizer thread until Run has finished its
        /// shutdown sequence.
        /// </summary>
        ~ProcessGeneral()
        {
            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "ProcessGeneral Destructeur", ""));
            Dispose();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Libérer les ressources de la classe
        /// </summary>
        public void Dispose()
        {
            // Raising the flag lets Run finish its current pass and then shut down, which includes
            // up to about 5 s waiting for queued commands. The Wait blocks until all of that is
            // done. If no task was started, thread is null and Dispose returns at once.
            endThread = true;
            thread?.Wait();
        }

        /// <summary>
        /// Queues a reflected method call on a peripheral through GestionCommandes without waiting
        /// for it.
        /// </summary>
        public void ExecuteCommandePeripheriqueAsync(Peripherique Peripherique, System.Reflection.MethodInfo Methode, object[] Parametres = null)
        {
            GestionCommandes.ExecuteAsync(new CommandePeripherique(Peripherique, Methode, Parametres));
        }

        public void ExecuteCommandePeripheriqueAsync(CommandePeripherique CommandePeripherique)
        {
            GestionCommandes.ExecuteAsync(CommandePeripherique);
        }

        /// <summary>
        /// Despite its name, this overload runs the command through GestionCommandes.Execute, waits
        /// up to Timeout milliseconds and returns that bool result. A call with only three
        /// arguments binds to the void overload above, because this one would need its Timeout
        /// default filled in.
        /// </summary>
        public bool ExecuteCommandePeripheriqueAsync(Peripherique Peripherique, System.Reflection.MethodInfo Methode, object[] Parametres = null, int Timeout = 1000)
        {
            return GestionCommandes.Execute(new CommandePeripherique(Peripherique, Methode, Parametres), Timeout);
        }

        /// <summary>
        /// Synchronous form for a prepared command. It returns the result of
        /// GestionCommandes.Execute after at most Timeout milliseconds.
        /// </summary>
        public bool ExecuteCommandePeripherique(CommandePeripherique CommandePeripherique, int Timeout = 1000)
        {
            return GestionCommandes.Execute(CommandePeripherique, Timeout);
        }

        /// <summary>
        /// Grants one reservation at a time. It returns false while a reservation is held.
        /// Otherwise it hands back a random id through IdReservation, stores the same id here and
        /// starts an expiry timer. Run switches to EtapeReservationRessource on its next pass.
        /// </summary>
        public bool DemandeReservation(TimeSpan Duree, ref int IdReservation)
        {
            if (ReservationRessource == true)
            {
                return false;
            }
            else
            {
                // A new Random each call gives a fresh non-negative id. The timer captures the
                // local copy, so it can tell whether its own reservation is still the current one.
                var IdReservationCalc = new Random().Next();
                IdReservation = IdReservationCalc;
                this.IdReservationRessource = IdReservationCalc;
                ReservationRessource = true;
                // After Duree the timer takes verrouEtape. If this reservation is still active, it
                // releases it and resets to the base step. If FinReservation ended it earlier, or
                // a newer reservation replaced it, the flag or id no longer match and the timer
                // does nothing.
                Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(Duree);
                    lock (verrouEtape)
                    {
                        if (IdReservationCalc == IdReservationRessource && ReservationRessource == true)
                        {
                            ReservationRessource = false;
                            if (GroupePeripherique is PointAcces)
                                EtapeEnCours = EtapeIdentification;
                            else
                                EtapeEnCours = EtapePontLibre;
                        }
                    }
                });
                return true;
            }
        }

        /// <summary>
        /// Ends the reservation only when one is held and the id matches, then moves to etapeApres
        /// or to the base step. Otherwise it returns false and the step is left as it is.
        /// </summary>
        public bool FinReservation(int IdReservation, Etape etapeApres = null)
        {
            if (ReservationRessource == true)
            {
                if (IdReservation == IdReservationRessource)
                {
                    ReservationRessource = false;
                    if (etapeApres != null)
                        EtapeEnCours = etapeApres;
                    else if (GroupePeripherique is PointAcces)
                        EtapeEnCours = EtapeIdentification;
                    else
                        EtapeEnCours = EtapePontLibre;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Main loop of the group. Each pass, under verrouEtape, it checks the peripheral tasks,
        /// applies the reservation and activity state, handles the bridge or access-point
        /// peripherals and runs one step of the state machine. The pause comes after, outside the
        /// lock. Once endThread is raised it executes EtapeHorsService once, drains commands for up
        /// to 5 s and disposes the peripheral tasks.
        /// </summary>
        private void Run()
        {
            try
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "ProcessGeneral Run", ""));
                // Starts true, so a bridge stays out of service until a valid indicator reading
                // clears it.
                var PontHorsService = true;
                while (endThread == false)
                {
                    lock (verrouEtape)
                    {
                    try
                    {
                        // Example with SleepTache at 100: the task check runs about every 5 s and
                        // the heartbeat log about every 100 s, plus the time each pass takes. The
                        // reset to 0 is a multiple of both 50 and 1000, so that pass runs both.
                        motDeVie++;
                        if (motDeVie > 10000000) motDeVie = 0;
                        if (motDeVie % 1000 == 0)
                        {
                            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, EtapeEnCours.ToString(), GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "Mot de vie " + GroupePeripherique.Id + "-" + GroupePeripherique.Libelle + ": " + motDeVie, ""));
                        }
                        try
                        {
                            // Heartbeat check. peripherique.motDeVie keeps the task counter seen
                            // at the previous check. If the task's counter has not moved and is
                            // above 0, or no task matches, the peripheral counts as lost: its task
                            // is replaced and ErreurCommunication is set. A counter still at 0 is
                            // never judged stalled.
                            if (motDeVie % 50 == 0)
                            {
                                if (GroupePeripherique.Peripherique != null)
                                {
                                    foreach (var peripherique in GroupePeripherique.Peripherique)
                                    {
                                        var ErreurCommunicationPeripherique = false;
                                        // Tasks are matched on both Id and Libelle. A peripheral
                                        // whose Libelle no longer matches its task's counts as
                                        // having no task.
                                        var tacheRefErreur = TachePeripherique.FirstOrDefault(w => w.Peripherique.Id == peripherique.Id && w.Peripherique.Libelle == peripherique.Libelle);
                                        if (tacheRefErreur == null) //la tache est supprimée, probablement remplacée
                                            ErreurCommunicationPeripherique = true;
                                        else
                                        {
                                            //test par defaut sur "motDeVie" qui est renvoyé systematiquement par les drivers
                                            if (peripherique.motDeVie == tacheRefErreur.motDeVie && tacheRefErreur.motDeVie > 0)
                                            {
                                                ErreurCommunicationPeripherique = true;
                                            }
                                            else
                                                peripherique.motDeVie = tacheRefErreur.motDeVie;
                                        }
                                        
                                        //------------------------------ DETECTION PERTE COMMUNICATION ------------------------
                                        if (ErreurCommunicationPeripherique)
                                        {
                                            //Réinitialisation de la tache de communication du périphérique
                                            if (tacheRefErreur != null)
                                            {
                                                // The stalled task is logged with its last counter,
                                                // removed from the list and disposed before a new
                                                // one is created. A failure during disposal is
                                                // swallowed so the replacement still goes ahead.
                                                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, EtapeEnCours.ToString(), GroupePeripherique.Id, GroupePeripherique.GetType(), peripherique.Id, peripherique.GetType(), "PROBLEME TACHE PERIPHERIQUE (" + tacheRefErreur.motDeVie + ")", ""));
                                                try
                                                {
                                                    TachePeripherique.Remove(tacheRefErreur);
                                                    tacheRefErreur.Dispose();
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                            // A new task is added even when no previous task was
                                            // found. ErreurCommunication is set so the display and
                                            // alarm handling below treat the peripheral as
                                            // failing.
                                            TachePeripherique.Add(new TachePeripherique(peripherique, SleepTachePeripherique));
                                            peripherique.ErreurCommunication = true;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    // A held reservation takes over the current step before anything else in the
                    // pass.
                    if (ReservationRessource == true)
                    {
                        if (EtapeEnCours != EtapeReservationRessource)
                        {
                            EtapeEnCours = EtapeReservationRessource;
                        }
                    }
                    // While the group is inactive and already out of service, or while it is in
                    // the reservation step, nothing else runs on this pass, not even the current
                    // step.
                    if ((GroupePeripherique.Actif == false && EtapeEnCours == EtapeHorsService)
                    || EtapeEnCours == EtapeReservationRessource
                    )
                    {
                        //ne fait rien
                    }
                    else
                    {
                        // MiseHorsService follows Actif. An active access point never stays on the
                        // free-bridge step. An active bridge leaves EtapeHorsService here only if
                        // an earlier pass cleared PontHorsService with a valid reading.
                        if (GroupePeripherique.Actif)
                        {
                            MiseHorsService = false;
                            if (EtapeEnCours == EtapePontLibre && GroupePeripherique is PointAcces)
                            {
                                EtapeEnCours = EtapeIdentification;
                            }
                            else if (EtapeEnCours == EtapeHorsService && PontHorsService == false)
                            {
                                EtapeEnCours = EtapePontLibre;
                            }
                        }
                        else
                        {
                            MiseHorsService = true;
                        }
                        if (GroupePeripherique is Pont)
                        {
                            var Pont = (GroupePeripherique as Pont);
                            // Only the first Indicateur peripheral is used as the weight source.
                            // Only active bornes are handled.
                            var Watter = GroupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == ETypePeripherique.Indicateur) as Indicateur;
                            var PeripheriquesSurPointAcces = GroupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                            if (Watter != null && Watter.Actif)
                            {
                                // The weight read is only queued. The fields read below hold
                                // whatever the indicator object has at this moment, which may
                                // still be an earlier reading.
                                ExecuteCommandePeripheriqueAsync(Watter, Watter.GetType().GetMethod("PoidsVolee"), null);
                                // Display text: question marks when communication has failed,
                                // stars on a tare, reference or overload fault, otherwise the
                                // gross weight with its unit. Any of these faults puts the bridge
                                // out of service for this pass.
                                var strPoid = "";
                                //Test ve mot de vie
                                if (Watter.ErreurCommunication)
                                {
                                    PontHorsService = true;
                                    strPoid = "????????";
                                }
                                else if (Watter.detarage || Watter.erreurReference || Watter.surcharge)
                                {
                                    PontHorsService = true;
                                    strPoid = "********";
                                }
                                else
                                {
                                    PontHorsService = false;
                                    //recuperer le poids toute les X temps
                                    //génération de notre variable poids
                                    strPoid = Watter.brut.ToString();
                                    // An unknown unit shows question marks. Unlike the faults
                                    // above, it leaves PontHorsService false and the weight still
                                    // counts toward the maximum.
                                    switch (Watter.unitePoids)
                                    {
                                        case Indicateur.UnitePoids.gramme:
                                            strPoid += " g";
                                            break;
                                        case Indicateur.UnitePoids.kilogramme:
                                            strPoid += " kg";
                                            break;
                                        case Indicateur.UnitePoids.tonne:
                                            strPoid += " t";
                                            break;
                                        default:
                                            strPoid = "????????";
                                            break;
                                    }
                                    try
                                    {
                                        //poids max sur ce passage
                                        if (infosCyclePesage != null)
                                        {
                                            // Keeps the highest gross weight seen, together with
                                            // its display text.
                                            if (Watter.brut > infosCyclePesage.poidsBrutMax)
                                            {
                                                infosCyclePesage.setPoidsBrutMax(Watter.brut, strPoid);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                //------------------------------ DETECTION PERTE COMMUNICATION ------------------------
                                if (Watter.PerteCommunication == true)
                                {
                                    // Each flag is cleared once its alarm is queued, so each
                                    // transition raises one alarm. Loss is checked first. When
                                    // both flags are set, this pass reports only the loss, and the
                                    // recovery flag stays set for a later pass.
                                    GestionAlarmes.Enfile(new Alarme(EAlarme.PerteCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Watter.Id, Watter.GetType(), ""));
                                    Watter.PerteCommunication = false;
                                }
                                else if (Watter.RepriseCommunication == true)
                                {
                                    GestionAlarmes.Enfile(new Alarme(EAlarme.RepriseCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Watter.Id, Watter.GetType(), ""));
                                    Watter.RepriseCommunication = false;
                                }
                                // Out of service takes priority over a reservation. In neither
                                // case are the borne displays or the weighing steps updated.
                                if (MiseHorsService)
                                {
                                    if (EtapeEnCours != EtapeHorsService)
                                    {
                                        EtapeEnCours = EtapeHorsService;
                                    }
                                }
                                else if(ReservationRessource)
                                {
                                    if (EtapeEnCours != EtapeReservationRessource)
                                    {
                                        EtapeEnCours = EtapeReservationRessource;
                                    }
                                }
                                else
                                {
                                    // For each active borne: one alarm on loss of communication or
                                    // on going out of service, and one on recovery. On recovery it
                                    // also re-sends its last messages with arguments 4 and 3, then
                                    // its weight lines are written.
                                    foreach (Borne Borne in PeripheriquesSurPointAcces)
                                    {
                                        if (Borne.ErreurCommunication || Borne.horsService)
                                        {
                                            if (Borne.PerteCommunication || Borne.DebutHorsService)
                                            {
                                                GestionAlarmes.Enfile(new Alarme(EAlarme.PerteCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Borne.Id, Borne.GetType(), ""));
                                                Borne.PerteCommunication = false;
                                                Borne.DebutHorsService = false;
                                            }
                                        }
                                        else
                                        {
                                            if (Borne.RepriseCommunication || Borne.FinHorsService)
                                            {
                                                GestionAlarmes.Enfile(new Alarme(EAlarme.RepriseCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Borne.Id, Borne.GetType(), ""));
                                                Borne.RepriseCommunication = false;
                                                Borne.FinHorsService = false;
                                                //On réaffiche immédiatement le message affiché en cours sur les bornes afficheurs à changement immédiat
                                                if (Borne is Borne)
                                                {
                                                    ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 4 });
                                                    ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 3 });
                                                }
                                            }
                                        }
                                        var MasquerValeursSurAffichagePoids = false;
                                        //tant que le camion n'arrive pas sur le pont, les afficheurs sont étoiles (sauf si pas cloture)
                                        if (MasquerPoidsSurBorne)
                                        {
                                            if (EtapeEnCours == EtapeHorsService || EtapeEnCours == EtapeIdentification)
                                            {
                                                MasquerValeursSurAffichagePoids = true;
                                            }
                                        }
                                        if (MasquerValeursSurAffichagePoids)
                                        {
                                            // Six stars, cut to the display width when the width
                                            // is not larger. Otherwise spaces are added
                                            // alternately on the right and left until the width is
                                            // filled. Example with width 10: 7 characters with a
                                            // trailing space, then 8 with a leading one, then 9,
                                            // then 10 as two spaces, six stars and two spaces.
                                            var strEtoiles = new string('*', 6);
                                            if (strEtoiles.Length >= (Borne as Borne).nbCaracteresLigneAfficheur)
                                                strEtoiles = strEtoiles.Substring(0, (Borne as Borne).nbCaracteresLigneAfficheur);
                                            else
                                            {
                                                //modif du 01/07/21 : on centre les *** quand même
                                                bool even = false;
                                                do
                                                {
                                                    strEtoiles = even ? " " + strEtoiles : strEtoiles + " ";
                                                    even = !even;
                                                } while (strEtoiles.Length < (Borne as Borne).nbCaracteresLigneAfficheur);
                                            }
                                            var message = strEtoiles + new string(' ', (Borne as Borne).nbCaracteresLigneAfficheur);
                                            GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("AfficheMessage"), new object[] { 1, message }, true));
                                        }
                                        else
                                        {
                                            var message = strPoid.Insert(0, new string(' ', Math.Max(0, (Borne as Borne).nbCaracteresLigneAfficheur - strPoid.Length)));
                                            var message2 = new string('-', 16);
                                            var failorpaseanodinateur = false;
                                            if (Borne is ValmeTia.Vigile)
                                            {
                                                if (!(Borne as ValmeTia.Vigile).VigileTerm)
                                                {
                                                    message = "";
                                                    message2 = "";
                                                    failorpaseanodinateur = true;
                                                }  
                                            }
                                            //on met les affichages "poids" dynamiques sur 2 tours, pour permettre les affichages dynamiques
                                            //...tour 1
                                            if (failorpaseanodinateur)
                                            {
                                                if (lectureCycliqueCeTour == 1)
                                                    GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("AfficheMessage"), new object[] { 1, new string(' ', (Borne as Borne).nbCaracteresLigneAfficheur * 2) }, true));
                                            }
                                            else
                                            {
                                                if (lectureCycliqueCeTour == 2)
                                                {
                                                    GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("AfficheMessage"), new object[] { 1, message }, true));
                                                    GestionCommandes.ExecuteAsync(new CommandePeripherique(Borne, Borne.GetType().GetMethod("AfficheMessage"), new object[] { 2, message2 }, true));
                                                }
                                            }
                                        }
                                        // On pass 0 each borne is sent the query named by
                                        // lectureCycliqueBorne.
                                        if (lectureCycliqueCeTour == 0)
                                            ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod(lectureCycliqueBorne.ToString()), null);
                                    }
                                    if (lectureCycliqueCeTour == 0)
                                    {
                                        // After all bornes have been queried, pass 0 moves on to
                                        // the next query and wraps from the last member back to
                                        // TestLiaison. With five members the index goes 1, 2, 3,
                                        // 4, 0, 1.
                                        if (Convert.ToInt32(lectureCycliqueBorne) < Enum.GetValues(typeof(LectureCycliqueBorne)).Length - 1)
                                            lectureCycliqueBorne++;
                                        else
                                            lectureCycliqueBorne = LectureCycliqueBorne.TestLiaison;
                                    }
                                    //...tour 2
                                    lectureCycliqueCeTour++;
                                    // The counter runs from 0 to 5 and resets only after it
                                    // exceeds the five members, so a cycle is six passes. It
                                    // advances only when this branch or the access-point one runs.
                                    // It therefore pauses while the group is inactive or reserved,
                                    // or a bridge has no active indicator.
                                    if (lectureCycliqueCeTour > Enum.GetValues(typeof (LectureCycliqueBorne)).Length)
                                        lectureCycliqueCeTour = 0;

                                    // Bridge faults send the bridge out of service. Otherwise a
                                    // vehicle is detected from the free-bridge step when the gross
                                    // weight is above SeuilBas and more than 7 passes have been
                                    // spent there. Any other step goes back to the free bridge
                                    // once the weight drops below SeuilBas.
                                    if (PontHorsService)
                                    {
                                        if (EtapeEnCours != EtapeHorsService)
                                        {
                                            EtapeEnCours = EtapeHorsService;
                                        }
                                    }
                                    else
                                    {
                                        if (EtapeEnCours == null)
                                        {
                                            EtapeEnCours = EtapePontLibre;
                                        }
                                        else
                                        {
                                            if (EtapeEnCours == EtapePontLibre)
                                            {
                                                // The count grows whatever the weight, so it
                                                // measures time on the free bridge since entry, not
                                                // a run of heavy readings. With SleepTache at 100, a
                                                // vehicle is picked up no sooner than about 0.8 s
                                                // after the bridge became free.
                                                nbPassagePontLibre++;
                                                if (Watter.brut > Pont.SeuilBas)
                                                {
                                                    if (nbPassagePontLibre > 7)
                                                    {
                                                        if (EtapeAvantIdentification == null)
                                                            EtapeEnCours = EtapeIdentification;
                                                        else
                                                            EtapeEnCours = EtapeAvantIdentification;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Applies to identification and to process steps: a
                                                // bridge emptied partway through is reset to the
                                                // free bridge. The setter raises the
                                                // weighing-skipped alarm when the step being left is
                                                // an identification entered straight from the free
                                                // bridge.
                                                if (Watter.brut < Pont.SeuilBas)
                                                {
                                                    EtapeEnCours = EtapePontLibre;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A bridge without an active indicator cannot be weighed, so it is
                                // kept out of service.
                                PontHorsService = true;
                                if (EtapeEnCours != EtapeHorsService)
                                {
                                    EtapeEnCours = EtapeHorsService;
                                }
                            }
                        }
                        else if (GroupePeripherique is PointAcces)
                        {
                            // Access point: only active bornes and displays are handled. As for a
                            // bridge, out of service takes priority over a reservation.
                            var PointAcces = GroupePeripherique as PointAcces;
                            var Bornes = GroupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                            var Afficheurs = GroupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Afficheur);
                            if (MiseHorsService)
                            {
                                if (EtapeEnCours != EtapeHorsService)
                                {
                                    EtapeEnCours = EtapeHorsService;
                                }
                            }
                            else if (ReservationRessource)
                            {
                                if (EtapeEnCours != EtapeReservationRessource)
                                {
                                    EtapeEnCours = EtapeReservationRessource;
                                }
                            }
                            else
                            {
                                // Borne alarms work as for a bridge. On recovery, though, the last
                                // messages are re-sent with arguments 4, 3, 2 and 1, and the
                                // cyclic query goes out on pass 2 of the cycle rather than pass 0.
                                foreach (var Borne in Bornes)
                                {
                                    if (Borne.ErreurCommunication || (Borne as Borne).horsService)
                                    {
                                        if (Borne.PerteCommunication || (Borne as Borne).DebutHorsService)
                                        {
                                            GestionAlarmes.Enfile(new Alarme(EAlarme.PerteCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Borne.Id, Borne.GetType(), ""));
                                            Borne.PerteCommunication = false;
                                            (Borne as Borne).DebutHorsService = false;
                                        }
                                    }
                                    else
                                    {
                                        if (Borne.RepriseCommunication || (Borne as Borne).FinHorsService)
                                        {
                                            GestionAlarmes.Enfile(new Alarme(EAlarme.RepriseCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Borne.Id, Borne.GetType(), ""));
                                            Borne.RepriseCommunication = false;
                                            (Borne as Borne).FinHorsService = false;
                                            //On réaffiche immédiatement le message affiché en cours sur les bornes afficheurs à changement immédiat
                                            if (Borne is Borne)
                                            {
                                                ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 4 });
                                                ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 3 });
                                                ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 2 });
                                                ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod("AfficheDernierMessage"), new object[] { 1 });
                                            }
                                        }
                                    }
                                    if (lectureCycliqueCeTour == 2)
                                        ExecuteCommandePeripheriqueAsync(Borne, Borne.GetType().GetMethod(lectureCycliqueBorne.ToString()), null);
                                }
                                // A display raises one alarm when it fails and is re-sent its last
                                // message on every later pass while it is still failing. On
                                // recovery it gets one alarm and one re-send.
                                foreach (var Afficheur in Afficheurs)
                                {
                                    if (Afficheur.ErreurCommunication || (Afficheur as Afficheur).horsService)
                                    {
                                        if (Afficheur.PerteCommunication || (Afficheur as Afficheur).DebutHorsService)
                                        {
                                            GestionAlarmes.Enfile(new Alarme(EAlarme.PerteCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Afficheur.Id, Afficheur.GetType(), ""));
                                            Afficheur.PerteCommunication = false;
                                            (Afficheur as Afficheur).DebutHorsService = false;
                                        }
                                        else
                                        {
                                            if (Afficheur is Afficheur)
                                            {
                                                ExecuteCommandePeripheriqueAsync(Afficheur, Afficheur.GetType().GetMethod("AfficheDernierMessage"), null);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (Afficheur.RepriseCommunication || (Afficheur as Afficheur).FinHorsService)
                                        {
                                            GestionAlarmes.Enfile(new Alarme(EAlarme.RepriseCommunication, DateTime.Now, GroupePeripherique.Id, GroupePeripherique.GetType(), Afficheur.Id, Afficheur.GetType(), ""));
                                            Afficheur.RepriseCommunication = false;
                                            (Afficheur as Afficheur).FinHorsService = false;
                                            //On réaffiche immédiatement le message affiché en cours sur les bornes afficheurs à changement immédiat
                                            if (Afficheur is Afficheur)
                                            {
                                                ExecuteCommandePeripheriqueAsync(Afficheur, Afficheur.GetType().GetMethod("AfficheDernierMessage"), null);
                                            }
                                        }
                                    }
                                }
                                // The query rotation still advances on pass 0 although access
                                // points send queries on pass 2, so each pass-2 query uses the
                                // name chosen at the pass 0 before it.
                                if (lectureCycliqueCeTour == 0)
                                {
                                    if (Convert.ToInt32(lectureCycliqueBorne) < Enum.GetValues(typeof(LectureCycliqueBorne)).Length - 1)
                                        lectureCycliqueBorne++;
                                    else
                                        lectureCycliqueBorne = LectureCycliqueBorne.TestLiaison;
                                }
                                lectureCycliqueCeTour++;
                                if (lectureCycliqueCeTour > Enum.GetValues(typeof(LectureCycliqueBorne)).Length)
                                    lectureCycliqueCeTour = 0;
                            }
                        }
                        try
                        {
                            // A reset request replaces step execution on this pass. For a bridge,
                            // OldEtape is cleared first, so leaving identification this way does
                            // not raise the weighing-skipped alarm in the setter.
                            if (DemandeInitialisationEtape)
                            {
                                DemandeInitialisationEtape = false;
                                if (GroupePeripherique is PointAcces)
                                    EtapeEnCours = EtapeIdentification;
                                else
                                {
                                    OldEtape = null;
                                    EtapeEnCours = EtapePontLibre;
                                }
                            }
                            else
                            {
                                // Each pass calls ActionsPendant, then Execute, once on the
                                // current step. EnCours keeps the step for the next pass. The
                                // other results call Terminaison before the next step is chosen.
                                var Resultat = EResultatEtape.Echec;
                                if (EtapeEnCours != null)
                                {
                                    EtapeEnCours.ActionsPendant(GroupePeripherique);
                                    Resultat = EtapeEnCours.Execute(GroupePeripherique);
                                    switch (Resultat)
                                    {
                                        case EResultatEtape.EnCours:
                                            break;
                                        case EResultatEtape.Reussie:
                                            EtapeEnCours.Terminaison(GroupePeripherique);
                                                EtapeEnCours.ActionsApresEtapeReussie(GroupePeripherique);
                                            // With no process running, success moves from
                                            // EtapeAvantIdentification to identification, from
                                            // identification to the first step of the process it
                                            // selects, and from any other step back to the base
                                            // step.
                                            if (ProcessEnCours == null)
                                            {
                                                if (EtapeEnCours == EtapeAvantIdentification)
                                                {
                                                    EtapeEnCours = EtapeIdentification;
                                                }
                                                else if (EtapeEnCours == EtapeIdentification)
                                                {
                                                    // The process is stored before the step changes. If
                                                    // its first step is null or a base step, the setter
                                                    // moves to a base step and clears the process again.
                                                    ProcessEnCours = (EtapeEnCours as EtapeIdentification).SelectionProcess(GroupePeripherique);
                                                    EtapeEnCours = ProcessEnCours.PremiereEtape();
                                                }
                                                else
                                                {
                                                    if (GroupePeripherique is PointAcces)
                                                        EtapeEnCours = EtapeIdentification;
                                                    else
                                                        EtapeEnCours = EtapePontLibre;
                                                }
                                            }
                                            else
                                            {
                                                //SI process en cours etape sequentielle
                                                EtapeEnCours = ProcessEnCours.EtapeSuivante(EtapeEnCours);
                                                // With a process running, its next step follows. A
                                                // null next step ends the process and returns to the
                                                // base step, and the setter then clears
                                                // ProcessEnCours.
                                                if (EtapeEnCours == null)
                                                {
                                                    if (GroupePeripherique is PointAcces)
                                                        EtapeEnCours = EtapeIdentification;
                                                    else
                                                        EtapeEnCours = EtapePontLibre;
                                                }
                                            }
                                            break;
                                        case EResultatEtape.Echec:
                                            EtapeEnCours.Terminaison(GroupePeripherique);
                                            EtapeEnCours.ActionsApresEchec(GroupePeripherique);
                                            // A step that asks to retry is reassigned to itself,
                                            // which reruns Initialisation and ActionsAvantEtape
                                            // through the setter. Otherwise failure returns to the
                                            // base step and drops the process.
                                            if (EtapeEnCours.RetenterSiEchec)
                                            {
                                                EtapeEnCours = EtapeEnCours;
                                            }
                                            else
                                            {
                                                if (GroupePeripherique is PointAcces)
                                                    EtapeEnCours = EtapeIdentification;
                                                else
                                                    EtapeEnCours = EtapePontLibre;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors from step code are logged, and the loop carries on with its
                            // next pass.
                            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "", e.Message));
                        }

                    }
                    }
                    // The pause sits outside the lock, so reservation timers can take verrouEtape
                    // between passes. A timed wait on the task that is itself running cannot see
                    // it finish, so it returns after SleepTache milliseconds.
                    thread.Wait(SleepTache);
                }
                // Shutdown: the out-of-service step is executed one last time, so it can act on
                // the peripherals before their tasks are disposed.
                EtapeEnCours = EtapeHorsService;
                if(EtapeEnCours != null)
                    EtapeEnCours.Execute(GroupePeripherique);
                //TACHE RACCOURCI POUR BIEN METTRE EN HORS SERVICE LES BORNES LORS D'UNE DESACTIVATIION
                int compteurAttente = 5000;
                // Checks the command queue every 100 ms until it is empty or 5000 ms have passed,
                // so at most 50 waits. Queued display commands can go out before the peripheral
                // tasks below are disposed.
                do
                { //FONDAMENTAL : attendre la fin de toutes les commandes gérées
                    thread.Wait(100);
                    compteurAttente -= 100;
                } while (GestionCommandes.NbCommandes() > 0 && compteurAttente > 0);
                //FIN TACHE RACCOURCI POUR BIEN METTRE EN HORS SERVICE LES BORNES LORS D'UNE DESACTIVATIION
                foreach (var item in TachePeripherique)
                {
                    // Every peripheral task is disposed and the list emptied here, by the loop
                    // itself, not by Dispose.
                    if (item != null)
                        item.Dispose();
                }
                TachePeripherique.Clear();
            }
            catch (Exception ex)
            {
                // An exception not caught inside a pass ends Run here, without the shutdown
                // sequence above. It is logged, and a failure to log is swallowed.
                try
                {
                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, "", GroupePeripherique.Id, GroupePeripherique.GetType(), null, null, "", ex.Message));
                }
                catch (Exception ex2)
                {
                }
            }
        }
        #endregion
    }
}
