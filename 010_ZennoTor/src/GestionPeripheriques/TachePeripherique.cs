/*
 * Runs one background loop per device that pulls that device's queued commands, invokes them on
 * the device and uses their return values to track communication health. The constructor starts
 * the loop and hands the device three delegates, so other threads can request a pause, resume it
 * and ask whether the loop has actually paused. Control passes between those callers and the loop
 * only through the shared flags endThread, suspensionDemandee and suspensionActive. Dispose sets
 * endThread and waits for the loop to leave. A heartbeat counter advances on every pass and during
 * the error pause, so it shows whether the loop is still running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using RalroTix;

namespace ZennoTor.GestionPeripheriques
{
    /// <summary>
    /// Classe pour la gestion des threads des périphériques.
    /// </summary>
    public class TachePeripherique : IDisposable
    {
        #region Constantes

        #region Timing tache
        /// <summary>
        /// Durée de veille de la thread en cas d'erreur de communication.
        /// </summary>
        private const Int32 SleepTacheErreurCommunication = 10000;
        #endregion
       
        #endregion

        #region Variables

        #region Timing tache

        /// <summary>
        /// Durée de veille de la thread.
        /// </summary>
        private Int32 SleepTache = 100;

        #endregion

        #region Variables internes

        /// <summary>
        /// Compteur du nombre d'erreurs de communication consécutives.
        /// </summary>
        private Int32 nbErreurCommunicationConsecutive = 0;

        /// <summary>
        /// Variable indiquant si la thread souhaite se terminer.
        /// </summary>
        private Boolean endThread = false;

        #endregion

        #endregion

        #region Constructeur Destructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="Peripherique">Référence vers le Périphérique.</param>
        /// <param name="SleepTache">Timing de fonctionnement de la boucle des threads.</param>
        public TachePeripherique(Peripherique Peripherique, Int32 SleepTache)
        {
            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", null, null, Peripherique.Id,Peripherique.GetType(), "TachePeripherique Constructeur", ""));
            this.Peripherique = Peripherique;
            // The device starts flagged in communication error, so until a command returns
            // FonctionReussie, each pass ends with the long pause instead of SleepTache.
            this.Peripherique.ErreurCommunication = true;
            
            this.SleepTache = SleepTache;
            // The loop is already running before the delegates below are attached to the device.
            thread = new Task(new Action(Run));
            thread.Start();


            Peripherique.SuspensionTache = new Action(this.SuspensionTache);
            Peripherique.RepriseTache = new Action(this.RepriseTache);
            Peripherique.TacheSuspendue = new Func<Boolean>( this.TacheSuspendue);

        }

        /// <summary>
        /// Destructeur.
        /// </summary>
        ~TachePeripherique()
        {
            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", null, null, Peripherique.Id, Peripherique.GetType(), "TachePeripherique Destructeur", ""));
            // Finalization goes through the same shutdown as an explicit Dispose.
            Dispose();
           
        }

        /// <summary>
        /// Terminaison de la thread.
        /// </summary>
        public void Dispose()
        {
            endThread = true;           
            // Gives the loop up to 3000 ms to see endThread and leave; Dispose returns even if the
            // loop is still running after that.
            thread.Wait(3000);
        }

        #endregion

        #region Propriétés

        /// <summary>
        /// Périphérique pris en charge par la tache.
        /// </summary>
        public virtual Peripherique Peripherique { get; private set; }

        /// <summary>
        /// Mot de vie de la thread périphérique.
        /// </summary>
        public Int32 motDeVie {get; private set;} = 0;


        /// <summary>
        /// Set by the device's SuspensionTache delegate and read by the loop; suspensionActive only
        /// turns true once the loop has actually seen the request.
        /// </summary>
        private Boolean suspensionDemandee = false;
        private Boolean suspensionActive = false;

        public void SuspensionTache()
        {
            suspensionDemandee = true;
        }

        public void RepriseTache()
        {
            // Clearing both flags lets the next pass fetch commands again, and TacheSuspendue
            // reports false straight away.
            suspensionDemandee = false;
            suspensionActive = false;
        }

        public Boolean TacheSuspendue() 
        {
            return suspensionActive;
        }

        private void incrementeMotDeVie()
        {

            try
            {

                // Wraps the counter: when the old value is 10000000, it returns to 0, so the
                // sequence runs 9999999, 10000000, 0.
                Int32 ancienMotDeVie = motDeVie;
                motDeVie++;
                if (ancienMotDeVie > 9999999) motDeVie = 0;
                // Only every thousandth value is logged, for example 1000, 2000 and 0 after the
                // wrap, so the event queue is not flooded.
                if (motDeVie % 1000 == 0)
                {
                

                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Information, DateTime.Now, "", null, null, Peripherique.Id, Peripherique.GetType(),
                        "Mot de vie " + Peripherique.Id.ToString() + "-" + Peripherique.Libelle + ": " + motDeVie.ToString(), ""));
                }
            }
            catch(Exception e)
            { }
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Nombre d'erreurs de communication consécutives autorisées
        /// avant de passer le périphérique en erreur de communication.
        /// </summary>
        public static int nbErreurCommunicationAutorise = 3;

        /// <summary>
        /// Thread en charge du périphérique.
        /// </summary>
        private Task thread;
        private CancellationToken cancellationToken;

        /// <summary>
        /// Gestion espacement des commandes.
        /// </summary>
        static DateTime derniereCommande = DateTime.Now;

        /// <summary>
        /// Méthode correspondant à la boucle de fonctionnement de la thread.
        /// </summary>
        private void Run()
        {


            // Each outer pass drains a batch of commands and then sleeps; endThread is checked
            // here, after the batch, and inside the error pause.
            while (!endThread)
            {

                try
                {
                    CommandePeripherique commandeEnCours = null;
                    Int32 nbTraitement = 0;
                    
                    do
                    {
                        incrementeMotDeVie();
                        // A pending suspension stops the batch before the next command is read,
                        // and suspensionActive then tells callers that no command is being run.
                        if (suspensionDemandee)
                        {
                            suspensionActive = true;
                            break;
                        }    
                        commandeEnCours = GestionCommandes.LectureCommandeSuivante(Peripherique.TypePeripherique, Peripherique.Id);


                        if (commandeEnCours != null)
                        {
                            try
                            {
                                if( commandeEnCours.Methode!=null)
                                {
                                    // The command's method is called by reflection on this device
                                    // with its stored parameters; any exception is logged below
                                    // and the batch continues.
                                    Object retour = commandeEnCours.Methode.Invoke(Peripherique, commandeEnCours.Parametres);
                                    if (retour is EReponseFonction)
                                    {
                                        // Results are told apart by comparing enum names as
                                        // strings.
                                        if (retour.ToString() == EReponseFonction.ErreurCommunication.ToString())
                                        {
                                            nbErreurCommunicationConsecutive++;
                                            
                                            // Once the device is already flagged in error, another
                                            // communication error ends the batch at once rather
                                            // than trying more commands.
                                            if (Peripherique.ErreurCommunication) { 
                                                break;
                                            }
                                        }
                                        else if (retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                        {
                                            Peripherique.ErreurCommunication = false;
                                            nbErreurCommunicationConsecutive = 0;
                                        }
                                        else if (retour.ToString() == EReponseFonction.ErreurInconnue.ToString())
                                            nbErreurCommunicationConsecutive++;

                                        // With the default limit of 3, the third error in a row
                                        // (communication or unknown) flags the device; any
                                        // FonctionReussie resets the count to 0.
                                        if (nbErreurCommunicationConsecutive >= nbErreurCommunicationAutorise)
                                        {
                                            Peripherique.ErreurCommunication = true;
                                        }

                                    }

                                    if (commandeEnCours.RetourAttendu)
                                    {
                                        // The result is written back for the waiting caller, and
                                        // the batch ends so the next command starts on a fresh
                                        // pass.
                                        GestionCommandes.EcritureResultatCommande(commandeEnCours, retour);
                                        break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {

                                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), null, null, Peripherique.Id,Peripherique.GetType(), "", e.Message));
                            }



                            // The count only grows when a command was read, so at most 11 commands
                            // run per pass before the loop yields.
                            nbTraitement++;
                            if (nbTraitement > 10) { break; }
                        
                            // Waiting on its own running task with a timeout makes this a 25 ms
                            // pause between commands.
                            thread.Wait(25);
                        }

                    } while (commandeEnCours != null);



                }
                catch (Exception e)
                {

                    GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), null, null, Peripherique.Id,Peripherique.GetType(),"", e.Message));
                }

                if (endThread)
                {
                    break;
                }
                // la durée de sommeil dépend de la présence ou non d'une erreur de communication

                if (Peripherique.ErreurCommunication)

                {

                    // While the device is in error, the loop pauses for about 10 seconds (100
                    // steps of 100 ms) and still checks endThread and advances the heartbeat on
                    // each step.
                    for (Int32 i = 0; i < 100; i++)
                    {

                        if (endThread) { break; }
                        incrementeMotDeVie();
                        thread.Wait(100);


                    }
                }


                else


                {
                    // Normal pace between batches, as set by the constructor.
                    thread.Wait(SleepTache);
                }






            }
            // Logged once the loop has left, whether through Dispose or the finalizer.
            GestionEvenements.Enfile(new Evenement(ETypeEvenement.Avertissement, DateTime.Now, this.GetType().ToString(), null, null, Peripherique.Id,Peripherique.GetType(), "", "Fin de la tache"));




        }

 

        #endregion
    }
}
