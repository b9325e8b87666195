/*
 * Bundles SyncLine items, each an action on one entity key of a named type, into a pack numbered
 * by its creation time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace EvbeRel.MultiSite
{
    public class SyncPack
    {
        /// <summary>
        /// Defaults to DateTime.Now.Ticks at construction, stored as a decimal.
        /// </summary>
        public decimal PackNumber { get; set; } = DateTime.Now.Ticks;
        public SyncLine[] SyncItems { get; set; }
        public static SyncPack New(IEnumerable<SyncLine> syncItems)
        {
            return new SyncPack { SyncItems = syncItems.ToArray() };
        }

        public override string ToString()
        {
            // Prints the pack number followed by one item per line, with the items separated by
            // commas.
            return String.Format("{0}: \r\n{1}", PackNumber, string.Join(",\r\n", SyncItems.Select(w => w.ToString())));
        }
    }

    public class SyncLine
    {
        public SyncLine()
        {
            CreatedAt = DateTime.Now;
        }
        public EntityState Action { get; set; }

        public IEnumerable<KeyValuePair<string, object>> EntityKey { get; set; }
        public string EntityType { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
