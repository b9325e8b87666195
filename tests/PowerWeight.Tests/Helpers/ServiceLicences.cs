using System;
using System.IO;
using System.Reflection;
using AldaBex;
using Microsoft.Owin.Hosting;
using PWLicenceService.Hubs;
using Utils.API;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Le service de licences (PWLicenceService.Startup) sur 127.0.0.1, sur un port libre, avec une licence neuve sans clé
    /// (du mode donné), aucun utilisateur connecté
    /// </summary>
    public static class ServiceLicences
    {
        public static IDisposable Demarrer(out int port, ModeApplication? mode = null)
        {
            // Clearing the static Instance field keeps no licence object over from an earlier
            // test.
            typeof(Licence).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // File.Delete does not throw when the file is missing.
            File.Delete("AldaBex.cle");
            Licence licence = Licence.New("0112");
            if (mode != null) licence.SetValue("ModeApplication", mode.Value);
            BaseHub.Users.Clear();
            port = PairTcpScript.PortLibre();
            // The Startup type is found by name in the PWHub assembly, so WebApp.Start<T>(url) is
            // called through reflection. Disposing the result stops the host.
            return (IDisposable)typeof(WebApp).GetMethod("Start", new[] { typeof(string) })
                .MakeGenericMethod(typeof(PWHub).Assembly.GetType("PWLicenceService.Startup")).Invoke(null, new object[] { "http://127.0.0.1:" + port });
        }
    }
}
