using System;
using System.Configuration;

namespace EvbeRel.API
{
    /// <summary>
    /// Paramètres (Settings) de l'application hôte, donnés au démarrage, lus par EvbeRel (UrlSynchro, PortSynchro...)
    /// </summary>
    public static class SettingsPropertiesApi
    {
        private static SettingsBase Properties { get; set; }

        public static void setProperties(SettingsBase properties)
        {
            Properties = properties;
        }

        /// <summary>
        /// Valeur du paramètre nommé, la valeur par défaut du type s'il n'existe pas
        /// </summary>
        public static T getProperty<T>(string name)
        {
            try
            {
                return (T)Properties[name];
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
