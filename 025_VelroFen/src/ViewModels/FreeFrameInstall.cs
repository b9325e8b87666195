/*
 * Wizard page, titled with the .config file name, where any key can be added by name in the chosen
 * section.
 */
using EvbeRel.MVVM;
using System.Windows.Input;
using VelroFen.Enums;
using VelroFen.Models;

namespace VelroFen.ViewModels
{
    /// <summary>
    /// Page libre : une clé quelconque d'un fichier .config
    /// </summary>
    public class FreeFrameInstall : FrameInstall
    {
        private string _NewKey;
        public string NewKey
        {
            get { return _NewKey; }
            set { _NewKey = value; Raise("NewKey"); }
        }
        public Operation NewOperation { get; set; } = Operation.AppSetting;
        public ICommand AddCMD { get; }

        public FreeFrameInstall(ConfigurationFile configuration)
        {
            TitleWindow = System.IO.Path.GetFileName(configuration.Path);
            AddCMD = new BasicCommand((object w) =>
            {
                // Blank names are ignored, but the same key can be added more than once.
                if (string.IsNullOrWhiteSpace(NewKey)) return;
                // The new entry reads the key's current value, which is null if the key is absent.
                ConfigurationProperties.Add(new ConfigurationProperty(configuration, NewKey, NewOperation));
                // Cleared, ready for the next key.
                NewKey = null;
            });
        }
    }
}
