/*
 * Backs a maintenance window. At construction it reads the current user's rights from UserApi
 * rules into five flags, and each Visibility property turns one flag into Visible or Collapsed so
 * the view shows only the frames that user may use. It also loads the captions and icons of frames
 * and buttons from PRessourceAPI and Messages, and assigns the BasicCommand instances the view
 * binds to. The commands launch a remote-support executable, back up the active database, restart
 * one of three services chosen by parameter, ask the sync service for an immediate import, open a
 * station-assignment dialog or reload the licensed user list. Results and exception texts are
 * reported through PopupApi modal popups.
 */
namespace PW.Frames.LorriraFramesViewModel
{
    using EvbeRel.API;
    using EvbeRel.ENUMS;
    using EvbeRel.MVVM;
    using EvbeRel.RuleHelpers;
    using EvbeRel.Params;
    using EvbeRel.ViewModels;
    using EvbeRel.Work;
    using Microsoft.SqlServer.Management.Common;
    using Microsoft.SqlServer.Management.Smo;
    using Microsoft.Win32;
    using PW.Frames.LorriraFramesWindow;
    using PW.PWSyncService;
    using PW.ServiceProcess;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    /// <summary>
    /// View model bound by the maintenance window; the command and user-list properties raise
    /// change notifications through Raise inherited from Notify, while the resource properties do
    /// not.
    /// </summary>
    public class FUniMaintenanceViewModel : Notify
    {
        #region -------------- Instanciations ------------------

        /// <summary>
        /// Each rights flag stays false unless the constructor finds a matching active rule; the
        /// setters are private, so only the constructor changes them, and the Visibility properties
        /// read them.
        /// </summary>
        public bool droitMaintenanceBDD { get; private set; } = false; //en objet visibilité
        public bool droitMaintenanceService { get; private set; } = false;  //en objet visibilité
        public bool droitAffectPoste { get; private set; } = false; //en objet visibilité 
        public bool droitMaintenanceServiceSpecifique { get; private set; } = false; //en objet visibilité
        public bool droitUtilisateur { get; private set; } = false; //en objet visibilité 

        //Titre de la fenêtre
        private PRessourceViewModel _TitreFenetre = PRessourceAPI.getRessource("BPMaintenance", TypeRessource.PRessource);
        private PRessourceViewModel _CadreBaseDeDonnees = PRessourceAPI.getRessource("CadreBaseDeDonnees", TypeRessource.PRessource);
        private PRessourceViewModel _CadreService = PRessourceAPI.getRessource("CadreService", TypeRessource.PRessource);
        private PRessourceViewModel _CadreHotline = PRessourceAPI.getRessource("CadreHotline", TypeRessource.PRessource);
        /// <summary>
        /// Static, unlike the other resource fields: it is loaded once for the type and shared by
        /// every instance of this view model.
        /// </summary>
        private static PRessourceViewModel _CadreAffectPoste = PRessourceAPI.getRessource("CadreAffectPoste", TypeRessource.PRessource);
        /// <summary>
        /// This frame's caption and icon come from the resource of the sync-service parameter
        /// window (PFenetre_PFenetre_Unique type), not from a PRessource entry.
        /// </summary>
        private PRessourceViewModel _CadreServiceSpecifique = PRessourceAPI.getRessource("FUniParametrageSynchroService", TypeRessource.PFenetre_PFenetre_Unique);
        /// <summary>
        /// No initializer; the constructor builds it from an icon and a message.
        /// </summary>
        private PRessourceViewModel _CadreUtilisateurs;

        // Boutons de la fenêtre
        private PRessourceViewModel _BPSauvegarder = PRessourceAPI.getRessource("BPSauvegarder", TypeRessource.PRessource);
        private PRessourceViewModel _BPPriseMainDistance = PRessourceAPI.getRessource("BPPriseMainDistance", TypeRessource.PRessource);
        /// <summary>
        /// These button resources start null and are replaced in the constructor by view models
        /// carrying an icon and a message.
        /// </summary>
        private PRessourceViewModel _BPRedemarrerServicePesage = null;
        private PRessourceViewModel _BPPontPoste = null;
        private PRessourceViewModel _BPRedemarrerServiceLicence = null;
        private static PRessourceViewModel _BPAffectPont = PRessourceAPI.getRessource("BPAffectPont", TypeRessource.PRessource);
        private PRessourceViewModel _BPRafraichirListeUtilisateurs = null;
        private PRessourceViewModel _BPRedemarrerServiceSpecifique = null;
        private PRessourceViewModel _BPActionServiceSpecifique = null;

        #endregion

        #region --- Variables publiques ---
        //Reprise des différents éléments et variables
        public PRessourceViewModel TitreFenetre { get => _TitreFenetre; set => _TitreFenetre = value; }
        /// <summary>
        /// These setters do not call Raise, so assigning a new resource after the view is bound
        /// does not refresh it.
        /// </summary>
        public PRessourceViewModel CadreBaseDeDonnees { get => _CadreBaseDeDonnees; set => _CadreBaseDeDonnees = value; }
        public PRessourceViewModel CadreService { get => _CadreService; set => _CadreService = value; }
        public PRessourceViewModel CadreHotline { get => _CadreHotline; set => _CadreHotline = value; }
        public PRessourceViewModel CadreServiceSpecifique { get => _CadreServiceSpecifique; set => _CadreServiceSpecifique = value; }
        public PRessourceViewModel CadreUtilisateurs { get => _CadreUtilisateurs; set => _CadreUtilisateurs = value; }
        /// <summary>
        /// Getter and setter work on the static field, so assigning it from one instance changes
        /// the value seen by all instances.
        /// </summary>
        public PRessourceViewModel CadreAffectPoste { get => _CadreAffectPoste; set => _CadreAffectPoste = value; }

        public PRessourceViewModel BPAffectPont { get => _BPAffectPont; set => _BPAffectPont = value; }
        public PRessourceViewModel BPSauvegarder { get => _BPSauvegarder; set => _BPSauvegarder = value; }
        public PRessourceViewModel BPPriseMainDistance { get => _BPPriseMainDistance; set => _BPPriseMainDistance = value; }
        public PRessourceViewModel BPRedemarrerServicePesage { get => _BPRedemarrerServicePesage; set => _BPRedemarrerServicePesage = value; }
        public PRessourceViewModel BPPontPoste { get => _BPPontPoste; set => _BPPontPoste = value; }
        public PRessourceViewModel BPRedemarrerServiceLicence { get => _BPRedemarrerServiceLicence; set => _BPRedemarrerServiceLicence = value; }
        public PRessourceViewModel BPRafraichirListeUtilisateurs { get => _BPRafraichirListeUtilisateurs; set => _BPRafraichirListeUtilisateurs = value; }
        public PRessourceViewModel BPRedemarrerServiceSpecifique { get => _BPRedemarrerServiceSpecifique; set => _BPRedemarrerServiceSpecifique = value; }
        public PRessourceViewModel BPActionServiceSpecifique { get => _BPActionServiceSpecifique; set => _BPActionServiceSpecifique = value; }

        //Déclaration des commandes pour les boutons
        private ICommand _CmdFermer;
        /// <summary>
        /// Each command setter calls Raise with the property name, so buttons bound before the
        /// constructor assigns the command still pick it up.
        /// </summary>
        public ICommand CmdFermer { get => _CmdFermer; set { _CmdFermer = value; Raise("CmdFermer"); } }

        private ICommand _CmdHotline;
        public ICommand CmdHotline { get => _CmdHotline; set { _CmdHotline = value; Raise("CmdHotline"); } }

        private ICommand _CmdSauvegarder;
        public ICommand CmdSauvegarder { get => _CmdSauvegarder; set { _CmdSauvegarder = value; Raise("CmdSauvegarder"); } }

        private ICommand _CmdReconstruction;
        public ICommand CmdReconstruction { get => _CmdReconstruction; set { _CmdReconstruction = value; Raise("CmdReconstruction"); } }

        private ICommand _CmdRedemarrerService;
        public ICommand CmdRedemarrerService { get => _CmdRedemarrerService; set { _CmdRedemarrerService = value; Raise("CmdRedemarrerService"); } }

		private ICommand _CmdPontPoste;
		public ICommand CmdPontPoste { get => _CmdPontPoste; set { _CmdPontPoste = value; Raise("CmdPontPoste"); } }

		private ICommand _CmdActionServiceSpecifique;
        public ICommand CmdActionServiceSpecifique { get => _CmdActionServiceSpecifique; set { _CmdActionServiceSpecifique = value; Raise("CmdActionServiceSpecifique"); } }

        private ICommand _CmdRafraichirListeUtilisateurs;
        public ICommand CmdRafraichirListeUtilisateurs { get => _CmdRafraichirListeUtilisateurs; set { _CmdRafraichirListeUtilisateurs = value; Raise("CmdRafraichirListeUtilisateurs"); } }

        private ICommand _CmdTest;
        public ICommand CmdTest { get => _CmdTest; set { _CmdTest = value; Raise("CmdTest"); } }

        private List<string> _ListeUtilisateurs;
        /// <summary>
        /// The whole list is replaced by RafraichirListeUtilisateurs; Raise announces the new list,
        /// but adding to or removing from the list itself sends no notification.
        /// </summary>
        public List<string> ListeUtilisateurs { get => _ListeUtilisateurs; set { _ListeUtilisateurs = value; Raise("ListeUtilisateurs"); } }

        public int _NombreUtilisateurs;
        /// <summary>
        /// Kept in step with ListeUtilisateurs: 0 when the fetched list is null, otherwise its
        /// Count.
        /// </summary>
        public int NombreUtilisateurs { get => _NombreUtilisateurs; set { _NombreUtilisateurs = value; Raise("NombreUtilisateurs"); } }

		#endregion

		/// <summary>
		/// Rights are read first, then commands are assigned, then the button and users-frame
		/// resources are built; the command lambdas read those resources only when run, so they see
		/// the built values.
		/// </summary>
		public FUniMaintenanceViewModel()
        {
            /*
             * Cas simplifié par rapport aux autres frames : 
             * les droits ont été géré lors de l'ouverture de la fenêtre 
             * avec EvbeRel.LorriraFrameApi.showDialog pour FMaintenance
             * */
            try
            {
                // Recherche des droits utilisateurs concernant la fenêtre FUniMaintenance
                droitMaintenanceBDD = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceBDD) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceBDD).Actif;
                // Each flag is true only when a rule exists for that window id and action id and
                // its Actif is true; with no match the && short-circuits to false. The last two
                // flags come from the rules of other windows. If takeRules throws, the empty catch
                // keeps flags already set and leaves the rest false, hiding their frames.
                droitMaintenanceService = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceService) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceService).Actif;
                droitAffectPoste = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceAffectationPoste) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.MaintenanceAffectationPoste).Actif;
                droitMaintenanceServiceSpecifique = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniParametrageSynchroService" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.Maintenance) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniParametrageSynchroService" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.Maintenance).Actif;
                droitUtilisateur = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FLstZ_Utilisateur" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.Maintenance) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FLstZ_Utilisateur" && w.Z_Action_Id == (int)FenetreAction.ActionEnum.Maintenance).Actif;

            }
            catch (Exception)
            {

            }

            #region --------- Tâche à exécuter -------

            //Commandes permettant de faire des tâches particulières au travers des boutons
            CmdFermer = new BasicCommand(w =>
            {
                // Closes only when the command parameter is a Window; any other parameter, null
                // included, does nothing.
                if (w is Window) ((Window)w).Close();
            });

            // Tries candidate executables in list order, starts the first one that exists and
            // stops; when none exists nothing happens and no popup is shown.
            CmdHotline = new BasicCommand(w =>
            {
                ProcessStartInfo p = new ProcessStartInfo();

                // Absolute install paths come first, then bare file names, which File.Exists
                // checks against the current working directory.
                List<string> l = new List<string>
                {
                    @"C:\Program Files (x86)\TeamViewer\TeamViewer.exe",
                    @"C:\Program Files\TeamViewer\TeamViewer.exe",
                    "hotline.exe",
                    "TeamViewer.exe",
                };

                // The last two candidates sit in a TOOLS folder next to the folder holding the
                // running assembly: for an assembly in X\bin the path X\bin\..\TOOLS\hotline.exe
                // points into X\TOOLS.
                string s = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); //Cherche l'Hotline dans le lien du WORK
                l.Add(s + @"\..\TOOLS\hotline.exe");
                l.Add(s + @"\..\TOOLS\TeamViewer.exe");

                foreach (string item in l)
                {
                    if (File.Exists(item))
                    {
                        p.FileName = item;
                        Process.Start(p);
                        break;
                    }
                }
            });

            // SauvegarderBaseDeDonnees already reports its own errors; this catch shows a popup
            // for anything that still escapes it.
            CmdSauvegarder = new BasicCommand(w =>
            {
                try
                {
                    SauvegarderBaseDeDonnees();
                }
                catch (Exception ex)
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, ex.Message, PopupSize.Little);
                }
            });

            // The parameter names which service to restart; RedemarrerService compares its
            // ToString() with fixed names.
            CmdRedemarrerService = new BasicCommand(w =>
            {
                RedemarrerService(w);
            });

            CmdActionServiceSpecifique = new BasicCommand(w =>
            {
                ActionServiceSpecifique(w);
            });

			CmdPontPoste = new BasicCommand(w =>
			{
				// The parameter is passed on as a Window (null when it is something else); the
				// confirmation popup appears only when the dialog returns OK.
				var msg = ShowDialogExtension.ShowDialog(w as Window, new FUniAffectationPontPoste(), new FUniAffectationPontPosteViewModel());
				if (msg == MessageBoxResult.OK)
					PopupApi.ShowModal(PopupType.Information, false, BPAffectPont.Message, Messages.getMessage(20014), PopupSize.Little);
			});

            CmdRafraichirListeUtilisateurs = new BasicCommand(w =>
            {
                RafraichirListeUtilisateurs(w);
            });

            #endregion
            #region Ressources Visuelles : ImagesTexte, Messages

            // All three restart buttons use the BPRedemarrer icon, each with its own message
            // number.
            _BPRedemarrerServicePesage = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("BPRedemarrer", TypeRessource.PRessource),
                Message = Messages.getMessage(30120)
            };

            _BPRedemarrerServiceLicence = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("BPRedemarrer", TypeRessource.PRessource),
                Message = Messages.getMessage(30121)
            };
            
            // Icon taken from the sync-service parameter window resource rather than a PRessource
            // entry.
            _BPActionServiceSpecifique = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("FUniParametrageSynchroService", TypeRessource.PFenetre_PFenetre_Unique),
                Message = Messages.getMessage(20019)
            };

            _BPRedemarrerServiceSpecifique = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("BPRedemarrer", TypeRessource.PRessource),
                Message = Messages.getMessage(30122)
            };

            // Uses the same message number as the sync action button, with the report-refresh
            // icon.
            _BPRafraichirListeUtilisateurs = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("BPRafraichirRapport", TypeRessource.PRessource),
                Message = Messages.getMessage(20019)
            };

            // Icon taken from the user list window resource (PFenetre_PFenetre_Liste type).
            _CadreUtilisateurs = new PRessourceViewModel
            {
                Icone = PRessourceAPI.getImage("FLstZ_Utilisateur", TypeRessource.PFenetre_PFenetre_Liste),
                Message = Messages.getMessage(30004)           
            };

            #endregion
        }

        #region -------------- Fonctions ------------------

        /// <summary>
        /// Fonction de visibilité pour les éléments du cadre BaseDeDonnees
        /// </summary>
        public Visibility CadreBaseDeDonneesVisibility
        {
            // The empty setter discards any value, so a two-way binding cannot change visibility;
            // it follows droitMaintenanceBDD, which is fixed after construction, and no change
            // notification is ever raised.
            get { if (droitMaintenanceBDD) return Visibility.Visible; else return Visibility.Collapsed; }
            set { }
        }

        /// <summary>
        /// Fonction de visibilité pour les éléments du cadre Affectation Poste
        /// </summary>
        public Visibility CadreAffectPosteVisibility
        {
            // Same pattern, driven by droitAffectPoste.
            get { if (droitAffectPoste) return Visibility.Visible; else return Visibility.Collapsed; }
            set { }
        }

        /// <summary>
        /// Fonction de visibilité pour les éléments du cadre Service
        /// </summary>
        public Visibility CadreServiceVisibility
        {
            // Same pattern, driven by droitMaintenanceService.
            get { if (droitMaintenanceService) return Visibility.Visible; else return Visibility.Collapsed; }
            set { }
        }

        /// <summary>
        /// Same pattern, driven by the right read from the sync-service parameter window rules.
        /// </summary>
        public Visibility CadreServiceSpecifiqueVisibility
        {
            get { if (droitMaintenanceServiceSpecifique) return Visibility.Visible; else return Visibility.Collapsed; }
            set { }
        }

        /// <summary>
        /// Same pattern, driven by the right read from the user list window rules.
        /// </summary>
        public Visibility CadreUtilisateursVisibility
        {
            get { if (droitUtilisateur) return Visibility.Visible; else return Visibility.Collapsed; }
            set { }
        }

        /// <summary>
        /// Does nothing when the parameter is null; otherwise fetches user names from PWLicenceApi
        /// and publishes list and count, e.g. three names give NombreUtilisateurs 3 and a null
        /// result gives 0. Any exception is swallowed, so the previous list and count stay on
        /// screen with no message.
        /// </summary>
        private void RafraichirListeUtilisateurs(object w)
        {
            if (w != null)
            {
                try
                {
                    List<string> l = PWLicenceApi.getUsers();
                    ListeUtilisateurs = l;
                    NombreUtilisateurs = l == null ? 0 : l.Count;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Dispatches on the parameter's ToString(): ServicePesage, ServiceLicence or
        /// ServiceSpecifique; null or any other value does nothing. Each branch returns after its
        /// popup, so one call restarts at most one service.
        /// </summary>
        private void RedemarrerService(object w)
        {
            if (w != null)
            {
                if (w.ToString() == "ServicePesage")
                {
                    try
                    {
                        // The client endpoint is named by the TypeConnexionService application
                        // setting, and the client authenticates before asking for the restart.
                        string s = PW.Properties.Settings.Default.TypeConnexionService;
                        VelvaVoServiceCommunicationClient objService = new VelvaVoServiceCommunicationClient(s);
                        objService.AuthentificationClientWCF("adm");

                        // A true result shows the success message, false shows the failure
                        // message, and an exception shows its own text instead.
                        if (objService.RedemarrerService())
                        {
                            PopupApi.ShowModal(PopupType.Information, false, BPRedemarrerServicePesage.Message, Messages.getMessage(30125), PopupSize.Little);
                        }
                        else
                        {
                            PopupApi.ShowModal(PopupType.Erreur, false, BPRedemarrerServicePesage.Message, Messages.getMessage(30126), PopupSize.Little);
                        }
                        objService = null;
                    }
                    catch (Exception ex)
                    {
                        PopupApi.ShowModal(PopupType.Erreur, false, BPRedemarrerServicePesage.Message, ex.Message, PopupSize.Little);
                    }

                    return;
                }

                if (w.ToString() == "ServiceLicence")
                {
                    try
                    {
                        // Unlike the other two branches, an exception here is caught without any
                        // popup, so a failure that throws goes unreported.
                        if (PWLicenceApi.restartService())
                        {
                            PopupApi.ShowModal(PopupType.Information, false, BPRedemarrerServiceLicence.Message, Messages.getMessage(30125), PopupSize.Little);
                        }
                        else
                        {
                            PopupApi.ShowModal(PopupType.Erreur, false, BPRedemarrerServiceLicence.Message, Messages.getMessage(30126), PopupSize.Little);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    return;
                }

                if (w.ToString() == "ServiceSpecifique")
                {
                    try
                    {
                        // Uses the separate TypeConnexionServiceSpecifique setting and, unlike the
                        // ServicePesage branch, makes no authentication call before restarting.
                        PWSyncServiceCommunicationClient objService = new PWSyncServiceCommunicationClient(PW.Properties.Settings.Default.TypeConnexionServiceSpecifique);

                        if (objService.RedemarrerService())
                        {
                            PopupApi.ShowModal(PopupType.Information, false, BPRedemarrerServiceSpecifique.Message, Messages.getMessage(30125), PopupSize.Little);
                        }
                        else
                        {
                            PopupApi.ShowModal(PopupType.Erreur, false, BPRedemarrerServiceSpecifique.Message, Messages.getMessage(30126), PopupSize.Little);
                        }
                        objService = null;
                    }
                    catch (Exception ex)
                    {
                       PopupApi.ShowModal(PopupType.Erreur, false, BPRedemarrerServiceSpecifique.Message, ex.Message, PopupSize.Little);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Ignores its parameter and asks the sync service to import immediately; the title comes
        /// from the action button resource and the result texts use the same message numbers as the
        /// restart popups.
        /// </summary>
        private void ActionServiceSpecifique(object w)
        {
            try
            {
				PWSyncServiceCommunicationClient objService = new PWSyncServiceCommunicationClient(PW.Properties.Settings.Default.TypeConnexionServiceSpecifique);
				if (objService.ImporterImmediatement())
                {
                    PopupApi.ShowModal(PopupType.Information, false, BPActionServiceSpecifique.Message, Messages.getMessage(30125), PopupSize.Little);
                }
                else
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, BPActionServiceSpecifique.Message, Messages.getMessage(30126), PopupSize.Little);
                }
                objService = null;
            }
            catch (Exception ex)
            {
                PopupApi.ShowModal(PopupType.Erreur, false, BPActionServiceSpecifique.Message, ex.Message, PopupSize.Little);
            }
        }

        /// <summary>
        /// Chooses the backup method from the full type name of the workEntities provider: a name
        /// containing SQLCLIENT takes the SMO server-side backup path, one containing SQLITE takes
        /// the file copy path, and any other provider does nothing and shows nothing.
        /// </summary>
        private void SauvegarderBaseDeDonnees()
        {
            try
            {
                Type DataBaseProvider = workEntities.Provider;
                string ConnectionString = workEntities.ConnectionString;

                if (DataBaseProvider.FullName.ToUpper().Contains("SQLCLIENT")) //SQLClient = SQLServer
                {
                    // Splitting on both ';' and '=' flattens "Data Source=SRV;Initial Catalog=DB"
                    // into Data Source, SRV, Initial Catalog, DB, so each value is the token right
                    // after its key.
                    string[] DataBaseData = ConnectionString.Split(new char[] { ';', '=' });

                    string ServerName = "";
                    string UserName = "";
                    string Password = "";
                    string DataBaseName = "";

                    // Keys match after trimming and upper-casing; the i + 1 bound check leaves a
                    // value empty when its key is the last token, and a repeated key keeps its
                    // last value.
                    for (int i = 0; i < DataBaseData.Length; i++)
                    {
                        if (DataBaseData[i].Trim().ToUpper() == "DATA SOURCE")
                        {
                            if (i + 1 < DataBaseData.Length)
                            {
                                ServerName = DataBaseData[i + 1].Trim();
                            }
                        }
                        else if (DataBaseData[i].Trim().ToUpper() == "USER ID")
                        {
                            if (i + 1 < DataBaseData.Length)
                            {
                                UserName = DataBaseData[i + 1].Trim();
                            }
                        }
                        else if (DataBaseData[i].Trim().ToUpper() == "PASSWORD")
                        {
                            if (i + 1 < DataBaseData.Length)
                            {
                                Password = DataBaseData[i + 1].Trim();
                            }
                        }
                        else if (DataBaseData[i].Trim().ToUpper() == "INITIAL CATALOG")
                        {
                            if (i + 1 < DataBaseData.Length)
                            {
                                DataBaseName = DataBaseData[i + 1].Trim();
                            }
                        }
                    }

                    // Without a Data Source nothing is backed up and no message is shown.
                    if (ServerName.Length > 0)
                    {
                        try
                        {
                            bool IsServerRemote = true;

                            // The name is the database name plus the local time to the second,
                            // following the pattern DB_yyyyMMddHHmmss.bak, so successive backups
                            // do not share a name.
                            string BackUpFileName = DataBaseName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak";

                            if (ServerName.Contains("127.0.0.1")) IsServerRemote = false;
                            if (ServerName.ToUpper().Contains(System.Environment.MachineName.ToUpper())) IsServerRemote = false;

                            try
                            {
                                // Connects with the user and password parsed from the connection
                                // string.
                                ServerConnection sc = new ServerConnection(ServerName, UserName, Password);

                                Server server = new Server(sc);
                                Backup backup = new Backup();

                                backup.Action = BackupActionType.Database;
                                backup.Database = DataBaseName;

                                BackupDeviceItem bdi = null;

                                // The file goes into the server's own default backup directory, a
                                // path on the server machine rather than on this client.
                                string sBackup = server.BackupDirectory + @"\" + BackUpFileName;

                                bdi = new BackupDeviceItem(sBackup, DeviceType.File);
                                backup.Devices.Add(bdi);
                                // Full (not incremental) backup, written without formatting the
                                // backup media.
                                backup.Incremental = false;
                                backup.FormatMedia = false;

                                backup.SqlBackup(server);
                                // Disconnect runs only after SqlBackup returns; an exception jumps
                                // straight to the catch below.
                                sc.Disconnect();

                                // For a remote server the file stays where the server wrote it,
                                // and only its server-side path is shown.
                                if (IsServerRemote)
                                {
                                    PopupApi.ShowModal(PopupType.Information, false, BPSauvegarder.Message, Messages.getMessage(30124) + "\r\n'" + sBackup + "'", PopupSize.Little);
                                }
                                else
                                {
                                    // For a local server the backup already exists on this
                                    // machine, and the dialog offers to copy it elsewhere;
                                    // cancelling leaves it only in the backup directory.
                                    SaveFileDialog dlg = new SaveFileDialog();

                                    dlg.FileName = BackUpFileName;
                                    dlg.DefaultExt = ".bak";
                                    dlg.Filter = "SQL Server Backup | *.bak";
                                    dlg.OverwritePrompt = true;

                                    bool? result = dlg.ShowDialog();

                                    if (result == true)
                                    {
                                        string sFilename = dlg.FileName;

                                        // Picking the very file just written is refused
                                        // (case-insensitive compare), since File.Copy does not
                                        // allow a file to be copied onto itself.
                                        if (sFilename.ToUpper() == sBackup.ToUpper())
                                        {
                                            PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, Messages.getMessage(30123), PopupSize.Little);
                                        }
                                        else
                                        {
                                            // Overwrite is true because the dialog's
                                            // OverwritePrompt has already asked the user to
                                            // confirm replacing an existing target.
                                            File.Copy(sBackup, sFilename, true);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, ex.Message, PopupSize.Little);
                            }
                        }
                        catch (Exception ex)
                        {
                            PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, ex.Message, PopupSize.Little);
                        }
                    }
                }
                else if (DataBaseProvider.FullName.ToUpper().Contains("SQLITE"))
                {
                    // Takes the text after the first "Data Source=" (12 characters) up to the next
                    // ';', e.g. "Data Source=C:\d\w.db;Version=3" gives "C:\d\w.db"; the match is
                    // case-sensitive.
                    string DataBaseFullPath = ConnectionString.Substring(ConnectionString.IndexOf("Data Source=") + 12);

                    if (DataBaseFullPath.Contains(";"))
                    {
                        DataBaseFullPath = DataBaseFullPath.Substring(0, DataBaseFullPath.IndexOf(";"));
                    }

                    SaveFileDialog dlg = new SaveFileDialog();

                    // Suggests a fixed default file name with the .db extension; the filter also
                    // accepts .sqlite, .sqlite3 and .db3.
                    dlg.FileName = "Power-Weight";
                    dlg.DefaultExt = ".db";
                    dlg.Filter = "SQLite | *.db;*.sqlite;*.sqlite3;*.db3";
                    dlg.OverwritePrompt = true;

                    bool? result = dlg.ShowDialog();

                    if (result == true)
                    {
                        string sNew = dlg.FileName;

                        // Saving over the live database file is refused (case-insensitive
                        // compare); any other target is handed to BaseDeDonneesApi together with
                        // the full connection string.
                        if (sNew.ToUpper() == DataBaseFullPath.ToUpper())
                        {
                            PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, Messages.getMessage(30123), PopupSize.Little);
                        }
                        else
                        {
                            PW.Api.BaseDeDonneesApi.SauvegarderSQLite(ConnectionString, sNew);
                        }
                    }
                    //END SQLite
                }

            }
            catch (Exception ex)
            {
                // Errors from either provider path, including parsing and dialogs, end up here as
                // a single error popup showing the exception text.
                PopupApi.ShowModal(PopupType.Erreur, false, BPSauvegarder.Message, ex.Message, PopupSize.Little);
            }
        }
        #endregion
    }
}
