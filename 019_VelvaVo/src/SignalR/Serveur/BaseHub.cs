/*
 * Keeps a process-wide list of connected SignalR clients, shared by every hub that derives from
 * this class and guarded by _verrouListe. Connection events read the Type and PontId headers. A
 * Type of ProcessAutonome creates a SignalRClientProcessAutonome for that PontId and logs a
 * warning event; any other connection gets a plain SignalRClient. A reconnection replaces the
 * entry with the same connection id, a disconnection removes it, and IsConnected tells whether the
 * caller's id is still listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR;
using VelvaVo.WCF;
using VelvaVo.ModeAutonome;
using VelvaVo.Api;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace VelvaVo.SignalR.Serveur
{
    /// <summary>
    /// Hub de base
    /// </summary>
    public class BaseHub : Hub
    {
        /// <summary>
        /// Liste des SignalR Client
        /// </summary>
        public static List<SignalRClient> ListSignalRClient { get; private set; } = new List<SignalRClient>();

        /// <summary>
        /// Lock taken for every read or change of ListSignalRClient, including those in derived
        /// hubs.
        /// </summary>
        internal static readonly object _verrouListe = new object();

        /// <summary>
        /// Set only while the current connection event is handled. ASP.NET SignalR creates a hub
        /// instance for each call, so this value is not kept between calls.
        /// </summary>
        public SignalRClient SignalRClient { get; private set; } = null;

        /// <summary>
        /// Client connecté
        /// </summary>
        public override Task OnConnected()
        {
            string s = Context.ConnectionId;
            Console.WriteLine("Client connected with " + s + " connetionId");

            // A missing header yields a default pair whose Value is null, so the comparison below
            // falls through to the plain client.
            var headerType = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "Type");
            var headerPontId = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "PontId");

            if (headerType.Value == "ProcessAutonome")
            {
                VelvaVo.Evenements.GestionEvenement.AjoutEvenement(VelvaVo.Evenements.GestionEvenement.ETypeEvenement.Avertissement, "Client PontId=" + headerPontId.Value.ToString(), "OnConnected");
                SignalRClient = new SignalRClientProcessAutonome(headerPontId.Value) { UserContext = Context };
            }
            else
            {
                SignalRClient = new SignalRClient() { UserContext = Context };
            }
            lock (_verrouListe)
            {
                ListSignalRClient.Add(SignalRClient);
            }
            return base.OnConnected();
        }

        /// <summary>
        /// Client déconnecté
        /// </summary>
        /// <param name="stopCalled">Déconnexion explicite du client</param>
        public override Task OnDisconnected(bool stopCalled)
        {
            var headerType = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "Type");
            if (headerType.Value == "ProcessAutonome")
            {
                var headerPontId = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "PontId");
                VelvaVo.Evenements.GestionEvenement.AjoutEvenement(VelvaVo.Evenements.GestionEvenement.ETypeEvenement.Avertissement, "Client PontId=" + headerPontId.Value.ToString(), "OnDisconnected");
            }

            try
            {
                if (stopCalled)
                {
                    Console.WriteLine(string.Format("Client {0} explicitly closed the connection.", Context.ConnectionId));
                }
                else
                {
                    Console.WriteLine(String.Format("Client {0} timed out.", Context.ConnectionId));
                }
                lock (_verrouListe)
                {
                    // If no entry matches, x is null and Remove finds nothing to remove.
                    var x = ListSignalRClient.FirstOrDefault(w => w.UserContext.ConnectionId == Context.ConnectionId);

                    ListSignalRClient.Remove(x);
                }
            }
            catch (Exception exc)
            {
                // Any failure while removing is logged as an exception event rather than thrown,
                // so the base disconnect handler still runs.
                VelvaVo.Evenements.GestionEvenement.AjoutEvenement(VelvaVo.Evenements.GestionEvenement.ETypeEvenement.Exception, exc.Message, "OnDisconnected");
            }

            SignalRClient = null;

            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Client reconnecté
        /// </summary>
        public override Task OnReconnected()
        {
            var headerType = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "Type");
            var headerPontId = Context.Headers.FirstOrDefault((KeyValuePair<string, string> w) => w.Key == "PontId");

            if (headerType.Value == "ProcessAutonome")
            {
                VelvaVo.Evenements.GestionEvenement.AjoutEvenement(VelvaVo.Evenements.GestionEvenement.ETypeEvenement.Avertissement, "Client PontId=" + headerPontId.Value.ToString(), "OnReconnected");
                SignalRClient = new SignalRClientProcessAutonome(headerPontId.Value) { UserContext = Context };
            }
            else
            {
                SignalRClient = new SignalRClient() { UserContext = Context };
            }
            lock (_verrouListe)
            {
                // RemoveAll before Add keeps a single entry per connection id, even if the earlier
                // entry was never removed.
                ListSignalRClient.RemoveAll(w => w.UserContext.ConnectionId == Context.ConnectionId);
                ListSignalRClient.Add(SignalRClient);
            }

            Console.WriteLine(Context.ConnectionId + " reconnected.");
            return base.OnReconnected();
        }

        /// <summary>
        /// Est connecté avec une station de pesée
        /// </summary>
        public bool IsConnected()
        {
            lock (_verrouListe)
            {
                // True when the caller's connection id is listed, that is, after OnConnected or
                // OnReconnected and before OnDisconnected.
                return ListSignalRClient.Any(w => w.UserContext.ConnectionId == Context.ConnectionId);
            }
        }
    }
}
