/*
 * Wizard page holding one ConfigurationProperty per key of a ConfigurationFile. Validate only
 * checks that every value is filled in and reports the outcome through SaveState, which starts as
 * NotSaved.
 */
using EvbeRel.MVVM;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VelroFen.Enums;
using VelroFen.Models;

namespace VelroFen.ViewModels
{
    /// <summary>
    /// Une page de l'assistant : les clés d'un fichier .config à saisir, et leur validation
    /// </summary>
    public class FrameInstall : Notify
    {
        #region properties
        private string _TitleWindow;
        public string TitleWindow
        {
            get { return _TitleWindow; }
            set { _TitleWindow = value; Raise("TitleWindow"); }
        }

        private SaveState _SaveState = SaveState.NotSaved;
        public SaveState SaveState
        {
            get { return _SaveState; }
            set { _SaveState = value; Raise("SaveState"); }
        }

        public ObservableCollection<ConfigurationProperty> ConfigurationProperties { get; } = new ObservableCollection<ConfigurationProperty>();

        public ICommand ValidateCMD { get; }
        #endregion

        public FrameInstall()
        {
            // Every page runs this constructor, directly or through the keyed one, so ValidateCMD
            // is always set.
            ValidateCMD = new BasicCommand((object w) => { Validate(); });
        }

        public FrameInstall(string title, ConfigurationFile configuration, Operation operation, params string[] keys) : this()
        {
            TitleWindow = title;
            // One entry per key, each reading the key's current value from the file.
            foreach (string key in keys)
                ConfigurationProperties.Add(new ConfigurationProperty(configuration, key, operation));
        }

        public void Validate()
        {
            // An empty list counts as Saved because All is true when there are no items; one blank
            // or whitespace value gives SavedWithErrors.
            SaveState = ConfigurationProperties.All(prop => !string.IsNullOrWhiteSpace(prop.Value)) ? SaveState.Saved : SaveState.SavedWithErrors;
        }
    }
}
