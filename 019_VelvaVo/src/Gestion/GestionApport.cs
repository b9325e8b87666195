/*
 * Holds one shared HTTP listener for apports, built from the ';'-separated prefixes in
 * PrefixeHTTPApport, and forwards read plates to UrlApportImmatriculation as JSON. GetInstance
 * builds the instance once under verrou. Dispose stops the listener, sets Active false and clears
 * the instance, so a later GetInstance rebuilds it from the current settings.
 */
using VelvaVo.Evenements;
using VelvaVo.HTTP;
using VelvaVo.Properties;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Web.Script.Serialization;

namespace VelvaVo.Gestion
{
    /// <summary>
    /// Apports : écouteur HTTP ListenerHTTPApport (préfixes PrefixeHTTPApport) et envoi des immatriculations lues (UrlApportImmatriculation)
    /// </summary>
    public class GestionApport : IDisposable
    {
        #region Variables

        /// <summary>
        /// Shared instance, guarded by verrou in both GetInstance and Dispose.
        /// </summary>
        private static GestionApport instance;
        private static readonly object verrou = new object();

        /// <summary>
        /// Null when no prefix is configured, after Dispose, or when building it threw.
        /// </summary>
        private ListenerHTTPApport listenerHTTP;

        public bool Active { get; private set; }

        #endregion

        #region Constructeur

        public static GestionApport GetInstance()
        {
            lock (verrou)
            {
                if (instance == null)
                    instance = new GestionApport();
                return instance;
            }
        }

        private GestionApport()
        {
            try
            {
                if (!String.IsNullOrEmpty(Settings.Default.PrefixeHTTPApport))
                {
                    // Split on ';': "a;b" gives two prefixes, and a trailing ';' adds an empty
                    // one.
                    listenerHTTP = new ListenerHTTPApport(Settings.Default.PrefixeHTTPApport.Split(';'));
                    // Set only after the listener is built, so an exception there leaves Active
                    // false.
                    Active = true;
                }
            }
            catch (Exception e)
            {
                // Failures are logged, not thrown, so GetInstance still returns and caches an
                // inactive instance.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }

        public void Dispose()
        {
            lock (verrou)
            {
                if (listenerHTTP != null)
                {
                    listenerHTTP.Dispose();
                    listenerHTTP = null;
                }
                Active = false;
                // Only the cached instance is cleared, not another one built since.
                if (instance == this)
                    instance = null;
            }
        }

        #endregion

        /// <summary>
        /// Envoie aux apports l'immatriculation lue : POST {"Immatriculation": "..."}
        /// </summary>
        public void SendImmatriculation(string immatriculation)
        {
            // Nothing is sent when the URL is unset or the plate is null or empty; a
            // whitespace-only plate is still sent, trimmed to "".
            if (String.IsNullOrEmpty(Settings.Default.UrlApportImmatriculation) || String.IsNullOrEmpty(immatriculation))
                return;
            // For " AB-123-CD " the body is {"Immatriculation":"AB-123-CD"}.
            string json = new JavaScriptSerializer().Serialize(new { Immatriculation = immatriculation.Trim() });
            // The call's result isn't used here.
            ClientHTTP.PostAsync(Settings.Default.UrlApportImmatriculation, new StringContent(json, Encoding.UTF8, "application/json"));
        }
    }
}
