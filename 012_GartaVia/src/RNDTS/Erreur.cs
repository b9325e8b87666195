/*
 * Turns the API's error body into a flat list of MessageErreur. Json.NET fills httpCode, code,
 * message and erreurs by name and puts every other top-level property into content. After
 * deserialization, each of those values is parsed again as a ContentErreur. Its array-valued
 * properties give one MessageErreur per item, tagged with the property name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GartaVia.RNDTS
{
    public class Erreur
    {
        public int httpCode; //409
        public string code; //"ETABLISSEMENT_NOT_FOUND"
        public string message; //"Etablissement non trouvé"
        public List<MessageErreur> erreurs;

        //"content" est la collection d'erreur par mot clé
        [JsonExtensionData]
        public IDictionary<string, JToken> content { get; set; }
        /// <summary>
        /// Example: an extra property holding {"dateExpedition":[{"message":"obligatoire"}]} yields
        /// one MessageErreur with propriete dateExpedition and message obligatoire. Any erreurs
        /// array read from the body is replaced whenever content exists.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            try
            {
                if (content != null) //Si content est défini -> attribution des erreurs des fields au message d'erreur de l'objet principal
                {
                    erreurs = new List<MessageErreur>();
                    try
                    {
                        foreach (var kvp in content)
                        {
                            // A failure on one key is logged and ends the loop; messages gathered
                            // from earlier keys stay in the list.
                            Object o = JsonConvert.DeserializeObject(kvp.Value.ToString(), typeof(ContentErreur));
                            if (o != null && o is ContentErreur)
                                erreurs.AddRange((o as ContentErreur).messages);
                        }
                    }
                    catch(Exception e)
                    {
                        FichierLog.EcrireMessageFichierLog("Erreur.OnDeserialized Exception.", e.Message);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }

    public class ContentErreur
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Y { get; set; }
        public List<MessageErreur> messages { get; set; }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            try
            {
                if (Y != null) //Si Y est défini -> attribution des erreurs par field à un message pour l'objet
                {
                    messages = new List<MessageErreur>();
                    foreach (var kvp in Y)
                    {
                        String message = "";
                        try
                        {
                            // Non-array values are skipped. An item without a message entry
                            // throws; the exception is logged, and that key's remaining items are
                            // skipped.
                            if (kvp.Value.Type == JTokenType.Array)
                            {
                                foreach (var item in kvp.Value)
                                {
                                    message = item["message"].ToString();
                                    messages.Add(new MessageErreur { propriete = kvp.Key, message = message });
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FichierLog.EcrireMessageFichierLog("ContentErreur.OnDeserialized Exception.", e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }
    public class MessageErreur
    {
        public string propriete;
        public string message;
    }
}
