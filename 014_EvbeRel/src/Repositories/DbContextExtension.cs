using System.Collections.Generic;
using System.Data.Entity;
using EvbeRel.MultiSite;

namespace EvbeRel.Repositories
{
    /// <summary>
    /// Enregistrement des modifications d'un contexte ; en multi-site (site courant connu), les modifications
    /// enregistrées partent en paquet vers le service de synchronisation (sites destinataires : siteViewModel)
    /// </summary>
    public static class DbContextExtension
    {
        public static int SaveChangesExt(this DbContext dbContext)
        {
            return SaveChangesExt(dbContext, null);
        }

        public static int SaveChangesExt(this DbContext dbContext, List<string> siteViewModel)
        {
            if (string.IsNullOrEmpty(SiteApi.CurrentSiteId))
                return dbContext.SaveChanges();

            EntryBuilder entryBuilder = EntryBuilder.New(dbContext);
            int resultat = dbContext.SaveChanges();
            // clés définitives des lignes ajoutées (générées par la base)
            entryBuilder.SetEntityKeys(dbContext);
            SyncPack pack = entryBuilder.Build();
            if (pack.SyncItems.Length > 0)
                MultiSiteSync.SendPack(pack, siteViewModel);
            return resultat;
        }
    }
}
