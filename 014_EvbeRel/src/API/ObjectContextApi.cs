/*
 * Refreshes entities tracked by the Entity Framework context from Repo<TDbContext>.WContext(),
 * overwriting local values with database values. The refresh methods reach that context through
 * getObjectContext and wrap their work in the shared Locker, so refreshes from different threads
 * run one at a time. The type-based reloadItem overloads pick tracked entries by entity set name.
 * The object overload refreshes one entity, reloads its navigation properties, and recurses one
 * level into single references.
 */
using EvbeRel.Repositories;
using EvbeRel.ENUMS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

using EvbeRel.ReflectionApi;

namespace EvbeRel.API
{
    [Obsolete]
    public static class ObjectContextApi<TDbContext>
    where TDbContext : DbContext, new()
    {
        public static ObjectContext getObjectContext()
        {
            // Locker is a Monitor lock and therefore re-entrant, so methods below that already
            // hold it can call this without blocking themselves.
            lock (Locker)
            {
                return ((IObjectContextAdapter)Repo<TDbContext>.WContext()).ObjectContext;
            }
        }

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TDbContext gets its
        /// own Locker, shared by every locking method here.
        /// </summary>
        public static object Locker = new object();

        public static ObjectStateManager getObjectStateManager(bool heavyWork = false)
        {
            lock (Locker)
            {
                return getObjectContext().ObjectStateManager;
            }
        }


        public static void reloadLostEntries<T>(string entityTypename) where T : class
        {
            Repo<TDbContext, T>.findElementsEnd();

        }

        public static IEnumerable<ObjectStateEntry> getRefreshableObjects()
        {
            lock (Locker)
            {
                // Added entries are left out because they have no database row to refresh from,
                // and the null EntityKey test drops relationship entries, leaving only entity
                // entries.
                return getObjectStateManager().GetObjectStateEntries(EntityState.Deleted | EntityState.Modified | EntityState.Unchanged).Where(w => w.EntityKey != null);
            }
        }

        public static void reloadItem(Type typeOfFrame)
        {
            lock (Locker)
            {
                try
                {
                    // Entries match when their entity set name equals the type's simple name, so a
                    // set named differently from its class matches nothing.
                    var GListF = getRefreshableObjects().Where(w => w.EntityKey.EntitySetName == typeOfFrame.Name).Select(w => w.Entity);
                    var objectContext = getObjectContext();
                    // StoreWins replaces tracked values, including unsaved edits, with current
                    // database values; errors are only written to the console.
                    objectContext.Refresh(RefreshMode.StoreWins, GListF);
                }
                catch (Exception except)
                {
                    Console.WriteLine(except.Message);
                }
            }
        }



        public static void reloadItem(string typeOfFrame)
        {
            lock (Locker)
            {
                try
                {
                    // Same as the Type overload, but the set name is compared to the given string
                    // directly.
                    var GListF = getRefreshableObjects().Where(w => w.EntityKey.EntitySetName == typeOfFrame).Select(w => w.Entity);
                    var objectContext = getObjectContext();
                    objectContext.Refresh(RefreshMode.StoreWins, GListF);
                }
                catch (Exception except)
                {
                    Console.WriteLine(except.Message);
                }
            }
        }

        /// <summary>
        /// Names of the entity types exposed as DbSet&lt;T&gt; properties on the context; for
        /// example, a DbSet&lt;Client&gt; property adds "Client". The context is fetched when the
        /// class is first initialised, and the filtering reruns at each enumeration.
        /// </summary>
        public static IEnumerable<string> Entities = Repo<TDbContext>.WContext().GetType().GetProperties().Where(w => w.PropertyType.Name == "DbSet`1").Select(w => w.PropertyType.GenericTypeArguments[0].Name);

        public static void reloadItem(Type typeOfFrame, bool withDirectRelated)
        {
            lock (Locker)
            {
                // Reads the conceptual model (CSpace) to collect the navigation property names of
                // the entity type whose name matches typeOfFrame.
                EntityContainer container = getObjectContext().MetadataWorkspace.GetEntityContainer(getObjectContext().DefaultContainerName, DataSpace.CSpace);
                IEnumerable<string> GList = container.BaseEntitySets.OfType<EntitySet>().Where(w => w.ElementType.Name == typeOfFrame.Name).SelectMany(w => w.ElementType.NavigationProperties).Select(w => w.Name);


                reloadItem(typeOfFrame);
                // Each navigation property name is resolved to a type by
                // ReflectionAPI.getTypeFromAssembly, so this reaches a related set only when the
                // navigation property is named like the related class.
                foreach (var nav in GList)
                {
                    var TTT = ReflectionAPI.getTypeFromAssembly(nav, true);
                    reloadItem(TTT);
                }
            }
        }
        public static object reloadItem(object entity, bool isUnder = false, bool heavyData = false)
        {
            var HeavyData = heavyData;
            lock (Locker)
            {
                if (entity != null)
                {

                    // Throws if the object is not tracked by this context; that exception is
                    // outside the try below and reaches the caller.
                    var entry = getObjectStateManager(heavyData).GetObjectStateEntry(entity);
                    // An Added entity has no database row yet, so it is not refreshed and null is
                    // returned instead.
                    if (entry.State != EntityState.Added)
                    {
                        var objectContext = getObjectContext();
                        objectContext.Refresh(RefreshMode.StoreWins, entry.Entity);
                        try
                        {
                            if (entry.EntityKey != null)
                            {

                                ReflectedClass wreflectedClass = ReflectionAPI.getReflectedObject(entity);

                                // Candidate properties have a type named after a DbSet entity or
                                // the generic ICollection`1, e.g. a property of type Client or
                                // ICollection<Order>.
                                var prop = wreflectedClass.Properties.Where(w => Entities.Contains(w.PropertyType.Name) || w.PropertyType.Name == "ICollection`1").Select(w => w.Name).ToList();

                                var wrel = entry.RelationshipManager.GetAllRelatedEnds();
                                var toslq = entry.EntitySet.ElementType;
                                var p = ((toslq as EntityType).DeclaredNavigationProperties).Select(w => w.Name);

                                foreach (var propName in prop)
                                {
                                    // OverwriteChanges replaces the navigation value with database
                                    // data before reflection reads it back.
                                    objectContext.LoadProperty(entity, propName, MergeOption.OverwriteChanges);
                                    object szzer = wreflectedClass.getPropertyValue(propName);
                                    if (szzer != null)
                                    {
                                        Type tttrrr = szzer.GetType();

                                        if (szzer is IEnumerable)
                                        {
                                            Type ppppp = (szzer as IEnumerable).GetType().GenericTypeArguments.FirstOrDefault();
                                            try
                                            {
                                                objectContext.LoadProperty(entity, propName, MergeOption.OverwriteChanges);
                                                // Collections are loaded a second time, and all
                                                // their items are refreshed from the store in one
                                                // call.
                                                RefreshEntries(szzer as IEnumerable);
                                            }
                                            catch (Exception ggge)
                                            {
                                                Console.WriteLine(ggge.Message + (ggge.InnerException != null ? " " + ggge.InnerException.Message : ""));
                                            }
                                        }
                                        else
                                        {
                                            // Single references are reloaded recursively with
                                            // isUnder set, so the recursion stops after one level
                                            // of related entities.
                                            if (!isUnder)
                                                reloadItem(szzer, true, heavyData);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A failure while reloading navigation properties shows an error
                            // popup; the entity itself is already refreshed and is still returned.
                            PopupApi.ShowModal(PopupType.Erreur, false, "", Messages.getMessage(29307, false), PopupSize.Little, false, null, false);
                        }
                    }
                    else
                    {
                        entity = null;
                    }
                }
                return entity;
            }

        }
        public static HashSet<T> setListHashSet<T>()
        {
            return new HashSet<T>();
        }

        public static T reaffectAllData<T>(ObjectStateEntry entry) where T : class
        {
            // Clears the local view of the set, then reloads it through the repository. The entity
            // is looked up again by the given entry's key, which throws if that key is no longer
            // tracked.
            Repo<TDbContext>.WContext().Set<T>().Local.Clear();

            var G = Repo<TDbContext, T>.findElementsEnd();

            return getObjectStateManager().GetObjectStateEntry(entry.EntityKey).Entity as T;
        }
        public static void RefreshEntry(object entity)
        {
            lock (Locker)
            {
                var refObj = getObjectStateManager().GetObjectStateEntry(entity);
                // Only entries whose rows exist in the database are refreshed, so Added entities
                // are skipped; an untracked object makes the lookup above throw.
                if (refObj.State == EntityState.Deleted || refObj.State == EntityState.Modified || refObj.State == EntityState.Unchanged)
                    getObjectContext().Refresh(RefreshMode.StoreWins, entity);
            }
        }
        public static void RefreshEntries(IEnumerable entities)
        {

            lock (Locker)
            {

                getObjectContext().Refresh(RefreshMode.StoreWins, entities);
            }
        }

    }
}
