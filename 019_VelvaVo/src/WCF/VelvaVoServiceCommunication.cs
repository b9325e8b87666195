/*
 * Implements the service's WCF operations. A client first names itself through
 * AuthentificationClientWCF. Most other public operations then call ErreurAuthentification, log an
 * event, look up a device group or device through GestionGroupesPeripheriques and act on it.
 * Hardware calls are wrapped in a CommandePeripherique that names the driver method by reflection
 * and is handed to the group's AMKProcessGeneral: either queued, where true only means queued, or
 * run with a 1000 ms limit, after which results are read back from the command's parameter array.
 * Relay pulses set a relay, then a background Task waits TemporisationRelais and clears it.
 * Relay-state reads for Borne, Indicateur and ModuleES devices go through static per-device,
 * per-relay EtatRelais caches taken under EtatRelais.reserveRessource.
 */
using RenleNix;
using LanbeNo;
using ValmeTia;
using EvbeNex;
using ElroVex;
using NorreVel;
using TelneTec;
using RalroTix;
using ZennoTor.GestionPeripheriques;
using PellaBex;
using BelriRen;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Historiques;
using VelvaVo.Impression;
using VelvaVo.Messages;
using VelvaVo.Parametrage;
using VelvaVo.Peripheriques;
using VelvaVo.Processus;
using VelvaVo.RegistresDechets;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Utils.API;
using static VelvaVo.Evenements.GestionEvenement;
using static VelvaVo.Messages.MessagesBorne;

namespace VelvaVo.WCF
{
    /// <summary>
    /// Authentication lives in the instance field _client. A call therefore passes
    /// ErreurAuthentification only on an instance where AuthentificationClientWCF has already
    /// stored a non-empty name. How instances map to client sessions is decided by the WCF
    /// instancing configuration, not here. The relay-read caches and nbConnection are static and
    /// shared by every instance.
    /// </summary>
    public class VelvaVoServiceCommunication : IVelvaVoServiceCommunication
    {


        /// <summary>
        /// Empty until AuthentificationClientWCF runs. ErreurAuthentification treats an empty value
        /// as not authenticated, so a freshly created instance refuses every guarded operation.
        /// </summary>
        string _client = "";
        /// <summary>
        /// Read by ErreurAuthentification on every guarded call. The private setter means only code
        /// in this class can change it, and only AuthentificationClientWCF does.
        /// </summary>
        public string client
        {
            get => _client;
            private set => _client = value;
        }

        /// <summary>
        /// Counts instances constructed minus instances finalized. The decrement runs in the
        /// finalizer, so an instance stays counted after its last use until the garbage collector
        /// finalizes it. The value is therefore not the number of open connections at any given
        /// moment.
        /// </summary>
        private static int nbConnection = 0;

        /// <summary>
        /// The mail sender settings are copied from the application settings once, when the type is
        /// initialised, and SendQRCode passes them to MailApi.New. Editing the settings afterwards
        /// has no effect on a running process, because these private setters are never called.
        /// </summary>
        private static string From { get; set; } = Properties.Settings.Default.EMailFrom;
        private static string Pwd { get; set; } = Properties.Settings.Default.EMailPwd;
        private static string Smtp { get; set; } = Properties.Settings.Default.EMailSMTP;
        private static int Port { get; set; } = Properties.Settings.Default.EMailPort;

        /// <summary>
        /// Each construction increments the shared static counter. The instance holds no device
        /// state of its own; everything it touches is reached through static managers.
        /// </summary>
        public VelvaVoServiceCommunication()
        {
            nbConnection++;
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread, at an unpredictable time after the
        /// instance becomes unreachable.
        /// </summary>
        ~VelvaVoServiceCommunication()
        {
            nbConnection--;
        }

        #region "Fonctions"

        /// <summary>
        /// Records the caller's name on this instance and reports whether it was accepted. Any
        /// non-empty nomClient is accepted. An empty one leaves client empty and returns false. A
        /// null name is stored as is, and the Length read in ErreurAuthentification then throws.
        /// </summary>
        public bool AuthentificationClientWCF(string nomClient)
        {

            string ipAdresse = "";
            try
            {
                // Reads the remote endpoint address that WCF attaches to the incoming message. If
                // there is no current operation context or the property cannot be read, an
                // exception is raised and caught, ipAdresse stays empty, and the login still
                // proceeds; the address only feeds the log entry.
                ipAdresse = (OperationContext.Current.IncomingMessageProperties[System.ServiceModel.Channels.RemoteEndpointMessageProperty.Name] as System.ServiceModel.Channels.RemoteEndpointMessageProperty).Address;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // Logged before the name is checked, so refused attempts are recorded too. The source
            // label comes from new StackFrame(): the method's reflected type name and method name,
            // e.g. "VelvaVoServiceCommunication.AuthentificationClientWCF". Every operation in
            // this class labels its events the same way.
            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91008) + ":" + ipAdresse, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            client = nomClient;
            // The name is stored first so that the shared check can judge it. For example "poste1"
            // gives true; "" gives false and also writes ErreurAuthentification's warning event.
            if (ErreurAuthentification())
                return false;

            return true;
        }

        /// <summary>
        /// Forwards to ServiceVelvaVo.DemandeInitialisationParametres and returns its answer
        /// unchanged. An unauthenticated caller gets false without an Action event being written.
        /// </summary>
        public bool InitialisationParametres()
        {
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91009), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            return ServiceVelvaVo.DemandeInitialisationParametres();
        }

        /// <summary>
        /// Same shape as InitialisationParametres: after the check and the log entry, the outcome
        /// is whatever ServiceVelvaVo.RedemarrerService returns. The boolean alone does not tell a
        /// refused login apart from a failed restart.
        /// </summary>
        public bool RedemarrerService()
        {
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91057), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            return ServiceVelvaVo.RedemarrerService();
        }
        /// <summary>
        /// Always returns a ResultatPesage. When the session is not authenticated, Authentification
        /// stays false, so callers must test that flag before trusting any other field.
        /// Processus.Pesage.PesageAvecSaisiePoids fills the same object through ref. Any field it
        /// set before an exception is kept, and Exception is raised on top.
        /// </summary>
        public ResultatPesage PesageAvecSaisiePoids(FHPesees FHPesees, string PAActivite_Id, List<DataImpression> Impressions, List<DataAction> Actions)
        {
            var resultatPesage = new ResultatPesage();
            if (!ErreurAuthentification())
            {
                resultatPesage.Authentification = true;

                GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91038), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                //********** Pesage ********************
                try
                {
                    // The weighing process receives resultatPesage by ref and writes its outcome
                    // into it. The Impressions and Actions lists are passed on without being read
                    // here.
                    Processus.Pesage.PesageAvecSaisiePoids(FHPesees, PAActivite_Id, ref resultatPesage, Impressions, Actions);
                }
                catch (Exception e)
                {
                    // An exception from the weighing process is logged as an Exception event and
                    // flagged on the result, instead of faulting the WCF call.
                    resultatPesage.Exception = true;
                    GestionEvenement.AjoutEvenement(ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
            }


            return resultatPesage;
        }


        /// <summary>
        /// Polling helper with no authentication check. It returns true when
        /// Historiques.Pesee.dateHeureDernierePesee is less than 3 seconds before now. Example:
        /// last weighing at 10:00:00.0 and a call at 10:00:02.5 give 2.5 s, so true; a call at
        /// 10:00:03.2 gives false. A client polling less often than every 3 seconds can therefore
        /// miss a weighing. Any exception yields false.
        /// </summary>
        public bool ExisteNouvellePesee()
        {
            bool result = false;
            try
            {
                if ((DateTime.Now - Historiques.Pesee.dateHeureDernierePesee).TotalSeconds < 3)
                    result = true;
            }
            catch (Exception e)
            {
            }

            return result;
        }

        /// <summary>
        /// Hands the weighing peseeId to TacheRNDTS.EcriturePesee and returns its result. There is
        /// no authentication check, and any exception is swallowed, so false covers both a refused
        /// write and an error.
        /// </summary>
        public bool EcriturePeseeRNDTS(Guid peseeId)
        {
            bool result = false;
            try
            {
                result = TacheRNDTS.EcriturePesee(peseeId);
            }
            catch (Exception e)
            {
            }
            return result;
        }

        #endregion


        #region "Fonction des groupes peripheriques"

        #region "Pont"

        //************************************************************************
        // Fonction HorsService() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontHorsService(int Id, bool HorsService)
        {
            // Puts bridge group Id out of service or back in service through Pont.setHorsService.
            // The result is false when the session is not authenticated, when the lookup finds no
            // Pont, or when the lookup or setHorsService throws. The catch below swallows the
            // exception and leaves resultat false.
            if (ErreurAuthentification())
                return false;

            // The log text joins the message, the group Id and the requested flag, e.g.
            // "...-3-True" for group 3 being taken out of service.
            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91010) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id);
                if (Pont == null)
                    resultat = false;
                else
                {
                    Pont.setHorsService(HorsService);
                    resultat = true;
                }

            }
            catch (Exception e)
            {

            }

            return resultat;
        }

        //************************************************************************
        // Fonction Reservation() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontReservation(int Id, TimeSpan Duree, ref int IdReservation)
        {
            // Requests a reservation of length Duree on bridge group Id. On success,
            // Pont.demandeReservation supplies the reservation number through IdReservation, and
            // that number is what PontFinReservation expects later. When the check fails, the Pont
            // is missing or the lookup throws, IdReservation keeps the value the caller sent.
            if (ErreurAuthentification())
            {
                return false;
            }


            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91011) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id);
                if (Pont == null)
                    resultat = false;
                else if (Pont.demandeReservation(Duree, ref IdReservation))
                    resultat = true;
                else
                    resultat = false;

            }
            catch (Exception e)
            {
            }

            return resultat;
        }

        //************************************************************************
        // Fonction FinReservation() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontFinReservation(int Id, int IdReservation)
        {
            // Releases reservation IdReservation on bridge group Id. The boolean is
            // Pont.finReservation's answer, or false when the group is missing or an exception is
            // caught.
            if (ErreurAuthentification())
                return false;


            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91012) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id);
                if (Pont == null)
                    resultat = false;
                else if (Pont.finReservation(IdReservation))
                    resultat = true;
                else
                    resultat = false;

            }
            catch (Exception e)
            {

            }

            return resultat;
        }


        //************************************************************************
        // Fonction TestLecture() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontLecture(int Id, ref DataPont DataPont)
        {
            // Fills DataPont with a new DataPont built from the Pont object; the caller's object
            // is replaced only on success. Reads like this one are logged as Information events,
            // while most commands in this class are logged as Action events.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91013) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id);
                if (Pont == null)
                    resultat = false;
                else
                {
                    DataPont = new DataPont(Pont);
                    resultat = true;
                }


            }
            catch (Exception e)
            {

            }

            return resultat;
        }


        //************************************************************************
        // Fonction PesageManuel() d'un groupe peripherique "Pont"
        //************************************************************************
        public ResultatPesage PontPesage(int Id, int? Borne_Id, FHPesees FHPesees, string PAActivite_Id, List<DataImpression> Impressions, List<DataAction> Actions)
        {
            // Manual weighing on bridge group Id, optionally tied to terminal Borne_Id; a null
            // Borne_Id is passed on as is. When the Pont is not found, Processus.Pesage is not
            // called, the result carries only Authentification = true, and Exception stays false.
            var resultatPesage = new ResultatPesage();
            if (!ErreurAuthentification())
            {
                resultatPesage.Authentification = true;

                GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91038) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                //********** Pesage ********************
                try
                {
                    var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id) as Pont;
                    if (Pont != null)
                        Processus.Pesage.PesageManuel(Pont, Borne_Id, FHPesees, PAActivite_Id, ref resultatPesage, Impressions, Actions);
                }
                catch (Exception e)
                {
                    resultatPesage.Exception = true;

                    GestionEvenement.AjoutEvenement(ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
            }


            return resultatPesage;
        }

        //************************************************************************
        // Fonction PrisePoidsImmobilite() d'un groupe peripherique "Pont"
        //************************************************************************
        public ResultatPrisePoidsImmobilite PrisePoidsImmobilite(int Id)
        {
            // Takes a standstill weight on bridge group Id through
            // Processus.Pesage.PrisePoidsImmobiliteManuel, which fills the result by ref. The
            // flags follow PontPesage: Authentification is true once the session passes, Exception
            // is true if anything throws, and nothing else is set here when no Pont matches.
            var resultat = new ResultatPrisePoidsImmobilite();
            if (!ErreurAuthentification())
            {
                resultat.Authentification = true;
                GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91038) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                //********** Pesage ********************
                try
                {
                    var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id) as Pont;
                    if (Pont != null)
                        Processus.Pesage.PrisePoidsImmobiliteManuel(Pont, ref resultat);
                }
                catch (Exception e)
                {
                    resultat.Exception = true;
                    GestionEvenement.AjoutEvenement(ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
            }

            return resultat;
        }




        //************************************************************************
        // Fonction Impression() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontImpression(int Id, Guid FHMouvement_Id, DataImpression Impression)
        {
            // Reprints a ticket for a stored movement on bridge group Id and blocks the WCF call
            // while doing so. It proceeds only when all of these hold: the Pont exists, Impression
            // is non-null with Type 0, the movement exists, the bridge is active with no process
            // running, and a one-minute reservation is granted. Otherwise it returns false without
            // an error. The boolean is the print launcher's answer.
            bool resultat = false;
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91039) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            try
            {
                var Pont = GestionGroupesPeripheriques.getGroupePeripherique<Pont>(Id) as Pont;

                // Only Type 0 print requests are handled; any other Type returns false without
                // touching the bridge.
                if (Pont != null && Impression != null && Impression.Type == 0)
                {
                    // Loads the movement through Repository<FHPesees>. An unknown FHMouvement_Id
                    // gives null, and the method then returns false.
                    var mouvement = Repository<FHPesees>.GetFirstOrDefault(w => w.Id == FHMouvement_Id);

                    if (mouvement != null && Pont.Actif == true && Pont.AucunProcessusEnCours())
                    {
                        int IdReservation = -1;
                        // The reservation lasts one minute and has to cover the whole sequence
                        // below: TemporisationMessage plus ten one-second pauses. For example,
                        // with TemporisationMessage at 5 seconds the hold is about 15 s. A refused
                        // reservation means nothing is displayed or printed and the result is
                        // false.
                        if (Pont.demandeReservation(new TimeSpan(0, 1, 0), ref IdReservation))
                        {
                            // Collects every device of the group whose object is a ValmeTia.Borne,
                            // so that the information messages go to the terminals only.
                            var lstBornes = Pont.AMKGroupePeripherique.Peripherique.Where(w => w is ValmeTia.Borne).ToList();

                            // génération et affichage des messages d'information sur la borne (et non plus sur l'indicateur)
                            foreach (var peripherique in lstBornes)
                            {
                                var borne = peripherique as ValmeTia.Borne;

                                if (borne.Actif)
                                    if (peripherique.Id == Impression.PMBorne_Id)
                                        borne.AfficheMessage(3, MessagesBorne.GetMessage(EMessageBorne.ImpressionEnCours));
                                    else
                                    {
                                        borne.AfficheMessage(3, MessagesBorne.GetMessage(EMessageBorne.PontHorsService));
                                    }
                            }

                            // Falls back to the configured default activity when the movement has
                            // none, so the Pesee below always receives an activity id.
                            string Activite_Id = Parametrage.GestionActivites.ActiviteParDefautId;
                            if (mouvement.PAActivite != null)
                                Activite_Id = mouvement.PAActivite.Id;

                            // Rebuilds a Pesee from the stored movement and the chosen activity
                            // id. The Impressions object then works from this rebuilt Pesee, not
                            // from the raw FHPesees row.
                            Pesee pesee = new Pesee(mouvement, true, Activite_Id, true);

                            Impressions impression = new Impressions(pesee);
                            // resultat becomes true only when the rebuilt Pesee has a PAActivite
                            // and LanceImpressionManuelle reports success. Otherwise the sequence
                            // still waits and releases the reservation, but returns false.
                            if (pesee.PAActivite != null)
                                resultat = impression.LanceImpressionManuelle(pesee.PAActivite.Id, Impression);


                            // Keeps the reservation and the terminal messages in place for
                            // TemporisationMessage and then ten one-second sleeps, about
                            // TemporisationMessage + 10 s in all, on the thread serving this WCF
                            // call.
                            Thread.Sleep(Pont.TemporisationMessage);

                            for (int time = 0; time < 10; time++)
                            {
                                Thread.Sleep(1000);
                            }

                            // Releases the reservation taken above. The terminal messages are not
                            // cleared here.
                            Pont.finReservation(IdReservation);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the sequence, including database or print errors, is logged,
                // and the method returns whatever resultat held when the exception was thrown.
                GestionEvenement.AjoutEvenement(ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            return resultat;
        }


        //************************************************************************
        // Fonction Action() d'un groupe peripherique "Pont"
        //************************************************************************
        public bool PontAction(int Id, DataAction Action)
        {
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91040) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return resultat;
        }

        #endregion


        #region "Point d'Access"

        //************************************************************************
        // Fonction HorsService() d'un groupe peripherique "Point d'Access"
        //************************************************************************
        public bool PointAccesHorsService(int Id, bool HorsService)
        {
            // Access-point counterpart of PontHorsService, calling setHorsService on the
            // PointAcces group. When the point is put back in service and it has a general
            // process, DemandeInitialisationEtape is raised on that process. Going out of service
            // leaves the process untouched.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91052) + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var acces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(Id);
                if (acces == null)
                    resultat = false;
                else
                {
                    acces.setHorsService(HorsService);
                    if (!HorsService && acces.AMKProcessGeneral != null)
                        acces.AMKProcessGeneral.DemandeInitialisationEtape = true;
                    resultat = true;
                }


            }
            catch (Exception e)
            {
            }

            return resultat;
        }

        //************************************************************************
        // Fonction Reservation() d'un groupe peripherique "Point d'Access"
        //************************************************************************
        public bool PointAccesReservation(int Id, TimeSpan Duree, ref int IdReservation)
        {
            // Reservation on access point group Id. IdReservation is filled by
            // PointAcces.demandeReservation and is the value PointAccesFinReservation expects
            // later. A missing group, a refused request or any exception all give false.
            if (ErreurAuthentification())
            {
                return false;
            }


            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91053) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var acces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(Id);
                if (acces == null)
                    resultat = false;
                else if (acces.demandeReservation(Duree, ref IdReservation))
                    resultat = true;
                else
                    resultat = false;

            }
            catch (Exception e)
            {
            }

            return resultat;
        }

        //************************************************************************
        // Fonction FinReservation() d'un groupe peripherique "Point d'Access"
        //************************************************************************
        public bool PointAccesFinReservation(int Id, int IdReservation)
        {
            // Ends reservation IdReservation on access point Id, with the same result rules as
            // PontFinReservation.
            if (ErreurAuthentification())
                return false;


            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91054) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var acces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(Id);
                if (acces == null)
                    resultat = false;
                else if (acces.finReservation(IdReservation))
                    resultat = true;
                else
                    resultat = false;

            }
            catch (Exception e)
            {
            }

            return resultat;
        }

        //************************************************************************
        // Fonction TestLecture() d'un groupe peripherique "Point d'Access"
        //************************************************************************
        public bool PointAccesLecture(int Id, ref DataPointAcces DataPointAcces)
        {
            // Returns a DataPointAcces built from the access point. The caller's object is
            // replaced only when the group exists.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91055) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            try
            {
                var acces = GestionGroupesPeripheriques.getGroupePeripherique<PointAcces>(Id);
                if (acces == null)
                    resultat = false;
                else
                {
                    DataPointAcces = new DataPointAcces(acces);
                    resultat = true;
                }


            }
            catch (Exception e)
            {

            }

            return resultat;
        }



        //************************************************************************
        // Fonction Action() d'un groupe peripherique "Point d'Access"
        //************************************************************************
        public bool PointAccesAction(int Id, DataAction Action)
        {
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91056) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return resultat;
        }

        #endregion

        #endregion

        #region "Fonction Communes"
        /// <summary>
        /// The shared gate used first by nearly every operation. true means the call must be
        /// refused because client is still empty. Each refusal writes a warning event labelled with
        /// this method's name. If AuthentificationClientWCF stored null, the Length read throws
        /// instead of returning.
        /// </summary>
        public bool ErreurAuthentification()
        {
            if (client.Length == 0)
            {
                GestionEvenement.AjoutEvenement(ETypeEvenement.Avertissement, GestionMessages.getMessage(91007), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                return true;
            }

            return false;
        }
        #endregion


        #region "Fonction des peripheriques en Général"

        #region "Borne"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneTestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Reports the terminal driver's ErreurCommunication flag through the ref argument. The
            // boolean only says whether terminal Id and its driver were found: a found terminal
            // with a broken link returns true with ErreurCommunication set. These device
            // operations have no try/catch, so an exception reaches WCF as a fault.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91028) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Borne peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction HorsService() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneHorsService(int Id, bool HorsService)
        {
            // Takes terminal Id out of service or puts it back, acting only when the request
            // changes the driver's state. Actif == HorsService means either Actif true with
            // HorsService true (going out) or Actif false with HorsService false (coming back). A
            // request that matches the current state returns false and changes nothing.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91037) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            bool resultat = false;

            Peripheriques.Borne peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix.Actif == HorsService)
            {
                // The terminal's group supplies the process used for the display commands or the
                // restart. Without a group, Actif is left as it was and the result is false.
                var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
                if (groupe != null)
                {
                    // Actif is switched before the branches run. If neither branch succeeds, the
                    // check after them writes the original value back.
                    peripherique.RalroTix.Actif = !HorsService;
                    if (groupe.AMKProcessGeneral != null)
                        if (HorsService)
                        {
                            // Affiche le message de hors service sur la borne
                            object[] Parametres = new object[2] { 3, MessagesBorne.GetMessage(EMessageBorne.BorneHorsService) };
                            CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("AfficheMessage", new Type[] { typeof(int), typeof(string) }), Parametres, false);
                            groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                            // Affiche le message sur là 1ere ligne de la borne
                            Parametres = new object[2] { 1, MessagesBorne.GetMessage(EMessageBorne.LigneVide) };
                            Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("AfficheMessage", new Type[] { typeof(int), typeof(string) }), Parametres, false);
                            groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                            resultat = true;
                        }
                        else if (groupe.AucunProcessusEnCours())
                        {
                            // Coming back into service succeeds only while the group reports no
                            // process running; DemandeInitialisationEtape is then raised on its
                            // process. A busy group leads to false, and the Actif flag is
                            // restored.
                            groupe.AMKProcessGeneral.DemandeInitialisationEtape = true;
                            resultat = true;
                        }

                    // Rollback. The branch was entered with Actif equal to HorsService, so writing
                    // HorsService restores the original value. Example: Actif true, HorsService
                    // true and no general process give Actif set false, no branch taken, Actif set
                    // back to true, and false returned.
                    if (resultat == false)
                        peripherique.RalroTix.Actif = HorsService;
                }
            }

            return resultat;
        }

        //************************************************************************
        // Fonction TestLecture() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLecture(int Id, ref DataBorne DataBorne)
        {
            // Returns a DataBorne built from terminal Id. A negative Id is handled differently:
            // DataBorne is replaced by an empty DataBorne even when the group is not found and the
            // result is false.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91029) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;
            Peripheriques.Borne peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            if (peripherique == null)
            {
                resultat = false;

                // Un identifiant négatif désigne les messages en cours du groupe
                if (Id < 0)
                {
                    DataBorne = new DataBorne();
                    // The group number is the absolute value of Id: Id -4 reads group 4.
                    var groupe = GestionGroupesPeripheriques.getGroupePeripherique<GroupesPeripheriques.GroupePeripherique>(-Id);
                    if (groupe != null && groupe.AMKProcessGeneral != null && groupe.AMKGroupePeripherique != null)
                    {
                        // Copies message by message up to the length of DataBorne.MessageAffiche.
                        // Example: with 4 display slots and 2 current messages, slots 0 and 1 are
                        // copied and slots 2 and 3 keep DataBorne's defaults. Current messages
                        // beyond the slot count are ignored.
                        for (int indice = 0; indice < DataBorne.MessageAffiche.Length; indice++)
                            if (groupe.AMKGroupePeripherique.MessagesEnCours != null && groupe.AMKGroupePeripherique.MessagesEnCours.Length > indice)
                                DataBorne.MessageAffiche[indice] = groupe.AMKGroupePeripherique.MessagesEnCours[indice];

                        // true as soon as the group, its process and its device-group object
                        // exist, even when MessagesEnCours is null and nothing was copied.
                        resultat = true;
                    }
                }
            }
            else
            {
                DataBorne = new DataBorne(peripherique);
                resultat = true;
            }

            return resultat;
        }


        //************************************************************************
        // Fonction Impression() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneImpressionString(int Id, string texte, bool finLigne = false)
        {
            // Queues a text print on the terminal's printer. It needs the terminal, its driver,
            // its group, the group's general process and the driver's imprimante flag; any missing
            // piece gives false. true only means the command was queued: the print runs later and
            // its outcome is not reported.
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91030) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ValmeTia.Borne).imprimante)
            {
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[2] { texte, finLigne };
                    // Impression has more than one overload. The (string, bool) signature selects
                    // the text version, with finLigne as the bool; the byte variant below selects
                    // (byte[], int) in the same way.
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("Impression", new Type[] { typeof(string), typeof(bool) }), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
            {
                resultat = false;
            }

            return resultat;
        }

        /// <summary>
        /// Same conditions and queuing as BorneImpressionString, for raw bytes. longueur goes to
        /// the driver beside the array and is not compared with tableau.Length here.
        /// </summary>
        public bool BorneImpressionByteArray(int Id, byte[] tableau, int longueur)
        {
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91031) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ValmeTia.Borne).imprimante)
            {
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[2] { tableau, longueur };
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("Impression", new Type[] { typeof(byte[]), typeof(int) }), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
            {
                resultat = false;
            }

            return resultat;
        }

        /// <summary>
        /// Queues a paper feed of nbLignes lines. The driver method is found by name alone, which
        /// works only while ImpressionSautLigne has a single overload; Type.GetMethod(string)
        /// throws AmbiguousMatchException when there are several.
        /// </summary>
        public bool BorneImpressionSautLigne(int Id, int nbLignes)
        {
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91032) + "-" + Id.ToString() + "-" + nbLignes.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ValmeTia.Borne).imprimante)
            {
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { nbLignes };
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("ImpressionSautLigne"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
            {
                resultat = false;
            }

            return resultat;
        }

        /// <summary>
        /// Queues a paper cut, forwarding partielle (false by default) as the only argument. It
        /// uses the same name-only method lookup as the line-feed command.
        /// </summary>
        public bool BorneImpressionDecoupePapier(int Id, bool partielle = false)
        {
            bool resultat = false;
            if (ErreurAuthentification())
            {
                resultat = false;
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91033) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ValmeTia.Borne).imprimante)
            {
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { partielle };
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("ImpressionDecoupePapier"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);


                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
            {
                resultat = false;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction LectureRelaisEntree() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLectureRelaisEntree(int Id, int NoRelais, ref bool Actif)
        {
            // Reads input relay NoRelais of the terminal synchronously, through the group's
            // process with a 1000 ms limit. The incoming Actif value only fills the second
            // argument slot. On success, the value the command leaves at index 1 of its parameter
            // array is copied back. On timeout or failure, Actif keeps the caller's value.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91034) + "-" + Id.ToString() + "-" + NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;
            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (groupe.AMKProcessGeneral != null)
            {
                object[] Parametres = new object[2] { NoRelais, Actif };
                CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("LectureRelaisEntree"), Parametres, false);
                if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                {
                    // Convert.ToBoolean accepts the bool left in the slot; a null there would
                    // convert to false.
                    Actif = Convert.ToBoolean(((object[])Commande.Parametres)[1]);
                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction LectureRelaisSortie() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLectureRelaisSortie(int Id, int NoRelais, ref bool Actif)
        {
            // Output-relay counterpart of BorneLectureRelaisEntree, with the same 1000 ms
            // synchronous run and index-1 write-back. The state readers below do not call it; they
            // use the cached BorneLecturRelaisSortieAvecIntervalle.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91035) + "-" + Id.ToString() + "-" + NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;
            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (groupe.AMKProcessGeneral != null)
            {
                object[] Parametres = new object[2] { NoRelais, Actif };
                CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("LectureRelaisSortie"), Parametres, false);
                if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                {
                    Actif = Convert.ToBoolean(((object[])Commande.Parametres)[1]);
                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction EcritureRelaisSortie() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneEcritureRelaisSortie(int Id, int NoRelais, bool Actif)
        {
            // Sets output relay NoRelais to Actif by queuing EcritureRelaisSortie on the group's
            // process; true means queued, not applied. The pulse helpers use this method for both
            // edges. Their three-attempt reset loop therefore repeats only when queuing itself is
            // refused, for example when the group's process is missing.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91036) + "-" + Id.ToString() + "-" + NoRelais.ToString() + "-" + Actif.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;
            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (groupe.AMKProcessGeneral != null)
            {
                object[] Parametres = new object[2] { NoRelais, Actif };
                CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ValmeTia.Borne, (peripherique.RalroTix as ValmeTia.Borne).GetType().GetMethod("EcritureRelaisSortie"), Parametres, false);
                groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                resultat = true;
            }
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction LectureEtatBarriere() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLectureEtatBarriere(int Id, ref int etat)
        {
            // Barrier state and exit-light state share one reader. Both delegate to
            // BorneLectureEtatBarriereOuFeuSortie after logging under their own message.
            if (ErreurAuthentification())
            {
                return false;
            }
            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91062) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return BorneLectureEtatBarriereOuFeuSortie(Id, ref etat);
        }

        //************************************************************************
        // Fonction LectureEtatFeuEntree() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLectureEtatFeuEntree(int Id, ref int etat)
        {
            // Entry-light state of terminal Id: 1 when the FeuEntreeVert relay is active, 2 when
            // it is inactive. It returns 0 with true when the terminal has no entry light or its
            // group is not a Pont. On a Pont with no FeuEntreeVert relay configured, or with a
            // failed read, the result is false and etat keeps the caller's value.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91063) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;
            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.FeuEntree)
            {
                if (groupe is GroupesPeripheriques.Pont)
                {
                    bool Actif = false;

                    // The relay number comes from the driver's relay map. The read goes through
                    // the cache, so EtatRelais.getLectureAFaire decides whether the device is
                    // queried or the stored state is reused.
                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, ref Actif))
                            resultat = true;

                    if (resultat)
                        if (Actif)
                            etat = 1;
                        else
                            etat = 2;
                }
                else
                {
                    resultat = true;
                    etat = 0;
                }
            }
            else
            {
                resultat = true;
                etat = 0;
            }
            return resultat;
        }

        //************************************************************************
        // Fonction LectureEtatFeuSortie() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneLectureEtatFeuSortie(int Id, ref int etat)
        {
            if (ErreurAuthentification())
            {
                return false;
            }
            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91064) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return BorneLectureEtatBarriereOuFeuSortie(Id, ref etat);
        }

        //************************************************************************
        // Fonction OuvertureBarriere() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneOuvertureBarriere(int Id)
        {
            // Opens the exit barrier of terminal Id. If the terminal has a barrier and a
            // manual-opening relay, only that relay is pulsed. Otherwise it falls back to
            // BorneOuvertureBarriereOuFeuSortieVert, which pulses every configured barrier relay.
            // If the manual relay exists but its first write is refused, the result is false and
            // there is no fallback.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91065) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var Borne = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            if (GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id) == null || Borne == null || Borne.RalroTix == null)
                resultat = false;
            else
            {
                if (Borne.Barriere)
                    if (Borne.RelaisOuvertureManuelleBarriereSortie != null)
                    {
                        // The manual relay is set first. Only when that write is accepted does the
                        // reset task start and the result become true.
                        if (BorneEcritureRelaisSortie(Id, Borne.RelaisOuvertureManuelleBarriereSortie.Value, true))
                        {
                            resultat = true;

                            // Reset edge of the pulse. It runs off the calling thread, waits
                            // TemporisationRelais, then writes false, trying up to three times and
                            // stopping at the first accepted write. The WCF call has already
                            // returned true by then, so a reset that is never queued goes
                            // unreported.
                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RelaisOuvertureManuelleBarriereSortie.Value, false))
                                        break;
                            }
                            );
                            // The task is started but not awaited or stored. Every relay pulse in
                            // this class uses the same start-and-forget pattern.
                            tacheEcritureRelais.Start();
                        }
                    }
                    else
                        resultat = BorneOuvertureBarriereOuFeuSortieVert(Id);
                else
                    resultat = BorneOuvertureBarriereOuFeuSortieVert(Id);
            }

            return resultat;
        }


        //************************************************************************
        // Fonction OuvertureBarriereEntree() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneOuvertureBarriereEntree(int Id)
        {
            // Entry-barrier variant of BorneOuvertureBarriere, based on BarriereEntree and
            // RelaisOuvertureManuelleBarriereEntree. Without them it falls back to
            // BorneOuvertureBarriereOuFeuSortieVert, as the exit variant does.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91065) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var Borne = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            if (GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id) == null || Borne == null || Borne.RalroTix == null)
                resultat = false;
            else
            {
                if (Borne.BarriereEntree)
                    if (Borne.RelaisOuvertureManuelleBarriereEntree != null)
                    {
                        if (BorneEcritureRelaisSortie(Id, Borne.RelaisOuvertureManuelleBarriereEntree.Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RelaisOuvertureManuelleBarriereEntree.Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }
                    }
                    else
                        resultat = BorneOuvertureBarriereOuFeuSortieVert(Id);
                else
                    resultat = BorneOuvertureBarriereOuFeuSortieVert(Id);
            }

            return resultat;
        }

        //************************************************************************
        // Fonction FeuEntreeVert() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneFeuEntreeVert(int Id)
        {
            // Pulses the FeuEntreeVert relay for TemporisationRelais. Only a terminal flagged
            // FeuEntree, in a Pont group, with that relay configured does anything; every other
            // case, including a refused write, returns false.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91066) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var Borne = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || Borne == null || Borne.RalroTix == null)
                resultat = false;
            else if (Borne.FeuEntree)
                if (groupe is Pont)
                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                // The relay number is looked up again inside the task when the
                                // reset is written; it is not captured before the pulse.
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

            return resultat;
        }

        //************************************************************************
        // Fonction FeuSortieVert() d'un peripherique "Borne"
        //************************************************************************
        public bool BorneFeuSortieVert(int Id)
        {
            // Exit light and barrier opening share BorneOuvertureBarriereOuFeuSortieVert, so this
            // pulses the same relays as opening a barrier that has no manual relay.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91067) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return BorneOuvertureBarriereOuFeuSortieVert(Id);
        }

        #region "Fonction outil"
        /// <summary>
        /// Shared state reader for a terminal's barrier and exit light. It returns true with etat 0
        /// when the terminal has neither element, or when its group is neither a Pont nor a
        /// PointAcces. On a Pont it scans up to five relay kinds in turn; on a PointAcces it reads
        /// the single PointAccesVert relay.
        /// </summary>
        private bool BorneLectureEtatBarriereOuFeuSortie(int Id, ref int etat)
        {
            bool resultat = false;
            var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.Barriere || peripherique.FeuSortie)
            {
                if (groupe is Pont)
                {
                    bool Actif = false;

                    bool sortie = false;
                    // Step order: 0 BarriereOuverte, 1 BarriereOuverte2, 2 BarriereFerme, 3
                    // BarriereFerme2, 4 BarriereAutomatique; step 5 reaches the default case and
                    // ends the loop.
                    int etape = 0;
                    // The do-while runs one step per pass. It stops on the first active relay
                    // (Actif true), on a read fault (sortie true) or at step 5. An exception
                    // inside a step is swallowed and the next step is tried. The ++etape >= 0 term
                    // only advances the step.
                    do
                        try
                        {
                            switch (etape)
                            {
                                case 0:
                                    // A relay kind with no configured number is skipped and leaves
                                    // resultat as it was. A configured relay read without fault
                                    // sets resultat true. A read fault sets resultat false and
                                    // stops the scan at once.
                                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
                                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 1:
                                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
                                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 2:
                                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
                                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 3:
                                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
                                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 4:
                                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
                                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                default:
                                    // Reached at step 5, after all five kinds were tried and none
                                    // was active.
                                    sortie = true;
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    while (sortie == false && Actif == false && ++etape >= 0);

                    // Example: BarriereOuverte configured and inactive, BarriereOuverte2
                    // configured and active; the scan stops at step 1 with Actif true, and etat
                    // becomes 1. If every configured relay reads inactive, etat is 2. If none of
                    // the five kinds is configured, resultat stays false and etat keeps the
                    // caller's value.
                    if (resultat)
                        if (Actif)
                            etat = 1;
                        else
                            etat = 2;
                }
                else if (groupe is PointAcces)
                {
                    // Access points use only the PointAccesVert relay: active gives 1, inactive
                    // gives 2. If that relay is not configured or the read fails, the result is
                    // false and etat is unchanged.
                    bool Actif = false;

                    if (peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert) != null)
                        if (BorneLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, ref Actif))
                            resultat = true;

                    if (resultat)
                        if (Actif)
                            etat = 1;
                        else
                            etat = 2;
                }
                else
                {
                    // Other group kinds have no relay to read here and report 0 with success.
                    resultat = true;
                    etat = 0;
                }
            }
            else
            {
                resultat = true;
                etat = 0;
            }
            return resultat;
        }

        /// <summary>
        /// Pulses the relays for barrier opening or exit green light. On a Pont, every configured
        /// relay among BarriereOuverte, BarriereOuverte2, BarriereFerme and BarriereFerme2 is
        /// pulsed separately, and true means at least one pulse started. On a PointAcces only
        /// PointAccesVert is pulsed. Any other group, or a terminal with neither barrier nor exit
        /// light, yields false.
        /// </summary>
        private bool BorneOuvertureBarriereOuFeuSortieVert(int Id)
        {
            bool resultat = false;

            var Borne = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
            if (groupe == null || Borne == null || Borne.RalroTix == null)
                resultat = false;
            else if (Borne.Barriere || Borne.FeuSortie)
            {
                if (groupe is Pont)
                {
                    // Each relay kind is tried whether or not the previous one was configured or
                    // accepted, so a refused write on one relay does not stop the others.
                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }
                }
                else if (groupe is PointAcces)
                {
                    if (Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert) != null)
                        if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Borne.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (BorneEcritureRelaisSortie(Id, Borne.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }
                }
            }

            return resultat;
        }
        private static List<EtatRelais> BarriereDerniereLectureRelaisSortie = new List<EtatRelais>();


        /// <summary>
        /// Cached read of output relay NoRelais on terminal Id, used by the state readers; it is
        /// public and static and has no authentication check. The result is true when the cache
        /// entry reports no read fault. Actif then holds either a fresh reading or the last stored
        /// one.
        /// </summary>
        public static bool BorneLecturRelaisSortieAvecIntervalle(int Id, int NoRelais, ref bool Actif)
        {
            bool resultat = false;
            EtatRelais etatRelais = null;
            // The reservation covers the static cache lists. If reserveRessource returns false,
            // nothing is read, Actif is left untouched and the result is false.
            if (EtatRelais.reserveRessource())
            {
                // One entry per (terminal Id, relay number) pair. The first request for a pair
                // creates and stores a new EtatRelais, so the list grows by one entry per distinct
                // pair.
                etatRelais = BorneDerniereLectureRelaisSortie.FirstOrDefault(w => w.Id == Id && w.noRelais == NoRelais);
                if (etatRelais == null)
                {
                    etatRelais = new EtatRelais(Id, NoRelais);
                    BorneDerniereLectureRelaisSortie.Add(etatRelais);
                }

                if (etatRelais != null)
                {
                    // getLectureAFaire decides whether the device is queried again. When it is,
                    // EtatRelais.Lecture reads through the terminal's group and updates the entry.
                    // If the terminal or its group cannot be found, no read happens and the stored
                    // state is returned.
                    if (etatRelais.getLectureAFaire())
                    {
                        var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Borne>(Id) as Peripheriques.Borne;
                        var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Borne>(Id);
                        if (groupe != null && peripherique != null)
                            etatRelais.Lecture<ValmeTia.Borne>(groupe, peripherique.RalroTix as ValmeTia.Borne);
                        Actif = etatRelais.actif;
                    }
                    else
                        Actif = etatRelais.actif;


                    // Success is taken from the entry's defautLecture flag, whether or not a read
                    // happened during this call.
                    resultat = !etatRelais.defautLecture;
                }

                // Released after both the lookup and any device read, so the reservation is held
                // across the whole operation on the normal path.
                EtatRelais.libereRessource();
            }

            return resultat;
        }
        /// <summary>
        /// Cache for terminal relay reads. It is static, so every service instance shares it. The
        /// Indicateur and ModuleES sections keep their own lists but use the same EtatRelais
        /// reservation.
        /// </summary>
        private static List<EtatRelais> BorneDerniereLectureRelaisSortie = new List<EtatRelais>();
        #endregion
        #endregion

        #region "Barriere"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereTestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Same contract as BorneTestLiaison for a barrier device: true when the device and its
            // driver exist, with the link flag returned through ErreurCommunication.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91097) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction HorsService() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereHorsService(int Id, bool HorsService)
        {
            // Only flips the driver's Actif flag, and only when the request changes it. Unlike
            // BorneHorsService, no message is shown and no process is touched. A request that
            // matches the current state returns false.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91098) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix.Actif == HorsService)
            {
                peripherique.RalroTix.Actif = !HorsService;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction LecturePosition() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereLecturePosition(int Id, ref int position)
        {
            // Asks the LanbeNo.Barriere driver for its state directly, not through the group's
            // process queue, then maps its flags to a position. The checks run in sequence and
            // later ones overwrite earlier ones: bloqueeOuvert gives 1, bloqueeFerme gives 2,
            // modeAutomatique gives 0. With none set, the result is true and position keeps the
            // caller's value. A driver of another type gives false.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91099) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix is LanbeNo.Barriere)
            {
                if ((peripherique.RalroTix as LanbeNo.Barriere).LectureEtat() == EReponseFonction.FonctionReussie)
                {
                    if ((peripherique.RalroTix as LanbeNo.Barriere).bloqueeOuvert == true)
                        position = 1;

                    if ((peripherique.RalroTix as LanbeNo.Barriere).bloqueeFerme == true)
                        position = 2;

                    if ((peripherique.RalroTix as LanbeNo.Barriere).modeAutomatique == true)
                        position = 0;

                    resultat = true;
                }
                else
                    resultat = false;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction EcriturePosition() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereEcriturePosition(int Id, int position)
        {
            // Sets a LanbeNo.Barriere driver to a position, numbered as BarriereLecturePosition
            // reports it: 1 locked open, 2 locked closed, 0 automatic. Each call goes straight to
            // the driver, and true means it answered FonctionReussie.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91100) + "-" + Id.ToString() + "-" + position.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;


            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix is LanbeNo.Barriere)
            {
                // Any value other than 1 or 2, such as 0, 3 or -1, ends in ActiverModeAutomatique.
                if (position == 1)
                {
                    if ((peripherique.RalroTix as LanbeNo.Barriere).BloquerOuvert() == EReponseFonction.FonctionReussie)
                        resultat = true;
                }
                else if (position == 2)
                {
                    if ((peripherique.RalroTix as LanbeNo.Barriere).BloquerFerme() == EReponseFonction.FonctionReussie)
                        resultat = true;
                }
                else
                {
                    if ((peripherique.RalroTix as LanbeNo.Barriere).ActiverModeAutomatique() == EReponseFonction.FonctionReussie)
                        resultat = true;
                }
            }

            return resultat;
        }

        //************************************************************************
        // Fonction LectureEtat() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereLectureEtat(int Id, ref int etat)
        {
            // Maps the driver's flags to a state without calling LectureEtat first, unlike
            // BarriereLecturePosition. ouverte or bloqueeOuvert gives 1, otherwise bloqueeFerme
            // gives 2, otherwise 0.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91099) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix is LanbeNo.Barriere)
            {
                if ((peripherique.RalroTix as LanbeNo.Barriere).ouverte)
                    etat = 1;
                else if ((peripherique.RalroTix as LanbeNo.Barriere).bloqueeOuvert == true)
                    etat = 1;
                else if ((peripherique.RalroTix as LanbeNo.Barriere).bloqueeFerme == true)
                    etat = 2;
                else
                    etat = 0;

                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction Ouverture() d'un peripherique "Barriere"
        //************************************************************************
        public bool BarriereOuverture(int Id)
        {
            // Calls Ouvrir directly on the LanbeNo.Barriere driver and ignores its return value.
            // The result is therefore true whenever the device, a driver of that type and the
            // device's group all exist.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91104) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Barriere peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Barriere>(Id) as Peripheriques.Barriere;
            if (GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Barriere>(Id) == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix is LanbeNo.Barriere)
            {
                (peripherique.RalroTix as LanbeNo.Barriere).Ouvrir();
                resultat = true;
            }

            return resultat;
        }

        #endregion

        #region "Caméra LAPI"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "Camera LAPI"
        //************************************************************************
        public bool CameraLAPITestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Same contract as the other TestLiaison operations, for a CameraLAPI device.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91087) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.CameraLAPI peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(Id) as Peripheriques.CameraLAPI;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction HorsService() d'un peripherique "Camera LAPI"
        //************************************************************************
        public bool CameraLAPIHorsService(int Id, bool HorsService)
        {
            // Flips the camera driver's Actif flag only when it differs from the request, and
            // returns false when it already matches.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91088) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;

            Peripheriques.CameraLAPI peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(Id) as Peripheriques.CameraLAPI;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix.Actif == HorsService)
            {
                peripherique.RalroTix.Actif = !HorsService;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction Lecture() d'un peripherique "Camera LAPI"
        //************************************************************************
        public bool CameraLAPILecture(int Id, ref DataCameraLAPI DataCameraLAPI)
        {
            // Builds a DataCameraLAPI from the camera device. It requires the driver to be
            // present, whereas IndicateurLecture and DetecteurRadioactiviteLecture require only
            // the device.
            if (ErreurAuthentification())
            {
                return false;
            }


            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91091) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;

            Peripheriques.CameraLAPI peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(Id) as Peripheriques.CameraLAPI;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                DataCameraLAPI = new DataCameraLAPI(peripherique);
                resultat = true;
            }

            return resultat;
        }
        /// <summary>
        /// Clears ImmatriculationEnAttente on the camera device by setting it to an empty string.
        /// Unlike the other guarded operations, it writes no event.
        /// </summary>
        public bool CameraLAPIInitImmatriculationEnAttente(int Id)
        {
            if (ErreurAuthentification())
            {
                return false;
            }

            bool resultat = false;

            Peripheriques.CameraLAPI peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.CameraLAPI>(Id) as Peripheriques.CameraLAPI;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                peripherique.ImmatriculationEnAttente = "";
                resultat = true;
            }

            return resultat;
        }

        #endregion

        #region "Communication QRCode"

        //************************************************************************
        // Fonction SendQRCode()
        //************************************************************************
        public string SendQRCode(string code)
        {

            // Emails a QR code for the badge matching code and returns the text encoded in it. It
            // returns null when the badge is unknown, has no recipient address, or the mail is not
            // sent. There is no authentication check. MailApi is reconfigured from the static mail
            // settings on every call, before anything else.
            MailApi.New(From, Pwd, Smtp, Port);
            // Badges are matched on Id == code exactly.
            FGBadge badge = Repository<FGBadge>.GetFirstOrDefault(w => (w.Id == code));
            // Site prefix rule: it applies only when Parametres.GestionCodeSiteSurBadge is set and
            // the badge exists. The modification site wins over the creation site, but a badge
            // with no creation site gets no prefix even if a modification site is set.
            var siteCodePrefixe = Parametres.GestionCodeSiteSurBadge && badge != null ? (badge.V_SiteCreation_Id != null ? (badge.V_SiteModification_Id != null ? badge.V_SiteModification_Id : badge.V_SiteCreation_Id) : null) : null;
            if (badge != null)
            {
                // With a prefix, the encoded text is the prefix followed by the last five
                // characters of the badge Id, left-padded with '0' to five. Example: prefix "S1"
                // and Id "12" take Substring(0, 2) = "12", padded to "00012", giving "S100012". Id
                // "ABC123456" takes Substring(4, 5) = "23456". Without a prefix the whole Id is
                // encoded.
                string strMessagePrincipal = siteCodePrefixe != null ? (siteCodePrefixe + badge.Id.Substring(Math.Max(badge.Id.Length - 5, 0), Math.Min(5, badge.Id.Length)).PadLeft(5, '0'))
                    : badge.Id;
                // Recipient order: the badge's own Email, else the transporter's, else the third
                // party's. The first non-null linked object wins even when its Email is null. A
                // badge with a transporter whose Email is null never falls through to the third
                // party and ends with no recipient.
                string strMailDestinataire = badge.Email != null ? badge.Email : ((badge.FGTransporteur != null) ? badge.FGTransporteur.Email : ((badge.FGTiers != null) ? badge.FGTiers.Email : null));
                if (strMailDestinataire != null)
                {
                    // QRCodeApi.GetQRCode renders the encoded text as a bitmap, which is saved as
                    // PNG into memory. Position is reset to 0 so the attachment reads the image
                    // from its start.
                    System.Drawing.Bitmap image = (QRCodeApi.GetQRCode(strMessagePrincipal));
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                    image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    memoryStream.Position = 0;
                    // The subject is message 20020 followed by the raw code. The PNG is attached
                    // under message 20022's text with the image/png type, and message 20021 is
                    // passed as the final string array.
                    if (MailApi.SendMail(GestionMessages.getMessage(20020) + code, new List<string> { strMailDestinataire }, null, null, new List<System.Net.Mail.Attachment>() { new System.Net.Mail.Attachment(memoryStream, GestionMessages.getMessage(20022) + ".png", "image/png") }, new string[] { GestionMessages.getMessage(20021) }))
                    {
                        // Only a successful send marks the badge EmailDejaEnvoye and persists it
                        // through Repository<FGBadge>.Update in a new workEntities context. The
                        // return value is the encoded text, not the code the caller sent.
                        badge.EmailDejaEnvoye = true;
                        using (workEntities entities = new workEntities())
                        {
                            badge.EmailDejaEnvoye = true;
                            Repository<FGBadge>.Update(entities, badge);
                        }
                        return strMessagePrincipal;
                    }
                    else {
                        return null;
                    }
                        

                }  
                else {
                    return null;
                }
                    
            }
            else {
                return null;
            }
                
        }

        #endregion

        #region "Detecteur Cesium" 

        #region "lecteur RFID"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "TagRFID"
        //************************************************************************
        public bool TagRFIDTestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Link check for a TagRFID device, with the same contract as BorneTestLiaison.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91089) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.TagRFID peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.TagRFID>(Id) as Peripheriques.TagRFID;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction HorsService() d'un peripherique "TagRFID"
        //************************************************************************
        public bool TagRFIDHorsService(int Id, bool HorsService)
        {
            // Same Actif flip as CameraLAPIHorsService, for a TagRFID device.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91090) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;

            Peripheriques.TagRFID peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.TagRFID>(Id) as Peripheriques.TagRFID;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix.Actif == HorsService)
            {
                peripherique.RalroTix.Actif = !HorsService;
                resultat = true;
            }
            return resultat;
        }

        #endregion

        #region "Detecteur de Radioactivite Cesium"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "DetecteurRadioactivite"
        //************************************************************************
        public bool DetecteurRadioactiviteTestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Link check for a DetecteurRadioactivite device: true when the device and its driver
            // are found, with their link flag in ErreurCommunication.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91048) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.DetecteurRadioactivite peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(Id) as Peripheriques.DetecteurRadioactivite;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction HorsService() d'un peripherique "DetecteurRadioactivite"
        //************************************************************************
        public bool DetecteurRadioactiviteHorsService(int Id, bool HorsService)
        {
            // Flips the detector driver's Actif flag when it differs from the request; a matching
            // request returns false.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91048) + "-" + Id.ToString() + "-" + HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;

            Peripheriques.DetecteurRadioactivite peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(Id) as Peripheriques.DetecteurRadioactivite;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix.Actif == HorsService)
            {
                peripherique.RalroTix.Actif = !HorsService;
                resultat = true;
            }
            return resultat;
        }

        //************************************************************************
        // Fonction Lecture() d'un peripherique "DetecteurRadioactivite"
        //************************************************************************
        public bool DetecteurRadioactiviteLecture(int Id, ref DataDetecteurRadioactivite DataDetecteurRadioactivite)
        {
            // Needs only the device, so a detector without a driver still yields a
            // DataDetecteurRadioactivite and true.
            if (ErreurAuthentification())
            {
                return false;
            }
            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91049) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);


            bool resultat = false;

            Peripheriques.DetecteurRadioactivite peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(Id) as Peripheriques.DetecteurRadioactivite;
            if (peripherique == null)
                resultat = false;
            else
            {
                DataDetecteurRadioactivite = new DataDetecteurRadioactivite(peripherique);
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction AcquittementAlarme() d'un peripherique "DetecteurRadioactivite"
        //************************************************************************
        public bool DetecteurRadioactiviteAcquittementAlarme(int Id)
        {
            // Acknowledges the detector alarm by one of two paths, chosen from the running
            // assembly's product version. Both need the detector, its driver and its group.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91050) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(Id) as Peripheriques.DetecteurRadioactivite;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.DetecteurRadioactivite>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                bool versionDravoza = false;
                try
                {
                    // The version comes from the executing assembly's file version information. If
                    // its ProductVersion contains "20.12", the relay path below is taken. Any
                    // exception while reading it leaves the flag false and selects the command
                    // path.
                    string currentFolderPath = Assembly.GetExecutingAssembly().Location;
                    FileVersionInfo _FileVersion = FileVersionInfo.GetVersionInfo(currentFolderPath);
                    string version = _FileVersion.ProductVersion;
                    if (version.Contains("20.12"))
                    {
                        versionDravoza = true;
                    }
                }
                catch (Exception e)
                {

                }

                if (versionDravoza)
                {
                    try
                    {
                        // Relay path: takes the first ModuleES in the detector's group and pulses
                        // its relay number 6 through ModuleESEcritureRelaisSortie. The reset is
                        // written after the module's TemporisationRelais, with up to three
                        // attempts. A group without a ModuleES returns false. This path never sets
                        // AlarmeAcquittee.
                        var moduleES = groupe.ListePeripheriques.Where(w => w is Peripheriques.ModuleES).FirstOrDefault();
                        if (moduleES is Peripheriques.ModuleES)
                        {
                            if (groupe.AMKProcessGeneral != null)
                            {
                                if (ModuleESEcritureRelaisSortie(moduleES.Id, 6, true))
                                    {
                                        resultat = true;

                                        // The reset edge uses the module's own
                                        // TemporisationRelais, not a detector setting, and targets
                                        // the module's Id rather than the detector's.
                                        Task tacheEcritureRelais = new Task(() =>
                                        {
                                            System.Threading.Thread.Sleep((moduleES as Peripheriques.ModuleES).TemporisationRelais);

                                            for (int tentative = 0; tentative < 3; tentative++)
                                                if (ModuleESEcritureRelaisSortie(moduleES.Id, 6, false))
                                                    break;
                                        }
                                        );
                                        tacheEcritureRelais.Start();
                                    }
                                resultat = true;
                            }
                            else
                                resultat = false;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                else
                {
                    // Command path: runs AcquittementAlarme on the Detecteur driver with no
                    // arguments and a 1000 ms limit. Only a successful run sets AlarmeAcquittee on
                    // the device and returns true.
                    if (groupe.AMKProcessGeneral != null)
                    {
                        //	Commande peripherique AcquittementAlarme						
                        CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as Detecteur, (peripherique.RalroTix as Detecteur).GetType().GetMethod("AcquittementAlarme"), null, false);
                        if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                        {
                            peripherique.AlarmeAcquittee = true;
                            resultat = true;
                        }
                        else
                            resultat = false;
                    }
                    else
                        resultat = false;
                }
            }

            return resultat;
        }

        //************************************************************************
        // Fonction LectureMesure() d'un peripherique "DetecteurRadioactivite"
        //************************************************************************
        public bool DetecteurRadioactiviteLectureMesure(int Id, ref DataDetecteurRadioactivite DataDetecteurRadioactivite)
        {
            // Runs LectureMesure on the detector driver with a 1000 ms limit. The
            // DataDetecteurRadioactivite is built from the device only after the command succeeds;
            // on failure the caller's object is left as sent. The request is logged as an Action
            // event.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91051) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.DetecteurRadioactivite peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.DetecteurRadioactivite>(Id) as Peripheriques.DetecteurRadioactivite;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.DetecteurRadioactivite>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (groupe.AMKProcessGeneral != null)
            {
                //	Commande peripherique LectureMesure						
                CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as Detecteur, (peripherique.RalroTix as Detecteur).GetType().GetMethod("LectureMesure"), null, false);
                if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                {
                    DataDetecteurRadioactivite = new DataDetecteurRadioactivite(peripherique);
                    resultat = true;
                }
                else
                    resultat = false;
            }
            else
                resultat = false;

            return resultat;
        }


        #endregion
        #endregion

        #region "Indicateur"

        //************************************************************************
        // Fonction TestLiaison() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurTestLiaison(int Id, ref bool ErreurCommunication)
        {
            // Link check for an Indicateur device: true when the device and its driver exist, with
            // their link flag in ErreurCommunication.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91014) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            Peripheriques.Indicateur peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            if (peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else
            {
                ErreurCommunication = peripherique.RalroTix.ErreurCommunication;
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction Lecture() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurLecture(int Id, ref DataIndicateur DataIndicateur)
        {
            // Builds a DataIndicateur from the device. Only the device is required, not its
            // driver.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91015) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            bool resultat = false;

            Peripheriques.Indicateur peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            if (peripherique == null)
                resultat = false;
            else
            {
                DataIndicateur = new DataIndicateur(peripherique);
                resultat = true;
            }

            return resultat;
        }

        //************************************************************************
        // Fonction MiseAZero() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurMiseAZero(int Id)
        {
            // Queues MiseAZero when the ElroVex.Indicateur driver reports miseAZero as available.
            // A driver without it, a missing process or a missing device all return false. true
            // means queued.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91016) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.miseAZero))
                if (groupe.AMKProcessGeneral != null)
                {
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("MiseAZero"), null, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction PoidsVolee() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurPoidsVolee(int Id, ref DataIndicateur DataIndicateur)
        {
            // Runs PoidsVolee with a 1000 ms limit, after checking that the driver offers
            // poidsVolee. On success, DataIndicateur is rebuilt from the device after the command.
            // On failure the caller's DataIndicateur is unchanged.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91017) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.poidsVolee))
                if (groupe.AMKProcessGeneral != null)
                {
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("PoidsVolee"), null, false);
                    if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                    {
                        DataIndicateur = new DataIndicateur(peripherique);
                        resultat = true;
                    }
                    else
                        resultat = false;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction PoidsImmobilite() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurPoidsImmobilite(int Id, ref DataIndicateur DataIndicateur)
        {
            // Same as IndicateurPoidsVolee for PoidsImmobilite, gated by poidsImmobilite.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91018) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.poidsImmobilite))
                if (groupe.AMKProcessGeneral != null)
                {
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("PoidsImmobilite"), null, false);
                    if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                    {
                        DataIndicateur = new DataIndicateur(peripherique);
                        resultat = true;
                    }
                    else
                        resultat = false;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction TareSemiAuto() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurTareSemiAuto(int Id)
        {
            // Queues the driver's TareSemiAutomatique method, gated by tareSemiAutomatique; the
            // driver method's name differs from this operation's name.
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91019) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.tareSemiAutomatique))
                if (groupe.AMKProcessGeneral != null)
                {
                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("TareSemiAutomatique"), null, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction TareManuelle() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurTareManuelle(int Id, decimal Tare)
        {
            // Queues TareManuelle with the decimal Tare as its only argument. The value is not
            // range-checked here.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91020) + "-" + Id.ToString() + "-" + Tare.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.tareManuelle))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { Tare };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("TareManuelle"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction EffacementTare() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurEffacementTare(int Id)
        {
            // Queues EffacementTare when effacementTare is available; true means queued.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91021) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.effacementTare))
                if (groupe.AMKProcessGeneral != null)
                {

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("EffacementTare"), null, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction EcritureSeuilBas() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurEcritureSeuilBas(int Id, decimal SeuilBas)
        {
            // Queues EcritureSeuilBas with SeuilBas as its argument. true means queued, not
            // written to the device.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91022) + "-" + Id.ToString() + "-" + SeuilBas.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.ecritureSeuilBas))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { SeuilBas };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("EcritureSeuilBas"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction LectureSeuilBas() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurLectureSeuilBas(int Id, ref decimal SeuilBas)
        {
            // Reads the low threshold synchronously. The incoming SeuilBas fills argument 0. After
            // a successful 1000 ms run, the value left at index 0 of the parameter array replaces
            // it; on failure SeuilBas keeps the caller's value.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91023) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureSeuilBas))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { SeuilBas };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("LectureSeuilBas"), Parametres, false);
                    if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                    {
                        SeuilBas = Convert.ToDecimal(((object[])Commande.Parametres)[0]);
                        resultat = true;
                    }
                    else
                        resultat = false;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction EcritureDateHeure() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurEcritureDateHeure(int Id, DateTime DateHeure)
        {
            // Queues EcritureDateHeure with DateHeure as given; no time-zone conversion is done
            // here. The log text uses DateTime.ToString, which follows the current culture.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91024) + "-" + Id.ToString() + "-" + DateHeure.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.ecritureDateHeure))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[1] { DateHeure };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("EcritureDateHeure"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction LectureRelaisEntree() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurLectureRelaisEntree(int Id, int NoRelais, ref bool Actif)
        {
            // Input relay read on an indicator, gated by lectureRelaisEntree, with the same
            // index-1 write-back as BorneLectureRelaisEntree.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91025) + "-" + Id.ToString() + "-" + NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureRelaisEntree))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[2] { NoRelais, Actif };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("LectureRelaisEntree"), Parametres, false);
                    if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                    {
                        Actif = Convert.ToBoolean(((object[])Commande.Parametres)[1]);
                        resultat = true;
                    }
                    else
                        resultat = false;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction LectureRelaisSortie() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurLectureRelaisSortie(int Id, int NoRelais, ref bool Actif)
        {
            // Output relay read, gated by lectureRelaisSortie. It is uncached, unlike
            // IndicateurLecturRelaisSortieAvecIntervalle, which the state readers use.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91026) + "-" + Id.ToString() + "-" + NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.lectureRelaisSortie))
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[2] { NoRelais, Actif };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("LectureRelaisSortie"), Parametres, false);
                    if (groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
                    {
                        Actif = Convert.ToBoolean(((object[])Commande.Parametres)[1]);
                        resultat = true;
                    }
                    else
                        resultat = false;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction EcritureRelaisSortie() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurEcritureRelaisSortie(int Id, int NoRelais, bool Actif)
        {
            // Queues EcritureRelaisSortie when ecritureRelaisSortie is available. Every Indicateur
            // relay pulse uses this method for both edges, so on a driver without that function
            // those pulses return false.
            if (ErreurAuthentification())
            {
                return false;
            }


            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91027) + "-" + Id.ToString() + "-" + NoRelais.ToString() + "-" + Actif.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if ((peripherique.RalroTix as ElroVex.Indicateur).FonctionEstDisponible(ElroVex.Indicateur.FonctionIndicateur.ecritureRelaisSortie))
                if (groupe.AMKProcessGeneral != null)
                {

                    object[] Parametres = new object[2] { NoRelais, Actif };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as ElroVex.Indicateur).GetType().GetMethod("EcritureRelaisSortie"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }

        //************************************************************************
        // Fonction DemoEcriturePoidsBrut() d'un peripherique "Indicateur"
        //************************************************************************
        public bool IndicateurDemoEcriturePoidsBrut(int Id, decimal Poids, decimal EcartAleatoire, decimal Echelon)
        {
            // Only an IndicateurDemo driver accepts this. setPoidsBrut is queued with Poids,
            // EcartAleatoire and Echelon in that order. Any other driver type returns false.
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91047), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || peripherique == null || peripherique.RalroTix == null)
                resultat = false;
            else if (peripherique.RalroTix is IndicateurDemo)
                if (groupe.AMKProcessGeneral != null)
                {
                    object[] Parametres = new object[3] { Poids, EcartAleatoire, Echelon };

                    CommandePeripherique Commande = new CommandePeripherique(peripherique.RalroTix as ElroVex.Indicateur, (peripherique.RalroTix as IndicateurDemo).GetType().GetMethod("setPoidsBrut"), Parametres, false);
                    groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

                    resultat = true;
                }
                else
                    resultat = false;
            else
                resultat = false;

            return resultat;
        }
        #region "Fonction outil"
        /// <summary>
        /// Barrier and exit light both delegate to IndicateurLectureEtatBarriereOuFeuSortie, as on
        /// terminals.
        /// </summary>
        public bool IndicateurLectureEtatBarriere(int Id, ref int etat)
        {
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91068) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return IndicateurLectureEtatBarriereOuFeuSortie(Id, ref etat);
        }
        /// <summary>
        /// Entry-light state on an indicator, with the terminal rules: 1 active, 2 inactive. It
        /// returns 0 with true when there is no entry light or the group is not a Pont. It returns
        /// false with etat unchanged when the relay is not configured or cannot be read.
        /// </summary>
        public bool IndicateurLectureEtatFeuEntree(int Id, ref int etat)
        {
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91069) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var Indicateur = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || Indicateur == null || Indicateur.RalroTix == null)
                resultat = false;
            else if (Indicateur.FeuEntree)
                if (groupe is Pont)
                {
                    bool Actif = false;
                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, ref Actif))
                            resultat = true;

                    if (resultat)
                        if (Actif)
                            etat = 1;
                        else
                            etat = 2;
                }
                else
                {
                    resultat = true;
                    etat = 0;
                }
            else
            {
                resultat = true;
                etat = 0;
            }
            return resultat;
        }
        /// <summary>
        /// Shares the barrier reader, so exit-light and barrier states come from the same relays.
        /// </summary>
        public bool IndicateurLectureEtatFeuSortie(int Id, ref int etat)
        {
            if (ErreurAuthentification())
            {
                return false;
            }

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91070) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return IndicateurLectureEtatBarriereOuFeuSortie(Id, ref etat);
        }
        /// <summary>
        /// Opening and exit green light both pulse through
        /// IndicateurOuvertureBarriereOuFeuSortieVert. Indicators have no manual-relay path like
        /// the one on terminals.
        /// </summary>
        public bool IndicateurOuvertureBarriere(int Id)
        {
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91071) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return IndicateurOuvertureBarriereOuFeuSortieVert(Id);
        }
        /// <summary>
        /// Pulses FeuEntreeVert for TemporisationRelais on an indicator flagged FeuEntree in a Pont
        /// group; it returns false in every other case.
        /// </summary>
        public bool IndicateurFeuEntreeVert(int Id)
        {
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91072) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            bool resultat = false;

            var Indicateur = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || Indicateur == null || Indicateur.RalroTix == null)
                resultat = false;
            else if (Indicateur.FeuEntree)
                if (groupe is Pont)
                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
                        if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, true))
                        {
                            resultat = true;

                            // Reset edge: runs on a background task after the indicator's
                            // TemporisationRelais, with up to three queuing attempts, and looks
                            // the relay number up again when it runs.
                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Indicateur.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

            return resultat;
        }
        public bool IndicateurFeuSortieVert(int Id)
        {
            if (ErreurAuthentification())
                return false;

            GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91073) + "-" + Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

            return IndicateurOuvertureBarriereOuFeuSortieVert(Id);
        }
        /// <summary>
        /// Same five-step relay scan as the terminal reader, through the Indicateur cache. There is
        /// no PointAcces branch: any group other than a Pont reports 0 with success.
        /// </summary>
        private bool IndicateurLectureEtatBarriereOuFeuSortie(int Id, ref int etat)
        {
            bool resultat = false;
            var indicateur = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || indicateur == null || indicateur.RalroTix == null)
                resultat = false;
            else if (indicateur.Barriere || indicateur.FeuSortie)
            {
                if (groupe is Pont)
                {
                    bool Actif = false;

                    bool sortie = false;
                    int etape = 0;
                    // Same stopping rules as the terminal scan: first active relay, a read fault,
                    // or step 5. Exceptions inside a step are swallowed.
                    do
                        try
                        {
                            switch (etape)
                            {
                                case 0:
                                    if (indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
                                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 1:
                                    if (indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
                                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 2:
                                    if (indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
                                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 3:
                                    if (indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
                                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                case 4:
                                    if (indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
                                        if (IndicateurLecturRelaisSortieAvecIntervalle(Id, indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif))
                                            resultat = true;
                                        else
                                        {
                                            resultat = false;
                                            sortie = true;
                                        }
                                    break;
                                default:
                                    sortie = true;
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    while (sortie == false && Actif == false && ++etape >= 0);

                    // Mapping as for terminals: any active relay gives 1, and all configured
                    // relays inactive give 2. With none configured, the result is false and etat
                    // is unchanged.
                    if (resultat)
                        if (Actif)
                            etat = 1;
                        else
                            etat = 2;
                }
                else
                {
                    resultat = true;
                    etat = 0;
                }
            }
            else
            {
                resultat = true;
                etat = 0;
            }
            return resultat;
        }
        /// <summary>
        /// Pulses each configured BarriereOuverte, BarriereOuverte2, BarriereFerme and
        /// BarriereFerme2 relay on a Pont group. There is no PointAcces branch, so an indicator in
        /// any other group returns false.
        /// </summary>
        private bool IndicateurOuvertureBarriereOuFeuSortieVert(int Id)
        {
            bool resultat = false;

            var Indicateur = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
            var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
            if (groupe == null || Indicateur == null || Indicateur.RalroTix == null)
                resultat = false;
            else if (Indicateur.Barriere || Indicateur.FeuSortie)
            {
                if (groupe is Pont)
                {
                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
                        if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Indicateur.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
                        if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Indicateur.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
                        if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Indicateur.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }

                    if (Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
                        if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, true))
                        {
                            resultat = true;

                            Task tacheEcritureRelais = new Task(() =>
                            {
                                System.Threading.Thread.Sleep(Indicateur.TemporisationRelais);

                                for (int tentative = 0; tentative < 3; tentative++)
                                    if (IndicateurEcritureRelaisSortie(Id, Indicateur.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, false))
                                        break;
                            }
                            );
                            tacheEcritureRelais.Start();
                        }
                }
            }

            return resultat;
        }

        /// <summary>
        /// Indicateur counterpart of BorneLecturRelaisSortieAvecIntervalle: the same reservation,
        /// find-or-create entry and read decision, but with its own list and an ElroVex.Indicateur
        /// driver. It is private and called only by the indicator readers above.
        /// </summary>
        private bool IndicateurLecturRelaisSortieAvecIntervalle(int Id, int NoRelais, ref bool Actif)
        {
            bool resultat = false;
            EtatRelais etatRelais = null;
            if (EtatRelais.reserveRessource())
            {
                etatRelais = IndicateurDerniereLectureRelaisSortie.FirstOrDefault(w => w.Id == Id && w.noRelais == NoRelais);
                if (etatRelais == null)
                {
                    etatRelais = new EtatRelais(Id, NoRelais);
                    IndicateurDerniereLectureRelaisSortie.Add(etatRelais);
                }

                if (etatRelais != null)
                {
                    if (etatRelais.getLectureAFaire())
                    {
                        var peripherique = GestionGroupesPeripheriques.getPeripherique<Peripheriques.Indicateur>(Id) as Peripheriques.Indicateur;
                        var groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.Indicateur>(Id);
                        if (groupe != null && peripherique != null)
                            etatRelais.Lecture<ElroVex.Indicateur>(groupe, peripherique.RalroTix as ElroVex.Indicateur);
                        Actif = etatRelais.actif;
                    }
                    else
                        Actif = etatRelais.actif;


                    resultat = !etatRelais.defautLecture;
                }

                EtatRelais.libereRessource();
            }

            return resultat;
        }
        /// <summary>
        /// Cache list for indicator relay reads, keyed by device Id and relay number and shared
        /// across instances.
        /// </summary>
        private static List<EtatRelais> IndicateurDerniereLectureRelaisSortie = new List<EtatRelais>();


        #endregion
        #endregion

        #region "Module E/S"
        //************************************************************************
    // Fonction TestLiaison() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESTestLiaison(int Id, ref bool ErreurCommunication)
    {
      // Link check for a ModuleES device: true when the device and its driver exist, with their
      // link flag in ErreurCommunication.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91085)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      if(peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else
      {
        ErreurCommunication=peripherique.RalroTix.ErreurCommunication;
        resultat=true;
      }

      return resultat;
    }
    
    //************************************************************************
    // Fonction HorsService() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESHorsService(int Id, bool HorsService)
    {
      // Flips the ModuleES driver's Actif flag when it differs from the request; a matching
      // request returns false.
      if(ErreurAuthentification())
        return false;

      GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91086)+"-"+Id.ToString()+"-"+HorsService.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      if(peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(peripherique.RalroTix.Actif == HorsService)
      {
        peripherique.RalroTix.Actif=!HorsService;
        resultat=true;
      }

      return resultat;
    }
        #region "Barrieres"
        //************************************************************************
        // Fonction LecturePosition() d'un peripherique "Module E/S"
        //************************************************************************
        public bool ModuleESLecturePosition(int Id, ref int position)
    {
      // Barrier position on a ModuleES, read from two output relays through the cache. An active
      // BarriereAutomatique gives 1; otherwise an active BarriereBloqueeFerme gives 2 and an
      // inactive one gives 0. Unlike BarriereLecturePosition, 1 here means the automatic relay is
      // on. A missing or faulty BarriereAutomatique read, or an inactive one while
      // BarriereBloqueeFerme is missing or faulty, gives false.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91074)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      if(peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else
      {
        bool Actif=false;

        if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
          if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif))
            if(Actif)
            {
              resultat=true;
              position=1;
            }
            else if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme) != null)
              if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme).Value, ref Actif))
                if(Actif)
                {
                  resultat=true;
                  position=2;
                }
                else
                {
                  resultat= true;
                  position=0;
                }
      }

      return resultat;
    }
    
    //************************************************************************
    // Fonction EcriturePosition() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESEcriturePosition(int Id, int position)
    {
      // Writes the same numbering back. Position 1 turns BarriereAutomatique on and anything else
      // turns it off. Only if that write was queued, BarriereBloqueeFerme is then turned on for
      // position 2 and off otherwise. Example: position 2 queues Automatique false, then
      // BloqueeFerme true; position 0 queues both false. Without a BarriereAutomatique relay
      // nothing is written and the result is false.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91075)+"-"+Id.ToString()+"-"+position.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;      

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      if(peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else
      {      
        if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
          if(position == 1)
            resultat = ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, true);
          else
            resultat = ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, false);

        if(resultat)
          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme) != null)
            if(position == 2)
              resultat = ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme).Value, true);
            else
              resultat = ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme).Value, false);

      }

      return resultat;
    }
    
    //************************************************************************
    // Fonction LectureEtat() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESLectureEtatBarriere(int Id, ref int etat)
    {
      // Barrier state on a ModuleES, computed by the reader shared with the exit light.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91079)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      return ModuleESLectureEtatBarriereOuFeuSortie(Id, ref etat);
    }
    
    //************************************************************************
    // Fonction Ouverture() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESOuvertureBarriere(int Id)
    {
      // Pulses the barrier relays through ModuleESOuvertureBarriereOuFeuSortieVert, the same relay
      // set as ModuleESFeuSortieVert.
      if(ErreurAuthentification())
        return false;

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91082)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      return ModuleESOuvertureBarriereOuFeuSortieVert(Id);
    }
        #endregion

        #region "FeuxLumineux"
        //************************************************************************
    // Fonction LectureEtatFeuEntree() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESLectureEtatFeuEntree(int Id, ref int etat)
    {
      // Entry-light state of a ModuleES. A module without an entry light, or in a group that is
      // not a Pont, gives 0 with true. On a Pont, an active BarriereAutomatique relay returns 1
      // and an active BarriereBloqueeFerme relay returns 2 immediately, before the FeuEntreeVert
      // relay is considered.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91080)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(peripherique.FeuEntree)
      {
        if(groupe is GroupesPeripheriques.Pont)
        {
          bool Actif=false;

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
            resultat=ModuleESLecturRelaisSortieAvecIntervalle(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif);
            if(Actif)
            {
                etat=1; //vert
                return true;
            }

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme) != null)
            resultat=ModuleESLecturRelaisSortieAvecIntervalle(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme).Value, ref Actif);
            if(Actif)
            {
                etat=2; //rouge
                return true;
            }

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
            resultat=ModuleESLecturRelaisSortieAvecIntervalle(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, ref Actif);
          else
          {
            resultat= true;
            etat=0;
          }

          if(resultat)
            if(Actif)
              etat=1;
            else
              etat=2;
        }
        else
        {
          resultat= true;
          etat=0;
        }
      }
      else
      {
        resultat= true;
        etat=0;
      }

      return resultat;
    }
    
    //************************************************************************
    // Fonction LectureEtatFeuSortie() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESLectureEtatFeuSortie(int Id, ref int etat)
    {
      // The exit-light state shares the barrier reader on ModuleES devices too.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91081)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      return ModuleESLectureEtatBarriereOuFeuSortie(Id, ref etat);
    }
    
    //************************************************************************
    // Fonction FeuEntreeVert() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESFeuEntreeVert(int Id)
    {
      // Pulses FeuEntreeVert on a ModuleES flagged FeuEntree in a Pont group, resetting it after
      // the module's TemporisationRelais; every other case returns false.
      if(ErreurAuthentification())
        return false;

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91083)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(peripherique.FeuEntree)
        if(groupe is GroupesPeripheriques.Pont)
          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert) != null)
          {
            if(ModuleESEcritureRelaisSortie(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.FeuEntreeVert).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }
          }

      return resultat;
    }
    
    //************************************************************************
    // Fonction FeuSortieVert() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESFeuSortieVert(int Id)
    {
      // The exit green light pulses the same relays as barrier opening.
      if(ErreurAuthentification())
        return false;

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91084)+"-"+Id.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      return ModuleESOuvertureBarriereOuFeuSortieVert(Id);
    }
        #endregion

        #region "Entrees/Sorties"
        //************************************************************************
    // Fonction LectureRelaisEntree() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESLectureRelaisEntree(int Id, int NoRelais, ref bool Actif)
    {
      // Module input read through the driver's LectureEntree, with NoRelais and Actif as
      // arguments. After a successful 1000 ms run, the state is written back from index 1.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91076)+"-"+Id.ToString()+"-"+NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(groupe.AMKProcessGeneral != null)
      {
        object[] Parametres=new object[2] {NoRelais, Actif};

        ZennoTor.GestionPeripheriques.CommandePeripherique Commande=new ZennoTor.GestionPeripheriques.CommandePeripherique(peripherique.RalroTix as TelneTec.ModuleES, (peripherique.RalroTix as TelneTec.ModuleES).GetType().GetMethod("LectureEntree"), Parametres, false);
        if(groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
        {
          Actif=Convert.ToBoolean(((object[])Commande.Parametres)[1]);
          resultat=true;
        }
        else
          resultat=false;
      }
      else
        resultat=false;

      return resultat;
    }
    
    //************************************************************************
    // Fonction LectureRelaisSortie() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESLectureRelaisSortie(int Id, int NoRelais, ref bool Actif)
    {
      // Module output read through the driver's LectureSortie. It is uncached and uses the same
      // index-1 write-back as the input read.
      if(ErreurAuthentification())
      {
        return false;
      }

      GestionEvenement.AjoutEvenement(ETypeEvenement.Information, GestionMessages.getMessage(91077)+"-"+Id.ToString()+"-"+NoRelais.ToString(), new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(groupe.AMKProcessGeneral != null)
      {
        object[] Parametres=new object[2] {NoRelais, Actif};

        ZennoTor.GestionPeripheriques.CommandePeripherique Commande=new ZennoTor.GestionPeripheriques.CommandePeripherique(peripherique.RalroTix as TelneTec.ModuleES, (peripherique.RalroTix as TelneTec.ModuleES).GetType().GetMethod("LectureSortie"), Parametres, false);
        if(groupe.AMKProcessGeneral.ExecuteCommandePeripherique(Commande, 1000))
        {
          Actif=Convert.ToBoolean(((object[])Commande.Parametres)[1]);
          resultat=true;
        }
        else
          resultat=false;
      }
      else
        resultat=false;

      return resultat;
    }
    
    //************************************************************************
    // Fonction EcritureRelaisSortie() d'un peripherique "Module E/S"
    //************************************************************************
    public bool ModuleESEcritureRelaisSortie(int Id, int NoRelais, bool Actif)
    {
      // Queues EcritureSortie on the module with NoRelais and Actif; true means queued. Every
      // ModuleES pulse, and the relay acknowledgement of the radioactivity detector, writes
      // through this method.
      if(ErreurAuthentification())
      {
        return false;
      }


      GestionEvenement.AjoutEvenement(ETypeEvenement.Action, GestionMessages.getMessage(91078)+"-"+Id.ToString()+"-"+NoRelais.ToString()+"-"+Actif.ToString() , new StackFrame().GetMethod().ReflectedType.Name+"."+new StackFrame().GetMethod().Name);

      bool resultat=false;
      
      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(groupe.AMKProcessGeneral != null)
      {
        object[] Parametres=new object[2] {NoRelais, Actif};

        ZennoTor.GestionPeripheriques.CommandePeripherique Commande=new ZennoTor.GestionPeripheriques.CommandePeripherique(peripherique.RalroTix as TelneTec.ModuleES, (peripherique.RalroTix as TelneTec.ModuleES).GetType().GetMethod("EcritureSortie"), Parametres, false);
        groupe.AMKProcessGeneral.ExecuteCommandePeripheriqueAsync(Commande);

        resultat=true;
      }
      else
        resultat=false;

      return resultat;
    }
        #endregion

        #region "fonctions outils"
        //************************************************************************
        // Fonction  private static DateTime derniereCommandeModuleES déclaration des attributs de la classe statique 
        //************************************************************************
        private static DateTime derniereCommandeModuleES=DateTime.Now;
    private static int indiceCommandeModuleES=0;

    //************************************************************************
    // Fonction ModuleESLectureEtatBarriereOuFeuSortie() 
    //************************************************************************
    private bool ModuleESLectureEtatBarriereOuFeuSortie(int Id, ref int etat)
    {
      indiceCommandeModuleES+=1;

 // Shared barrier and exit-light reader for a ModuleES that has one of them. Two relays are
 // consulted first, whatever the group kind. An active BarriereAutomatique gives etat 1 and an
 // active BarriereBloqueeFerme gives etat 2, each returning true at once, and a read fault on
 // either returns false at once. The group-specific logic runs only when both relays are absent or
 // inactive.
 bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(peripherique.Barriere || peripherique.FeuSortie)
      {
        bool Actif=false;

        // branchement lecture relais FG
        if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
          if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif))
          {
            if(Actif)
            {
              etat=1;
                return true;
            }
          }
          else // On se rend pas la fameuse erreur de lecture 
          {
            return false;
          }
            



        // branchement lecture relais BAL 
        if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme) != null)
          if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereBloqueeFerme).Value, ref Actif))
          {
            if(Actif)
            {
              etat=2; 
                return true;
            }
          }
          else // On se rend pas la fameuse erreur de lecture 
          {
            return false;
          }

        if(groupe is GroupesPeripheriques.Pont)
        {
          // etat is reset to 0 before the scan, so a Pont where none of the scanned relays is
          // configured hands back 0 with a false result. The scan follows the terminal version: up
          // to five relay kinds, stopping on the first active one or on a read fault.
          etat=0;
          bool sortie=false;
          int etape=0;
          do
            try
            {
              switch(etape)
              {
                case 0:
                  if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
                    if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, ref Actif))
                      resultat=true;
                    else
                    {
                      resultat=false;
                      sortie=true;
                    }
                  break;
                case 1:
                  if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
                    if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, ref Actif))
                      resultat=true;
                    else
                    {
                      resultat=false;
                      sortie=true;
                    }
                  break;
                case 2:
                  if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
                    if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, ref Actif))
                      resultat=true;
                    else
                    {
                      resultat=false;
                      sortie=true;
                    }
                  break;
                case 3:
                  if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
                    if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, ref Actif))
                      resultat=true;
                    else
                    {
                      resultat=false;
                      sortie=true;
                    }
                  break;
                case 4:
                  if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique) != null)
                    if(ModuleESLecturRelaisSortieAvecIntervalle(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereAutomatique).Value, ref Actif))
                      resultat=true;
                    else
                    {
                      resultat=false;
                      sortie=true;
                    }
                  break;
                default:
                  sortie=true;
                  break;
              }
            }
            catch(Exception eException)
            {
            }
          while(sortie == false && Actif == false && ++etape >= 0);

          // An active relay gives 1; all configured relays inactive give 2.
          if(resultat)
            if(Actif)
              etat=1;
            else
              etat=2;
        }
        else if(groupe is GroupesPeripheriques.PointAcces)
        {
          // Access points read the PointAccesVert relay: active gives etat 1 and inactive gives 2,
          // while a read fault leaves the result false.
          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert) != null)
          {
            if(ModuleESLecturRelaisSortieAvecIntervalle(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, ref Actif))
              resultat=true;
          }
          else
          {
            etat=0;
            resultat=true;
          }

          if(resultat)
            if(Actif)
              etat=1;
            else
              etat=2;
        }
        else
        {
          // Other group kinds report 0 with success.
          resultat=true;
          etat=0;
        }
      }
      else
      {
        resultat=true;
        etat=0;
      }

      return resultat;
    }

    //************************************************************************
    // Fonction ModuleESOuvertureBarriereOuFeuSortieVert() 
    //************************************************************************
    private bool ModuleESOuvertureBarriereOuFeuSortieVert(int Id)
    {
      // Pulses the opening relays on a ModuleES, each reset after the module's
      // TemporisationRelais. On a Pont this covers every configured relay among BarriereOuverte,
      // BarriereOuverte2, BarriereFerme and BarriereFerme2; on a PointAcces, only PointAccesVert.
      // It returns true when at least one pulse was queued. A module with neither barrier nor exit
      // light, or in another group kind, returns false.
      bool resultat=false;

      Peripheriques.ModuleES peripherique = GroupesPeripheriques.GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
      var groupe=GroupesPeripheriques.GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
      if(groupe == null || peripherique == null || peripherique.RalroTix == null)
        resultat=false;
      else if(peripherique.Barriere || peripherique.FeuSortie)
      {
        if(groupe is GroupesPeripheriques.Pont)
        {
          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte) != null)
            if(ModuleESEcritureRelaisSortie(Id,peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2) != null)
            if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereOuverte2).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme) != null)
            if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }

          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2) != null)
            if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.BarriereFerme2).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }
        }
        else if(groupe is GroupesPeripheriques.PointAcces)
        {
          if(peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert) != null)
            if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, true))
            {
              resultat=true;

              Task tacheEcritureRelais=new Task(()=>
                                                {
                                                  System.Threading.Thread.Sleep(peripherique.TemporisationRelais);

                                                  for(int tentative=0; tentative < 3; tentative++)
                                                    if(ModuleESEcritureRelaisSortie(Id, peripherique.RalroTix.LectureNoRelaisPourUnTypeAction(ETypeActionRelais.PointAccesVert).Value, false))
                                                      break;
                                                }
                                               );
              tacheEcritureRelais.Start();
            }
        }
      }

      return resultat;
    }

    //************************************************************************
    // Fonction LecturRelaisSortieAvecIntervalle() 
    //************************************************************************
    private static System.Collections.Generic.List<EtatRelais> ModuleESDerniereLectureRelaisSortie=new System.Collections.Generic.List<EtatRelais>();
    /// <summary>
    /// ModuleES variant of the cached relay read, with its own list and a TelneTec.ModuleES driver.
    /// The reservation is the same EtatRelais one used for terminals and indicators, so all three
    /// caches are accessed under it.
    /// </summary>
    private bool ModuleESLecturRelaisSortieAvecIntervalle(int Id, int NoRelais, ref bool Actif)
    {
      bool resultat=false;

      EtatRelais etatRelais=null;
      if(EtatRelais.reserveRessource())
      {
        etatRelais=ModuleESDerniereLectureRelaisSortie.FirstOrDefault(w=>w.Id == Id && w.noRelais == NoRelais);
        if(etatRelais == null)
        {
          etatRelais=new EtatRelais(Id, NoRelais);
          ModuleESDerniereLectureRelaisSortie.Add(etatRelais);
        }

        if(etatRelais != null)
        {
            if(etatRelais.getLectureAFaire())
            {
                var peripherique=GestionGroupesPeripheriques.getPeripherique<Peripheriques.ModuleES>(Id) as Peripheriques.ModuleES;
                var groupe=GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<Peripheriques.ModuleES>(Id);
                if(groupe != null && peripherique != null)
                    etatRelais.Lecture<TelneTec.ModuleES>(groupe, peripherique.RalroTix as TelneTec.ModuleES);
                Actif=etatRelais.actif;
            }
            else //si le temps, on a pas fait de lecture, on renvoi la réponse précédente par défaut pour ce relais et ce peripherique
                Actif=etatRelais.actif;

            // Success reflects the entry's defautLecture flag, whether the value was freshly read
            // or reused.
            resultat=!etatRelais.defautLecture;
        }

        EtatRelais.libereRessource();
      }      

      return resultat;
    }
        #endregion

        #endregion

        #endregion
    }
}
