/*
 * Static repository helpers over the single shared context from TrameAppManager. Reloads, key
 * lookups and saves each hold OperationMutex, so calls from different threads on that context run
 * one at a time. Reload and save failures are written to the console rather than thrown, and
 * saveChange turns them into false.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.ViewModels;

namespace EvbeRel.Repositories
{
    /// <summary>
    /// Base des dépôts : le contexte partagé de TDbContext (TrameAppManager) et les opérations qui ne dépendent pas de l'entité
    /// </summary>
    public class Repo<TDbContext> where TDbContext : DbContext, new()
    {
        /// <summary>
        /// One lock per TDbContext type, because each type argument of a generic class has its own
        /// static fields.
        /// </summary>
        protected static readonly object OperationMutex = new object();

        public static TDbContext WContext()
        {
            return TrameAppManager<TDbContext>.WContext;
        }

        public static void ReloadEntity<T>(T entity) where T : class
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry((object)entity).Reload();
                }
                catch (Exception e)
                {
                    // The numbered prefix tells which helper failed in the console output.
                    Console.WriteLine("StaticRepo-1-" + e.Message);
                }
            }
        }

        public static void ReloadListEntities<T>(IEnumerable<T> entities) where T : class
        {
            lock (OperationMutex)
            {
                try
                {
                    // The list is copied first, and since the try wraps the whole loop, one failed
                    // reload skips the remaining entities.
                    foreach (T entity in entities.ToList())
                        WContext().Entry(entity).Reload();
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-2-" + e.Message);
                }
            }
        }

        public static PrimaryEntityViewModel getPrimaryOfEntity(Type type, bool heavyWork = false)
        {
            lock (OperationMutex)
            {
                // Matches the conceptual (CSpace) entity by simple class name; an unmapped type
                // gives null.
                EntityType entityType = ((IObjectContextAdapter)WContext()).ObjectContext.MetadataWorkspace
                    .GetItems<EntityType>(DataSpace.CSpace).FirstOrDefault(w => w.Name == type.Name);
                if (entityType == null)
                    return null;
                // Only the first key member is used, so other parts of a composite key are
                // ignored; an entity keyed by a Guid property Id gives KeyName "Id" and TypeName
                // "Guid".
                string keyName = entityType.KeyMembers.First().Name;
                return new PrimaryEntityViewModel { KeyName = keyName, TypeName = type.GetProperty(keyName).PropertyType.Name };
            }
        }

        /// <summary>
        /// Message d'erreur des dépôts : PopupApi (WPF) appelé dans une méthode à part, Mono compilant chaque méthode en entier
        /// </summary>
        protected static void afficherErreur(string titre, string message)
        {
            PopupApi.ShowModal(PopupType.Erreur, false, titre, message, PopupSize.Little);
        }

        public static bool saveChange()
        {
            lock (OperationMutex)
            {
                try
                {
                    // Goes through SaveChangesExt, so when a current site is set the saved changes
                    // are also packed for synchronization; any exception there also ends in false.
                    WContext().SaveChangesExt();
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-3-" + e.Message);
                    return false;
                }
            }
        }
    }
}
