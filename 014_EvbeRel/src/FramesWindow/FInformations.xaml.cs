using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EvbeRel.API;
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
            Owner = Application.Current.MainWindow;
        }

        private void TriggerMaximize(object sender, MouseButtonEventArgs e)
        {
            ButtonMaximize_Click(sender, e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LibelleBPCleLogiciel.Text = PRessourceAPI.getMessage("BPCleLogiciel",TypeRessource.Standard);
            LibelleBPCodeMaintenance.Text = PRessourceAPI.getMessage("BPCodeMaintenance", TypeRessource.Standard);

            ImageBPCleLogiciel.Source = (ImageSource)PRessourceAPI.getImage("BPCleLogiciel", TypeRessource.Standard);
            ImageBPCodeMaintenance.Source = (ImageSource)PRessourceAPI.getImage("BPCodeMaintenance", TypeRessource.Standard);

            LabelVersionComplexe.Content = Messages.getMessage(29709);
            LabelVersionSimple.Content = Messages.getMessage(29710);
            LabelNbIndicateursMax.Content = Messages.getMessage(29711);
            AffichageInformations();
        }

        bool ForcageWindowState = false;
        private void Window_StateChanged(object sender, System.EventArgs e)
        {
            if (!ForcageWindowState)
            {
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
                    ResizeMode = ResizeMode.CanResize;
                }
            }
        }

        private void TriggerMoveWindow(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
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

        }

        private void BPCodeMaintenance_Click(object sender, RoutedEventArgs e)
        {

        }
        private void saisieCleLogicielCodeMaintenance()
        {
            
        }

        private void AffichageInformations()
        {
        }
    }
}
