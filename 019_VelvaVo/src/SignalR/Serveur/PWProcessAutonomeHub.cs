/*
 * Gives processes connected under the PWProcessAutonomeHub name three calls. They can read the
 * server's local time and the licence properties. They can also record whether the calling process
 * has its autonomous mode active, which is stored on its entry in the shared client list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR;
using VelvaVo.WCF;
using VelvaVo.ModeAutonome;
using VelvaVo.Api;

namespace VelvaVo.SignalR.Serveur
{
    /// <summary>
    /// Hub pour le mode process autonome
    /// </summary>
    [Microsoft.AspNet.SignalR.Hubs.HubName("PWProcessAutonomeHub")]
    public class PWProcessAutonomeHub : BaseHub
    {
        public DateTime MajDateHeure()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Lecture licence
        /// </summary>
        public Dictionary<string, object> LectureDroitsLicence()
        {
            // Returns null when the current licence is not a PWLicenceApiExt.
            PWLicenceApiExt licenceExt = EvbeRel.API.PWLicenceApi.Get() as PWLicenceApiExt;
            if (licenceExt == null)
            {
                return null;
            }

            return licenceExt.GetProperties();
        }

        /// <summary>
        /// Mode autonome du process secondaire appelant
        /// </summary>
        public void GetModeAutonome(bool actif)
        {
            lock (_verrouListe)
            {
            // Changes only the caller's entry, and only if it was registered as a ProcessAutonome
            // client; otherwise the call does nothing.
            SignalRClientProcessAutonome client = ListSignalRClient.ToList().OfType<SignalRClientProcessAutonome>().FirstOrDefault(w => w.UserContext.ConnectionId == Context.ConnectionId);
            if (client != null)
            {
                client.ModeAutonomeActif = actif;
            }
            }
        }
    }
}
