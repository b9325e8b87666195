/*
 * Builds outgoing non-dangerous waste records from a weighing (FHPesees) and exchanges incoming
 * and outgoing records with the RNDTS REST API. AjoutDechet lets
 * DechetNonDangereux.getDechetNonDangereux pick the record type and POSTs it. The Modification
 * methods GET the stored record, refresh it from the weighing or rebuild it, then PUT it back. The
 * Lecture methods GET lists or single records. Every request goes through Get, Post or Put, which
 * open a client with creerClient and pass the reply to traiterReponse to fill an RNDTSResponse.
 * Base URL, API key and establishment identifier come from the activity's ParametrageRNDTS
 * settings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace GartaVia.RNDTS
{
    /// <summary>
    /// Outgoing record sent to and read back from the dechets-non-dangereux-sortants endpoints. The
    /// [Required] marks matter only to DataAnnotations validation. Serialization ignores them, and
    /// contenuJson simply leaves out any field that is null.
    /// </summary>
    public class DechetNonDangereuxSortant : DechetNonDangereux
    {
        /// <summary>
        /// Held as text in yyyy-MM-dd form, as written by affectationDonneesDechetSortant, so it
        /// serializes without a time part.
        /// </summary>
        [Required]
        public String dateExpedition;
        [Required]
        public Destinataire destinataire;
        [Required]
        public EtablissementOrigine etablissementOrigine;
        /// <summary>
        /// Copied as a string from the configured source; nothing here checks it against
        /// eQualification or against the values listed beside it.
        /// </summary>
        [Required]
        public String codeQualification; //code qualification(enum de valeurs possibles = E13 (ELIMINATION)              R12 (RECYCLAGE), R2 (REUTILISATION), R3 (VALORISATION) )

        /// <summary>
        /// Json.NET uses this public parameterless constructor in getFromJson, so it must stay
        /// public for records read back from the API to be built.
        /// </summary>
        public DechetNonDangereuxSortant() : base()
        {
            
        }

        /// <summary>
        /// RNDTSResponse.setReponse finds this method by name through reflection, so the name and
        /// the static string-to-object signature must not change. A null json or a JSON null gives
        /// null. Malformed JSON throws, and setReponse turns that into an ExpectationFailed error.
        /// </summary>
        public static DechetNonDangereuxSortant getFromJson(String json)
        {
            DechetNonDangereuxSortant d = null;
            if(json != null)
            {
                Object o = Newtonsoft.Json.JsonConvert.DeserializeObject(json, typeof(DechetNonDangereuxSortant));
                if (o != null && o is DechetNonDangereuxSortant)
                    d = o as DechetNonDangereuxSortant;
            }
            return d;
        }
        /// <summary>
        /// The base constructor runs first and fills the shared fields from the weighing; the
        /// outgoing fields are added after it.
        /// </summary>
        public DechetNonDangereuxSortant(EvbeRel.Work.FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux) : base(pesee, parametrageDechetNonDangereux)
        {
            affectationDonneesDechetSortant(pesee, parametrageDechetNonDangereux);
        }

        /// <summary>
        /// Refreshes a record fetched from the API with the weighing's current values, shared
        /// fields first, then outgoing ones. ModificationDechetSortant calls it just before the
        /// PUT.
        /// </summary>
        public void UpdateDechetSortant(EvbeRel.Work.FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            affectationDonneesDechet(pesee, parametrageDechetNonDangereux);
            affectationDonneesDechetSortant(pesee, parametrageDechetNonDangereux);
        }

        enum eQualification
        {
            ELIMINATION,
            RECYCLAGE,
            REUTILISATION,
            VALORISATION,
        };

        /// <summary>
        /// Each outgoing field is read from the weighing through the matching DonneesSortant entry
        /// of the activity settings. All four fields are assigned on every call, so an update
        /// replaces date, destinataire, origin and qualification with what the weighing yields now.
        /// </summary>
        public void affectationDonneesDechetSortant(EvbeRel.Work.FHPesees pesee, ParametrageDechetNonDangereux parametrageDechetNonDangereux)
        {
            // A value that is not a DateTime, including null, falls back to today's local date.
            // Only the date part is kept, so a weighing value at any time of day becomes its
            // yyyy-MM-dd day.
            dateExpedition = ((getValeur(pesee, parametrageDechetNonDangereux.DonneesSortant.dateExpedition) as DateTime?) ?? DateTime.Now).ToString("yyyy-MM-dd");
            // Arguments are positional: adresseDestination, raisonSociale, numeroIdentification,
            // the inline Adresse (codePostal, commune, libelle, pays), then type. Reordering the
            // getValeurString calls silently swaps values between fields.
            destinataire = Destinataire.getNewObjectOrNull(getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_adresseDestination),
                                                    getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_raisonSociale),
                                                    getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_numeroIdentification),
                                                    Adresse.getNewObjectOrNull(getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_adresse_codePostal),
                                                                               getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_adresse_commune),
                                                                               getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_adresse_libelle),
                                                                               getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_adresse_pays)),
                                                    getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.destinataire_type));


            // Same pattern for the origin site: adressePriseEnCharge first, then an Adresse built
            // from codePostal, commune, libelle and pays in that order.
            etablissementOrigine = EtablissementOrigine.getNewObjectOrNull(getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.etablissementOrigine_adressePriseEnCharge),
                                                                            Adresse.getNewObjectOrNull(getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.etablissementOrigine_adresse_codePostal),
                                                                                getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.etablissementOrigine_adresse_commune),
                                                                                getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.etablissementOrigine_adresse_libelle),
                                                                                getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.etablissementOrigine_adresse_pays)));


            codeQualification = getValeurString(pesee, parametrageDechetNonDangereux.DonneesSortant.codeQualification);
        }

        public bool controleCoheranceDonnees()
        {
            bool bRetour = false;
            return bRetour;
        }
    }

    /// <summary>
    /// Static entry points for the RNDTS API. The endpoint methods look up the activity's settings
    /// through ParametrageRNDTS.GetInstance().GetParametrageActivite once for each of UrlBase,
    /// UserKey and IdEtablissement.
    /// </summary>
    public static class Interface
    {

        /// <summary>
        /// Reads incoming records created between two days. Both dates are cut to yyyy-MM-dd and
        /// get the same fixed percent-encoded time suffix, so their time of day is ignored. With
        /// pageSize=10 and no page number in the query, at most ten records come back, oldest
        /// createdDate first.
        /// </summary>
        public static RNDTSResponse LectureListeDechetEntrant(DateTime dtDebut, DateTime dtFin, string PAActiviteId)
        {
            String parametres = "filters=createdDate%3E%3D" + dtDebut.ToString("yyyy-MM-dd") + "T00%3A00%3A00%2B01%3A00%3BcreatedDate%3C%3D" +
                            dtFin.ToString("yyyy-MM-dd") + "T00%3A00%3A00%2B01%3A00&order=ASC&pageSize=10&sort=createdDate";
            return GetListeDechetEntrant(ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).IdEtablissement, parametres); 
        }


        /// <summary>
        /// Same query as LectureListeDechetEntrant, sent to the outgoing list. The filter string is
        /// written out twice, so a change to one must be copied to the other.
        /// </summary>
        public static RNDTSResponse LectureListeDechetSortant(DateTime dtDebut, DateTime dtFin, string PAActiviteId)
        {
            String parametres = "filters=createdDate%3E%3D" + dtDebut.ToString("yyyy-MM-dd") + "T00%3A00%3A00%2B01%3A00%3BcreatedDate%3C%3D" +
                            dtFin.ToString("yyyy-MM-dd") + "T00%3A00%3A00%2B01%3A00&order=ASC&pageSize=10&sort=createdDate";
            return GetListeDechetSortant(ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).IdEtablissement, parametres);
        }

        public static RNDTSResponse LectureDechetEntrant(int annee, String id, String PAActiviteId)
        {
            return GetDechetEntrant(ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(PAActiviteId).IdEtablissement, annee, id);
        }


        /// <summary>
        /// Creates a record from a weighing. The tuple's second item tells the caller which kind
        /// was posted: 1 for incoming, 2 for outgoing. When getDechetNonDangereux returns null, the
        /// result is NotImplemented with null. For any other subtype nothing is sent, and the fresh
        /// response, whose status defaults to OK, comes back with null.
        /// </summary>
        public static Tuple<RNDTSResponse, int?> AjoutDechet(EvbeRel.Work.FHPesees pesees)
        {
            RNDTSResponse ret = new RNDTSResponse();
            int? typeDechet = null;
            var dechetNonDangereux = DechetNonDangereux.getDechetNonDangereux(pesees);
            if (dechetNonDangereux != null)
            {
                if (dechetNonDangereux is DechetNonDangereuxEntrant)
                {
                    typeDechet = 1;     //Un déchet Entrant
                    ret = PostDechetEntrant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, dechetNonDangereux as DechetNonDangereuxEntrant);
                }
                else if (dechetNonDangereux is DechetNonDangereuxSortant)
                {
                    typeDechet = 2;     //Un déchet Sortant
                    ret = PostDechetSortant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, dechetNonDangereux as DechetNonDangereuxSortant);
                }
            }
            else
            {
                // NotImplemented is not a success code, so setReponse hands the text to setErreur.
                // The text lands in erreur, and objetErreur is set only if it parses as an Erreur.
                ret.setReponse<RNDTSResponse>(System.Net.HttpStatusCode.NotImplemented, "Non applicable");
            }
            return new Tuple<RNDTSResponse, int?>(ret, typeDechet);
        }

        /// <summary>
        /// Reads a named member of objetRetour by reflection, so callers can pick a value out of
        /// any response without knowing its type. For example, param "dateExpedition" on a
        /// DechetNonDangereuxSortant finds no property, then finds the public field and returns its
        /// yyyy-MM-dd string. A null response, an empty name, a null objetRetour, an unknown name
        /// or any reflection exception gives null.
        /// </summary>
        public static object getValueResponse(RNDTSResponse reponse, string param)
        {
            object obj = null;
            if (reponse != null && !String.IsNullOrEmpty(param))
            {
                if (reponse.objetRetour != null)
                {
                    try
                    {
                        // GetProperty(string) matches public properties case-sensitively. More
                        // than one match throws AmbiguousMatchException, which the outer catch
                        // turns into null.
                        var proprieteInfo = reponse.objetRetour.GetType().GetProperty(param);
                        if (proprieteInfo != null)
                        {
                            obj = proprieteInfo.GetValue(reponse.objetRetour);
                        }
                        else
                        {
                            // Fields are reached only here, since GetProperty ignores them;
                            // DechetNonDangereuxSortant exposes its data as public fields.
                            var membersInfo = reponse.objetRetour.GetType().GetMember(param);
                            if (membersInfo != null && membersInfo.FirstOrDefault() != null)
                            {
                                switch (membersInfo.FirstOrDefault().MemberType)
                                {
                                    case System.Reflection.MemberTypes.Field:
                                        obj = ((System.Reflection.FieldInfo)membersInfo.FirstOrDefault()).GetValue(reponse.objetRetour);
                                        break;
                                    case System.Reflection.MemberTypes.Property:
                                        // An indexed property needs index arguments, so GetValue
                                        // without them throws TargetParameterCountException. That
                                        // exception is swallowed and null is returned.
                                        try
                                        {
                                            return ((System.Reflection.PropertyInfo)membersInfo.FirstOrDefault()).GetValue(reponse.objetRetour, null);
                                        }
                                        catch (System.Reflection.TargetParameterCountException )
                                        {
                                            /*... Cas d'une propriété de type ... -> exclue...*/
                                        }
                                        break;
                                }
                            }
                        }

                    }
                    catch (Exception) { }
                }
            }
            return obj;
        }

        /// <summary>
        /// Modifie un déchet entrant à partir d'une Pesée
        /// année - numéro de l'année de la date du déchet entrant. (Paramêtre du fichier requête)
        /// id - Numéro du déchet (Paramêtre du fichier requête)
        /// pesees - pesée du registre
        /// </summary>
        public static RNDTSResponse ModificationDechetEntrant(int annee, string id, EvbeRel.Work.FHPesees pesees)
        {
            RNDTSResponse ret = new RNDTSResponse();
            DechetNonDangereuxEntrant dechetEntrant = null;
            if (ParametrageRNDTS.GetInstance() != null && pesees != null && pesees.PAActivite.Id != null)
            {
                ParametrageDechetNonDangereux parametrageDechetNonDangereux = ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id);
                if (parametrageDechetNonDangereux != null)
                {
                    // The stored record is fetched first so that the PUT carries its server-side
                    // data, refreshed by the weighing. Any failed fetch, whether a timeout, an
                    // error status or an unexpected body type, falls back to a record built only
                    // from the weighing, and the PUT still goes ahead.
                    RNDTSResponse dechetTmp = GetDechetEntrant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, annee, id); 
                    if (dechetTmp.statusCode == System.Net.HttpStatusCode.OK && dechetTmp.objetRetour is DechetNonDangereuxEntrant)
                    {
                        dechetEntrant = dechetTmp.objetRetour as DechetNonDangereuxEntrant;
                        dechetEntrant.UpdateDechetEntrant(pesees, parametrageDechetNonDangereux);
                    }
                    else
                        dechetEntrant = new DechetNonDangereuxEntrant(pesees, parametrageDechetNonDangereux);
                }
            }
            // dechetEntrant stays null only when the settings, the weighing or its activity id are
            // missing. In that case nothing is sent and the result is NotImplemented.
            if (dechetEntrant != null)
            {
                ret = PutDechetEntrant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, annee, id, dechetEntrant);
            }
            else
            {
                ret.setReponse<RNDTSResponse>(System.Net.HttpStatusCode.NotImplemented, "Non applicable");
            }
            return ret;
        }

        /// <summary>
        /// Modifie un déchet Sortantt à partir d'une Pesée
        /// année - numéro de l'année de la date du déchet Sortantt. (Paramêtre du fichier requête)
        /// id - Numéro du déchet (Paramêtre du fichier requête)
        /// pesees - pesée du registre
        /// </summary>
        public static RNDTSResponse ModificationDechetSortant(int annee, string id, EvbeRel.Work.FHPesees pesees)
        {
            RNDTSResponse ret = new RNDTSResponse();
            DechetNonDangereuxSortant dechetSortant = null;
            if (ParametrageRNDTS.GetInstance() != null && pesees != null && pesees.PAActivite.Id != null)
            {
                ParametrageDechetNonDangereux parametrageDechetNonDangereux = ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id);
                if (parametrageDechetNonDangereux != null)
                {

                    // Same fetch-then-refresh-or-rebuild sequence as ModificationDechetEntrant,
                    // using the outgoing endpoints and UpdateDechetSortant.
                    RNDTSResponse dechetTmp = GetDechetSortant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, annee, id); 
                    if (dechetTmp.statusCode == System.Net.HttpStatusCode.OK && dechetTmp.objetRetour is DechetNonDangereuxSortant)
                    {
                        dechetSortant = dechetTmp.objetRetour as DechetNonDangereuxSortant;
                        dechetSortant.UpdateDechetSortant(pesees, parametrageDechetNonDangereux);
                    }
                    else
                        dechetSortant = new DechetNonDangereuxSortant(pesees, parametrageDechetNonDangereux);
                }
            }
            if (dechetSortant != null)
            {
                ret = PutDechetSortant(ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UrlBase, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).UserKey, ParametrageRNDTS.GetInstance().GetParametrageActivite(pesees.PAActivite.Id).IdEtablissement, annee, id, dechetSortant); 
            }
            else
            {
                ret.setReponse<RNDTSResponse>(System.Net.HttpStatusCode.NotImplemented, "Non applicable");
            }
            return ret;
        }

        /// <summary>
        /// Builds a fresh client for a single request; callers wrap it in using, so it is disposed
        /// after each call. The two custom headers carry the API key and the establishment
        /// identifier on every request made with it.
        /// </summary>
        private static HttpClient creerClient(string urlBase, string userKey, string idEtablissement)
        {
            HttpClient client = new HttpClient();
            // The request paths passed to Get, Post and Put are relative, so they resolve against
            // this address by standard URI rules. If urlBase has a path that does not end with a
            // slash, its last segment is replaced rather than kept.
            client.BaseAddress = new Uri(urlBase);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add("X-API-KEY", userKey);
            client.DefaultRequestHeaders.Add("X-ETABLISSEMENT-NUMERO-IDENTIFICATION", idEtablissement);
            return client;
        }

        /// <summary>
        /// Blocks until the body is read, then files it by status. 200, 201 and 202 go to
        /// setReponse&lt;T&gt;, which builds objetRetour through T.getFromJson. Every other status
        /// goes to setErreur, which tries to read the body as an Erreur.
        /// </summary>
        private static void traiterReponse<T>(RNDTSResponse ret, HttpResponseMessage reponse) where T : class
        {
            String contenu = reponse.Content.ReadAsStringAsync().Result;
            Console.WriteLine(contenu);
            if (contenu == null)
                ret.setErreur(reponse.StatusCode, "");
            else if (reponse.StatusCode == System.Net.HttpStatusCode.OK || reponse.StatusCode == System.Net.HttpStatusCode.Created || reponse.StatusCode == System.Net.HttpStatusCode.Accepted)
                ret.setReponse<T>(reponse.StatusCode, contenu);
            else
                ret.setErreur(reponse.StatusCode, contenu);
        }

        /// <summary>
        /// Serializes with indentation and drops null members, so unset fields are absent from the
        /// request body rather than sent as null.
        /// </summary>
        private static StringContent contenuJson(object obj)
        {
            String json = JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// T only selects which getFromJson builds objetRetour. A T without a public static
        /// getFromJson leaves objetRetour null even on success. Any exception, such as a timeout or
        /// an unreachable host, becomes an ExpectationFailed status through setException.
        /// </summary>
        private static RNDTSResponse Get<T>(string requestUri, string urlBase, string userKey, string idEtablissement) where T : class
        {
            RNDTSResponse ret = new RNDTSResponse();
            try
            {
                using (HttpClient client = creerClient(urlBase, userKey, idEtablissement))
                {
                    // The 10-second limit applies to reads only; Post and Put keep HttpClient's
                    // default timeout of 100 seconds.
                    client.Timeout = TimeSpan.FromSeconds(10);
                    traiterReponse<T>(ret, client.GetAsync(requestUri).Result);
                }
            }
            catch (Exception e)
            {
                ret.setException(e);
            }
            return ret;
        }

        /// <summary>
        /// The body is sent as JSON through contenuJson. On success the reply is parsed back as the
        /// same type T.
        /// </summary>
        private static RNDTSResponse Post<T>(string requestUri, string urlBase, string userKey, string idEtablissement, T obj) where T : class
        {
            RNDTSResponse ret = new RNDTSResponse();
            try
            {
                using (HttpClient client = creerClient(urlBase, userKey, idEtablissement))
                {
                    traiterReponse<T>(ret, client.PostAsync(requestUri, contenuJson(obj)).Result);
                }
            }
            catch (Exception e)
            {
                ret.setException(e);
            }
            return ret;
        }

        private static RNDTSResponse Put<T>(string requestUri, string urlBase, string userKey, string idEtablissement, T obj) where T : class
        {
            RNDTSResponse ret = new RNDTSResponse();
            try
            {
                using (HttpClient client = creerClient(urlBase, userKey, idEtablissement))
                {
                    traiterReponse<T>(ret, client.PutAsync(requestUri, contenuJson(obj)).Result);
                }
            }
            catch (Exception e)
            {
                ret.setException(e);
            }
            return ret;
        }

        /// <summary>
        /// annee and id become the last two path segments, so they must match the record fetched in
        /// ModificationDechetEntrant.
        /// </summary>
        private static RNDTSResponse PutDechetEntrant(string urlBase, string userKey, string idEtablissement, int annee, string id, DechetNonDangereuxEntrant dechet)
        {
            return Put<DechetNonDangereuxEntrant>("api/public/v1/dechets-non-dangereux-entrants/" + annee.ToString() + "/" + id, urlBase, userKey, idEtablissement, dechet);
        }

        private static RNDTSResponse PutDechetSortant(string urlBase, string userKey, string idEtablissement, int annee, string id, DechetNonDangereuxSortant dechet)
        {
            return Put<DechetNonDangereuxSortant>("api/public/v1/dechets-non-dangereux-sortants/" + annee.ToString() + "/" + id, urlBase, userKey, idEtablissement, dechet);
        }

        private static RNDTSResponse GetDechetSortant(string urlBase, string userKey, string idEtablissement, int annee, string id)
        {
            return Get<DechetNonDangereuxSortant>("api/public/v1/dechets-non-dangereux-sortants/" + annee.ToString() + "/" + id, urlBase, userKey, idEtablissement);
        }

        private static RNDTSResponse GetDechetEntrant(string urlBase, string userKey, string idEtablissement, int annee, string id)
        {
            return Get<DechetNonDangereuxEntrant>("api/public/v1/dechets-non-dangereux-entrants/" + annee.ToString() + "/" + id, urlBase, userKey, idEtablissement);
        }

        /// <summary>
        /// The list type differs from the single-record type, so objetRetour is filled only if
        /// ListeDechetsNonDangereuxSortant has its own getFromJson.
        /// </summary>
        private static RNDTSResponse GetListeDechetSortant(string urlBase, string userKey, string idEtablissement, string parametres)
        {
            return Get<ListeDechetsNonDangereuxSortant>("api/public/v1/dechets-non-dangereux-sortants?" + parametres, urlBase, userKey, idEtablissement);
        }

        private static RNDTSResponse GetListeDechetEntrant(string urlBase, string userKey, string idEtablissement, string parametres)
        {
            return Get<ListeDechetsNonDangereuxEntrant>("api/public/v1/dechets-non-dangereux-entrants?" + parametres, urlBase, userKey, idEtablissement);
        }

        private static RNDTSResponse PostDechetSortant(string urlBase, string userKey, string idEtablissement, DechetNonDangereuxSortant dechet)
        {
            return Post<DechetNonDangereuxSortant>("api/public/v1/dechets-non-dangereux-sortants", urlBase, userKey, idEtablissement, dechet);
        }

        private static RNDTSResponse PostDechetEntrant(string urlBase, string userKey, string idEtablissement, DechetNonDangereuxEntrant dechet)
        {
            return Post<DechetNonDangereuxEntrant>("api/public/v1/dechets-non-dangereux-entrants", urlBase, userKey, idEtablissement, dechet);
        }

    }
}
