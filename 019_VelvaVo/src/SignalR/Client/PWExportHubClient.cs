/*
 * Provides one shared client for the export hub, built from the export service URL setting, the
 * hub name "baseHub" and a single "Name" header, all passed to the base hub client.
 */
using Microsoft.AspNet.SignalR.Client;
using VelvaVo.Properties;
using System.Collections.Generic;
using System.Windows;
using EvbeRel.SignalR;

namespace VelvaVo.SignalR.Client
{
    public class PWExportHubClient : PWBaseHubClient
    {
        private static PWExportHubClient _Instance { get; set; }

        public static PWExportHubClient Get()
        {
            // The instance is created on the first call only; later calls return the same object
            // and do not read the settings again.
            if (_Instance == null)
            {
                string serverUrl = Settings.Default.URLServiceExport;
                string hubName = "baseHub";
                Dictionary<string, string> headers = new Dictionary<string, string>(1);
                headers.Add("Name", "VelvaVo");

                _Instance = new PWExportHubClient(serverUrl, hubName, headers);
            }
            return _Instance;
        }

        PWExportHubClient(string url, string proxyName, Dictionary<string, string> headers) : base(url, proxyName, headers)
        {
        }
    }
}
