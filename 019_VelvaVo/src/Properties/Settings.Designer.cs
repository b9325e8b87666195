namespace VelvaVo.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Adresse du service de licence PWLicenceService
        /// </summary>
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
        public bool HttpsLicence {
            get {
                return ((bool)(this["HttpsLicence"]));
            }
        }

        /// <summary>
        /// Mot de passe du compte de service TaskUser : le même dans le .config de PWLicenceService
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("changez-moi")]
        public string TaskUserPassword {
            get {
                return ((string)(this["TaskUserPassword"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UrlSynchro {
            get {
                return ((string)(this["UrlSynchro"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PortSynchro {
            get {
                return ((int)(this["PortSynchro"]));
            }
        }

        /// <summary>
        /// Adresse du process principal (WCF, hub des process autonomes)
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string UrlProcessPrincipal {
            get {
                return ((string)(this["UrlProcessPrincipal"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8809")]
        public int PortGestionProcessAutonomes {
            get {
                return ((int)(this["PortGestionProcessAutonomes"]));
            }
        }

        /// <summary>
        /// Secondes d'attente avant le démarrage
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DelaiLancement {
            get {
                return ((int)(this["DelaiLancement"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TestProcessusSQLServer {
            get {
                return ((bool)(this["TestProcessusSQLServer"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("sqlservr")]
        public string NomProcessusSQLServer {
            get {
                return ((string)(this["NomProcessusSQLServer"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int TimeoutCommandePeripherique {
            get {
                return ((int)(this["TimeoutCommandePeripherique"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int IntervalleTachePrincipaleAcces {
            get {
                return ((int)(this["IntervalleTachePrincipaleAcces"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int PeripheriqueNbTramesErreurComMax {
            get {
                return ((int)(this["PeripheriqueNbTramesErreurComMax"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PeripheriquePingAvantConnexion {
            get {
                return ((bool)(this["PeripheriquePingAvantConnexion"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NiveauEvenementJournal {
            get {
                return ((int)(this["NiveauEvenementJournal"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NiveauEvenementAlarme {
            get {
                return ((int)(this["NiveauEvenementAlarme"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EtapeAvantIdentification {
            get {
                return ((bool)(this["EtapeAvantIdentification"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int NbMaxContainer {
            get {
                return ((int)(this["NbMaxContainer"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int NbMaxRemorque {
            get {
                return ((int)(this["NbMaxRemorque"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DossierImages {
            get {
                return ((string)(this["DossierImages"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AdresseIPLocalLapi {
            get {
                return ((string)(this["AdresseIPLocalLapi"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExportAutomatiqueActif {
            get {
                return ((bool)(this["ExportAutomatiqueActif"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ExportAutomatiquePeseeCompleteUniquement {
            get {
                return ((bool)(this["ExportAutomatiquePeseeCompleteUniquement"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PackExportAutomatique {
            get {
                return ((string)(this["PackExportAutomatique"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8082/")]
        public string URLServiceExport {
            get {
                return ((string)(this["URLServiceExport"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EMailFrom {
            get {
                return ((string)(this["EMailFrom"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EMailPwd {
            get {
                return ((string)(this["EMailPwd"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EMailSMTP {
            get {
                return ((string)(this["EMailSMTP"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("587")]
        public int EMailPort {
            get {
                return ((int)(this["EMailPort"]));
            }
        }

        /// <summary>
        /// Préfixes (séparés par ';') de l'écouteur HTTP des apports, ex. http://127.0.0.1:8810/ ; vide : apports inactifs
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrefixeHTTPApport {
            get {
                return ((string)(this["PrefixeHTTPApport"]));
            }
        }

        /// <summary>
        /// URL à laquelle les apports reçoivent les immatriculations lues aux points d'accès
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UrlApportImmatriculation {
            get {
                return ((string)(this["UrlApportImmatriculation"]));
            }
        }

        /// <summary>
        /// Préfixes (séparés par ';') de l'écouteur HTTP du quai de transfert, ex. http://127.0.0.1:8811/
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrefixeHTTPQuaiTransfert {
            get {
                return ((string)(this["PrefixeHTTPQuaiTransfert"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=PowerWeight.db;BinaryGUID=False;Journal Mode=Wal")]
        public string workEntities {
            get {
                return ((string)(this["workEntities"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=PowerWeight.db;BinaryGUID=False;Journal Mode=Wal")]
        public string paramEntities {
            get {
                return ((string)(this["paramEntities"]));
            }
        }
    }
}
