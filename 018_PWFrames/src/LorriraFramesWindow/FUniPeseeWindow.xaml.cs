/*
 * Hosts either the tare view or the weighing view, chosen by the runtime type of the view model
 * passed in. The chosen control is built with that view model and placed in CustomControl. Its
 * DataContext is copied to the window, so the window's own bindings share it.
 */
using EvbeRel.Extended;
using PW.Frames.LorriraFramesControls;
using PW.Frames.LorriraFramesViewModel;
using PW.Frames.LorriraFramesViews;
using System.Windows;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Logique d'interaction pour FUniPeseeWindow.xaml
    /// </summary>
    public partial class FUniPeseeWindow : Window
    {

        public FUniPeseeWindow(FUniPeseeViewModel fUniPeseeViewModel = null)
        {
            InitializeComponent();
            // Owned by the application's main window, so it stays above that window and is
            // minimized and closed with it.
            Owner = Application.Current.MainWindow;
                // A null argument fails the is test and takes the Pesée branch, which passes null
                // to FUniPesee.
                if (fUniPeseeViewModel is FUniPriseTareViewModel)
                {
                    Titre.Content = "Prise de Tare";
                    FUniPriseTare fUniPriseTare = new FUniPriseTare(fUniPeseeViewModel as FUniPriseTareViewModel);
                    DataContext = fUniPriseTare.DataContext;
                    CustomControl.Content = fUniPriseTare;
                }
                else
                {
                    Titre.Content = "Pesée";
                    FUniPesee fUniPesee = new FUniPesee(fUniPeseeViewModel);
                    DataContext = fUniPesee.DataContext;
                    CustomControl.Content = fUniPesee;
                }
        }

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        // la pesée fermée, sa lecture du poids s'arrête (Unloaded de l'écran)
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
