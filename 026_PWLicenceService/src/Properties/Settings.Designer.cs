//------------------------------------------------------------------------------
// Paramètres du service (section PWLicenceService.Properties.Settings du .config)
//------------------------------------------------------------------------------

namespace PWLicenceService.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Https {
            get {
                return ((bool)(this["Https"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8081")]
        public int Port {
            get {
                return ((int)(this["Port"]));
            }
        }

        /// <summary>
        /// Mot de passe partagé du compte de service (TaskUser), le même dans le .config de VelvaVo
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("changez-moi")]
        public string TaskUserPassword {
            get {
                return ((string)(this["TaskUserPassword"]));
            }
        }
    }
}
