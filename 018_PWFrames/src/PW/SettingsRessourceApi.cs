using System.Resources;

namespace EvbeRel.API
{
    /// <summary>
    /// Ressources de l'application hôte, données au démarrage
    /// </summary>
    public static class SettingsRessourceApi
    {
        private static ResourceSet Ressources { get; set; }

        public static void setProperties(ResourceSet ressources)
        {
            Ressources = ressources;
        }
    }
}
