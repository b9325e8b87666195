/*
 * Wraps an HttpListener that is bound to the given URL prefixes and started as soon as an instance
 * is built, and offers static helpers that turn a JSON request body into a flat string dictionary
 * and look up values in it by key regardless of case. Derived classes share the listener, a task
 * field and a stop flag; Dispose sets the flag before it stops the listener.
 */
using VelvaVo.Evenements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace VelvaVo.HTTP
{
    public abstract class ListenerHTTP : IDisposable
    {
        #region Methodes

        protected HttpListener listener;

        protected Task taskListener;

        protected bool stopTask;

        /// <summary>
        /// Start runs inside the constructor, so a bad prefix or a failed start throws out of it
        /// and no instance is returned; a null array throws in the loop.
        /// </summary>
        public ListenerHTTP(String[] prefixes)
        {
            listener = new HttpListener();
            // Add the prefixes.
            foreach (String s in prefixes)
            {
                listener.Prefixes.Add(s);
            }
            listener.Start();
        }

        public void Dispose()
        {
            stopTask = true;

            listener.Stop();
        }

        #region KeyValues

        /// <summary>
        /// Only a top-level JSON object yields pairs; an array, a scalar, empty text or invalid
        /// JSON gives an empty dictionary, because any exception is swallowed and whatever was
        /// collected so far is returned.
        /// </summary>
        public static Dictionary<string, string> getKeysValues(string documents)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                object request = js.Deserialize(documents, typeof(object));
                if (request != null)
                {
                    if (request is Dictionary<string, object>)
                    {
                        foreach (KeyValuePair<string, object> kvp in request as Dictionary<string, object>)
                        {
                            // Values are stored through ToString, so {"n":5} gives "n" mapped to
                            // "5"; a JSON null value throws here, which ends the loop but keeps
                            // the pairs already added.
                            keyValuePairs.Add(kvp.Key, kvp.Value.ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return keyValuePairs;
        }
        /// <summary>
        /// Parses the whole document again on every call, so several lookups on one body are
        /// cheaper through the dictionary overload.
        /// </summary>
        public static string getValue(string documents, string key)
        {
            Dictionary<string, string> keyValuePairs = getKeysValues(documents);
            string value = null;
            if (keyValuePairs != null && key != null)
            {
                try
                {
                    // Both sides are upper-cased, so "id" matches "ID"; with no match
                    // FirstOrDefault returns a default pair whose Value is null.
                    value = keyValuePairs.FirstOrDefault(w => w.Key.ToUpper() == key.ToUpper()).Value;
                }
                catch (Exception) { }
            }
            return value;
        }
        public static string getValue(Dictionary<string, string> keyValuePairs, string key)
        {
            string value = null;
            if (keyValuePairs != null && key != null)
            {
                try
                {
                    value = keyValuePairs.FirstOrDefault(w => w.Key.ToUpper() == key.ToUpper()).Value;
                }
                catch (Exception) { }
            }
            return value;
        }
        #endregion

        #endregion
    }
}
