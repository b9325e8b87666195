/*
 * Builds editing pages for the .exe.config files of a folder and writes their edits back when the
 * window is confirmed. Ouvrir loads each file once into a ConfigurationFile. Pages of the same
 * file share that object, and every page goes into the FrameInstall list. Terminate checks the
 * SaveState of each page in that list. SetValues then pushes the collected properties into their
 * files and saves each file once.
 */
using VelroFen.Apis;
using VelroFen.Enums;
using EvbeRel.MVVM;
using VelroFen.Models;
using VelroFen.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelroFen.ViewModels
{
    public class MainViewModel : Notify
    {
        #region properties
        private BaseInstall _BaseInstallView;
        private ServeursInstall _ServeursInstallView;
        private SQLInstall _SQLWorkInstallView;
        private SQLInstall _SQLParamInstallView;

        /// <summary>
        /// Every page created by Ouvrir, in creation order. Terminate checks and collects from this
        /// list only, so a page left out of it is neither validated nor saved.
        /// </summary>
        private List<FrameInstall> _FrameInstall = new List<FrameInstall>();
        private FreeFrameInstall _FreeFrameInstall;

        private ICommand _Terminate;
        public BaseInstall BaseInstallView
        {
            get { return _BaseInstallView; }
            set { _BaseInstallView = value; Raise("BaseInstallView"); }
        }

        public ServeursInstall ServeursInstallView
        {
            get { return _ServeursInstallView; }
            set { _ServeursInstallView = value; Raise("ServeursInstallView"); }
        }

        public SQLInstall SQLWorkInstallView
        {
            get { return _SQLWorkInstallView; }
            set { _SQLWorkInstallView = value; Raise("SQLWorkInstallView"); }
        }

        public SQLInstall SQLParamInstallView
        {
            get { return _SQLParamInstallView; }
            set { _SQLParamInstallView = value; Raise("SQLParamInstallView"); }
        }

        public List<FrameInstall> FrameInstall
        {
            get { return _FrameInstall; }
            set { _FrameInstall = value; Raise("FrameInstall"); }
        }

        public FreeFrameInstall FreeFrameInstall
        {
            get { return _FreeFrameInstall; }
            set { _FreeFrameInstall = value; Raise("FreeFrameInstall"); }
        }

        public ICommand Terminate
        {
            get { return _Terminate; }
            set { _Terminate = value; Raise("Terminate"); }
        }
        #endregion

        public MainViewModel()
        {
            Terminate = new BasicCommand((object w) =>
            {
                var properties = FrameInstall.SelectMany(prop => prop.ConfigurationProperties).ToList();
                bool SavedErrors = FrameInstall.Where(frames => frames.SaveState == SaveState.SavedWithErrors).Count() > 0;
                bool Saved = FrameInstall.All(frames => frames.SaveState == SaveState.Saved);
                // Any page still NotSaved or Checked blocks closing entirely, while
                // SavedWithErrors pages only trigger a Yes/No confirmation. With an empty page
                // list no check fires, and the window closes after saving nothing.
                bool hasErrors = FrameInstall.Where(frames => frames.SaveState == SaveState.NotSaved || frames.SaveState == SaveState.Checked).Count() > 0;

                if (hasErrors == true)
                {
                    MessageBox.Show("Certaines parties du formulaire n'ont pas été validées ou confirmées.");
                }
                else
                {
                    if (SavedErrors == true)
                    {
                        MessageBoxResult result = MessageBox.Show("Des éléments du formulaire n'ont pas été validés correctement. Voulez-vous réellement valider ces infomations",
                            null, MessageBoxButton.YesNo);
                        switch (result)
                        {
                            case MessageBoxResult.Yes:
                                SetValues(properties);
                                (w as Window).Close();
                                break;

                            // No keeps the window open and writes nothing, so the pages can be
                            // corrected and Terminate run again.
                            case MessageBoxResult.No:
                                break;
                        }
                    }
                    else
                    {
                        SetValues(properties);
                        (w as Window).Close();
                    }
                }
            });
        }

        /// <summary>
        /// Les pages des serveurs installés dans le dossier ; un seul ConfigurationFile par fichier .config, que ses pages partagent
        /// </summary>
        public void Ouvrir(string dossier)
        {
            // One ConfigurationFile per *.exe.config file directly in the folder, keyed by file
            // name ignoring case, so the lookups below match whatever the file's casing.
            var configurations = Directory.GetFiles(dossier, "*.exe.config").ToDictionary(fichier => Path.GetFileName(fichier), fichier => new ConfigurationFile(fichier), StringComparer.OrdinalIgnoreCase);
            // le serveur de licence : le port et le https sur lesquels PWLicenceService écoute
            configurations.TryGetValue("PWLicenceService.exe.config", out ConfigurationFile licence);
            // Without a licence file or an Https setting, the value is null, Convert.ToBoolean
            // gives false, and the page starts without SSL on port 8888.
            ServerInstall serveur = new ServerInstall(Convert.ToBoolean(licence?.GetValue("Https", Operation.Setting)));
            // The Port setting overrides the constructor's default only when present: Https true
            // with no Port keeps 443.
            if (licence?.GetValue("Port", Operation.Setting) != null) serveur.Port = Convert.ToInt32(licence.GetValue("Port", Operation.Setting));
            BaseInstallView = serveur;
            FrameInstall.Add(BaseInstallView);
            // These three pages share one ConfigurationFile, so their edits all land in the same
            // object and are saved together.
            if (configurations.TryGetValue("VelvaVo.exe.config", out ConfigurationFile configuration))
            {
                ServeursInstallView = new ServeursInstall(configuration);
                SQLWorkInstallView = new SQLInstall(configuration, "workEntities");
                SQLParamInstallView = new SQLInstall(configuration, "paramEntities");
                FrameInstall.AddRange(new FrameInstall[] { ServeursInstallView, SQLWorkInstallView, SQLParamInstallView });
            }
            // Every file, the licence and VelvaVo ones included, also gets a generic page. The
            // FreeFrameInstall property ends up on the last one created, while the list keeps them
            // all.
            foreach (ConfigurationFile fichier in configurations.Values)
            {
                FreeFrameInstall = new FreeFrameInstall(fichier);
                FrameInstall.Add(FreeFrameInstall);
            }
        }

        /// <summary>
        /// Applies every property's change before any save, so each written file contains all its
        /// edits.
        /// </summary>
        public void SetValues(List<ConfigurationProperty> values)
        {
            values.ForEach((prop) =>
            {
                prop.Configuration.ChangeValue(prop.Key, prop.Value, prop.Operation);
            });
            // Distinct collapses repeated references to the same ConfigurationFile. For example,
            // two properties on VelvaVo and one on the licence file give two saves, not three.
            values.Select(prop => prop.Configuration).Distinct().ToList().ForEach(config =>
            {
                config.SaveConfig();
            });
        }
    }
}
