/*
 * Parses filter strings made of clauses joined by '&', each clause split on '|' into trimmed
 * parts, into lists of ReflectionSelector (key, expression type, value) or ColTabSelector (table,
 * column).
 */
using EvbeRel.ReflectionApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeRel.API
{
    public  static class FilterInitApi
    {
        public static List<ReflectionSelector> getSelector(string query)
        {
            List<ReflectionSelector> reflectionSelectorList = new List<ReflectionSelector>();
            string stringQuery = query;
            // Blank or null input gives null, not an empty list. "Name | = | Bob&Age|>|3" gives
            // two selectors, the first with Key "Name", TypeOfExpression "=" and Value "Bob".
            if (!string.IsNullOrWhiteSpace(query))
            {
                string[] mySplit = stringQuery.Split('&');
                foreach (var item in mySplit)
                {
                    string[] splitted = item.Split('|').Select(w => w = w.Trim()).ToArray();
                    // A clause with fewer than three parts throws IndexOutOfRangeException, and
                    // parts beyond the third are ignored.
                    reflectionSelectorList.Add(new ReflectionSelector { Key = splitted[0], TypeOfExpression = splitted[1], Value = splitted[2] });
                }

                return reflectionSelectorList;
            }
            return null;
        }
        public static List<ColTabSelector> getColTabSelector(string query)
        {
            List<ColTabSelector> reflectionSelectorList = new List<ColTabSelector>();
            string stringQuery = query;
            if (!string.IsNullOrWhiteSpace(query))
            {
                string[] mySplit = stringQuery.Split('&');
                foreach (var item in mySplit)
                {
                    string[] splitted = item.Split('|').Select(w => w = w.Trim()).ToArray();
                    // Here each clause needs at least two parts, so "Client|Id" becomes Table
                    // "Client", Column "Id".
                    reflectionSelectorList.Add(new ColTabSelector { Table = splitted[0], Column = splitted[1] });
                }

                return reflectionSelectorList;
            }
            return null;
        }

    }
}
