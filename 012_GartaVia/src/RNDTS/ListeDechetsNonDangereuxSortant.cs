/*
 * Holds one page of a paged JSON result (total counts, first/last flags and that page's items),
 * built from JSON text by getFromJson.
 */
using EvbeRel.Work;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
namespace GartaVia.RNDTS
{
    public partial class ListeDechetsNonDangereuxSortant
    {
        /// <summary>
        /// Public fields, so Json.NET fills them by matching JSON property names.
        /// </summary>
        public int totalElements;
        public int totalPages;
        public bool isFirst;
        public bool isLast;
        public List<DechetNonDangereuxSortant> content;

        public static ListeDechetsNonDangereuxSortant getFromJson(string json)
        {
            ListeDechetsNonDangereuxSortant dnde = null;
            // A null input skips parsing and returns null, as does JSON that deserializes to null,
            // such as the text "null".
            if (json != null)
            {
                object o = JsonConvert.DeserializeObject(json, typeof(ListeDechetsNonDangereuxSortant));
                if (o != null && o is ListeDechetsNonDangereuxSortant)
                    dnde = o as ListeDechetsNonDangereuxSortant;
            }
            return dnde;
        }
    }
}
