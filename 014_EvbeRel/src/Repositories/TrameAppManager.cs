/*
 * Keeps one DbContext per closed TDbContext type in static fields, created on the first read of
 * WContext and shared by every later caller until disposeContext clears it.
 */
using System;
using System.Data.Entity;

namespace EvbeRel.Repositories
{
    public class TrameAppManager<TDbContext> where TDbContext : DbContext, new()
    {
        private static object ContextMutex = new object();
        private static TDbContext _WContext;
        private static double WConnectionCounter { get; set; } = 0;
        private static double WInstanceCounter { get; set; } = 0;
        public static TDbContext WContext
        {
            get
            {
                try
                {
                    WConnectionCounter++;
                    // Checking and creating inside the lock stops two concurrent first reads from
                    // each building a context.
                    lock (ContextMutex)
                    {
                        if (_WContext == null)
                        {
                            _WContext = new TDbContext();
                            WInstanceCounter++;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    _WContext.Dispose();
                    _WContext = default(TDbContext);
                    _WContext = new TDbContext();
                }

                return _WContext;
            }
            // Replaces the shared instance without disposing the previous one.
            set { _WContext = value; }
        }
        
        /// <summary>
        /// Returns the shared instance, not a new context.
        /// </summary>
        public static TDbContext WCreate()
        {
            return WContext;
        }

        public static void disposeContext ()
        {
            _WContext?.Dispose();
            // Clearing the field makes the next WContext read create a fresh context.
            _WContext = default(TDbContext);
        }
    }

}
