/*
 * Carries the outcome of one API call: the status, the parsed object or the parsed error, and any
 * exception.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;

namespace GartaVia.RNDTS
{
    public class RNDTSResponse
    {
        /// <summary>
        /// Defaults to OK, so a response nobody filled in reads as a success with a null
        /// objetRetour.
        /// </summary>
        public System.Net.HttpStatusCode statusCode { get; private set; } = System.Net.HttpStatusCode.OK;
        public Exception exception { get; private set; } = null;
        public string erreur { get; private set; } = "";

        public object objetRetour { get; private set; } = null;
        public Erreur objetErreur { get; private set; } = null;
        public void setErreur(HttpStatusCode statusCode, string erreur)
        {
            this.statusCode = statusCode;
            this.erreur = erreur;
            try
            {
                Object o = JsonConvert.DeserializeObject(erreur, typeof(Erreur));
                if (o != null && o is Erreur)
                {
                    objetErreur = o as Erreur;
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// ExpectationFailed marks a local failure; erreur stays empty and objetErreur stays null.
        /// </summary>
        public void setException(System.Exception ex)
        {
            exception = ex;
            statusCode = System.Net.HttpStatusCode.ExpectationFailed;
        }
        public void setReponse<T>(HttpStatusCode statusCode, String reponse) where T : class
        {
            if (statusCode == System.Net.HttpStatusCode.OK || statusCode == System.Net.HttpStatusCode.Created || statusCode == System.Net.HttpStatusCode.Accepted)
            {
                this.statusCode = statusCode;
                try
                {
                    // T must expose a public static getFromJson(string). Without one, objetRetour
                    // stays null while the status still shows success. If the method throws, the
                    // body is kept as an ExpectationFailed error instead.
                    var methodInfo = typeof(T).GetMethod("getFromJson");
                    if (methodInfo != null)
                    {
                        objetRetour = methodInfo.Invoke(null, new object[] { reponse });
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        setErreur(System.Net.HttpStatusCode.ExpectationFailed, reponse);
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                }
            }
            else
            {
                // Non-success codes skip parsing into T and go straight to setErreur.
                setErreur(statusCode, reponse);
            }
        }
    }
}
