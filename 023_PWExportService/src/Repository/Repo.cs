/*
 * Reads rows of any entity type from the workEntities context, narrowed by optional filter
 * expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EvbeRel;
using EvbeRel.API;
using EvbeRel.Work;
using PWExportService.Apis;

namespace PWExportService.Repository
{
    public class Repo
    {
        private static RWExportFiles _RWExportFiles = RWExportFiles.Get();

        public static List<T> GetData<T>(params Expression<Func<T, bool>>[] filters) where T : class, new()
        {
            List<T> tData = null;
            using (workEntities wContext = new workEntities())
            {
                IQueryable<T> dataFilter = null;
                dataFilter = wContext.Set<T>();
                // Each filter adds a Where, so a row must match all of them; with no filters the
                // whole set is returned.
                foreach (Expression<Func<T, bool>> filter in filters)
                {
                    dataFilter = dataFilter.Where(filter);
                }
                // The query executes here, inside the using block while the context is open; the
                // returned list outlives the context.
                tData = dataFilter.ToList();
            }
            return tData;
        }
    }
}
