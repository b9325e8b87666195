/*
 * View model for one entry row in a list of weighings, owned by a parent
 * FUniPeseesEntreeViewModel. Label texts are loaded once per type and shared by every row. Running
 * the SelectionChanged command makes this row the parent's current FUniPeseeEntreeViewModel.
 * Setting Selected swaps the row background between two application brush resources.
 */
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.Work;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeEntreeViewModel : Notify
    {
        #region Variables

        ICommand _SelectionChanged; bool _Selected; SolidColorBrush _BackGroundColor; FHPesees _FHPesees;
        /// <summary>
        /// Static initializers run once, on first use of the type, so every row shares these
        /// strings.
        /// </summary>
        static string _NumeroMessage = Messages.getMessage(11002, false);
        static string _DSDMessage = Messages.getMessage(11220, false);
        static string _BadgeMessage = Messages.getMessage(11101, false);
        static string _ImmatriculationMessage = Messages.getMessage(11196, false);
        static string _PoidsMessage = Messages.getMessage(11219, false);
        /// <summary>
        /// Built from the current culture at type initialization, e.g. "M/d/yyyy h:mm:ss tt" under
        /// en-US; later culture changes are not picked up.
        /// </summary>
        static string _DateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

        public string NumeroMessage { get { return _NumeroMessage; } }
        public string DSDMessage { get { return _DSDMessage; } }
        public string BadgeMessage { get { return _BadgeMessage; } }
        public string ImmatriculationMessage { get { return _ImmatriculationMessage; } }
        public string PoidsMessage { get { return _PoidsMessage; } }
        public FUniPeseesEntreeViewModel Parent { get; private set; }
        public static string DateFormat { get { return _DateFormat; } }
        /// <summary>
        /// Empty when there is no record or no Poids1; otherwise one optional decimal, e.g. 12.34
        /// gives "12.3 kg" and 12 gives "12 kg".
        /// </summary>
        public string Poids1Affichage { get { if (FHPesees != null) if (FHPesees.Poids1.HasValue) return FHPesees.Poids1.Value.ToString("0.# kg");  return ""; } }

        #endregion

        #region Constructors

        public FUniPeseeEntreeViewModel()
            : base()
        {
        }

        public ICommand SelectionChanged
        {
            get { return _SelectionChanged; }
            set { _SelectionChanged = value; Raise("SelectionChanged"); }
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value; Raise("Selected");
                // Needs Application.Current; the cast throws if the resource is not a
                // SolidColorBrush.
                BackGroundColor = value ? (SolidColorBrush)Application.Current.Resources["LightColorBrush2"] : (SolidColorBrush)Application.Current.Resources["LightLightColorBrush1"];
            }
        }

        public SolidColorBrush BackGroundColor { get { return _BackGroundColor; } set { _BackGroundColor = value; Raise("BackGroundColor"); } }

        public FUniPeseeEntreeViewModel(FHPesees fHPesees, FUniPeseesEntreeViewModel parent)
            : this()
        {
            Parent = parent;
            FHPesees = fHPesees;
            // The command parameter is ignored; Parent is read when the command runs.
            SelectionChanged = new EvbeRel.MVVM.BasicCommand((w) => { Parent.FUniPeseeEntreeViewModel = this; });
            // Starts with the unselected brush while _Selected stays false.
            BackGroundColor = (SolidColorBrush)Application.Current.Resources["LightLightColorBrush1"];
        }

        public FHPesees FHPesees { get => _FHPesees; set => _FHPesees = value; }
        #endregion
    }
}
