using System.Collections.Generic;

namespace EvbeRel.ViewModels
{
    /// <summary>
    /// Sites de synchronisation proposés pour un enregistrement (cochés : sites destinataires)
    /// </summary>
    public class SiteViewModel
    {
        public List<PWServiceSynchroViewModel> SyncSites { get; set; }
    }
}
