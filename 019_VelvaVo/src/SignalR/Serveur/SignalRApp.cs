/*
 * Hosts the SignalR server inside this process on the autonomous-process port, using the
 * HttpListener host and the Startup configuration. The static handle holds the running host. Start
 * disposes any previous host before opening a new one. Stop disposes the host and clears the
 * handle, so Start can run again.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using Owin;
using System;
using VelvaVo.Properties;
using Microsoft.Owin.Cors;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

// https://code.msdn.microsoft.com/A-Super-Simple-App-With-69ebf215/sourcecode?fileId=128663&pathId=1905050457

namespace VelvaVo.SignalR.Serveur
{
    public static class SignalRApp
    {
        static IDisposable iSignalRApp;

        /// <summary>
        /// Démarrage du serveur
        /// </summary>
        public static void Start()
        {
            if(iSignalRApp != null)
            {
                Stop();
            }
            int port = Settings.Default.PortGestionProcessAutonomes;
            // on peut aussi remplacer http://* par un nom de machine si la machine n'a pas d'IP fixe
            StartOptions options = new StartOptions(string.Format("{0}:{1}", "http://*", port))
            {
                ServerFactory = "Microsoft.Owin.Host.HttpListener"
        };
            try
            { 
                iSignalRApp = WebApp.Start<Startup>(options);
            }
            catch(Exception exc)
            {
                Console.WriteLine(exc.Message);
                VelvaVo.Evenements.GestionEvenement.AjoutEvenement(VelvaVo.Evenements.GestionEvenement.ETypeEvenement.Exception, exc.Message, "Erreur serveur SignalR");
            }
        }

        /// <summary>
        /// Arret du serveur
        /// </summary>
        public static void Stop()
        {
            try
            {
                if(iSignalRApp != null)
                {
                    iSignalRApp.Dispose();
                    // Clearing the handle lets a later Start skip Stop and avoids a second
                    // Dispose.
                    iSignalRApp = null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }

        }
    }
}
