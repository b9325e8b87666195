namespace PW.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NetTcpBinding_IVelvaVoServiceCommunication")]
        public string TypeConnexionService {
            get {
                return ((string)(this["TypeConnexionService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NetTcpBinding_IPWSyncServiceCommunication")]
        public string TypeConnexionServiceSpecifique {
            get {
                return ((string)(this["TypeConnexionServiceSpecifique"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Titre {
            get {
                return ((string)(this["Titre"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string UrlLicence {
            get {
                return ((string)(this["UrlLicence"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8081")]
        public int PortLicence {
            get {
                return ((int)(this["PortLicence"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Https {
            get {
                return ((bool)(this["Https"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Theme {
            get {
                return ((int)(this["Theme"]));
            }
            set {
                this["Theme"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dechet_MentionsReglements1 {
            get {
                return ((string)(this["Dechet_MentionsReglements1"]));
            }
            set {
                this["Dechet_MentionsReglements1"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Dechet_MentionsReglements2 {
            get {
                return ((string)(this["Dechet_MentionsReglements2"]));
            }
            set {
                this["Dechet_MentionsReglements2"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int Dechet_Conditionnement {
            get {
                return ((int)(this["Dechet_Conditionnement"]));
            }
            set {
                this["Dechet_Conditionnement"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Poste {
            get {
                return ((int)(this["Poste"]));
            }
            set {
                this["Poste"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int Dechet_ConditionnementNombreColis {
            get {
                return ((int)(this["Dechet_ConditionnementNombreColis"]));
            }
            set {
                this["Dechet_ConditionnementNombreColis"] = value;
            }
        }
    }
}
