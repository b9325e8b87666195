/*
 * Code-behind for an information window that shows licence data. On load it fills the button
 * labels and images from resources, sets captions from numbered messages, then reads the licence
 * into the version radio buttons, the site number, the indicator count and the serial field. Both
 * key buttons open the same input popup, send the trimmed text to the licence API, and then
 * redisplay the licence. Custom title-bar handlers move, minimize, close and maximize the window.
 * They share the ForcageWindowState flag so that the state-change handler does not react to
 * changes this class makes itself.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EvbeRel.API;
using EvbeRel.ENUMS;
using System.Collections.Generic;
using EvbeRel.ViewModels;
using WTK.Wpf.Toolkit;

namespace EvbeRel.FramesWindow
{
    [System.Obsolete]
    /// <summary>
    /// Logique d'interaction pour FInformations.xaml
    /// </summary>
    public partial class FInformations : Window
    {
        public FInformations()
        {
            InitializeComponent();
            // Making the application's main window the owner keeps this window above it and closes
            // it along with that window.
            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Mouse handler that reuses the maximize-button logic; MouseButtonEventArgs is a
        /// RoutedEventArgs, so it can be passed straight through.
        /// </summary>
        private void TriggerMaximize(object sender, MouseButtonEventArgs e)
        {
            ButtonMaximize_Click(sender, e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LibelleBPCleLogiciel.Text = PRessourceAPI.getMessage("BPCleLogiciel",TypeRessource.PRessource);
            LibelleBPCodeMaintenance.Text = PRessourceAPI.getMessage("BPCodeMaintenance", TypeRessource.PRessource);

            ImageBPCleLogiciel.Source = (ImageSource)PRessourceAPI.getImage("BPCleLogiciel", TypeRessource.PRessource);
            ImageBPCodeMaintenance.Source = (ImageSource)PRessourceAPI.getImage("BPCodeMaintenance", TypeRessource.PRessource);

            // Captions come from numbered application messages rather than from the resource keys
            // used for the buttons.
            LabelVersionComplexe.Content = Messages.getMessage(29709);
            LabelVersionSimple.Content = Messages.getMessage(29710);
            LabelNbIndicateursMax.Content = Messages.getMessage(29711);
            AffichageInformations();
        }

        /// <summary>
        /// Set while this class itself changes WindowState, so Window_StateChanged ignores the
        /// StateChanged events those changes raise.
        /// </summary>
        bool ForcageWindowState = false;
        private void Window_StateChanged(object sender, System.EventArgs e)
        {
            if (!ForcageWindowState)
            {
                // A maximize not made through ButtonMaximize_Click, such as a system maximize, is
                // redone here: drop back to Normal, cap MaxHeight at the working-area height of
                // the current screen, then maximize again so the cap applies.
                if (this.WindowState == WindowState.Maximized)
                {
                    ForcageWindowState = true;
                    ResizeMode = ResizeMode.NoResize;
                    this.WindowState = WindowState.Normal;
                    //Récupération de l'écran contenant la fenêtre
                    WpfScreen monitor = WpfScreen.GetScreenFrom(this);
                    this.MaxHeight = monitor.WorkingArea.Height;
                    this.WindowState = WindowState.Maximized;
                    ForcageWindowState = false;
                }
                else
                {
                    // Any non-maximized state restores resizing, which is disabled only while
                    // maximized.
                    ResizeMode = ResizeMode.CanResize;
                }
            }
        }

        private void TriggerMoveWindow(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Restoring first lets a maximized window be dragged; DragMove throws when the
                // left button is no longer down, and any such exception is ignored.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }

                try
                {
                    this.DragMove();
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // The flag makes Window_StateChanged skip the state changes below; MaxHeight is
            // recomputed each time from the screen that currently holds the window.
            ForcageWindowState = true;
            //Récupération de l'écran contenant la fenêtre
            WpfScreen monitor = WpfScreen.GetScreenFrom(this);
            this.MaxHeight = monitor.WorkingArea.Height;
            if (this.WindowState == WindowState.Normal)
            {
                ResizeMode = ResizeMode.NoResize;
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                ResizeMode = ResizeMode.CanResize;
                this.WindowState = WindowState.Normal;
            }
            ForcageWindowState = false;
        }

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BPCleLogiciel_Click(object sender, RoutedEventArgs e)
        {
            saisieCleLogicielCodeMaintenance();
        }

        /// <summary>
        /// Both buttons lead to the same key entry, with the software-key label as the popup title.
        /// </summary>
        private void BPCodeMaintenance_Click(object sender, RoutedEventArgs e)
        {
            saisieCleLogicielCodeMaintenance();
        }

        /// <summary>
        /// Saisie d'une clé (logiciel ou maintenance), envoyée au service de licences
        /// </summary>
        private void saisieCleLogicielCodeMaintenance()
        {
            // The prompt shows the current serial number text as its message; Item1 is the button
            // pressed and Item2 the entered text. Cancel or blank input returns without refreshing
            // the display.
            var saisie = PopupApi.ShowModalInput(PopupType.Information, true, LibelleBPCleLogiciel.Text, infosCodeMaintenance.Text, "", PopupSize.Middle, false, null, true);
            if (saisie.Item1 != PopupState.Oui || string.IsNullOrWhiteSpace(saisie.Item2))
                return;
            try
            {
                // A rejected key and a thrown exception each show an error popup; in every case
                // that reaches this point the display is refreshed afterwards.
                if (!PWLicenceApi.setKey(saisie.Item2.Trim()))
                    PopupApi.ShowModal(PopupType.Erreur, false, LibelleBPCleLogiciel.Text, "Clé refusée par le service de licences");
            }
            catch (System.Exception ex)
            {
                PopupApi.ShowModal(PopupType.Erreur, false, LibelleBPCleLogiciel.Text, ex.Message);
            }
            AffichageInformations();
        }

        /// <summary>
        /// Licence lue au service : version, ponts (indicateurs), site, numéro de série de la machine du service
        /// </summary>
        private void AffichageInformations()
        {
            // A null licence leaves every control as it was.
            PWLicenceApi licence = PWLicenceApi.Get();
            if (licence == null)
                return;
            // Any mode other than Standard or Light leaves both radio buttons unchecked.
            versionComplexe.IsChecked = licence.ModeApplication == Utils.API.ModeApplication.Standard;
            versionSimple.IsChecked = licence.ModeApplication == Utils.API.ModeApplication.Light;
            numeroSite.Text = licence.NumeroSite.ToString();
            try
            {
                // The count comes back as an object keyed by NombrePonts; a missing key or
                // non-numeric value throws, is only written to the console, and also skips the
                // serial number update on the next line.
                nbIndicateursMax.Value = System.Convert.ToInt32(PWLicenceApi.getProperties(new List<string> { "NombrePonts" })["NombrePonts"]);
                infosCodeMaintenance.Text = PWLicenceApi.serialNumber();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
