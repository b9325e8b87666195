using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Utils.API;

namespace EvbeRel.API
{
    /// <summary>
    /// Client du service de licences PWLicenceService (hub PWHub) : connexion d'un utilisateur (une place de la licence)
    /// ou du compte de service TaskUser, propriétés de la licence, utilisateurs connectés, redémarrage du service
    /// </summary>
    public class PWLicenceApi : EvbeRel.MVVM.Notify
    {
        #region instance
        internal static PWLicenceApi Instance { get; set; }

        private ModeApplication _ModeApplication;
        private int _FluxActuel;
        private int _NombreUtilisateurs;
        private int _NumeroSite;

        public HubConnection HubConnection { get; private set; }
        public IHubProxy UserHub { get; private set; }

        public static PWLicenceApi Get()
        {
            return Instance;
        }
        #endregion

        #region connexion
        /// <summary>
        /// Connexion au hub PWHub du service (non démarrée) : propriétés poussées par le service à chaque nouvelle clé
        /// </summary>
        internal void New(string adresse)
        {
            HubConnection = new HubConnection(adresse);
            UserHub = HubConnection.CreateHubProxy("PWHub");
            UserHub.On<Dictionary<string, object>>("setProperties", w => SetProperties(w));
            HubConnection.Closed += Connection_Closed;
        }

        /// <summary>
        /// Connecte le client créé par New (headers Name / Pwd / TaskUser lus par le service) ; faux sans service ou si refusé
        /// </summary>
        public static bool Connect(string user, string pwd, bool taskUser)
        {
            if (Instance == null || Instance.HubConnection == null)
                return false;

            Instance.HubConnection.Headers["Name"] = user;
            Instance.HubConnection.Headers["Pwd"] = pwd;
            Instance.HubConnection.Headers["TaskUser"] = taskUser.ToString();

            return Instance.SignalRConnection();
        }

        /// <summary>
        /// Démarre la connexion puis lit les propriétés de la licence
        /// </summary>
        public virtual bool SignalRConnection()
        {
            try
            {
                HubConnection.Start().Wait();
            }
            catch (Exception)
            {
                return false;
            }

            SetProperties(UserHub.Invoke<Dictionary<string, object>>("LicenceProperties", new List<string>()).Result);

            return true;
        }

        /// <summary>
        /// Connexion perdue : plus de licence, valeurs par défaut
        /// </summary>
        protected virtual void Connection_Closed()
        {
            SetProperties(null);
        }
        #endregion

        #region licence
        /// <summary>
        /// Propriétés de la licence envoyées par le service (entiers JSON en long), valeurs par défaut sans dictionnaire
        /// </summary>
        public virtual void SetProperties(Dictionary<string, object> result = null)
        {
            bool nul = result == null || result.Count <= 0;
            ModeApplication = nul ? ModeApplication.Inconnu : (ModeApplication)(long)result["ModeApplication"];
            FluxActuel = nul ? 0 : (int)(long)result["FluxActuel"];
            NombreUtilisateurs = nul ? 0 : (int)(long)result["NombreUtilisateurs"];
            NumeroSite = nul ? 0 : (int)(long)result["NumeroSite"];
        }

        public ModeApplication ModeApplication
        {
            get { return _ModeApplication; }
            set
            {
                _ModeApplication = value;
                Raise("ModeApplication");
            }
        }
        public int FluxActuel
        {
            get { return _FluxActuel; }
            set
            {
                _FluxActuel = value;
                Raise("FluxActuel");
            }
        }
        public int NombreUtilisateurs
        {
            get { return _NombreUtilisateurs; }
            set
            {
                _NombreUtilisateurs = value;
                Raise("NombreUtilisateurs");
            }
        }
        public int NumeroSite
        {
            get { return _NumeroSite; }
            set
            {
                _NumeroSite = value;
                Raise("NumeroSite");
            }
        }
        #endregion

        #region service
        /// <summary>
        /// Utilisateurs connectés au service (hors compte de service)
        /// </summary>
        public static List<string> getUsers()
        {
            return Instance.UserHub.Invoke<List<string>>("GetUsers").Result;
        }

        public static bool restartService()
        {
            return Instance.UserHub.Invoke<bool>("RestartService").Result;
        }

        /// <summary>
        /// Numéro de série de la machine du service (pour la clé)
        /// </summary>
        public static string serialNumber()
        {
            return Instance.UserHub.Invoke<string>("SerialNumber").Result;
        }

        /// <summary>
        /// Nouvelle clé de licence : vrai si le service l'accepte (il pousse alors les nouvelles propriétés)
        /// </summary>
        public static bool setKey(string key)
        {
            return Instance.UserHub.Invoke<bool>("SetKey", key).Result;
        }

        /// <summary>
        /// Propriétés de la licence lues au service (toutes sans noms)
        /// </summary>
        public static Dictionary<string, object> getProperties(List<string> names)
        {
            return Instance.UserHub.Invoke<Dictionary<string, object>>("LicenceProperties", names).Result;
        }
        #endregion

        #region postes
        /// <summary>
        /// Ponts (WayPoints) du poste gardés par le service (PostWayPoint.json) ; null pour un poste qu'il ne connaît pas
        /// </summary>
        public static List<int> getPostWayPoints(int? poste)
        {
            JObject config = Instance.UserHub.Invoke<JObject>("WayPoints", poste).Result;
            return config == null ? null : config["WayPoints"].Select(w => (int)w["Id"]).ToList();
        }

        /// <summary>
        /// Enregistre au service les ponts du poste, créé (numéroté par le service) s'il ne le connaît pas ; rend son numéro, null si refusé
        /// </summary>
        public static int? setPostWayPoints(int? poste, List<int> ponts)
        {
            if (getPostWayPoints(poste) == null)
                poste = (int?)Instance.UserHub.Invoke<JObject>("GetPostConfig", (int?)null).Result["Post"];
            return Instance.UserHub.Invoke<bool>("SetPostConfig", new { Post = poste, WayPoints = ponts.Select(w => new { Id = w }) }).Result ? poste : null;
        }
        #endregion
    }

    public static class PWLicenceApi<T> where T : PWLicenceApi, new()
    {
        /// <summary>
        /// Nouveau client du service à l'adresse url:port (sans url : aucune connexion, valeurs par défaut)
        /// </summary>
        public static T New(string url, int port, bool https)
        {
            T api = new T();

            if (url != null)
                api.New(string.Format("{0}://{1}:{2}/", https ? "https" : "http", url, port));

            api.SetProperties(null);
            PWLicenceApi.Instance = api;

            return api;
        }
    }
}
