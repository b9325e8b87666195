using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using EvbeRel.Param;
using EvbeRel.Work;
using Xunit;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// A fresh SQLite database file made from the scripts shipped in 019_VelvaVo/UPDATE (copied to the tests' UPDATE folder),
    /// each run by VelvaVo's own GestionMajBDD.executeScript as majBDD runs them. workEntities and paramsEntities point at it.
    /// The contexts' connection string is static: test classes that use it join the collection below (run one at a time).
    /// </summary>
    public static class BaseDeTest
    {
        public const string Collection = "Base de données";

        public static string Creer()
        {
            // the services started by the tests leave device tasks on Mono's slowly growing thread pool
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            // Each base lives in its own temporary folder. The ARCHIVE and ERREUR folders are made
            // before any script runs.
            string update = Path.Combine(Path.GetTempPath(), "pw-base-" + Guid.NewGuid().ToString("N"), "UPDATE");
            Directory.CreateDirectory(Path.Combine(update, "ARCHIVE"));
            Directory.CreateDirectory(Path.Combine(update, "ERREUR"));
            foreach (string script in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(BaseDeTest).Assembly.Location), "UPDATE"), "*.sql"))
                File.Copy(script, Path.Combine(update, Path.GetFileName(script)));
            // The database file sits one level above UPDATE. BinaryGUID=False stores Guids as
            // text.
            string connexion = "Data Source=" + Path.Combine(update, "..", "PowerWeight.db") + ";BinaryGUID=False;Journal Mode=Wal";
            // Provider and connection string are static, so every context in the process uses this
            // base.
            workEntities.Provider = paramsEntities.Provider = typeof(SQLiteConnection);
            workEntities.ConnectionString = paramsEntities.ConnectionString = connexion;
            // EvbeRel's repositories keep one context per DbContext type: drop the one of the previous base
            EvbeRel.Repositories.TrameAppManager<workEntities>.disposeContext();
            EvbeRel.Repositories.TrameAppManager<paramsEntities>.disposeContext();
            // executeScript is private static in GestionMajBDD, hence the reflection.
            MethodInfo executeScript = typeof(VelvaVo.GestionMajBDD).GetMethod("executeScript", BindingFlags.NonPublic | BindingFlags.Static);
            // Scripts run in file-name order. The first failing script stops the build of the
            // base.
            foreach (string script in Directory.GetFiles(update, "*.sql").OrderBy(f => f))
                if (!(bool)executeScript.Invoke(null, new object[] { script }))
                    throw new InvalidOperationException("Script en erreur : " + Path.GetFileName(script));
            return connexion;
        }
    }

    [CollectionDefinition(BaseDeTest.Collection)]
    public class CollectionBaseDeTest { }
}
