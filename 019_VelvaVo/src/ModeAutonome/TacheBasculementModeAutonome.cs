/*
 * Runs a background loop that keeps the secondary process connected to the main process's hub and
 * sets autonomous mode from the connection state about once a second. On each new connection it
 * reloads the licence rights and sets the system clock from the main process before applying the
 * mode, then calls Receive_GetModeAutonome once. On losing the connection it forces autonomous
 * mode. Dispose stops the loop, waits for it, then disconnects and ignores any error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using VelvaVo.Api;
using VelvaVo.Evenements;
using VelvaVo.SignalR.Client;

namespace VelvaVo.ModeAutonome
{
    /// <summary>
    /// Process secondaire : tient la connexion au hub du process principal, passe en mode autonome quand elle est perdue
    /// et en sort quand elle revient (droits de licence et heure relus à chaque connexion)
    /// </summary>
    public class TacheBasculementModeAutonome : IDisposable
    {
        Task Thread;
        bool finTache;

        /// <summary>
        /// Both delays are spent in 100 ms steps that also check finTache, so the 5000 ms
        /// connection wait is at most 50 polls and stopping takes effect within about 100 ms.
        /// </summary>
        int delaiConnexionMs = 5000;
        int intervalleMs = 1000;

        /// <summary>
        /// Date et heure lues sur le process principal à la dernière connexion
        /// </summary>
        public DateTime? DateHeureProcessPrincipal { get; private set; }

        public TacheBasculementModeAutonome()
        {
            Thread = new Task(() =>
            {
                Run();
            });
            Thread.Start();
        }

        public void Dispose()
        {
            finTache = true;
            Thread.Wait();
            try
            {
                PWProcessPrincipalHubClient.Get().Disconnect();
            }
            catch (Exception) { }
        }

        void Run()
        {
            PWProcessPrincipalHubClient client = PWProcessPrincipalHubClient.Get();
            // Set true only after the rights, clock and Receive_GetModeAutonome calls have
            // succeeded, so an exception in any of them makes the next pass repeat the whole
            // setup.
            bool connecte = false;
            while (!finTache)
            {
                try
                {
                    if (!client.Connected)
                    {
                        client.Connect();
                        for (int attente = 0; attente < delaiConnexionMs && !client.Connected && !finTache; attente += 100)
                        {
                            Thread.Wait(100);
                        }
                    }

                    if (client.Connected)
                    {
                        if (!connecte)
                        {
                            LectureDroitsLicence(client);
                            MajDateHeure(client);
                        }
                        // While connected, manual mode keeps autonomous mode active and otherwise
                        // it is turned off, reapplied on every pass.
                        if (GestionModeAutonome.ModeManuel)
                        {
                            GestionModeAutonome.Activation();
                        }
                        else
                        {
                            GestionModeAutonome.Desactivation();
                        }
                        if (!connecte)
                        {
                            client.Receive_GetModeAutonome();
                            connecte = true;
                        }
                    }
                    else if (!finTache)
                    {
                        // Resetting the flag makes the next successful connection reread the
                        // licence rights and the time; during shutdown this branch is skipped.
                        connecte = false;
                        GestionModeAutonome.Activation();
                    }
                }
                catch (Exception e)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }

                for (int attente = 0; attente < intervalleMs && !finTache; attente += 100)
                {
                    Thread.Wait(100);
                }
            }
        }

        /// <summary>
        /// Droits de licence du process principal
        /// </summary>
        void LectureDroitsLicence(PWProcessPrincipalHubClient client)
        {
            Dictionary<string, object> droits = client.InvokeSync<Dictionary<string, object>>("LectureDroitsLicence").Result;
            PWLicenceApiExt licence = EvbeRel.API.PWLicenceApi.Get() as PWLicenceApiExt;
            // Rights are applied only when the licence object is a PWLicenceApiExt and the hub
            // returned a dictionary.
            if (licence != null && droits != null)
            {
                licence.SetProperties(droits);
            }
        }

        /// <summary>
        /// Mise à l'heure du poste sur celle du process principal
        /// </summary>
        void MajDateHeure(PWProcessPrincipalHubClient client)
        {
            DateTime dateHeure = client.InvokeSync<DateTime>("MajDateHeure").Result;
            // Recorded before the clock is set, so the value is kept even if setting the system
            // time throws.
            DateHeureProcessPrincipal = dateHeure;
            Outils.Outils.SetSystemDateTime(dateHeure);
        }
    }
}
