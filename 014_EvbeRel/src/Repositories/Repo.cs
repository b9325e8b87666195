/*
 * Static repository helpers for entity type W, built on an Entity Framework 6 DbContext. Every
 * method takes OperationMutex before it touches the context returned by WContext(), so calls from
 * different threads run one at a time while they build queries, change tracking state or save.
 * Write methods change the W set, then call SaveChangesExt; an exception becomes a false or
 * default(W) result, plus a console log or an afficherErreur report chosen by AppTypeApi.get().
 * The markTo methods only set an entry's tracking state and never save. Read methods return either
 * an IQueryable that the caller runs later, or a list, trying up to NbEssais times.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using EvbeRel.API;
using EvbeRel.ENUMS;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Linq.Expressions;
using EvbeRel.ViewModels;
using Utils.API;

namespace EvbeRel.Repositories
{
    /// <summary>
    /// Base generic repository for one entity type W; all members are static, so each closed
    /// TDbContext/W combination is used without creating an instance.
    /// </summary>
    public class Repo<TDbContext, W> : Repo<TDbContext> 
        where TDbContext : DbContext, new()
        where W : class
    {
        /// <summary>
        /// Number of attempts the list-returning readers make; the failure on the last attempt
        /// returns an empty list instead of throwing.
        /// </summary>
        private const int NbEssais = 3;

        /// <summary>
        /// The lock covers only obtaining the set; the returned query runs when the caller
        /// enumerates it, which can be after the lock is released.
        /// </summary>
        protected static IQueryable<W> QueryableW()
        {
            lock (OperationMutex)
            {
                return WContext().Set<W>();
            }
        }

        /// <summary>
        /// Gives callers the tracking entry, so they can read or set State and original values
        /// directly.
        /// </summary>
        public static DbEntityEntry getDbEntryFromEntity(W entity)
        {
            lock (OperationMutex)
            {
                return WContext().Entry(entity);
            }
        }

        /// <summary>
        /// Reload overwrites the entity's current values with the values read from the database. On
        /// any exception the same instance is returned with its values untouched, so the caller
        /// cannot tell success from failure by the return value.
        /// </summary>
        public static W reloadEntity(W entity)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry(entity).Reload();
                    return entity;
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-5-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    return entity;
                }
            }
        }

        /// <summary>
        /// Entries in the Unchanged state are skipped, since their values already match what was
        /// loaded. The loop stops at the first exception and returns false; entries reloaded before
        /// that point stay reloaded.
        /// </summary>
        public static bool reloadEntity(List<DbEntityEntry> entities)
        {
            lock (OperationMutex)
            {
                try
                {
                    foreach (var element in entities)
                        if (element.State != EntityState.Unchanged)
                            WContext().Entry(element.Entity).Reload();
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-6-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Adding and saving happen in one call, so the insert reaches the database at once. The
        /// optional siteViewModel list is passed through to SaveChangesExt unchanged. On failure
        /// only WPF logs to the console, Android and Maui show afficherErreur with the entity type
        /// name, and Api and Web just get false.
        /// </summary>
        public static bool addElement(W element, List<string> siteViewModel = null)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().Add(element);
                    WContext().SaveChangesExt(siteViewModel);
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-7-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// AddRange and a single save, so the elements are inserted by one SaveChangesExt call. On
        /// failure only Android and Maui report anything; the other app types only get false.
        /// </summary>
        public static bool addElements(List<W> elements)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().AddRange(elements);
                    WContext().SaveChangesExt();
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// AddOrUpdate from System.Data.Entity.Migrations matches the element against existing rows
        /// by primary key, inserting when none matches and updating otherwise, before the save.
        /// </summary>
        public static bool addOrUpdateElement(W element)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().AddOrUpdate(element);
                    WContext().SaveChangesExt();
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-8-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Same insert as the bool overload, but it returns the saved element itself or default(W)
        /// on failure; returnOb only selects this overload. On Android and Maui the exception is
        /// passed to ExceptionManager.getLastException, and the message box is shown only when that
        /// result sets NeedMessageBox.
        /// </summary>
        public static W addElement(W element, bool returnOb, List<string> siteViewModel = null)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().Add(element);
                    WContext().SaveChangesExt(siteViewModel);
                    return element;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            var ex = ExceptionManager<TDbContext>.getLastException(e);
                            if(ex.NeedMessageBox)
                                afficherErreur(ex.ExceptionType.Name + " : " + typeof(W).Name, ex.Message);
                            Console.WriteLine("StaticRepo-9-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                    }
                    return default(W);
                }
            }
        }

        /// <summary>
        /// Setting the state to Modified marks every property of the entity as changed, so the save
        /// writes the full row, not just the fields that differ. Returns the element on success and
        /// default(W) on failure.
        /// </summary>
        public static W changeElement(W element, List<string> siteViewModel = null)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry(element).State = EntityState.Modified;
                    WContext().SaveChangesExt(siteViewModel);
                    return element;
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-10-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            var ex = ExceptionManager<TDbContext>.getLastException(e);
                            afficherErreur(ex.ExceptionType.Name + " : " + typeof(W).Name, ex.Message);
                            Console.WriteLine(e.Message);
                            // On Android and Maui the entry is put back to Unchanged, so the
                            // Modified state from the failed save does not stay on the entry for
                            // the next save.
                            WContext().Entry(element).State = EntityState.Unchanged;
                            break;
                    }
                    return default(W);
                }
            }
        }

        /// <summary>
        /// Removes and saves in one call; the element has to be known to the context for Remove to
        /// accept it, and any failure becomes false.
        /// </summary>
        public static bool removeElement(W element, List<string> siteViewModel = null)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().Remove(element);
                    WContext().SaveChangesExt(siteViewModel);
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            var ex = ExceptionManager<TDbContext>.getLastException(e);
                            afficherErreur(ex.ExceptionType.Name + " : " + typeof(W).Name, ex.Message);
                            Console.WriteLine("StaticRepo-11-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// RemoveRange and a single save over the whole list; on failure only WPF logs and Android
        /// or Maui report, and the result is false.
        /// </summary>
        public static bool removeElements(List<W> elements)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Set<W>().RemoveRange(elements);
                    WContext().SaveChangesExt();
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-12-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets up a deletion without saving. The object is cast with as, so an object that is not
        /// a W becomes null before Entry is called and ends up in the outer catch.
        /// </summary>
        public static bool markToRemove(object element)
        {
            lock (OperationMutex)
            {
                try
                {
                    DbEntityEntry<W> entity = WContext().Entry(element as W);
                    // A detached entity is not tracked, so there is nothing to cancel or delete
                    // and the call counts as done.
                    if (entity.State == EntityState.Detached)
                        return true;
                    // An entity that is only Added has no row yet; detaching it drops the pending
                    // insert instead of issuing a delete. Any other state is marked Deleted, so
                    // the next save removes the row.
                    if (entity.State == EntityState.Added) entity.State = EntityState.Detached;
                    else
                    {
                        // The inner try separates a failure while setting Deleted (logged as 13)
                        // from a failure while reading the entry (logged as 14); both return
                        // false.
                        try
                        {
                            WContext().Entry(element as W).State = EntityState.Deleted;
                        }
                        catch (Exception e)
                        {
                            switch (AppTypeApi.get())
                            {
                                case AppType.Api:
                                    break;
                                case AppType.WPF:
                                    Console.WriteLine("StaticRepo-13-" + e.Message);
                                    if (e.InnerException != null)
                                        Console.WriteLine(e.InnerException.Message);
                                    
                                    break;
                                case AppType.Web:
                                    break;
                                case AppType.Android:
                                case AppType.Maui:
                                    afficherErreur(typeof(W).Name, e.Message);
                                    break;
                            }
                            return false;
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-14-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Marks the object for insertion without saving and returns it cast to W; the insert
        /// happens only when the context is saved later.
        /// </summary>
        public static W markToAdd(object element)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry(element as W).State = EntityState.Added;
                    return element as W;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-15-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return default(W);
                }
            }
        }

        /// <summary>
        /// Marks the object Modified without saving, so a later save writes all of its properties.
        /// </summary>
        public static bool markToChange(object element)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry(element as W).State = EntityState.Modified;
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-16-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the entry to Unchanged, which drops any pending insert, update or delete for it
        /// from the next save without reloading its values.
        /// </summary>
        public static bool markToUnchange(object element)
        {
            lock (OperationMutex)
            {
                try
                {
                    WContext().Entry(element as W).State = EntityState.Unchanged;
                    return true;
                }
                catch (Exception e)
                {
                    switch (AppTypeApi.get())
                    {
                        case AppType.Api:
                            break;
                        case AppType.WPF:
                            Console.WriteLine("StaticRepo-17-" + e.Message);
                            if (e.InnerException != null)
                                Console.WriteLine(e.InnerException.Message);
                            break;
                        case AppType.Web:
                            break;
                        case AppType.Android:
                        case AppType.Maui:
                            afficherErreur(typeof(W).Name, e.Message);
                            break;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Where only builds the query, so the catch covers errors while composing it; database
        /// errors surface when the caller enumerates the result, outside this try and this lock.
        /// </summary>
        public static IQueryable<W> findElements(Expression<Func<W, bool>> search)
        {
            lock (OperationMutex)
            {
                try
                {
                    return QueryableW().Where(search);
                }
                catch (Exception e)
                {
                    return new List<W>().AsQueryable();
                }
            }
        }
        /// <summary>
        /// The loop has no exit condition; it ends either by returning the sorted list or, after
        /// the third failed attempt (essai reaches NbEssais), by returning an empty list. Failures
        /// are not logged here.
        /// </summary>
        public static List<W> findElementsEnd<TOut>(Expression<Func<W, TOut>> order)
        {
            lock (OperationMutex)
            {
                for (int essai = 1; ; essai++)
                try
                {
                    return QueryableW().OrderBy(order).ToList();
                }
                catch (System.Exception e)
                {
                    if (essai >= NbEssais) return new List<W>();
                }
            }
        }

        /// <summary>
        /// OrderBy comes before Where; the filter does not change the ordering, so the result is
        /// the matching rows sorted by order.
        /// </summary>
        public static List<W> findElementsEnd<TOut>(Expression<Func<W, bool>> search, Expression<Func<W, TOut>> order){
            lock (OperationMutex)
            {
                for (int essai = 1; ; essai++)
                try
                {
                    return QueryableW().OrderBy(order).Where(search).ToList();
                }
                catch (System.Exception e)
                {
                    if (essai >= NbEssais) return new List<W>();
                }
            }
        }

        /// <summary>
        /// Both filters are ANDed and either may be null. Ordering applies only when order is
        /// given, descending when isDesk is true, and Take is applied after the sort. For example,
        /// order x =&gt; x.Date with isDesk true and take 10 yields the ten rows with the latest
        /// Date. Up to three attempts are made, each failure is logged, and after the third an
        /// empty list is returned.
        /// </summary>
        public static List<W> fillList<TOut>(Expression<Func<W, bool>> search, Expression<Func<W, bool>> spe, bool isDesk = false, Expression<Func<W, TOut>> order = null, int? take = null)
        {
            lock (OperationMutex)
            {
                for (int essai = 1; ; essai++)
                try
                {
                    IQueryable<W> list = QueryableW();
                    if (search != null) list = list.Where(search);
                    if (spe != null) list = list.Where(spe);
                    // The inner if binds the else, so isDesk is ignored when order is null.
                    if(order != null) if(isDesk) list = list.OrderByDescending(order); else list = list.OrderBy(order);
                    if(take != null) list = list.Take(take.Value);
                    return list.ToList();
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("StaticRepo-18-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    if (essai >= NbEssais) return new List<W>();
                }
            }
        }

        /// <summary>
        /// Same filtering as the ordered overload but with no sort, so with take the rows kept are
        /// whichever ones the database returns first.
        /// </summary>
        public static List<W> fillList(Expression<Func<W, bool>> search, Expression<Func<W, bool>> spe, int? take = null)
        {
            lock (OperationMutex)
            {
                for (int essai = 1; ; essai++)
                try
                {
                    IQueryable<W> list = QueryableW();
                    if (search != null) list = list.Where(search);
                    if (spe != null) list = list.Where(spe);
                    if(take != null) list = list.Take(take.Value);
                    return list.ToList();
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("StaticRepo-19-" + e.Message);
                    if (essai >= NbEssais) return new List<W>();
                }
            }
        }

        /// <summary>
        /// Loads the whole W table into memory, retrying up to NbEssais times and logging each
        /// failure.
        /// </summary>
        public static List<W> findElementsEnd()
        {
            lock (OperationMutex)
            {
                for (int essai = 1; ; essai++)
                try
                {
                    return QueryableW().ToList();
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("StaticRepo-20-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    if (essai >= NbEssais) return new List<W>();
                }
            }
        }

        /// <summary>
        /// Here the lock is taken inside the try, so it is released between attempts and other
        /// callers can use the context while a retry is pending. A null search loads every row.
        /// </summary>
        public static List<W> findElementsEnd(Expression<Func<W, bool>> search)
        {
            for (int essai = 1; ; essai++)
            try
            {
                lock (OperationMutex)
                {
                    if (search != null)
                        return QueryableW().Where(search).ToList();
                    return QueryableW().ToList();
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("StaticRepo-21-" + e.Message);
                if (e.InnerException != null)
                    Console.WriteLine(e.InnerException.Message);
                if (essai >= NbEssais) return new List<W>();
            }
        }

        /// <summary>
        /// Null entries in the params array are skipped, and a null array counts every row. All
        /// expressions are ANDed into one COUNT query. Any exception returns 0, the same value as a
        /// count with no matches.
        /// </summary>
        public static int CountElements(params Expression<Func<W, bool>>[] expressions)
        {
            try
            {
                lock (OperationMutex)
                {
                    IQueryable<W> search = QueryableW();
                    if (expressions != null)
                    {
                        foreach (Expression<Func<W, bool>> expression in expressions.Where((Func<Expression<Func<W, bool>>, bool>) (w => w != null)))
                            search = search.Where(expression);
                    }
                    return search.Count();
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine("StaticRepo-22-" + e.Message);
                if (e.InnerException != null)
                    Console.WriteLine(e.InnerException.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns the whole set as an unexecuted query; filtering, paging and execution are left
        /// to the caller.
        /// </summary>
        public static IQueryable<W> findElements()
        {
            lock (OperationMutex)
            {
                return QueryableW();
            }
        }

        /// <summary>
        /// The Count check runs a separate query first, so an empty table returns default(R) (0 for
        /// int, null for a reference type) instead of calling Max. Any exception returns new R(),
        /// which for a numeric type is also 0.
        /// </summary>
        public static R findMax<R>(Expression<Func<W, R>>  maxCol) where R : new()
        {
            lock (OperationMutex)
            {
                try
                {
                    if (QueryableW().Select(maxCol).Count() == 0) return default(R);
                    return QueryableW().Select(maxCol).Max();
                }
                catch (Exception e)
                {
                    return new R();
                }
            }
            
        }

        /// <summary>
        /// Builds a grouped query keyed by group, filtered first when where is given; the grouping
        /// runs only when the caller enumerates it.
        /// </summary>
        public static IQueryable<IGrouping<G, W>> findElements<G>(Expression<Func<W, G>> group, Expression<Func<W, bool>> @where = null)
        {
            lock (OperationMutex)
            {
                return @where!=null ? QueryableW().Where(where).GroupBy(group) : QueryableW().GroupBy(group);
            }
        }

        /// <summary>
        /// With no predicate this returns whichever row the database gives first, since no order is
        /// applied. Errors are logged and give default(W), the same result as no match.
        /// </summary>
        public static W findElement(Expression<Func<W, bool>> one = null)
        {
            lock (OperationMutex)
            {
                try
                {
                    return one != null
                    ? QueryableW().FirstOrDefault(one) 
                    : QueryableW().FirstOrDefault();
                }
                catch (Exception e)
                {
                    Console.WriteLine("StaticRepo-23-" + e.Message);
                    if (e.InnerException != null)
                        Console.WriteLine(e.InnerException.Message);
                    return default(W);
                }
            }
        }
        
        /// <summary>
        /// Runs a COUNT query against the database, so entities added or deleted in the context but
        /// not yet saved are not reflected.
        /// </summary>
        public static bool exist(Expression<Func<W, bool>> search)
        {
            lock (OperationMutex)
            {
                return QueryableW().Count(search) > 0;
            }
        }

        /// <summary>
        /// Local holds only the entities the context is tracking, not those marked Deleted, and the
        /// predicate runs in memory against them without querying the database. This makes it the
        /// counterpart of exist for unsaved additions.
        /// </summary>
        public static bool existInLocal(Expression<Func<W, bool>> search)
        {
            lock (OperationMutex)
            {
                return WContext().Set<W>().Local.AsQueryable().Count(search) > 0;
            }
        }
    }


    /// <summary>
    /// Adds projection to S; the queries here have no try, so exceptions from building them reach
    /// the caller.
    /// </summary>
    public class Repo<TDbContext, W, S> : Repo<TDbContext, W>
        where TDbContext : DbContext, new()
        where W : class
        
    {
        /// <summary>
        /// The filter runs before the projection, and FirstOrDefault returns default(S) when no row
        /// matches.
        /// </summary>
        public static S findElement(Expression<Func<W, bool>> one, Expression<Func<W, S>> select)
        {
            lock (OperationMutex)
            {
                return QueryableW().Where(one).Select(select).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the projected query unexecuted; the lock does not cover the caller's later
        /// enumeration.
        /// </summary>
        public static IQueryable<S> findElements(Expression<Func<W, bool>> multiple, Expression<Func<W, S>> select)
        {
            lock (OperationMutex)
            {
                return QueryableW().Where(multiple).Select(select);
            }
        }

        /// <summary>
        /// Sorting by order is done on the entity before filtering and projection, so the projected
        /// results keep that order.
        /// </summary>
        public static IQueryable<S> findElements<P>(Expression<Func<W, bool>> multiple, Expression<Func<W, S>> select, Expression<Func<W, P>> order)
        {
            lock (OperationMutex)
            {
                return QueryableW().OrderBy(order).Where(multiple).Select(select);
            }
        }

    }

    /// <summary>
    /// Adds paging; O is the sort key type and, being constrained to class, must be a reference
    /// type such as string.
    /// </summary>
    public class Repo<TDbContext, W, S, O> : Repo<TDbContext, W, S>
        where TDbContext : DbContext, new()
        where W : class
        where S : class
        where O : class
    {
        /// <summary>
        /// The order of steps is filter, sort, project, then Skip and Take. For example, skip 20
        /// and take 10 give the 21st to 30th matching rows in sort order. Sorting before Skip gives
        /// a fixed order to page through.
        /// </summary>
        public static IQueryable<S> findElements(Expression<Func<W, bool>> search, Expression<Func<W, O>> sort, Expression<Func<W, S>> select, int skip,
            int take)
        {
            lock (OperationMutex)
            {
                return QueryableW().Where(search).OrderBy(sort).Select(select).Skip(skip).Take(take);
            }
        }

        /// <summary>
        /// Same paging without projection, returning the entities themselves; skip 0 and take 10
        /// give the first ten matches by sort.
        /// </summary>
        public static IQueryable<W> findElements (Expression<Func<W, bool>> search, Expression<Func<W, O>> sort, int skip, int take)
        {
            lock (OperationMutex)
            {
                return QueryableW().Where(search).OrderBy(sort).Skip(skip).Take(take);
            }
        }
    }
}
