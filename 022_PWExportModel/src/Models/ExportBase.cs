/*
 * Base for stored export items that carry an Id and a Name. Dir<T> looks up the type's simple name
 * in Paths, so Dir<Model>() gives "Models" and Dir<Pack>() gives "Packs". A type whose name is not
 * a key throws KeyNotFoundException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public abstract class ExportBase : DataContract
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public static readonly Dictionary<string, string> Paths = new Dictionary<string, string>
       {
            { "Model", "Models" },
            { "Pack", "Packs" },
            { "Data", "Datas" },
            { "Config", "Config" }
        };

        /// <summary>
        /// Excluded from Newtonsoft.Json serialization, so it reads false again after a round trip.
        /// </summary>
        [JsonIgnore]
        public bool Modified { get; set; } = false;

        public static string Dir<T>() where T : ExportBase
        {
            return Paths[typeof(T).Name];
        }
    }
}
