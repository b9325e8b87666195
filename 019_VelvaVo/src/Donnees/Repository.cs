/*
 * Generic helpers over workEntities tables. Overloads taking a context query and save through it,
 * so a caller can load, change and save entities in one context. Overloads without one build their
 * own, and Count, Max and the context-less Add and Delete dispose it. Writes call SaveChangesExt
 * and report success as a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using EvbeRel.Repositories;
using EvbeRel.Work;

namespace VelvaVo.Donnees
{
    /// <summary>
    /// Accès aux tables de la base de travail (workEntities). Sans contexte donné, chaque appel prend un contexte
    /// neuf, laissé ouvert pour que les entités lues chargent leurs liaisons.
    /// </summary>
    public static class Repository<T> where T : class
    {
        public static List<T> Get()
        {
            // w => true matches every row, so this loads the whole table.
            return Get(new workEntities(), w => true);
        }

        public static List<T> Get(Expression<Func<T, bool>> predicate)
        {
            return Get(new workEntities(), predicate);
        }

        public static List<T> Get(workEntities context, Expression<Func<T, bool>> predicate)
        {
            // The predicate is an expression, translated into the query; ToList runs it
            // immediately.
            return context.Set<T>().Where(predicate).ToList();
        }

        public static T GetFirstOrDefault()
        {
            return GetFirstOrDefault(new workEntities(), w => true);
        }

        public static T GetFirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            return GetFirstOrDefault(new workEntities(), predicate);
        }

        public static T GetFirstOrDefault(workEntities context, Expression<Func<T, bool>> predicate)
        {
            // Null when no row matches.
            return context.Set<T>().FirstOrDefault(predicate);
        }

        public static T GetLastOrDefaultOrder<TKey>(Expression<Func<T, bool>> predicate, Expression<Func<T, TKey>> order)
        {
            // Descending order then first gives the match with the largest key, for example the
            // latest by date; null if none.
            return new workEntities().Set<T>().Where(predicate).OrderByDescending(order).FirstOrDefault();
        }

        public static int Count()
        {
            return Count(w => true);
        }

        public static int Count(Expression<Func<T, bool>> predicate)
        {
            using (workEntities context = new workEntities())
            {
                return context.Set<T>().Count(predicate);
            }
        }

        public static TResult Max<TResult>(Expression<Func<T, bool>> predicate, Expression<Func<T, TResult>> selector, TResult defaut)
        {
            using (workEntities context = new workEntities())
            {
                IQueryable<TResult> valeurs = context.Set<T>().Where(predicate).Select(selector);
                // Any is checked first because Max over an empty set of non-nullable values
                // throws; with no matching rows, defaut is returned. Two queries run.
                return valeurs.Any() ? valeurs.Max() : defaut;
            }
        }

        public static bool Add(T entity)
        {
            using (workEntities context = new workEntities())
            {
                // The context is disposed once saved, so the entity is no longer tracked
                // afterwards.
                return Add(context, entity);
            }
        }

        public static bool Add(workEntities context, T entity)
        {
            try
            {
                context.Set<T>().Add(entity);
                context.SaveChangesExt();
                return true;
            }
            catch (Exception)
            {
                // Any failure during save gives false, and the entity stays in the given context
                // as Added.
                return false;
            }
        }

        public static bool Update(workEntities context, T entity)
        {
            try
            {
                // Attach only when untracked; if another instance with the same key is tracked,
                // Attach throws and the method returns false.
                if (context.Entry(entity).State == EntityState.Detached)
                    context.Set<T>().Attach(entity);
                // Modified marks every scalar property as changed, so all columns are written, not
                // only edited ones.
                context.Entry(entity).State = EntityState.Modified;
                context.SaveChangesExt();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool Update(workEntities context, List<T> entities)
        {
            try
            {
                foreach (T entity in entities)
                {
                    if (context.Entry(entity).State == EntityState.Detached)
                        context.Set<T>().Attach(entity);
                    context.Entry(entity).State = EntityState.Modified;
                }
                // One save covers the whole list, so the list is written in a single call and any
                // failure returns false for all.
                context.SaveChangesExt();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool Delete(Expression<Func<T, bool>> predicate)
        {
            using (workEntities context = new workEntities())
            {
                try
                {
                    DbSet<T> table = context.Set<T>();
                    // Matching rows are loaded and then removed; no match saves nothing and
                    // returns true.
                    table.RemoveRange(table.Where(predicate));
                    context.SaveChangesExt();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static bool Delete(workEntities context, T entity)
        {
            try
            {
                // Remove needs the entity tracked by this context; otherwise it throws and false
                // is returned.
                context.Set<T>().Remove(entity);
                context.SaveChangesExt();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
