using System;
using System.Collections.Generic;
using System.Linq;
using EvbeRel.API;
using EvbeRel.Work;
using Microsoft.AspNet.SignalR.Client;

namespace PW.Api
{
    /// <summary>
    /// Ponts affectés au poste : son numéro gardé dans les réglages de l'utilisateur (Poste), ses ponts par le service de licences
    /// </summary>
    public static class PontPosteApi
    {
        /// <summary>
        /// Ponts du poste ; null (tous les ponts) sans poste, sans service de licences ou sans pont coché
        /// </summary>
        public static List<int> getPonts()
        {
            try
            {
                if (Properties.Settings.Default.Poste <= 0 || PWLicenceApi.Get()?.HubConnection?.State != ConnectionState.Connected)
                    return null;
                List<int> ponts = PWLicenceApi.getPostWayPoints(Properties.Settings.Default.Poste);
                return ponts != null && ponts.Count > 0 ? ponts : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Les ponts proposés au poste : ceux qui lui sont affectés, sinon tous
        /// </summary>
        public static List<PMPont> filtrer(List<PMPont> ponts)
        {
            List<int> pontsDuPoste = getPonts();
            return pontsDuPoste == null ? ponts : ponts.Where(w => pontsDuPoste.Contains(w.Id)).ToList();
        }

        /// <summary>
        /// Enregistre au service les ponts du poste (le poste créé au premier enregistrement) ; faux si le service les refuse
        /// </summary>
        public static bool setPonts(List<int> ponts)
        {
            try
            {
                int? poste = PWLicenceApi.setPostWayPoints(Properties.Settings.Default.Poste > 0 ? Properties.Settings.Default.Poste : (int?)null, ponts);
                if (poste == null)
                    return false;
                Properties.Settings.Default.Poste = poste.Value;
                Properties.Settings.Default.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
