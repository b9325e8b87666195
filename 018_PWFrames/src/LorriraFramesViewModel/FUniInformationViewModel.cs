/*
 * View model for a panel with two buttons that open modal windows, each shown or hidden by the
 * current user's rights. The constructor reads the user's rules once to set two rights flags, then
 * builds two commands. Each command creates its window, makes the main window its owner, shrinks
 * it to fit, and shows it modally. The visibility properties are computed from the flags on each
 * read. The resource and title properties raise change notifications when set.
 */
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using PW.Frames.LorriraFramesWindow;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniInformationViewModel : Notify
    {
        /// <summary>
        /// Set only by the constructor. They stay false unless a rule for the window id with action
        /// 100 exists, and then they take that rule's Actif value.
        /// </summary>
        public bool droitFUniInformation { get; private set; } = false;
        public bool droitFUniMaintenance { get; private set; } = false;

        private ICommand _ClickInformation;
        private ICommand _ClickMaintenance;

        /// <summary>
        /// These initializers call PRessourceAPI and Messages before the constructor body runs.
        /// </summary>
        private PRessourceViewModel _BPMaintenance = PRessourceAPI.getRessource("BPMaintenance", TypeRessource.PRessource);
        private PRessourceViewModel _BPInformation = PRessourceAPI.getRessource("BPInformation", TypeRessource.PRessource);
        private string _TitreInfo = Messages.getMessage(24069);

        public FUniInformationViewModel()
        {
            // If a lookup throws, the exception is swallowed. Any flag not yet assigned keeps
            // false, so the button for it stays hidden.
            try
            {
                 // takeRules is called up to twice here, once to test for the rule and once to
                 // read it. With no matching rule the flag is false. With a matching rule whose
                 // Actif is false, it is also false.
                 droitFUniInformation = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniInformation" && w.Z_Action_Id == 100) != null ? UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniInformation" && w.Z_Action_Id == 100).Actif : false;
                 droitFUniMaintenance = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == 100) != null ? UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniMaintenance" && w.Z_Action_Id == 100).Actif : false;
            }
            catch (Exception) { }
            ClickInformation = new BasicCommand((w) =>
            {
                FUniInformationWindows iFUniInformationWindows = new FUniInformationWindows();
                Window mainWin = (Window)MainWindowAPI.getWindow();
                iFUniInformationWindows.Owner = mainWin;
                // Each dimension is clamped on its own against the main window. For example, a
                // 1200-wide dialog over a 1024-wide main window becomes 1024 wide, while a smaller
                // height is kept.
                if (mainWin.Width < iFUniInformationWindows.Width)           iFUniInformationWindows.Width = mainWin.Width;                
                if (mainWin.Height < iFUniInformationWindows.Height)            iFUniInformationWindows.Height = mainWin.Height;
                iFUniInformationWindows.Owner = (Window)MainWindowAPI.getWindow();
                // Blocks until the dialog closes, and the main window set as owner stays behind
                // it.
                iFUniInformationWindows.ShowDialog();
            });
            // Same steps as the information command, for the maintenance window.
            ClickMaintenance = new BasicCommand((w) =>
            {
                FUniMaintenance iDWInformationWindows = new FUniMaintenance();
                Window mainWin = (Window)MainWindowAPI.getWindow();
                iDWInformationWindows.Owner = mainWin;
                if (mainWin.Width < iDWInformationWindows.Width)           iDWInformationWindows.Width = mainWin.Width;                
                if (mainWin.Height < iDWInformationWindows.Height)            iDWInformationWindows.Height = mainWin.Height;
                iDWInformationWindows.Owner = (Window)MainWindowAPI.getWindow();
                iDWInformationWindows.ShowDialog();
            });
        }
        /// <summary>
        /// The setters raise no notification, so bindings only see the commands assigned in the
        /// constructor.
        /// </summary>
        public ICommand ClickInformation
        {
            get
            {
                return _ClickInformation;
            }
            set
            {
                _ClickInformation = value;
            }
        }

        public ICommand ClickMaintenance
        {
            get
            {
                return _ClickMaintenance;
            }
            set
            {
                _ClickMaintenance = value;
            }
        }
        public PRessourceViewModel BPMaintenance
        {
            get
            {
                return _BPMaintenance;
            }
            set
            {
                _BPMaintenance = value;
                Raise("BPMaintenance");
            }
        }
        public PRessourceViewModel BPInformation
        {
            get
            {
                return _BPInformation;
            }
            set
            {
                _BPInformation = value;
                Raise("BPInformation");
            }
        }
        public string TitreInfo
        {
            get
            {
                return _TitreInfo;
            }
            set
            {
                _TitreInfo = value;
                Raise("TitreInfo");
            }
        }

        /// <summary>
        /// The setter ignores its value and nothing is raised. The flags never change after
        /// construction, so the value read at binding time holds.
        /// </summary>
        public Visibility InformationVisibility
        {
            get
            {
                 if(droitFUniInformation)
                        return Visibility.Visible;
                 return Visibility.Collapsed;
            }
            set { }
        }

        public Visibility MaintenanceVisibility
        {
            get
            {
                if (droitFUniMaintenance)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            set { }
        }

        /// <summary>
        /// Visible if either right is granted, so the whole panel collapses only when both are
        /// missing.
        /// </summary>
        public Visibility GeneralVisibility
        {
            get
            {
                if(droitFUniMaintenance || droitFUniInformation)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            set { }
        }
    }
}
