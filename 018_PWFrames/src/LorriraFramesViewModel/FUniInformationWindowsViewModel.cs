/*
 * Builds what the application's information window shows: the versions of the executables (and,
 * with full rights, the libraries) in the working directory, licence counts, database and WCF
 * connection details, and fixed contact texts. The constructor builds the licence rows first, then
 * subscribes to the licence object's change notifications. It then reads two user rights, which
 * decide how much afficherInformation reports. Licence rows are rebuilt whenever a licence count
 * property reports a change. Label texts come from message and resource lookups made during field
 * initialisation. Commands close the window, open the licence key dialog, or start a mail to the
 * hotline address.
 */
using EvbeRel;
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.Param;
using EvbeRel.ViewModels;
using PW.Api;
using VelvaVo.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniInformationWindowsViewModel : Notify
    {
        #region licence
        /// <summary>
        /// Set only in the constructor from the rule with action 102, or 103 for the next property,
        /// on window "FUniInformation"; false when no matching rule exists.
        /// </summary>
        public bool droitCleLogiciel { get; private set; } = false;
        public bool droitAffichageComplet { get; private set; } = false;
        /// <summary>
        /// Obtained once at field initialisation; the cast yields null if the returned object is
        /// not a PWLicenceApiExt.
        /// </summary>
        private PWLicenceApiExt _PWLicenceApi = EvbeRel.API.PWLicenceApi.Get() as PWLicenceApiExt;
        #endregion
        #region autre
        private PRessourceViewModel _TitreFenetre = PRessourceAPI.getRessource("BPInformation");
        private ICommand _CmdFermer;
        private ICommand _CmdPlusInfo;
        private ICommand _CmdCle;
        private ICommand _CmdMailHotline;
        #endregion
        #region lblAccueil
        /// <summary>
        /// Label texts here and in the contact region are fetched once, by numeric message id or
        /// resource key, when the view model is created.
        /// </summary>
        private string _LblVersions = Messages.getMessage(11210);
        /// <summary>
        /// These two strings are built in parallel by afficherInformation, one line per file, so
        /// line n of the names matches line n of the versions.
        /// </summary>
        private string _LblVersionsDetailsNomFichier;
        private string _LblVersionsDetailsVersionFichier;

        private string _LblLicence = PRessourceAPI.getMessage("LLicence");
        private string _LblLicenceDetails;
        private List<KeyValuePair<string, string>> _LicenceMessages;
        /// <summary>
        /// Captions paired with licence values in LicenceMessages; each is looked up once at
        /// construction.
        /// </summary>
        private string NombreUtilisateursMess = Messages.getMessage(24051);
        private string NombrePontsMess = Messages.getMessage(24052);
        private string NombreGroupesAccesMess = Messages.getMessage(24053);
        private string NombreCamerasMess = Messages.getMessage(24054);
        private string NombreCamerasLAPIMess = Messages.getMessage(24055);
        private string NombrePortiquesRadioactiviteMess = Messages.getMessage(24056);
        private string NumeroSiteMess = Messages.getMessage(24070);
        public PWLicenceApiExt PWLicenceApi
        {
            get { return _PWLicenceApi; }
            set { _PWLicenceApi = value; Raise("PWLicenceApi"); }
        }
        private string NombreTagRFIDMess = Messages.getMessage(24079);

        /// <summary>
        /// Replaces LicenceMessages with a freshly built list; nothing happens when PWLicenceApi is
        /// null. Only values above zero produce a row, in a fixed order: site number, users,
        /// bridges, access groups, cameras, LAPI cameras, radioactivity gates, RFID tags. Example:
        /// NumeroSite 0, NombreUtilisateurs 5 and every other count 0 gives a single row
        /// (NombreUtilisateursMess, "5").
        /// </summary>
        private void SetLicenceMessages()
        {
            if (PWLicenceApi != null)
            {
                // Setting null first makes the setter raise a change for null before the new list
                // is assigned and raised.
                LicenceMessages = null;
                LicenceMessages = new List<KeyValuePair<string, string>>();
                if (PWLicenceApi.NumeroSite > 0)
                {
                    LicenceMessages.Add(new KeyValuePair<string, string>(NumeroSiteMess, PWLicenceApi.NumeroSite.ToString()));
                    // An empty key/value pair is added after the site number as a blank separator
                    // row before the counts.
                    LicenceMessages.Add(new KeyValuePair<string, string>("", ""));
                }
                if (PWLicenceApi.NombreUtilisateurs > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombreUtilisateursMess, PWLicenceApi.NombreUtilisateurs.ToString()));
                if (PWLicenceApi.NombrePonts > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombrePontsMess, PWLicenceApi.NombrePonts.ToString()));
                if (PWLicenceApi.NombreGroupesAcces > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombreGroupesAccesMess, PWLicenceApi.NombreGroupesAcces.ToString()));
                if (PWLicenceApi.NombreCameras > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombreCamerasMess, PWLicenceApi.NombreCameras.ToString()));
                if (PWLicenceApi.NombreCamerasLAPI > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombreCamerasLAPIMess, PWLicenceApi.NombreCamerasLAPI.ToString()));
                if (PWLicenceApi.NombrePortiquesRadioactivite > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombrePortiquesRadioactiviteMess, PWLicenceApi.NombrePortiquesRadioactivite.ToString()));
                if (PWLicenceApi.NombreTagRFID > 0) LicenceMessages.Add(new KeyValuePair<string, string>(NombreTagRFIDMess, PWLicenceApi.NombreTagRFID.ToString()));
            }
        }

        /// <summary>
        /// Raises a change only when the list itself is replaced, so callers must assign a new list
        /// rather than edit the current one.
        /// </summary>
        public List<KeyValuePair<string, string>> LicenceMessages
        {
            get { return _LicenceMessages; }
            set { _LicenceMessages = value; Raise("LicenceMessages"); }
        }

        private string _LblConnexions = PRessourceAPI.getMessage("LConnexion");
        private string _LblConnexionsDetails;

        #endregion
        #region lblContacts
        private string _LblContactsTelHotlineTitre = Messages.getMessage(24064);
        private string _LblContactsTelHotline = Messages.getMessage(24058);
        private string _LblContactsAdrSiegeTitre = Messages.getMessage(24063);
        private string _LblContactsAdrSiege = Messages.getMessage(24059);
        private string _LblContactsAdrSiege1 = Messages.getMessage(24060);
        private string _LblContactsAdrSiege2 = Messages.getMessage(24061);
        private string _LblContactsAdrSiege3 = Messages.getMessage(24062);
        private string _LblContacts = PRessourceAPI.getMessage("LContacts");
        private string _LblMailHotlineTitre = Messages.getMessage(24065);
        private string _LblMailHotline = Messages.getMessage(24057);
        #endregion
        #region BP
        private PRessourceViewModel _BPCle = PRessourceAPI.getRessource("BPModifier");
        private PRessourceViewModel _BPPlusInfo = PRessourceAPI.getRessource("BPInformation");
        private PRessourceViewModel _LLicence = PRessourceAPI.getRessource("LLicence");
        private PRessourceViewModel _LServeur = PRessourceAPI.getRessource("LServeur");
        private PRessourceViewModel _LApplication = PRessourceAPI.getRessource("LApplication");
        private PRessourceViewModel _LSociete = PRessourceAPI.getRessource("LSociete");
        private PRessourceViewModel _LLogoRALVALIN = PRessourceAPI.getRessource("LOGOAMK");
        #endregion

        #region personalisation
        #region CONSTRUCTEUR
        public FUniInformationWindowsViewModel()
        {
            // Must run before afficherInformation; the subscription on the next line dereferences
            // PWLicenceApi directly.
            SetLicenceMessages();
            PWLicenceApi.PropertyChanged += PWLicenceApi_PropertyChanged;

            // Both rights come from the same rule list, filtered by window id and action id;
            // FirstOrDefault takes the first matching rule.
            EvbeRel.Work.Z_DroitsUtilisateur drt = EvbeRel.API.UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniInformation" && w.Z_Action_Id == 102);
            EvbeRel.Work.Z_DroitsUtilisateur drtC = EvbeRel.API.UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniInformation" && w.Z_Action_Id == 103);
            droitAffichageComplet = (drt != null ? drt.Actif : false);
            droitCleLogiciel = (drtC != null ? drtC.Actif : false);
            // Users with the full-display right get the detailed mode: DLL versions, connection
            // string parts and WCF endpoint addresses.
            if (droitAffichageComplet)
                afficherInformation(true);
            else
                afficherInformation(false);

            // Opens the licence key window as a dialog through the ShowDialog extension on the
            // window passed as command parameter; does nothing without the key right.
            CmdCle = new BasicCommand((w) =>
            {
                if (droitCleLogiciel)
                {
                    MessageBoxResult result = (w as Window).ShowDialog(new LorriraFramesWindow.FUniLicence(), new FUniLicenceViewModel());
                }
            });
            // The parameter is expected to be the hosting window; any other value leaves the
            // command without effect.
            CmdFermer = new BasicCommand((w) =>
            {
                if (w is Window)
                    (w as Window).Close();
            });
            // Starting a mailto URI hands the hotline address to the system's default mail
            // handler.
            CmdMailHotline = new BasicCommand((w) =>
            {
                Process.Start("mailto:" + LblMailHotline);
            });
        }

        /// <summary>
        /// Rebuilds the licence rows when one of the seven count properties changes; any other
        /// property name is ignored.
        /// </summary>
        private void PWLicenceApi_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string[] licenceProps = new string[] { "NombreUtilisateurs", "NombrePonts", "NombreGroupesAcces", "NombreCameras", "NombreCamerasLAPI", "NombrePortiquesRadioactivite", "NombreTagRFID" };
            if (licenceProps.Contains(e.PropertyName)) SetLicenceMessages();
        }

        // Charge les informations concerant les versions de l'application + dll, licences, info BDD
        private void afficherInformation(bool ModeAdmin = false)
        {

            // GetFiles with the relative path ".\" returns names prefixed with ".\", which is why
            // two characters are removed before display.
            string[] filenames = Directory.GetFiles(@".\");

            #region Version Application et DLL + calcul la date des fichiers

            // The version and licence labels are cleared before being appended to, so calling this
            // method again does not duplicate lines.
            this.LblVersionsDetailsVersionFichier = "";
            this.LblVersionsDetailsNomFichier = "";
            this.LblLicenceDetails = "";
            foreach (string s in filenames)
            {
                // Matches names whose first ".EXE" sits exactly four characters from the end,
                // ignoring case. Example: ".\App.exe" has length 9 and ".EXE" at index 5 = 9 - 4,
                // so it is listed as "App.exe".
                if (s.ToUpper().IndexOf(".EXE") == (s.Length - 4))
                {
                    FileInfo fi = new FileInfo(s);
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(s);

                    // The file name and its ProductVersion are appended together so both labels
                    // keep the same line count.
                    this.LblVersionsDetailsNomFichier += s.Remove(0, 2) + "\n";
                    this.LblVersionsDetailsVersionFichier += fvi.ProductVersion + "\n";
                }
            }
            #endregion
            #region Licences
            //Info Demo ou complet + nb licence
            // hors démo, les nombres de la licence sont ceux de LicenceMessages
            if (PWLicenceApi.ModeApplication == Utils.API.ModeApplication.Demo)
            {
                // In demo mode the details label holds the demo message; otherwise it stays empty.
                this.LblLicenceDetails += PRessourceAPI.getMessage("LLicenceDemo");
            }
            #endregion
            #region Info configuration
            // The non-admin branch shows only the provider names of both databases and the
            // configured WCF connection type name.
            if (!ModeAdmin)
            {
                #region Info BDD
                this.LblConnexionsDetails = "";
                //1 PROVIDER
                this.LblConnexionsDetails += "PARAM DATABASE : \n" + "\tPROVIDER=" + paramsEntities.Provider.Name.ToString().ToUpper() + "\n";
                this.LblConnexionsDetails += "\nWORK DATABASE : \n" + "\tPROVIDER=" + EvbeRel.Work.workEntities.Provider.Name.ToString().ToUpper() + "\n";
                //2 WCFLINK
                this.LblConnexionsDetails += "\nWCF LINK : \n" + "\t" + Properties.Settings.Default.TypeConnexionService;
                #endregion
            }
            else
            {
                #region Info version DLL 
                // Appends DLL entries after the executables already listed, using the same
                // end-of-name test with ".DLL".
                foreach (string s in filenames)
                {
                    if (s.ToUpper().IndexOf(".DLL") == (s.Length - 4))
                    {
                        FileInfo fi = new FileInfo(s);
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(s);

                        this.LblVersionsDetailsNomFichier += s.Remove(0, 2) + "\n";
                        this.LblVersionsDetailsVersionFichier += fvi.ProductVersion + "\n"; ;
                    }
                }
                #endregion
                #region Info BDD
                // Connection details are reset here, since each branch builds them from scratch.
                this.LblConnexionsDetails = "";
                //1 CHAINE CONNEXION + PROVIDER
                this.LblConnexionsDetails += "PARAM DATABASE :\n";
                this.LblConnexionsDetails += "\tPROVIDER=" + paramsEntities.Provider.Name.ToString().ToUpper() + "\n";
                // The connection string is split on ';' and each part is tested on its own.
                var paramChaine = paramsEntities.ConnectionString.Split(';');
                foreach (string s in paramChaine)
                {
                    // Any part containing PASSWORD, ignoring case, is skipped before the other
                    // tests.
                    if (s.ToUpper().IndexOf("PASSWORD")!=-1 ) continue;
                    // Only parts beginning with INITIAL CATALOG or DATA SOURCE are shown,
                    // upper-cased. Example: "Data Source=srv;Initial Catalog=db;User Id=u" shows
                    // "DATA SOURCE=SRV" and "INITIAL CATALOG=DB".
                    if (s.ToUpper().IndexOf("INITIAL CATALOG") == 0 || s.ToUpper().IndexOf("DATA SOURCE") == 0)
                        this.LblConnexionsDetails += "\t" + s.ToUpper() + "\n";
                }

                this.LblConnexionsDetails += "\nWORK DATABASE :\n";
                this.LblConnexionsDetails += "\tPROVIDER=" + EvbeRel.Work.workEntities.Provider.Name.ToString().ToUpper() + "\n";
                // Same filtering as for the parameters database, applied to the work database
                // connection string.
                var workChaine = EvbeRel.Work.workEntities.ConnectionString.Split(';');
                foreach (string s in workChaine)
                {
                    if (s.ToUpper().IndexOf("PASSWORD") != -1) continue;
                    if (s.ToUpper().IndexOf("INITIAL CATALOG") == 0 || s.ToUpper().IndexOf("DATA SOURCE") == 0)
                        this.LblConnexionsDetails += "\t" + s.ToUpper() + "\n";
                }
                //2 WCFLINK
                this.LblConnexionsDetails += "\nWCF LINK :\n";
                // Any failure while reading the service model configuration is written to the
                // console, leaving only the "WCF LINK" heading.
                try
                {
                    // Accessed through dynamic, so member names such as Client and Endpoints are
                    // resolved only at run time.
                    dynamic links = Utils.API.CryptageApi.config.SectionGroups["system.serviceModel"];
                    var endpoints = links.Client.Endpoints;
                    foreach (var i in endpoints)
                    {

                        dynamic name = i.Name;
                        // Only the endpoint whose name equals the configured connection type has
                        // its name and address shown; the comparison is bound at run time because
                        // name is dynamic.
                        if (Properties.Settings.Default.TypeConnexionService == name)
                        {
                            this.LblConnexionsDetails += "\t" + i.Name + "\n" + "\t" + i.Address.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Unlike most properties, this setter raises no change notification.
        /// </summary>
        public PRessourceViewModel TitreFenetre { get { return this._TitreFenetre; } set { _TitreFenetre = value; } }

        public ICommand CmdFermer { get { return this._CmdFermer; } set { _CmdFermer = value; Raise("CmdFermer"); } }
        /// <summary>
        /// The setter raises "CmdMoreInfo" rather than this property's name.
        /// </summary>
        public ICommand CmdPlusInfo { get { return this._CmdPlusInfo; } set { _CmdPlusInfo = value; Raise("CmdMoreInfo"); } }
        public ICommand CmdCle { get { return this._CmdCle; } set { _CmdCle = value; Raise("CmdCle"); } }
        /// <summary>
        /// Assigned once in the constructor; the setter raises no notification.
        /// </summary>
        public ICommand CmdMailHotline { get { return this._CmdMailHotline; } set { _CmdMailHotline = value; } }

        public string LblVersions { get { return this._LblVersions; } set { _LblVersions = value; Raise("LblVersions"); } }
        public string LblVersionsDetailsNomFichier { get { return this._LblVersionsDetailsNomFichier; } set { _LblVersionsDetailsNomFichier = value; Raise("LblVersionsDetailsNomFichier"); } }
        public string LblVersionsDetailsVersionFichier { get { return this._LblVersionsDetailsVersionFichier; } set { _LblVersionsDetailsVersionFichier = value; Raise("LblVersionsDetailsVersionFichier"); } }
        public string LblLicence { get { return this._LblLicence; } set { _LblLicence = value; Raise("LblLicence"); } }
        public string LblLicenceDetails { get { return this._LblLicenceDetails; } set { _LblLicenceDetails = value; Raise("LblLicenceDetails"); } }
        public string LblConnexions { get { return this._LblConnexions; } set { _LblConnexions = value; Raise("LblConnexions"); } }
        public string LblConnexionsDetails { get { return this._LblConnexionsDetails; } set { _LblConnexionsDetails = value; Raise("LblConnexionsDetails"); } }
        /// <summary>
        /// Depends only on droitCleLogiciel, which is fixed after construction; the setter ignores
        /// its value.
        /// </summary>
        public Visibility CleVisibility { get { return droitCleLogiciel ? Visibility.Visible : Visibility.Collapsed; }
            set { } }
        /// <summary>
        /// Contact texts from here to LblMailHotline have setters without notification, so bindings
        /// keep showing the value read when the view model was created.
        /// </summary>
        public string LblContactsTelHotlineTitre
        { get { return this._LblContactsTelHotlineTitre; } set { _LblContactsTelHotlineTitre = value; } }
        public string LblContactsTelHotline
        { get { return this._LblContactsTelHotline; } set { _LblContactsTelHotline = value; } }
        public string LblContactsAdrSiegeTitre
        { get { return this._LblContactsAdrSiegeTitre; } set { _LblContactsAdrSiegeTitre = value; } }
        public string LblContactsAdrSiege
        { get { return this._LblContactsAdrSiege; } set { _LblContactsAdrSiege = value; } }
        public string LblContactsAdrSiege1
        { get { return this._LblContactsAdrSiege1; } set { _LblContactsAdrSiege1 = value; } }
        public string LblContactsAdrSiege2
        { get { return this._LblContactsAdrSiege2; } set { _LblContactsAdrSiege2 = value; } }
        public string LblContactsAdrSiege3
        { get { return this._LblContactsAdrSiege3; } set { _LblContactsAdrSiege3 = value; } }
        public string LblContacts
        { get { return this._LblContacts; } set { _LblContacts = value; } }
        public string LblMailHotlineTitre
        { get { return this._LblMailHotlineTitre; } set { _LblMailHotlineTitre = value; } }
        /// <summary>
        /// Also used by CmdMailHotline to build the mailto URI.
        /// </summary>
        public string LblMailHotline
        { get { return this._LblMailHotline; } set { _LblMailHotline = value; } }
        /// <summary>
        /// Button and label resources, looked up by key at construction; their setters raise no
        /// notification.
        /// </summary>
        public PRessourceViewModel BPCle { get { return this._BPCle; } set { _BPCle = value; } }
        public PRessourceViewModel BPPlusInfo { get { return this._BPPlusInfo; } set { _BPPlusInfo = value; } }
        public PRessourceViewModel LLicence { get { return _LLicence; } set { _LLicence = value; } }
        public PRessourceViewModel LServeur { get { return this._LServeur; } set { _LServeur = value; } }
        public PRessourceViewModel LApplication { get { return this._LApplication; } set { _LApplication = value; } }
        public PRessourceViewModel LSociete { get { return this._LSociete; } set { _LSociete = value; } }
        public PRessourceViewModel LLogoRALVALIN { get { return this._LLogoRALVALIN; } set { _LLogoRALVALIN = value; } }
        #endregion
        #endregion
    }
}
