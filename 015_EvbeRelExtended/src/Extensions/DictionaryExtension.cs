/*
 * Extension that copies an array of key-value pairs into an existing dictionary and returns that
 * same dictionary.
 */
using System.Collections.Generic;

namespace EvbeRel.Extended.Extensions
{
    public static  class DictionaryExtension
    {
        public static Dictionary<k, v> AddRange<k, v>(this Dictionary<k, v> dic ,KeyValuePair<k,v>[] keyValuePairs)
        { 
                // A null dictionary is returned as null; a key already present, or repeated in the
                // array, makes Add throw.
                if (dic != null)
                {
                    foreach (KeyValuePair<k, v> keyValuePair in keyValuePairs)
                        dic.Add(keyValuePair.Key,keyValuePair.Value);
                }

            return dic;
        }
    }
}
