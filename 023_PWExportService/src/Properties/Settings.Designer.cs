//------------------------------------------------------------------------------
// Paramètres du service (section PWExportService.Properties.Settings du .config)
//------------------------------------------------------------------------------

namespace PWExportService.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Attente au démarrage (secondes) avant d'ouvrir le serveur
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DelaiLancement {
            get {
                return ((int)(this["DelaiLancement"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8082")]
        public int PortTCP {
            get {
                return ((int)(this["PortTCP"]));
            }
        }
    }
}
