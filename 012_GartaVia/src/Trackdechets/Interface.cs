using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GartaVia.Trackdechets
{
    // Liste des fonctions API : https://developers.trackdechets.beta.gouv.fr/docs/reference/api_reference/api_fonctions_REST

    public static class Interface
    {
        /// <summary>
        /// URL de base pour accéder à l'API Trackdechets
        /// </summary>
        private static string _urlBase = "https://api.sandbox.trackdechets.beta.gouv.fr/";
        /// <summary>
        /// Each call builds a fresh client from this value, so a change applies from the next
        /// request on.
        /// </summary>
        public static string urlBase { get { return _urlBase; } set { _urlBase = value; } }

        /// <summary>
        /// Clef API pour accéder à l'API Trackdechets
        /// </summary>
        private static string _userKey = "<API_KEY>";
        /// <summary>
        /// The getter is private so the key can be set from outside but read only here, where it
        /// goes into the Bearer header.
        /// </summary>
        public static string userKey { private get { return _userKey; } set { _userKey = value; } }

        /// <summary>
        /// Informations d'identification de l'usager
        /// </summary>
        public static Reponse<User> QuiSuisJe()
        {
            // ResponseQueriesMe must expose exactly one property typed User; that property's name
            // becomes the root GraphQL field.
            return SendQuery<ResponseQueriesMe, User>();
        }

        /// <summary>
        /// Liste des éco-organismes
        /// </summary>
        public static Reponse<List<EcoOrganisme>> GetEcoOrganismes()
        {
            // ResponseQueriesEcoOrganismes must expose a property typed exactly
            // List<EcoOrganisme>; its name is the queried field.
            return SendQueryList<ResponseQueriesEcoOrganismes, EcoOrganisme>();
        }

        /// <summary>
        /// Création d'une BSD
        /// </summary>
        public static void MutationCreateFormBSD()
        {

            //1. Initialisation et paramétrage de l’interface

#pragma warning disable CA1416 // Valider la compatibilité de la plateforme

            try
            {
                var clientGraphQLHttp = new GraphQLHttpClient(urlBase, new NewtonsoftJsonSerializer());
                // Headers are cleared first so the Authorization header added next is the only
                // default header sent.
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Clear();
                // The key is read at every call, so setting userKey takes effect on the next
                // request without rebuilding anything.
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + userKey);

                GraphQLRequest graphQLRequest = new GraphQLRequest();
                // The selection asks only for id and status, so the reply can only fill those two
                // fields of Form.
                graphQLRequest.Query = @"mutation CreateForm($createFormInput: CreateFormInput!) {
                            createForm(createFormInput: $createFormInput) {
                                id
                                status
                            }
                        }";

                // The variables are a fixed JSON string and the method takes no parameters, so
                // every call sends this same form.
                graphQLRequest.Variables = @"{
  ""createFormInput"": {
    ""emitter"": {
                        ""type"": ""PRODUCER"",
      ""workSite"": {
                            ""address"": ""5 rue du chantier"",
        ""postalCode"": ""75010"",
        ""city"": ""Paris"",
        ""infos"": ""Site de stockage de boues""
      },
      ""company"": {
                            ""siret"": ""00000000006633"",
        ""name"": ""Test Societe Exemple"",
        ""address"": ""Adresse test"",
        ""contact"": ""Jean EXEMPLE"",
        ""phone"": ""01 00 00 00 00"",
        ""mail"": ""jean.exemple@societe.example""
      }
                    },
    ""recipient"": {
                        ""processingOperation"": ""D 10"",
      ""cap"": ""CAP"",
      ""company"": {
                            ""siret"": ""00000000026633"",
        ""name"": ""Traiteur & Co"",
        ""address"": ""1 avenue de l'incinérateur 67100 Strasbourg"",
        ""contact"": ""Paul Exemple"",
        ""phone"": ""03 00 00 00 00"",
        ""mail"": ""paul.exemple@incinerateur.example""
      }
                    },
    ""transporter"": {
                        ""company"": {
                            ""siret"": ""00000000016633"",
        ""name"": ""Transport & Co"",
        ""address"": ""1 rue des 6 chemins, 07100 ANNONAY"",
        ""contact"": ""Marie Exemple"",
        ""mail"": ""marie.exemple@transportco.example"",
        ""phone"": ""04 00 00 00 00""
                        },
      ""receipt"": ""12379"",
      ""department"": ""07"",
      ""validityLimit"": ""2020-06-30"",
      ""numberPlate"": ""AD-007-TS""
    },
    ""wasteDetails"": {
                        ""code"": ""06 05 02*"",
      ""onuCode"": ""Non Soumis"",
      ""name"": ""Boues"",
      ""packagingInfos"": [
        {
                            ""type"": ""CITERNE"",
          ""quantity"": 1
        }
      ],
      ""quantity"": 1,
      ""quantityType"": ""ESTIMATED"",
      ""consistence"": ""LIQUID""
    }
                }
            }";


                try
                {
                    // GetResult blocks the calling thread until the reply arrives and rethrows the
                    // original exception, not an AggregateException.
                    var graphQLResponse = clientGraphQLHttp.SendMutationAsync<Reponse<Form>>(graphQLRequest).GetAwaiter().GetResult();
                }
                catch (Exception) { }
            }
            catch (Exception) { }


#pragma warning restore CA1416 // Valider la compatibilité de la plateforme
        }


        /// <summary>
        /// Méthode de mutation pour l'API Trackdechets
        /// </summary>
        /// <typeparam name="S">Classe de réponse</typeparam> 
        /// <typeparam name="T">Objet à récupérer dans le champ data de la réponse S</typeparam> 
        private static Reponse<T> SendMutation<S, T>() where S : ResponseMutation<T> where T : Obj<T>
        {
            // This default instance is what is returned when T has no getPropertiesList, S has no
            // property of type T, or setup throws.
            Reponse<T> reponse = new Reponse<T>();

            //1. Initialisation et paramétrage de l’interface

#pragma warning disable CA1416 // Valider la compatibilité de la plateforme

            try
            {
                var clientGraphQLHttp = new GraphQLHttpClient(urlBase, new NewtonsoftJsonSerializer());
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Clear();
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + userKey);

                GraphQLRequest graphQLRequest = new GraphQLRequest();

                // 2. Préparation de la requête GraphQL à partir du nom de d'objet T à retouner qui se trouve dans la propriété S correspondante 
                // qui doit avoir le même nom que le méthode que nous souhaitons interroger
                // tous les sous-objets doivent être passés en paramètres de type object !!!
                var methodinfo = typeof(T).GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                // Only the first property of S typed exactly T is used; its name is the root field
                // of the query.
                PropertyInfo t = typeof(S).GetProperties().Where(w => w.PropertyType == typeof(T)).FirstOrDefault();
                if ((methodinfo != null) && (t != null))
                {
                    // On en retire les types obsoletes
                    String methode = methodinfo.Invoke(null, new object[] { 0 })?.ToString();

                    // For a property named P and a list "id, name" this gives "{ P { id, name }
                    // }".
                    graphQLRequest.Query = "{ " + t.Name + " { " + methode + " } }";

                    // 3. Exécution de la requête et retour des résultats
                    try
                    {
                        // Transport or deserialisation failures land in the catch below; GraphQL
                        // errors come back in Errors instead.
                        var graphQLResponse = clientGraphQLHttp.SendMutationAsync<S>(graphQLRequest).GetAwaiter().GetResult();
                        // Data is null when the server returns only errors; Errors is passed on in
                        // every case so the caller can read them.
                        reponse = new Reponse<T>(graphQLResponse.Data == null ? null : t.GetValue(graphQLResponse.Data) as T, graphQLResponse.Errors);
                    }
                    catch (Exception exception)
                    {
                        // The inner message is appended because it often carries the HTTP or JSON
                        // cause, e.g. "A - B".
                        if (exception.InnerException != null)
                        {
                            reponse = new Reponse<T>(exception.Message + " - " + exception.InnerException.Message);
                        }
                        else
                        {
                            reponse = new Reponse<T>(exception.Message);
                        }
                    }

                }
            }
            catch (Exception)
            {
            }


#pragma warning restore CA1416 // Valider la compatibilité de la plateforme

            // Returned in every path, including after an exception swallowed by the outer catch.
            return reponse;
        }

        /// <summary>
        /// Méthode de query pour l'API Trackdechets pour récupérer une liste d'objets
        /// </summary>
        /// <typeparam name="S">Classe de réponse</typeparam> 
        /// <typeparam name="T">Objet à récupérer dans le champ data de la réponse S</typeparam> 
        private static Reponse<List<T>> SendQueryList<S, T>() where S : ResponseQueries<T> where T : Obj<T>
        {
            Reponse<List<T>> reponse = new Reponse<List<T>>();

            //1. Initialisation et paramétrage de l’interface

#pragma warning disable CA1416 // Valider la compatibilité de la plateforme

            try
            {
                var clientGraphQLHttp = new GraphQLHttpClient(urlBase, new NewtonsoftJsonSerializer());
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Clear();
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + userKey);

                GraphQLRequest graphQLRequest = new GraphQLRequest();

                // 2. Préparation de la requête GraphQL à partir du nom de d'objet T à retouner qui se trouve dans la propriété S correspondante 
                // qui doit avoir le même nom que le méthode que nous souhaitons interroger
                // tous les sous-objets doivent être passés en paramètres de type object !!!
                var methodinfo = typeof(T).GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                // The match is on List<T> exactly, so a property typed as an array or IList<T>
                // would not be found.
                PropertyInfo t = typeof(S).GetProperties().Where(w => w.PropertyType == typeof(List<T>)).FirstOrDefault();
                if ((methodinfo != null) && (t != null))
                {
                    // On en retire les types obsoletes
                    String methode = methodinfo.Invoke(null, new object[] { 0 })?.ToString();

                    graphQLRequest.Query = "{ " + t.Name + " { " + methode + " } }";

                    // 3. Exécution de la requête et retour des résultats
                    try
                    {
                        var graphQLResponse = clientGraphQLHttp.SendQueryAsync<S>(graphQLRequest).GetAwaiter().GetResult();
                        // The `as` cast yields null rather than throwing if the property value is
                        // not a List<T>.
                        reponse = new Reponse<List<T>>(graphQLResponse.Data == null ? null : t.GetValue(graphQLResponse.Data) as List<T>, graphQLResponse.Errors);
                    }
                    catch (Exception exception)
                    {
                        if (exception.InnerException != null)
                        {
                            reponse = new Reponse<List<T>>(exception.Message + " - " + exception.InnerException.Message);
                        }
                        else
                        {
                            reponse = new Reponse<List<T>>(exception.Message);
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

#pragma warning restore CA1416 // Valider la compatibilité de la plateforme

            // Returned in every path, including after an exception swallowed by the outer catch.
            return reponse;
        }

        /// <summary>
        /// Méthode de query pour l'API Trackdechets pour récupérer un objet
        /// </summary>
        /// <typeparam name="S">Classe de réponse</typeparam> 
        /// <typeparam name="T">Objet à récupérer dans le champ data de la réponse S</typeparam> 
        private static Reponse<T> SendQuery<S, T>() where S : ResponseQueries<T> where T : Obj<T>
        {
            Reponse<T> reponse = new Reponse<T>();

            //1. Initialisation et paramétrage de l’interface

#pragma warning disable CA1416 // Valider la compatibilité de la plateforme

            try
            {
                var clientGraphQLHttp = new GraphQLHttpClient(urlBase, new NewtonsoftJsonSerializer());
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Clear();
                clientGraphQLHttp.HttpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + userKey);

                GraphQLRequest graphQLRequest = new GraphQLRequest();

                // 2. Préparation de la requête GraphQL à partir du nom de d'objet T à retouner qui se trouve dans la propriété S correspondante 
                // qui doit avoir le même nom que le méthode que nous souhaitons interroger
                // tous les sous-objets doivent être passés en paramètres de type object !!!
                var methodinfo = typeof(T).GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                PropertyInfo t = typeof(S).GetProperties().Where(w => w.PropertyType == typeof(T)).FirstOrDefault();
                if ((methodinfo != null) && (t != null))
                {
                    // On en retire les types obsoletes
                    String methode = methodinfo.Invoke(null, new object[] { 0 })?.ToString();

                    graphQLRequest.Query = "{ " + t.Name + " { " + methode + " } }";

                    // 3. Exécution de la requête et retour des résultats
                    try
                    {
                        // GetResult blocks until the reply arrives and rethrows the original
                        // exception, not an AggregateException.
                        var graphQLResponse = clientGraphQLHttp.SendQueryAsync<S>(graphQLRequest).GetAwaiter().GetResult();
                        // Errors is passed even when Data is null, so a server-side rejection
                        // still reaches the caller.
                        reponse = new Reponse<T>(graphQLResponse.Data == null ? null : t.GetValue(graphQLResponse.Data) as T, graphQLResponse.Errors);
                    }
                    catch (Exception exception)
                    {
                        if (exception.InnerException != null)
                        {
                            reponse = new Reponse<T>(exception.Message + " - " + exception.InnerException.Message);
                        }
                        else
                        {
                            reponse = new Reponse<T>(exception.Message);
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

#pragma warning restore CA1416 // Valider la compatibilité de la plateforme

            return reponse;
        }
    }

}
