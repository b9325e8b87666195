namespace EvbeRel.ViewModels
{
    /// <summary>
    /// Serveur (site) connu du service de synchronisation
    /// </summary>
    public class PWServiceSynchroViewModel
    {
        public string Name { get; set; }

        public string Designation { get; set; }

        public bool Checked { get; set; }
    }
}
