/*
 * Turns a DbContext's pending changes into a SyncPack describing what was added, deleted or
 * modified. The private constructor, reached through New, snapshots the tracked Added, Modified
 * and Deleted entries into DbEntityEntryExt records, splitting some modifications into a delete
 * followed by an add. It then calls SetEntityKeys to attach the key each record is reported under,
 * and Build converts the records, in the same order, into SyncLine items. The snapshot has to be
 * taken before saving, since afterwards the tracker no longer reports those entries as Added,
 * Modified or Deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace EvbeRel.MultiSite
{
    /// <summary>
    /// Pairs a tracked entry with the state it is reported as and the key it is reported under.
    /// OriginalState differs from the entry's current state when a modification is split in two.
    /// </summary>
    public class DbEntityEntryExt
    {
        public DbEntityEntry DbEntityEntry { get; set; }
        public EntityState OriginalState { get; set; }
        public EntityKey EntityKey { get; set; }
    }
    public class EntryBuilder
    {
        public static EntryBuilder New(DbContext dbContext)
        {
            return new EntryBuilder(dbContext);
        }

        private EntryBuilder(DbContext dbContext)
        {
            DbEntityEntryExts = new List<DbEntityEntryExt>();
            // Unchanged and Detached entries are left out.
            foreach (var change in dbContext.ChangeTracker.Entries().Where(e => e.State == EntityState.Modified || e.State == EntityState.Deleted || e.State == EntityState.Added))
            {
                bool addChange = true;
                try
                {
                    var objectStateEntry = ((IObjectContextAdapter)dbContext).ObjectContext.ObjectStateManager.GetObjectStateEntry(change.Entity);
                    // A modification is split only when the entity's ToString does not contain
                    // ".FH" and the first key value is an Int32. For example, a modified row with
                    // integer key 42 yields a Deleted record followed by an Added record sharing
                    // the same entry.
                    if (change.State == System.Data.Entity.EntityState.Modified && !change.Entity.ToString().Contains(".FH") && objectStateEntry != null && objectStateEntry.EntityKey != null && objectStateEntry.EntityKey.EntityKeyValues[0].Value is Int32)
                    {
                        //on genere une ligne en supprimant et une ligne en créant
                        DbEntityEntryExt dbEntityEntrySup = new DbEntityEntryExt { DbEntityEntry = change, OriginalState = System.Data.Entity.EntityState.Deleted };
                        DbEntityEntryExts.Add(dbEntityEntrySup);
                        DbEntityEntryExt dbEntityEntryAdd = new DbEntityEntryExt { DbEntityEntry = change, OriginalState = System.Data.Entity.EntityState.Added };
                        DbEntityEntryExts.Add(dbEntityEntryAdd);
                        addChange = false;
                    }
                }
                catch (Exception ex)
                {

                }
                // Also reached when GetObjectStateEntry throws, so such an entry is still kept
                // once under its current state.
                if (addChange)
                {
                    DbEntityEntryExt dbEntityEntry = new DbEntityEntryExt { DbEntityEntry = change, OriginalState = change.State };
                    DbEntityEntryExts.Add(dbEntityEntry);
                }
            }
            SetEntityKeys(dbContext);
        }

        public List<DbEntityEntryExt> DbEntityEntryExts { get; set; }

        /// <summary>
        /// Returns true once every record has been processed. Returns false if the fallback key
        /// lookup fails, which stops the loop and leaves later records without a key. Deleted
        /// records that already hold a key are skipped, so a second call only refreshes the others.
        /// </summary>
        public bool SetEntityKeys(DbContext dbContext)
        {
            bool resultat = false;
            try
            {
                foreach (var dbEntityEntryExt in DbEntityEntryExts)
                {
                    if (dbEntityEntryExt.EntityKey == null || (dbEntityEntryExt.EntityKey != null && dbEntityEntryExt.OriginalState != System.Data.Entity.EntityState.Deleted))
                    {
                        // try to manage the problem  of "La transaction précédente a activé une ligne et il existe un conflit dans le verrouillage chemin d'accès [code d'erreur : 1200]."
                        try
                        {
                            var objectStateEntry = ((IObjectContextAdapter)dbContext).ObjectContext.ObjectStateManager.GetObjectStateEntry(dbEntityEntryExt.DbEntityEntry.Entity);
                            // Deleted or Modified records of non-".FH" entities with an Int32
                            // first key are keyed by container and set names plus a single
                            // CalcReference member from the entry's original values, not by the
                            // tracked key. In the split above, the Deleted half of key 42 is keyed
                            // by its original CalcReference, while the Added half goes to the else
                            // branch and keeps key 42.
                            if ((dbEntityEntryExt.OriginalState == System.Data.Entity.EntityState.Deleted || dbEntityEntryExt.OriginalState == System.Data.Entity.EntityState.Modified) && !dbEntityEntryExt.DbEntityEntry.Entity.ToString().Contains(".FH") && objectStateEntry != null && objectStateEntry.EntityKey != null && objectStateEntry.EntityKey.EntityKeyValues[0].Value is Int32)
                            {
                                var key = new System.Data.Entity.Core.EntityKey();
                                key.EntityContainerName = objectStateEntry.EntitySet.EntityContainer.Name;
                                key.EntitySetName = objectStateEntry.EntitySet.Name;
                                key.EntityKeyValues = new[] { new EntityKeyMember("CalcReference", dbEntityEntryExt.DbEntityEntry.OriginalValues["CalcReference"]) };
                                dbEntityEntryExt.EntityKey = key;
                            }
                            //cas particlier pour les fh
                            else if (dbEntityEntryExt.OriginalState == System.Data.Entity.EntityState.Deleted && dbEntityEntryExt.DbEntityEntry.Entity.ToString().Contains(".FH") && objectStateEntry != null && objectStateEntry.EntityKey != null && objectStateEntry.EntityKey.EntityKeyValues[0].Value is Int32)
                            {
                                // For ".FH" entities only Deleted records get the CalcReference
                                // key; their other records use the tracked key.
                                var key = new System.Data.Entity.Core.EntityKey();
                                key.EntityContainerName = objectStateEntry.EntitySet.EntityContainer.Name;
                                key.EntitySetName = objectStateEntry.EntitySet.Name;
                                key.EntityKeyValues = new[] { new EntityKeyMember("CalcReference", dbEntityEntryExt.DbEntityEntry.OriginalValues["CalcReference"]) };
                                dbEntityEntryExt.EntityKey = key;
                            }
                            else
                            {
                                dbEntityEntryExt.EntityKey = ((IObjectContextAdapter)dbContext).ObjectContext.ObjectStateManager.GetObjectStateEntry(dbEntityEntryExt.DbEntityEntry.Entity).EntityKey;
                            }

                        }
                        catch (Exception ex)
                        {
                            // If building the key threw, the tracked key is used instead; a
                            // failure here propagates to the outer catch.
                            dbEntityEntryExt.EntityKey = ((IObjectContextAdapter)dbContext).ObjectContext.ObjectStateManager.GetObjectStateEntry(dbEntityEntryExt.DbEntityEntry.Entity).EntityKey;

                        }


                    }
                }

                resultat = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return resultat;
        }

        public SyncPack Build()
        {
            List<SyncLine> syncLines = new List<SyncLine>();
            foreach (var DbEntityEntryExt in DbEntityEntryExts)
            {
                SyncLine syncLine = new SyncLine();
                syncLine.Action = DbEntityEntryExt.OriginalState;

                // The key's members are copied as name/value pairs; when the key carries no
                // values, EntityKey stays null on the line.
                if (DbEntityEntryExt.EntityKey.EntityKeyValues != null)
                {
                    List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
                    foreach (var entity in DbEntityEntryExt.EntityKey.EntityKeyValues)
                    {
                        list.Add(new KeyValuePair<string, object>(entity.Key, entity.Value));
                    }

                    syncLine.EntityKey = list;
                }


                // Entity Framework lazy-loading proxies are generated types in this namespace, so
                // the base type's name is used to report the real entity class.
                if (DbEntityEntryExt.DbEntityEntry.Entity.GetType().Namespace == "System.Data.Entity.DynamicProxies")
                    syncLine.EntityType = DbEntityEntryExt.DbEntityEntry.Entity.GetType().BaseType.Name;
                else
                    syncLine.EntityType = DbEntityEntryExt.DbEntityEntry.Entity.GetType().Name;

                syncLines.Add(syncLine);
            }

            return SyncPack.New(syncLines);
        }
    }
}
