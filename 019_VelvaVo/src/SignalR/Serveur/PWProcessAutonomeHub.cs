using System;
using System.Collections.Generic;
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
            PWLicenceApiExt licenceExt = EvbeRel.API.PWLicenceApi.Get() as PWLicenceApiExt;
            if (licenceExt == null)
            {
                return null;
            }

            return licenceExt.GetProperties();
        }
    }
}
