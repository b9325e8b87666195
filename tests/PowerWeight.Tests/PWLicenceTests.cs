/*
 * Starts the licence service afresh for each test on a new SQLite database and connects to it with
 * PWLicenceApi clients. The tests cover the service account, seat counting, messages between
 * connected users, and hub calls on post configuration and record lookup. Every client created is
 * kept in a list so that Dispose can stop its connection before the server goes down.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using AldaBex;
using DravoNia.Models;
using EvbeRel.API;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWLicenceService.Hubs;
using PWLicenceService.Models;
using Utils.API;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Le service de licences (Startup et hubs de PWLicenceService) sur 127.0.0.1, base SQLite neuve, licence sans clé
    /// (1 utilisateur, mode Inconnu), joint par le client PWLicenceApi (SignalR 2.4.2).
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PWLicenceTests : IDisposable
    {
        /// <summary>
        /// Read by reflection from the service's own settings, so the tests use the same
        /// service-account password that the server checks.
        /// </summary>
        private static readonly string MotDePasseService = (string)((ApplicationSettingsBase)typeof(PWHub).Assembly
            .GetType("PWLicenceService.Properties.Settings").GetProperty("Default").GetValue(null))["TaskUserPassword"];
        private readonly int port;
        private readonly IDisposable serveur;
        private readonly List<PWLicenceApi> clients = new List<PWLicenceApi>();

        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own database, licence and
        /// server port.
        /// </summary>
        public PWLicenceTests()
        {
            BaseDeTest.Creer();
            serveur = ServiceLicences.Demarrer(out port);
        }

        public void Dispose()
        {
            // Each client is stopped with a 2 second limit before the server it connects to is
            // disposed.
            foreach (var client in clients)
                client.HubConnection.Stop(TimeSpan.FromSeconds(2));
            serveur.Dispose();
        }

        /// <summary>
        /// The client is registered for cleanup before connecting, so refused clients are stopped
        /// too; connecte states whether the connection is expected to be accepted.
        /// </summary>
        private PWLicenceApi Client(string user, string pwd, bool taskUser, bool connecte = true)
        {
            PWLicenceApi api = PWLicenceApi<PWLicenceApi>.New("127.0.0.1", port, false);
            clients.Add(api);
            Assert.Equal(connecte, PWLicenceApi.Connect(user, pwd, taskUser));
            return api;
        }

        [Fact]
        public void CompteDeService_LitLaLicence_NumeroDeSerie_PeutPeser_CleInventeeRefusee()
        {
            PWLicenceApi service = Client("TaskUser", MotDePasseService, true);
            Assert.Equal(1, service.NombreUtilisateurs);
            Assert.Equal(ModeApplication.Inconnu, service.ModeApplication);
            // The service reports the serial number computed from this machine, the same one that
            // Licence reads locally.
            Assert.Equal(Licence.lectureNumeroSerieOrdinateur(), service.UserHub.Invoke<string>("SerialNumber").Result);
            Assert.True(service.UserHub.Invoke<bool>("CanWeigh").Result);

            string cle = File.ReadAllText("AldaBex.cle");
            // An invented key is refused, the key file stays exactly as before, and the seat count
            // is unchanged.
            Assert.False(service.UserHub.Invoke<bool>("SetKey", "ZZ10521E0").Result);
            Assert.Equal(cle, File.ReadAllText("AldaBex.cle"));
            Assert.Equal(1, service.NombreUtilisateurs);
            // The service account does not appear in the user list.
            Assert.Empty(PWLicenceApi.getUsers());
        }

        [Fact]
        public void Places_MotDePasseFauxRefuse_UnePlaceLibrePuisPlusAucune_LeServiceSansPlace()
        {
            // Wrong passwords are refused both for a user and for the service account.
            Client("ADMIN", "FAUX", false, false);
            Client("TaskUser", "FAUX", true, false);
            Client("ADMIN", "ADMIN", false);
            // the connected user's own calls are requests too: they must not count its seat again
            Assert.Single(PWLicenceApi.getUsers(), u => u.StartsWith("User : ADMIN,"));
            // The licence has a single seat, taken by the first ADMIN, so a second ADMIN is
            // refused while the service account still connects.
            Client("ADMIN", "ADMIN", false, false);
            Client("TaskUser", MotDePasseService, true);
        }

        [Fact]
        public void Messages_EntreDeuxUtilisateursConnectes()
        {
            PWLicenceApi service = Client("TaskUser", MotDePasseService, true);
            var recu = new TaskCompletionSource<string>();
            // The handler is registered before ADMIN connects and filters on the text, so only
            // this message completes the task, which then carries the sender name.
            service.UserHub.On<string, string>("recieveMessage", (de, message) => { if (message == "bonjour") recu.TrySetResult(de); });
            PWLicenceApi admin = Client("ADMIN", "ADMIN", false);

            admin.UserHub.Invoke("SendMessageToUser", "TaskUser", "bonjour").Wait();
            Assert.True(recu.Task.Wait(30000));
            Assert.Equal("ADMIN", recu.Task.Result);
        }

        [Fact]
        public void PostConfig_WayPoints_EtFindAvecCleEntiere()
        {
            IHubProxy hub = Client("TaskUser", MotDePasseService, true).UserHub;
            // A null post id still returns a configuration with a post, and that post is used
            // below as the key for WayPoints.
            PostWayPoint poste = hub.Invoke<PostWayPoint>("GetPostConfig", (int?)null).Result;
            Assert.NotNull(poste.Post);
            poste.WayPoints.Add(new WayPoint { Id = 7 });
            Assert.True(hub.Invoke<bool>("SetPostConfig", poste).Result);
            Assert.Equal(7, hub.Invoke<PostWayPoint>("WayPoints", poste.Post).Result.WayPoints.Single().Id);

            // Find takes the key values as an object array, here one integer; a null Message means
            // no error was reported.
            Model trouve = hub.Invoke<Model>("Find", "PGParametre", new object[] { 1 }).Result;
            Assert.Null(trouve.Message);
            Assert.Contains("PGParametre", trouve.TypeName);
        }
    }
}
