/*
 * Wraps a GraphQL result: data holds the typed payload, and erreurs collects error messages,
 * either one given string or the Message of each GraphQLError.
 */
using GraphQL;
using System.Collections.Generic;

namespace GartaVia.Trackdechets
{
    public abstract class Reponse
    {
        public List<string> erreurs { get; protected set; } = null;
        public object data { get; protected set; } = null;
    }

    public class Reponse<T> : Reponse where T: class
    {
        public Reponse() { }
        public Reponse(string erreur)
        {
            data = null;
            erreurs = new List<string>();
            erreurs.Add(erreur);
        }
        public Reponse(T data, GraphQLError[] graphQLErrors)
        {
            this.data = data;
            // With no error array, erreurs stays null, as it does with the parameterless
            // constructor.
            if (graphQLErrors != null)
            {
                erreurs = new List<string>();
                foreach (GraphQLError e in graphQLErrors)
                {
                    erreurs.Add(e.Message);
                }
            }
        }
    }

}
