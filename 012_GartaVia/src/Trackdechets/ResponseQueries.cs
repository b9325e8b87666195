using GraphQL;
using System.Collections.Generic;

namespace GartaVia.Trackdechets
{
    /// <summary>
    /// Class réponse pour les queries
    /// </summary>
    /// <typeparam name="T">Objet de la réponse</typeparam>
    public abstract class ResponseQueries<T> where T : Obj<T>
    {
    }


    public class ResponseQueriesMe : ResponseQueries<User>
    {
        public User me { get; set; }
    }
    public class ResponseQueriesEcoOrganismes : ResponseQueries<EcoOrganisme>
    {
        public List<EcoOrganisme> ecoOrganismes { get; set; }
    }
}
