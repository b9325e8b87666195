/*
 * Checks, against a licence service started on a free local port over a fresh test database, that
 * the PWLicenceApi client sees an invented key refused with the key file left as it was, and reads
 * the serial number and bridge count back from the service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AldaBex;
using EvbeRel.API;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PWLicenceService.Hubs;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// La saisie de clé et les informations de licence de FInformations, par le client PWLicenceApi, contre le service
    /// de licences sur 127.0.0.1 (licence sans clé : 1 pont).
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class EvbeRelWpfTests : IDisposable
    {
        private readonly int port;
        private readonly IDisposable serveur;
        private PWLicenceApi client;

        /// <summary>
        /// Each test gets its own database and service instance, because xUnit builds a new class
        /// instance for every test.
        /// </summary>
        public EvbeRelWpfTests()
        {
            BaseDeTest.Creer();
            serveur = ServiceLicences.Demarrer(out port);
        }

        public void Dispose()
        {
            // client stays null if the test stops before creating it. The hub connection is
            // stopped, waiting at most two seconds, before the server is disposed.
            client?.HubConnection.Stop(TimeSpan.FromSeconds(2));
            serveur.Dispose();
        }

        [Fact]
        public void Licence_CleInventeeRefuseeParLeService_NumeroDeSerieEtPonts()
        {
            // Reads the TaskUser password by reflection from the service assembly's settings
            // class, through its static Default instance and its indexer by name.
            string motDePasse = (string)((ApplicationSettingsBase)typeof(PWHub).Assembly
                .GetType("PWLicenceService.Properties.Settings").GetProperty("Default").GetValue(null))["TaskUserPassword"];
            client = PWLicenceApi<PWLicenceApi>.New("127.0.0.1", port, false);
            Assert.True(PWLicenceApi.Connect("TaskUser", motDePasse, true));

            // The key file is read before setKey so the next asserts can show that a refused key
            // leaves its text unchanged.
            string cle = File.ReadAllText("AldaBex.cle");
            Assert.False(PWLicenceApi.setKey("ZZ10521E0"));
            Assert.Equal(cle, File.ReadAllText("AldaBex.cle"));
            Assert.Equal(Licence.lectureNumeroSerieOrdinateur(), PWLicenceApi.serialNumber());
            Assert.Equal(1L, PWLicenceApi.getProperties(new List<string> { "NombrePonts" })["NombrePonts"]);
        }
    }
}
