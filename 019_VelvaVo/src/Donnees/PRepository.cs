/*
 * Reads parameter tables from paramsEntities. Each call opens its own context, materializes the
 * result with ToList or FirstOrDefault, and disposes the context before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EvbeRel.Param;

namespace VelvaVo.Donnees
{
    /// <summary>
    /// Accès aux tables de paramétrage (paramsEntities)
    /// </summary>
    public static class PRepository<T> where T : class
    {
        public static List<T> Get()
        {
            using (paramsEntities context = new paramsEntities())
            {
                return context.Set<T>().ToList();
            }
        }

        public static T GetFirstOrDefault()
        {
            using (paramsEntities context = new paramsEntities())
            {
                return context.Set<T>().FirstOrDefault();
            }
        }
    }
}
