/*
 * Keeps one hub client per synchronisation service URL and sends tagged messages through it,
 * connecting on demand.
 */
using EvbeRel.SignalR;
using System;
using System.Collections.Generic;

namespace EvbeRel.MultiSite
{
    public class PWSynchroHubClient : PWBaseHubClient
    {
        private static PWSynchroHubClient _Instance { get; set; }

        private static string url 
        {
            get;
            set;
        }
        /// <summary>
        /// The cached instance is discarded and rebuilt whenever SiteApi.urlService differs from
        /// the URL it was built with. A change of address or port through SiteApi therefore takes
        /// effect on the next call.
        /// </summary>
        public static PWSynchroHubClient Get()
        {
            if (url != SiteApi.urlService)
                _Instance = null;
            if (_Instance == null)
            {
                url = SiteApi.urlService;
                
                string proxyNom = "baseHub";
                Dictionary<string, string> headers = new Dictionary<string, string> { { "Name", "EvbeRel" } };
                _Instance = new PWSynchroHubClient(url, proxyNom, headers);
            }
            return _Instance;
        }

        private PWSynchroHubClient(string url, string proxyName, Dictionary<string, string> headers) : base(url, proxyName, headers)
        {

        }

        /// <summary>
        /// Returns true only when the client is connected both before and after Invoke; any
        /// exception is written to the console and yields false.
        /// </summary>
        public bool Send(string tag, params object[] args)
        {
            bool resultat = false;
            try
            {
                if (!Connected)
                    Connect();

                bool wait = false;
                // Polls every 25 ms for at most 3000 ms, that is up to 120 sleeps, and stops early
                // as soon as Connected turns true.
                int _time = 3000;
                do
                {
                    if (Connected || _time <= 0)
                        wait = true;
                    else
                        System.Threading.Thread.Sleep(25);
                    _time -= 25;
                }
                while (!wait);




                if (Connected)
                {
                    Invoke(tag, args);
                    if (Connected)
                        resultat = true;

                }
                   
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return resultat;
        }
        
    }
}
