/*
 * Builds the whole application at startup from inside the launcher window's constructor. It
 * applies the stored theme, shows a wait popup and prepares the encrypted connection settings for
 * the work and parameter entity contexts. If either connection string points at LocalDB it starts
 * the instance, then registers settings, resources and reflection types and launches the main
 * window. Licence, multi-site and a database-driven theme resync follow. When the launcher loads,
 * it owns and shows the main window and hides itself, and closing the main window closes the
 * launcher. setTheme swaps the shared colour, brush and gradient resources by theme number.
 */
using EvbeRel;
using EvbeRel.API;
using EvbeRel.Param;
using PW.Frames.LorriraFramesControls;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Windows;
using System.Windows.Media;
using Utils.API;
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using System.Linq.Expressions;
using AldaBex;
namespace PW
{
    /// <summary>
    /// Launcher de l'application
    /// </summary>
    public partial class AMKLauncher : Window
    {
        #region member

        /// <summary>
        /// fenêtre principale
        /// </summary>
        RALVALINWindow AMKWindowMain { get; set; }
		#endregion

		#region constructor


		/// <summary>
		/// constructeur
		/// </summary>
		public AMKLauncher()
        {
            // Loads the window's XAML markup; it must run before any code below touches the
            // window.
            InitializeComponent();
            // theme
            try
            {
                // A stored theme of 0 or less keeps the default resources; any failure here is
                // ignored so a bad setting cannot stop startup.
                if (PW.Properties.Settings.Default.Theme > 0) setTheme(PW.Properties.Settings.Default.Theme);              
            }
            catch (Exception)
            { }

            #region chemin de travail / working paths

            #region paths
            // Path of the per-user configuration file as resolved by ConfigurationManager for the
            // roaming-and-local level.
            string applicationConfigFolderPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath; // chemin du dossier de configuration / config folder path
            // CodeBase is a file URI, so it is converted to a local path; the folder is used later
            // to look for the optional extended assembly next to the executable.
            string folderPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath); // chemin du dossier de l'application / app'l folder path
            string fileName = Path.GetFileName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath); // nom du fichier app'l / app'l filename
            // Full local path of the running executable, handed to CryptageApi.getConfig below.
            string filePath = new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath; // chemin du fichier de l'application / app'l filename path
            #endregion

            // initialisation descriptif de connexion header / http connexion initialization
            Utils.API.AppTypeApi.New(Utils.API.AppType.WPF);

            #endregion

            #region waitform

            // The wait popup stays open during setup; its text is updated with setMessage and it
            // is closed either on a failure path or after the main window is launched.
            EvbeRel.API.PopupApi.ShowWaitForm("Initialisation de l'application\n\n" +
                            "  Application initialization", false);
            #endregion

            // encrytper app'l BDD
            CryptageApi.getConfig(filePath);

            #region chargement BDD / BDD loading

            // liste des configurations de Bdd présentes dans app.config / bdd config file's list (app.config)
            string[] listConfigs = { "workEntities", "paramEntities" };

            #region chargement BDD / BDD loading
            EvbeRel.API.PopupApi.setMessage("Chargement BDD de l'application\n\n" +
                                    "          Database loading");
            List<bool> lstBD = new List<bool>();

            

            #region initialisations des descriptifs de connexion aux tables des entités / entity configs
            // crypter descriptions de connexion aux tables et descriptif de connexion sous forme header / crypt bdd descriptions & http header
            try
            {
                // When CryptConfig returns false, the popup switches to an error message and the
                // launcher closes and returns from the constructor, so none of the later setup
                // runs.
                if (CryptageApi.CryptConfig(listConfigs))
                {
                    // Only after a successful CryptConfig is the configuration built for the same
                    // two names with the AES choice.
                    CryptageApi.configurationBuild(listConfigs, CryptageApi.CryptoEnum.Aes);
                }
                else
                {
                    PopupApi.CloseWaitForm();
                    PopupApi.ShowWaitForm("Erreur chaine de connexion\n\n   Connection string error", false);
                    // Keeps the error message on screen for two seconds; the UI thread is blocked
                    // during this wait.
                    System.Threading.Thread.Sleep(2000);
                    PopupApi.CloseWaitForm();
                    Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                // trace de l'erreur / error trace
                try
                {
                    // StreamWriter opened on a path overwrites the file, so it holds only the
                    // latest exception message and, if present, the inner exception's message.
                    using (StreamWriter writer = new StreamWriter(@"C:\Power-Weight\EXECUT\PW-Exception.txt"))
                    {
                        writer.WriteLine(ex.Message);
                        if (ex.InnerException != null) writer.WriteLine(ex.InnerException.Message);
                    }
                    // If writing the trace throws, Close is skipped, but the return below still
                    // leaves the constructor in both cases.
                    Close();
                }
                catch (Exception)
                { }
                return;
            }
            // récupération des descriptifs de connexion des tables / get bdd config
            ConnectionStringSettings connectionStringSettings = CryptageApi.getConnectionString(listConfigs[0]);

            // A missing entry leaves the work context's static connection string and provider
            // untouched.
            if (connectionStringSettings != null)
            {
                // The stored string is encrypted, so it is decrypted before being handed to the
                // entity context; the provider name is mapped by CryptageApi.getProvider.
                EvbeRel.Work.workEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings.ConnectionString);
                EvbeRel.Work.workEntities.Provider = CryptageApi.getProvider(connectionStringSettings.ProviderName);
            }

            // Same treatment for the second name, the parameter entities.
            connectionStringSettings = CryptageApi.getConnectionString(listConfigs[1]);

            if (connectionStringSettings != null)
            {
                EvbeRel.Param.paramsEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings.ConnectionString);
                EvbeRel.Param.paramsEntities.Provider = CryptageApi.getProvider(connectionStringSettings.ProviderName);
            }
            // lancement localDB (sql express 2012)  // laching localDB (sql xp 2012)
            try
            {
                // Either the "(LocalDb)" server form or the LocalDB named-pipe form in either
                // string triggers the start; a null connection string makes Contains throw, which
                // the catch turns into skipping the start.
                if (EvbeRel.Work.workEntities.ConnectionString.Contains("(LocalDb)")
                    || EvbeRel.Param.paramsEntities.ConnectionString.Contains("(LocalDb)")
                    || EvbeRel.Work.workEntities.ConnectionString.Contains(@"np:\\.\pipe\LOCALDB")
                    || EvbeRel.Param.paramsEntities.ConnectionString.Contains(@"np:\\.\pipe\LOCALDB"))
                {
                    Process exec_proc1 = new Process();
                    // Starts the named LocalDB instance through its command-line tool, with no
                    // shell and with output and error redirected.
                    exec_proc1.StartInfo = new ProcessStartInfo(string.Format("\"{0}\" start \"{1}\"",
                                                                               "SqlLocalDB.exe", "GALNEVIA_MASTERK"));
                    exec_proc1.StartInfo.UseShellExecute = false;
                    exec_proc1.StartInfo.RedirectStandardOutput = true;
                    exec_proc1.StartInfo.RedirectStandardError = true;

                    exec_proc1.Start();
                    // Waits for the start command to finish so the instance is up before anything
                    // opens the databases; any failure is swallowed.
                    exec_proc1.WaitForExit();
                }
            }
            catch (Exception)
            { }
            #endregion
            #endregion
            #endregion

            // From here on, popups are owned by the launcher window.
            EvbeRel.API.PopupApi.setOwnerWindow(this);
            EvbeRel.API.PopupApi.setMessage("Lancement de l'application\n\n" +
                                        "             Starting");
            #region listes des reperes de l'application / app's references lists

            // initialisation de l'interface statique d'envoi et récéption de propriétés persistantes
            // initialization static settings interface input/output persistant properties
            EvbeRel.API.SettingsPropertiesApi.setProperties(PW.Properties.Settings.Default);
            // GetResourceSet with createIfNotExists and tryParents set to true loads the set for
            // the current culture, falling back to parent cultures and finally the neutral
            // resources.
            CultureInfo actual = CultureInfo.CurrentCulture;
            EvbeRel.API.SettingsRessourceApi.setProperties(PW.Properties.Resources.ResourceManager.GetResourceSet(actual, true, true));

            #endregion

            #region lancement et initialisations de la fenêtre principale  / main window launching and initializations

            // initialisations de la fenêtre principale / main window initialization
            AMKWindowMain = new RALVALINWindow();

            // Handlers are attached before launch so user and theme changes raised while the main
            // window starts are already seen.
            AMKWindowMain.UtilisateurChanged += AMKWindowMain_UtilisateurChanged;
            AMKWindowMain.UtilisateurThemeChanged += AMKWindowMain_UtilisateurThemeChanged;

            List<Type> types = new List<Type>();
            // The extended executable is optional; when present, its types are added first to the
            // reflection list.
            string extendedFile = Path.Combine(folderPath, "Power-Weight.Extended.exe"); // extended assembly path
            if (File.Exists(extendedFile)) // assembly existance
            {
                Assembly AsmExtended = Assembly.LoadFile(extendedFile); // assembly loading by assembly location
                types.AddRange(AsmExtended.DefinedTypes); // dynamic definition types lists
            }
            // Loaded by assembly name, outside any try, so a missing assembly aborts the
            // constructor with the wait popup still open.
            types.AddRange(Assembly.Load("WorkEntities").GetTypes().ToList());
			// Only the public types of the entry assembly are added.
			types.AddRange(System.Reflection.Assembly.GetEntryAssembly().ExportedTypes.ToList()); // définitions types from entry assebmly (ex: demande de valeurs)

            // The combined list, in the order extended, entities, entry assembly, becomes the
            // reflection API's type set; it must be set before launch so the main window can
            // resolve types.
            ReflectionAPI.setTypesFromAssemblyLocal(types.ToArray());
            EvbeRel.API.MainWindowAPI.setMainWindow(AMKWindowMain);

            AMKWindowMain.Closed += AMKWindowMain_Closed;
            AMKWindowMain.Loaded += AMKWindowMain_Loaded;
            // An empty title setting shows only the product name and version; otherwise the title
            // is prefixed.
            if (PW.Properties.Settings.Default.Titre.Length > 0)
            {
                // affiche titre + version dans barre de titre application / user + app'l version in title bar's app'l
                AMKWindowMain.SetVersionLogiciel(PW.Properties.Settings.Default.Titre + " - Power-Weight " + Version.getVersion());
            }
            else
            {
                // affiche version dans barre de titre application / user + app'l version in title bar's app'l
                AMKWindowMain.SetVersionLogiciel("Power-Weight " + Version.getVersion());
            }


            // Launches the main window's own startup; it is shown later in Window_Loaded.
            AMKWindowMain.launch(); // lancement de l'application / app'l launching

            #endregion

            // The wait popup closes only once the main window has been launched.
            EvbeRel.API.PopupApi.CloseWaitForm();

			#region licence PW
			int portLicence = PW.Properties.Settings.Default.PortLicence;
            string urlLicence = PW.Properties.Settings.Default.UrlLicence;
            bool https = PW.Properties.Settings.Default.Https;
            // Licence access is set up from three persisted settings: URL, port and whether HTTPS
            // is used.
            EvbeRel.API.PWLicenceApi<VelvaVo.Api.PWLicenceApiExt>.New(urlLicence, portLicence, https);
			#endregion

			#region MultiSite
			try
            {
                // A multi-site initialisation failure is ignored so the application still runs.
                EvbeRel.MultiSite.SiteApi.Init();
            }
            catch (Exception)
            { }
             #endregion
             #region thème
             try
             {
                 int theme = 0;
                 // The theme stored in the parameter record returned by findElement(null) wins
                 // over the local setting; no record or a null theme gives 0.
                 PGParametre pgParametre = EvbeRel.Repositories.Repo<workEntities, PGParametre>.findElement(null);
                 if (pgParametre != null)
                 {
                     if (pgParametre.Theme != null)
                         theme = (int)pgParametre.Theme.Value;
                 }
                 // Only a different value is written back and applied; for example a setting of 3
                 // and a database value of 5 saves 5 and calls setTheme(5). A failed save still
                 // applies the theme.
                 if (theme != PW.Properties.Settings.Default.Theme)
                 {
                     try
                     {
                         PW.Properties.Settings.Default.Theme = theme;
                         PW.Properties.Settings.Default.Save();
                     }
                     catch (Exception)
                     { }
                     setTheme(theme);
                 }                
             }
             catch (Exception)
             {
             }
             #endregion
        }

        #endregion

        #region evenements / events
        /// <summary>
        /// chargement de l'application / application loading
        /// </summary>
        /// <param name="sender">expéditeur / sender</param>
        /// <param name="e">événement de routage / routed event</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Raising Topmost briefly and lowering it again brings the window to the front without
            // leaving it permanently on top.
            Topmost = true;
            bool bres = Activate();
            Topmost = false;


            // The launcher becomes the owner, so the main window stays tied to it; the launcher is
            // then hidden rather than closed, because closing it is left to AMKWindowMain_Closed.
            AMKWindowMain.Owner = this;
            AMKWindowMain.Show();
            AMKWindowMain.Topmost = true;
            AMKWindowMain.Activate();
            AMKWindowMain.Topmost = false;


            // Hidden, not collapsed or closed, so the launcher keeps running as the owner of the
            // main window.
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// événement de chargement de AMKWindowMain / launching AMKWindowMain
        /// </summary>
        /// <param name="sender">expéditeur / sender</param>
        /// <param name="e">événement de routage / routed event</param>
        private void AMKWindowMain_Loaded(object sender, RoutedEventArgs e)
        {
            // Same Topmost toggle as in Window_Loaded, repeated once the main window has finished
            // loading so it ends up in front.
            AMKWindowMain.Topmost = true;
            AMKWindowMain.Activate();
            AMKWindowMain.Topmost = false;
        }

        /// <summary>
        /// changement de l'utilisateur connecté / connected user changing
        /// </summary>
        /// <param name="utilisateur">nouvel utilisateur connecté / new connected user</param>
        private void AMKWindowMain_UtilisateurChanged(Z_Utilisateur utilisateur)
        {
            // A user with a positive theme gets that theme; a null or zero user theme falls back
            // to the persisted setting.
            if (utilisateur != null)
            {
                // changement de theme / theme changing
                int theme = 0;
                if (utilisateur.Theme != null)
                    theme = utilisateur.Theme.Value;
                if (theme > 0)
                    setTheme(theme);
                else
                    setTheme(PW.Properties.Settings.Default.Theme);
                  // Each non-null user gets a fresh FUniInformation, while a null user (logout)
                  // clears it.
                  RALVALINWindow.SetFUniInformation(new FUniInformation());
            }
            else
            {
                RALVALINWindow.SetFUniInformation(null);
            }
        }

        /// <summary>
        /// fermeture de AMKWindowMain / closing AMKWindowMain
        /// </summary>
        /// <param name="sender">expéditeur / sender</param>
        /// <param name="e">événement de routage / routed event</param>
        private void AMKWindowMain_Closed(object sender, EventArgs e)
        {
            // Ends the launcher, and with it the owned windows, when the main window closes.
            this.Close(); // fermeture du lanceur / launcher closing
        }

        /// <summary>
        /// changement de thème / theme changing
        /// </summary>
        /// <param name="theme">code thème / theme value</param>
        private void setTheme(int theme)
        {
            try
            {
                // Each of the ten active colour keys is replaced by the entry whose name ends with
                // the theme number; for theme 3, "LightLightColor1" takes
                // "LightLightColor1Style3".
                Application.Current.Resources["LightLightColor1"] = Application.Current.Resources["LightLightColor1Style" + theme];
                Application.Current.Resources["LightColor1"] = Application.Current.Resources["LightColor1Style" + theme];
                Application.Current.Resources["MediumColor1"] = Application.Current.Resources["MediumColor1Style" + theme];
                Application.Current.Resources["DarkColor1"] = Application.Current.Resources["DarkColor1Style" + theme];
                Application.Current.Resources["DarkDarkColor1"] = Application.Current.Resources["DarkDarkColor1Style" + theme];
                Application.Current.Resources["LightLightColor2"] = Application.Current.Resources["LightLightColor2Style" + theme];
                Application.Current.Resources["LightColor2"] = Application.Current.Resources["LightColor2Style" + theme];
                Application.Current.Resources["MediumColor2"] = Application.Current.Resources["MediumColor2Style" + theme];
                Application.Current.Resources["DarkColor2"] = Application.Current.Resources["DarkColor2Style" + theme];
                Application.Current.Resources["DarkDarkColor2"] = Application.Current.Resources["DarkDarkColor2Style" + theme];
               


            }
            catch (Exception)
            {
                // If the lookups above throw, every colour key is set from the style 2 entries
                // instead.
                Application.Current.Resources["LightLightColor1"] = Application.Current.Resources["LightLightColor1Style2"];
                Application.Current.Resources["LightColor1"] = Application.Current.Resources["LightColor1Style2"];
                Application.Current.Resources["MediumColor1"] = Application.Current.Resources["MediumColor1Style2"];
                Application.Current.Resources["DarkColor1"] = Application.Current.Resources["DarkColor1Style2"];
                Application.Current.Resources["DarkDarkColor1"] = Application.Current.Resources["DarkDarkColor1Style2"];
                Application.Current.Resources["LightLightColor2"] = Application.Current.Resources["LightLightColor2Style2"];
                Application.Current.Resources["LightColor2"] = Application.Current.Resources["LightColor2Style2"];
                Application.Current.Resources["MediumColor2"] = Application.Current.Resources["MediumColor2Style2"];
                Application.Current.Resources["DarkColor2"] = Application.Current.Resources["DarkColor2Style2"];
                Application.Current.Resources["DarkDarkColor2"] = Application.Current.Resources["DarkDarkColor2Style2"];
            }
            try
            {
                // Brushes are rebuilt from whichever colours are now active; replacing the
                // dictionary entries lets controls bound through DynamicResource pick up the new
                // theme. A failure in this block is ignored and leaves the previous brushes.
                Application.Current.Resources["LightLightColorBrush1"] = new SolidColorBrush((Color)Application.Current.Resources["LightLightColor1"]);
                Application.Current.Resources["LightColorBrush1"] = new SolidColorBrush((Color)Application.Current.Resources["LightColor1"]);
                Application.Current.Resources["MediumColorBrush1"] = new SolidColorBrush((Color)Application.Current.Resources["MediumColor1"]);
                Application.Current.Resources["DarkColorBrush1"] = new SolidColorBrush((Color)Application.Current.Resources["DarkColor1"]);
                Application.Current.Resources["DarkDarkColorBrush1"] = new SolidColorBrush((Color)Application.Current.Resources["DarkDarkColor1"]);
                Application.Current.Resources["LightLightColorBrush2"] = new SolidColorBrush((Color)Application.Current.Resources["LightLightColor2"]);
                Application.Current.Resources["LightColorBrush2"] = new SolidColorBrush((Color)Application.Current.Resources["LightColor2"]);
                Application.Current.Resources["MediumColorBrush2"] = new SolidColorBrush((Color)Application.Current.Resources["MediumColor2"]);
                Application.Current.Resources["DarkColorBrush2"] = new SolidColorBrush((Color)Application.Current.Resources["DarkColor2"]);
                Application.Current.Resources["DarkDarkColorBrush2"] = new SolidColorBrush((Color)Application.Current.Resources["DarkDarkColor2"]);
                
                // Vertical gradients from top centre (0.5, 0) to bottom centre (0.5, 1), each
                // running between two neighbouring shades: four for colour 1 and three for colour
                // 2.
                Application.Current.Resources["Color1LightLightToLightGradientBrush"] =
                   new LinearGradientBrush((Color)Application.Current.Resources["LightLightColor1"],
                   (Color)Application.Current.Resources["LightColor1"],
                   new Point(0.5, 0),
                   new Point(0.5, 1));
                Application.Current.Resources["Color1LightToMediumGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["LightColor1"],
                  (Color)Application.Current.Resources["MediumColor1"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
                Application.Current.Resources["Color1MediumToDarkGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["MediumColor1"],
                  (Color)Application.Current.Resources["DarkColor1"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
                Application.Current.Resources["Color1DarkToDarkDarkGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["DarkColor1"],
                  (Color)Application.Current.Resources["DarkDarkColor1"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
                Application.Current.Resources["Color2LightToMediumGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["LightColor2"],
                  (Color)Application.Current.Resources["MediumColor2"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
                Application.Current.Resources["Color2MediumToDarkGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["MediumColor2"],
                  (Color)Application.Current.Resources["DarkColor2"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
                Application.Current.Resources["Color2DarkToDarkDarkGradientBrush"] =
                  new LinearGradientBrush((Color)Application.Current.Resources["DarkColor2"],
                  (Color)Application.Current.Resources["DarkDarkColor2"],
                  new Point(0.5, 0),
                  new Point(0.5, 1));
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// changement de thème / theme changing
        /// </summary>
        /// <param name="theme">code thème / theme value</param>
        private void AMKWindowMain_UtilisateurThemeChanged(int theme)
        {
            // The main window's theme change goes straight to setTheme, without saving it to
            // settings.
            setTheme(theme);
        }
		#endregion

	}

	/// <summary>
	/// Static helper used to build the title-bar text.
	/// </summary>
	public static class Version
	{
		public static string getVersion()
		{
			var assembly = Assembly.GetExecutingAssembly();
			// Reads the version resource of the executing assembly's file on disk and returns its
			// product version string.
			FileVersionInfo FI = FileVersionInfo.GetVersionInfo(assembly.Location);
			return FI.ProductVersion;
		}
	}
}
