using EvbeRel.API;
using EvbeRel.Repositories;
using EvbeRel.SignalR;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;

namespace EvbeRel
{
    internal class PWServiceSynchroApiV2 : PWBaseHubClient
    {
        private static PWServiceSynchroApiV2 _Instance { get; set; }
        public static PWServiceSynchroApiV2 Get()
        {
            if (_Instance == null)
            {
                string url = SettingsPropertiesApi.getProperty<string>("UrlSynchro");
                int port = SettingsPropertiesApi.getProperty<int>("PortSynchro");

                // Construction et écriture de l'adresse du serveur Hub
                if (url.Length > 0)
                    url = $"{"http://"}{url}:{port}/";
                else
                    url = "";

                // constante du proxy name = BaseHub (doit être identique coté Synchro Server)
                string proxyName = "BaseHub";
                // constantes des headers
                Dictionary<string, string> headers = new Dictionary<string, string>(1);
                // indique le nom de l'application
                headers.Add("Name", "EvbeRel");
                // etablir l'instance du client pour la facade à partir de l'Url, de l'alias, et du proxy name;
                _Instance = new PWServiceSynchroApiV2(url, proxyName, headers);

                if (url.Length > 0 && port > 0)
                    _Instance.IsEnabled = true;
            }
            return _Instance;
        }
        public bool IsEnabled { get; private set; } = false;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="url">indique l'url du service</param>
        /// <param name="proxyName">indique l'alias du serveur</param>
        /// <param name="headers">indique le nom de l'application</param>
        private PWServiceSynchroApiV2(string url, string proxyName, Dictionary<string, string> headers)
            : base(url, proxyName, headers)
        {
        }
    }
}
