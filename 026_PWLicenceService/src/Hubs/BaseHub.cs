/*
 * Tracks SignalR client connections in a shared static list and gates new connections against a
 * licence count. On connect, the hub reads the Name and TaskUser headers and the remote IP, loads
 * the user record (or builds a placeholder for task users), adds a SignalRUser to Users under a
 * lock and broadcasts the count; disconnect removes that entry. A background task started by the
 * first hub instance bumps each entry's Tocken every LoopTime milliseconds and pushes it to that
 * client. CustomAuthorize runs before the hub: it checks credentials against the database and, for
 * negotiate and connect requests, checks free licence slots using BaseHub's static queries and the
 * IP reservations.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using PWLicenceService.Apis;
using PWLicenceService.Enums;
using PWLicenceService.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace PWLicenceService.Hubs
{
    [CustomAuthorize]
    public class BaseHub : Hub
    {
        public static ModeConnexion ModeConnexion = ModeConnexion.New(MConnexion.ModeConnexion);

        /// <summary>
        /// Milliseconds between keep-alive ticks, and the factor that turns a Tocken count into
        /// seconds: with 3000, each tick is 3 s.
        /// </summary>
        public static int LoopTime { get; private set; } = 3000;
        /// <summary>
        /// Guards the adds and removes in UserOperation; the query methods below read Users without
        /// taking it.
        /// </summary>
        private static object Locker = new object();
        /// <summary>
        /// Set by Stop and tested before each tick, so the loop ends after its current pause and
        /// sends.
        /// </summary>
        private static bool StopTaskTocken { get; set; } = false;
        private static Task TaskTockens { get; set; }

        internal virtual void setLicence()
        {

        }

        public BaseHub()
        {
            // The static field means only the first constructed hub instance creates and starts
            // the loop; later instances reuse it for the life of the process.
            if (TaskTockens == null)
            {
                TaskTockens = new Task
                (() =>
                {
                    while (!StopTaskTocken)
                    {
                        // Waiting on its own still-running task returns after the LoopTime
                        // timeout, so this call is the pause between ticks.
                        TaskTockens.Wait(LoopTime);

                        // Iterating a copy keeps connects and disconnects made during the loop
                        // from changing the list being enumerated.
                        foreach (var item in Users.ToList())
                        {
                            // Tocken counts ticks since the entry was added: Tocken 20 with
                            // LoopTime 3000 means about 60 s connected.
                            item.Tocken++;
                            // Clients here is the one captured from the hub instance that created
                            // the task.
                            Clients.Client(item.UserContext.ConnectionId).KeepAliveTocken(item.Tocken);
                        }
                    }
                });
                TaskTockens.Start();
            }
        }

        public override Task OnReconnected()
        {
            return base.OnReconnected();
        }

        private static List<SignalRUser> _Users { get; set; }

        /// <summary>
        /// Shared registry across all hub instances, with one entry per connection id, so a login
        /// can appear more than once.
        /// </summary>
        public static List<SignalRUser> Users { get; set; } = new List<SignalRUser>();

        public override Task OnConnected()
        {
            string name = Context.Headers["Name"];
            bool TaskUser = false;
            if (Context.Headers["TaskUser"] != null)
            {
                // A TaskUser header that does not parse leaves TaskUser false, so the connection
                // is treated as a normal user.
                bool.TryParse(Context.Headers["TaskUser"], out TaskUser);
            }
            string addressIP = "";
            try
            {
                object ip = null;
                // The IPv6 loopback is mapped to "localhost" here, as in CustomAuthorize, so
                // stored addresses match the ones used in the licence checks.
                Context.Request.Environment.TryGetValue("server.RemoteIpAddress", out ip);
                if (ip != null)
                {
                    if ((string)ip == "::1")
                    {
                        addressIP = "localhost";
                    }
                    else
                    {
                        addressIP = (string)ip;
                    }
                }
                else
                {
                    addressIP = "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Logging failures are swallowed so the connection still completes.
            try
            {
                string info = string.Format("OnConnected;Name={0};TaskUser={1};RemoteIpAddress={2}", name, TaskUser, addressIP);
                EventLogApi.SetLog(info, EventLogEntryType.Information);
            }
            catch (Exception)
            {
            }
            string callerId = Context.ConnectionId;
            // Others excludes the caller, so the caller is sent the same message separately on the
            // next line.
            Clients.Others.recieveMessage(callerId, "Connexion");
            Clients.Client(callerId).recieveMessage(Context.ConnectionId, "Connexion");
            EvbeRel.Work.Z_Utilisateur user;
            if (!TaskUser)
            {
                // Find returns null when no row has that key; the entry is still added, but
                // UserCount and the IP queries then skip it.
                using (EvbeRel.Work.workEntities db = new EvbeRel.Work.workEntities())
                {
                    user = db.Z_Utilisateur.Find(name);
                }
            }
            else
            {
                // The placeholder gives task connections an Id, while IsTaskUser keeps them out of
                // the licence counts.
                user = new EvbeRel.Work.Z_Utilisateur() { Id = "TaskUser" };
            }
            var U = new SignalRUser() { UserContext = Context, Z_Utilisateur = user, Connected = true, IsTaskUser = TaskUser, ClientAdresseIP = addressIP };
            UserOperation(U, Operation.Add);
            Clients.Caller.SetUser(callerId, true);
            // This count includes task users and entries without a user record, unlike UserCount.
            Clients.All.NbUsers(Users.Count);
            return base.OnConnected();
        }


        public override Task OnDisconnected(bool stopCalled)
        {
            Clients.Others.recieveMessage(Context.ConnectionId, "Déconnexion");
            Clients.Client(Context.ConnectionId).recieveMessage(Context.ConnectionId, "Déconnexion");
            SignalRUser user = UserFromId(Context.ConnectionId);
            if (user != null)
            {
                UserOperation(user, Operation.Remove);
                // Logs the login id, or "User" when the entry has no user record.
                EventLogApi.SetLog(string.Format("{0} : Disconnected", user.Z_Utilisateur != null ? user.Z_Utilisateur.Id : "User"), EventLogEntryType.Information);
            }
            return base.OnDisconnected(stopCalled);
        }

        public bool IsConnected()
        {
            SignalRUser user = UserFromId(Context.ConnectionId);
            return user != null && user.Connected;
        }

        public List<string> UsersNameList()
        {
            // Only connections registered in Users get the list; any other caller gets an empty
            // one.
            if (IsConnected())
            {
                List<string> list = new List<string>();
                foreach (var item in Users)
                {
                    // Connection time uses integer arithmetic: Tocken 7 × 3000 / 1000 = 21 s.
                    list.Add(string.Format("User : {0}, Id : {1}, Connection time : {2}s",
                        item.Z_Utilisateur?.Id ?? "", item.UserContext.ConnectionId, (item.Tocken * LoopTime) / 1000));
                }
                return list;
            }
            else
            {
                return new List<string>();
            }
        }

        internal static int UserCount()
        {
            // Counts the connections that use a licence: a user record with an Id and not a task
            // user.
            int nb = Users.Where(w => w.Z_Utilisateur != null && w.Z_Utilisateur.Id != null && !w.IsTaskUser).Count();

            Console.WriteLine("Users : {0}", nb);
            return nb;
        }

        internal static bool AdresseIPConnected(string adresseIP)
        {
            // True when any licence-using connection comes from that address.
            return Users.Where(w => w.Z_Utilisateur != null && w.Z_Utilisateur.Id != null && !w.IsTaskUser && w.ClientAdresseIP == adresseIP).FirstOrDefault() != null;
        }

        internal static List<string> getListeAdressesIPConnectees()
        {
            try
            {
                // Yields one address per licence-using connection, so an IP with two connections
                // appears twice.
                return Users.Where(w => w.Z_Utilisateur != null && w.Z_Utilisateur.Id != null && !w.IsTaskUser).Select(w => w.ClientAdresseIP).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        internal static SignalRUser UserFromId(string id)
        {
            return Users.FirstOrDefault(w => w.UserContext.ConnectionId == id);
        }

        internal static SignalRUser UserFromUserName(string name)
        {
            // Returns only the first of possibly several connections for that login; entries
            // without a user record never match.
            return Users.FirstOrDefault(w => w.Z_Utilisateur?.Id == name);
        }

        internal static List<SignalRUser> UsersFromUserName(string name)
        {
            return Users.Where(w => w.Z_Utilisateur?.Id == name).ToList();
        }

        /// <summary>
        /// Add appends even when the entry is already present; Remove drops the first equal entry;
        /// any other operation does nothing.
        /// </summary>
        public static void UserOperation(SignalRUser user, Operation operation)
        {
            lock (Locker)
            {
                switch (operation)
                {
                    case Operation.Add:
                        Users.Add(user); break;
                    case Operation.Remove:
                        Users.Remove(user); break;
                    default: break;
                }
            }
        }

        public static void Stop()
        {
            // Only raises the flag; the running loop exits after its current wait.
            StopTaskTocken = true;
        }
    }

    /// <summary>
    /// Inherited lets hubs derived from BaseHub carry the same check.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CustomAuthorize : AuthorizeAttribute
    {
        public static ModeConnexion ModeConnexion = ModeConnexion.New(MConnexion.ModeConnexion);
        public override bool AuthorizeHubConnection(HubDescriptor hubDescriptor, IRequest request)
        {
            string name = request.Headers["Name"];
            string password = request.Headers["Pwd"];

            string addressIP = "";
            try
            {
                object ip = null;
                request.Environment.TryGetValue("server.RemoteIpAddress", out ip);
                if (ip != null)
                {
                    if ((string)ip == "::1")
                    {
                        addressIP = "localhost";
                    }
                    else
                    {
                        addressIP = (string)ip;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            bool IsTaskUser = false;
            if (request.Headers["TaskUser"] != null)
            {
                bool.TryParse(request.Headers["TaskUser"], out IsTaskUser);
            }
            // TskUser is parsed after TaskUser, so it wins when both are sent; an unparseable
            // TskUser resets the flag to false, because TryParse writes false on failure.
            if (request.Headers["TskUser"] != null)
            {
                bool.TryParse(request.Headers["TskUser"], out IsTaskUser);
            }

            // une connexion établie tient déjà sa place : seules la négociation et la connexion en demandent une
            bool nouvelleConnexion = request.Url.Segments.Last() == "negotiate" || request.Url.Segments.Last() == "connect";
            // && binds tighter than ||, so this accepts valid credentials, or a task user with the
            // configured task password, or any abort request; the task-user branch skips the
            // licence check.
            if (CheckUser(name, password, addressIP, nouvelleConnexion) || (IsTaskUser && password == Properties.Settings.Default.TaskUserPassword || request.Url.Segments.Last() == "abort"))
            {
                return true;
            }
            return false;
        }

        public override bool AuthorizeHubMethodInvocation(IHubIncomingInvokerContext hubIncomingInvokerContext, bool appliesToMethod)
        {
            // Once the connection is authorized, every hub method call is allowed.
            return true;
        }

        public bool CheckUser(string id, string pwd, string AdresseIp, bool nouvelleConnexion = true)
        {
            bool canConnect = false;

            // The switch is the body of this if: requests other than negotiate and connect skip
            // the licence check, and a failed licence check leaves canConnect false.
            if(!nouvelleConnexion || CanUserConnect(AdresseIp))
            switch (ModeConnexion.MConnexion)
            {
                case MConnexion.ModeUser:
                    canConnect = CheckUserModeUser(id, pwd);
                    break;
                case MConnexion.ModeConnexion:
                    canConnect = CheckUserModeConnection(id, pwd); break;
                // Unknown modes fall back to the one-connection-per-login rule.
                default: canConnect = CheckUserModeUser(id, pwd); break;
            }
            return canConnect;
        }

        private bool CanUserConnect(string AdresseIp)
        {
            bool canConnect = false;

            // cpt is the number of licence-using connections now open.
            int cpt = BaseHub.UserCount();
            if (cpt < ModeConnexion.Max)
            {
                //Cas d'un utilisateur avec une adresse ip préservée et pas encore connecté
                if (ReservationLicence.Get().EstAdresseIPReservee(AdresseIp) && !BaseHub.AdresseIPConnected(AdresseIp))
                {
                    // A reserved address with no connection yet is accepted even when the shared
                    // pool is full, as long as the total stays under Max.
                    canConnect = true;
                }
                else
                {
                    // Non-reserved connections share Max minus the reservations: Max 10 and
                    // NbReservation 3 give 7; with cpt 8 and NbReservesConnectes 2, 8 − 2 = 6 < 7,
                    // so the connection is accepted.
                    int licencesconnexionrestantes = ModeConnexion.Max - ReservationLicence.Get().NbReservation();

                    if (licencesconnexionrestantes > 0 && cpt - ReservationLicence.Get().NbReservesConnectes(BaseHub.getListeAdressesIPConnectees()) < licencesconnexionrestantes)
                    {
                        canConnect = true;
                    }
                }
            }

            return canConnect;
        }

        public bool CheckUserModeUser(string id, string pwd)
        {
            bool canConnect = false;
            using (EvbeRel.Work.workEntities db = new EvbeRel.Work.workEntities())
            {
                EvbeRel.Work.Z_Utilisateur utilisateur = db.Z_Utilisateur.FirstOrDefault(w => w.Id == id && w.MotDePasse == pwd);
                // A login that already has an entry in Users is refused, which limits this mode to
                // one connection per login.
                int count = BaseHub.Users.AsQueryable().Where(w => w.Z_Utilisateur != null && w.Z_Utilisateur.Id == id).Count();
                if (utilisateur != null && count == 0)
                {
                    canConnect = true;
                }
                else
                {
                    canConnect = false;
                }
            }
            return canConnect;
        }

        public bool CheckUserModeConnection(string id, string pwd)
        {
            bool canConnect = false;
            using (EvbeRel.Work.workEntities db = new EvbeRel.Work.workEntities())
            {
                // Only the credentials are checked here, so the same login may hold several
                // connections; the licence check in CheckUser still limits the total.
                EvbeRel.Work.Z_Utilisateur utilisateur = db.Z_Utilisateur.FirstOrDefault(w => w.Id == id && w.MotDePasse == pwd);
                if (utilisateur != null)
                {
                    canConnect = true;
                }
                else
                {
                    canConnect = false;
                }
            }
            return canConnect;
        }
    }
}
