/*
 * Deletes every FHApportDetail row whose FHApport link is null; when none exist nothing is
 * removed, and any repository error is swallowed, so callers get no failure signal.
 */
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System;

namespace PW.Api
{
    public static class ApportApi
    {
        public static void SuppressionApportDetailOrpheline()
        {
            try
            {
               var fhad = Repo<workEntities, FHApportDetail>.findElementsEnd(w => w.FHApport == null);
                if (fhad != null && fhad.Count > 0)
                    Repo<workEntities, FHApportDetail>.removeElements(fhad);
            }
            catch (Exception)
            {

            }
        }
    }
}
