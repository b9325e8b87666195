/*
 * Reaches a DbSet on an Entity Framework context by its property name, then calls Find on it
 * through dynamic dispatch. The entity type stays unknown at compile time.
 */
using System.Linq;
using System.Reflection;
using System.Dynamic;
using System.Data.Entity;

namespace DravoNia.Apis
{
    public class EntitiesApi<T> where T : DbContext
    {
        /// <summary>
        /// This static field is per closed generic type, so reflection over each context type runs
        /// only once.
        /// </summary>
        static PropertyInfo[] Properties = typeof(T).GetProperties();
        /// <summary>
        /// Returns null when no property has this exact name. GetDbSet then throws on GetValue.
        /// </summary>
        public static PropertyInfo GetProperty(string dbSetName) => Properties.FirstOrDefault(w=>w.Name == dbSetName);
    }


    public static class DbContextExtension
    {
        public static dynamic GetDbSet<T>(this T dbContext, string dbSetName) where T : DbContext =>
            EntitiesApi<T>.GetProperty(dbSetName).GetValue(dbContext);

        /// <summary>
        /// The Find call is bound at runtime against the actual DbSet's Find method.
        /// </summary>
        public static dynamic Find<T>(this T dbContext, string dbSetName, object key) where T :DbContext => GetDbSet(dbContext, dbSetName).Find(key);
        public static dynamic Find<T>(this T dbContext, string dbSetName, params object[] keys) where T : DbContext => GetDbSet(dbContext, dbSetName).Find(keys);
    }
}
