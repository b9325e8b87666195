using System;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using EvbeRel.Work;

namespace PWExportModel.Helpers
{
    /// <summary>
    /// Table exportée : le type d'entité d'un DbSet de workEntities, par le nom de la table (DbSet) ou du type
    /// </summary>
    public class ExportWrapper
    {
        internal Type _Type { get; set; }

        public static ExportWrapper GetExportWrapper(string typeRef)
        {
            PropertyInfo dbSet = typeof(workEntities).GetProperties().FirstOrDefault(w => w.PropertyType.IsGenericType && w.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)
                && (w.Name == typeRef || w.PropertyType.GetGenericArguments()[0].Name == typeRef));
            return new ExportWrapper { _Type = dbSet?.PropertyType.GetGenericArguments()[0] };
        }
    }
}
