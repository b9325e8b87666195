using System.IO;
using System.Windows;
using VelroFen.ViewModels;
using VelroFen.Views;

namespace VelroFen
{
    /// <summary>
    /// L'assistant configure les serveurs installés dans le dossier donné en argument (sinon le dossier courant)
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string dossier = e.Args.Length > 0 ? e.Args[0] : Directory.GetCurrentDirectory();
            MainViewModel vm = new MainViewModel();
            vm.Ouvrir(dossier);
            new MainWindow { DataContext = vm }.Show();
        }
    }
}
