/*
 * Connects this process to the principal process's hub and handles its remote orders about
 * autonomous mode. Get creates one shared instance on first use, and its constructor registers
 * three handlers on _BaseHub. SetModeAutonome switches the mode only when it differs from the
 * current state. RedemarrerService restarts the service. GetModeAutonome answers by invoking the
 * server method of the same name with the current state.
 */
using Microsoft.AspNet.SignalR.Client;
using VelvaVo.Properties;
using VelvaVo.ModeAutonome;
using System;
using System.Collections.Generic;
using System.Windows;
using EvbeRel.SignalR;

namespace VelvaVo.SignalR.Client
{
    public class PWProcessPrincipalHubClient : PWBaseHubClient
    {
        private static PWProcessPrincipalHubClient _Instance { get; set; }

        public static PWProcessPrincipalHubClient Get()
        {
            if (_Instance == null)
            {
                string serverUrl = $"{"http://"}{Settings.Default.UrlProcessPrincipal.Split(':')[0]}:{Settings.Default.PortGestionProcessAutonomes}/";
                string hubName = "PWProcessAutonomeHub";
                Dictionary<string, string> headers = new Dictionary<string, string>(3);
                headers.Add("Name", "VelvaVo");
                headers.Add("Type", "ProcessAutonome");
                // The headers mark the caller as an autonomous process and carry its point id,
                // read once when the instance is built.
                headers.Add("PontId", ModeAutonome.GestionModeAutonome.PointPassageId.ToString());

                _Instance = new PWProcessPrincipalHubClient(serverUrl, hubName, headers);
            }
            return _Instance;
        }

        PWProcessPrincipalHubClient(string urlProcessPrincipal, string proxyName, Dictionary<string, string> headers) 
            : base(urlProcessPrincipal, proxyName, headers)
        {
            // Each handler is bound to the method name the server calls; SetModeAutonome expects
            // one bool argument.
            _BaseHub.On<bool>("SetModeAutonome", Receive_SetModeAutonome);
            _BaseHub.On("GetModeAutonome", Receive_GetModeAutonome);
            _BaseHub.On("RedemarrerService", Receive_RedemarrerService);
        }

        /// <summary>
        /// Reception de l'ordre RedemarrerService
        /// </summary>
        public void Receive_RedemarrerService()
        {
            Console.WriteLine("Receive_RedemarrerService");
            try
            {
                ServiceVelvaVo.RedemarrerService();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reception de l'ordre SetModeAutonome
        /// </summary>
        /// <param name="active">Mode autonome demandé</param>
        public void Receive_SetModeAutonome(bool active)
        {
            Console.WriteLine("Receive_SetModeAutonome");
            try
            {
                // Comparing with the current state first means a repeated order with the same
                // value triggers no manual activation or deactivation.
                if (GestionModeAutonome.Actif != active)
                {
                    if (active)
                    {
                        GestionModeAutonome.ActivationManuelle();
                    }
                    else
                    {
                        GestionModeAutonome.DesactivationManuelle();
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Reception de l'ordre GetModeAutonome
        /// </summary>
        public void Receive_GetModeAutonome()
        {
            Console.WriteLine("Receive_GetModeAutonome");
            try
            {
                // The reply is a call to the server's GetModeAutonome with the current state as
                // its only argument.
                _BaseHub.Invoke("GetModeAutonome", new object[] { GestionModeAutonome.Actif });
            }
            catch (Exception)
            {
            }
        }
    }
}
