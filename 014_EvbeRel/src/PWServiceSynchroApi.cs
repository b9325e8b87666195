/*
 * Keeps one process-wide SignalR client for the "BaseHub" hub, whose address is built from the
 * UrlSynchro and PortSynchro settings. The constructor builds the address, subscribes to
 * connection events, creates the proxy and starts connecting on a background task. It then starts
 * a loop task that runs while this object is the current instance, and blocks for up to five
 * seconds. When the connection closes, a new Start is scheduled after five seconds unless a
 * reconnect is already under way. Servers asks the hub for filtered servers and waits three
 * seconds, returning an empty SiteViewModel on timeout or error.
 */
using EvbeRel.API;
using EvbeRel.Repositories;
using EvbeRel.SignalR;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace EvbeRel
{
    internal class PWServiceSynchroApi
    {
        /// <summary>
        /// Shared instance handed out by Get and read by each instance's loop task to decide when
        /// to stop.
        /// </summary>
        private static PWServiceSynchroApi Instance;

        public string Name { get; set; }
        public string Address { get; set; }
        private Task Task { get; set; }
        internal HubConnection HubConnection { get; set; }
        internal IHubProxy Hub { get; set; }
        public ConnectionState ConnectionState { get; set; }
        private static List<PWServiceSynchroViewModel> PWServiceSynchroViewModels { get; set; } = new List<PWServiceSynchroViewModel>();

        /// <summary>
        /// Creates the instance on first call; with newInstance true it replaces the existing one,
        /// so the old instance's loop condition turns false and its loop ends.
        /// </summary>
        public static PWServiceSynchroApi Get(bool newInstance = false)
        {
            if (Instance == null)
                Instance = new PWServiceSynchroApi();
            else if (newInstance)
            {
                Instance = null;
                // While the new object is being constructed, Instance stays null, so the new loop
                // task already runs because its condition also accepts null.
                GC.Collect();

                Instance = new PWServiceSynchroApi();
            }
            return Instance;
        }

        /// <summary>
        /// constructeur privé riempli avec la connexion au service Synchro
        /// - Teste les connexions existantes (Si le service Synchro n'est pas lancé, les serveurs non plus !)
        /// </summary>
        private PWServiceSynchroApi()
        {
            #region constructor
            // With an empty UrlSynchro, Address stays empty and Connect never starts the
            // connection.
            string url = SettingsPropertiesApi.getProperty<string>("UrlSynchro");
            int port = SettingsPropertiesApi.getProperty<int>("PortSynchro");

            // Fixe le nom du client
            this.Name = "EvbeRel";

            // Construction et écriture de l'adresse du serveur Hub
            if (url.Length > 0)
                this.Address = $"{"http://"}{url}:{port}/";
            else
                this.Address = "";

            // Construction du HubConnection
            this.HubConnection = new HubConnection(this.Address);

            Console.WriteLine(this.HubConnection.State);

            // Abonnement aux differents evenements de connexion Hub
            HubConnection.Closed += HubConnection_Closed;
            HubConnection.Error += HubConnection_Error;
            HubConnection.StateChanged += HubConnection_StateChanged;

            // lecture des timeout
            var timeout1 = this.HubConnection.TransportConnectTimeout;
            var timeout2 = this.HubConnection.DeadlockErrorTimeout;

            // Création du proxy sur l'alias du serveur
            this.Hub = HubConnection.CreateHubProxy("BaseHub");
            // Ignore les références circulaires
            Hub.JsonSerializer.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;

            // initialisation des headers pour identifier la connexion cliente
            this.HubConnection.Headers.Add("Name", Name);

            // Démarrage de la connection
            this.Start();

            // creation de l'instance task de synchronisation
            Task tsk = new Task(() => { });

            // Boucle de gestion de la connexion
            tsk = new Task(() =>
            {
                // Runs while no instance is assigned yet (during construction) or while this
                // object is still the shared one; after Get(true) replaces it, the loop exits.
                while (Instance == null || Instance == this)
                {
                    // Waiting on its own task with a timeout simply pauses 50 ms per pass.
                    tsk.Wait(50);
                    if (this.ConnectionState == ConnectionState.Connected)
                    {
                        try
                        {
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
                        }
                    }
                }
            });
            // demarre la task
            tsk.Start();

            // attendre le démarrage de la connection
            tsk.Wait(5000);
        }
        #endregion

        private void HubConnection_StateChanged(StateChange state)
        {
        }

        private void HubConnection_Error(Exception obj)
        {
            // necessaire si le serveur se coupe pour gérer la reconnection!
            Console.WriteLine("Server: {0} ({1}), {2}", this.Name, this.Address, "La connexion a été coupée");
        }

        /// <summary>
        /// Scheduled restarts go through Start, so a failed attempt that closes the connection
        /// again schedules another attempt five seconds later.
        /// </summary>
        private void HubConnection_Closed()
        {

            // si on est pas déjà en cours de recconnection !
            if (!this.HubConnection.EnsureReconnecting())
            {
                // Lancer ici le try connect infini !
                // Trying to connect infinity
                Task.Factory.StartNew(() => System.Threading.Thread.Sleep(5000)).ContinueWith(
                    t => this.Start()
                );
            }
        }

        private Task Start()
        {
            // Connect blocks, so it runs on its own task; the latest one is kept in the Task
            // property.
            this.Task = new Task(() => Connect());
            this.Task.Start();
            return this.Task;
        }

        /// <summary>
        /// Returns true only when both name and address are non-empty and the hub start completes
        /// without fault; otherwise it logs or skips and returns false.
        /// </summary>
        public bool Connect()
        {
            bool result = false;

            // Start Connection (HubConnection) to service SignalR server !
            if (this.Name.Length > 0 && this.Address.Length > 0)
            {
                // Wait blocks the calling thread until the start attempt has finished, so result
                // is set before it is returned.
                this.HubConnection.Start().ContinueWith(w =>
                {
                    if (w.IsFaulted)
                        Console.WriteLine("Impossible de joindre le server: {0} ({1})", this.Name, this.Address);
                    else
                    {
                        result = true;
                    }
                }).Wait();
            }
            return result;
        }

        private List<PWServiceSynchroViewModel> GetAllServers()
        {
            List<PWServiceSynchroViewModel> result = new List<PWServiceSynchroViewModel>();
            // Result blocks with no timeout until the hub answers.
            result = this.Hub.Invoke<List<PWServiceSynchroViewModel>>("GetAllServers").Result;
            return result;
        }

        public SiteViewModel Servers(string file, string id)
        {
            SiteViewModel result = new SiteViewModel();

            try
            {
                // Sends file and id; the hub answers with pairs of a server and its checked flag.
                Task<List<Tuple<PWServiceSynchroViewModel, bool>>> task = this.Hub.Invoke<List<Tuple<PWServiceSynchroViewModel, bool>>>("FilteredServers", file, id);

                // After three seconds without an answer, only a log line is written and the empty
                // default is returned.
                if (task.Wait(3000))
                {
                    List<Tuple<PWServiceSynchroViewModel, bool>> serverCheck = task.Result;
                    List<PWServiceSynchroViewModel> servers = new List<PWServiceSynchroViewModel>();
                    foreach (var tuple in serverCheck)
                    {
                        // Null entries are skipped, e.g. [(A,true), null, (B,false)] gives A
                        // checked and B unchecked.
                        if (tuple != null)
                        {
                            servers.Add(tuple.Item1);
                            servers.Last().Checked = tuple.Item2;
                        }
                    }
                    // The returned view models are new objects carrying only Checked, Designation
                    // and Name.
                    result = new SiteViewModel()
                    {
                        SyncSites = servers.Select(w => new PWServiceSynchroViewModel()
                        {
                            Checked = w.Checked,
                            Designation = w.Designation,
                            Name = w.Name
                        }).ToList()
                    };
                }
                else
                {
                    Console.WriteLine("Echec: FilteredServers");
                }
            }
            catch (Exception)
            {
            }

            // Exceptions from the call are swallowed, so callers get the empty SiteViewModel
            // created at the start.
            return result;
        }
    }
}
