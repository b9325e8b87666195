using System.IO;
using System.Windows;
using VelroFen.Models;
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
            vm.BaseInstallView = new ServerInstall(false);
            vm.FrameInstall.Add(vm.BaseInstallView);
            string process = Path.Combine(dossier, "VelvaVo.exe.config");
            if (File.Exists(process))
            {
                ConfigurationFile configuration = new ConfigurationFile(process);
                vm.ServeursInstallView = new ServeursInstall(configuration);
                vm.SQLWorkInstallView = new SQLInstall(configuration, "workEntities");
                vm.SQLParamInstallView = new SQLInstall(configuration, "paramEntities");
                vm.FrameInstall.AddRange(new FrameInstall[] { vm.ServeursInstallView, vm.SQLWorkInstallView, vm.SQLParamInstallView });
            }
            foreach (string fichier in Directory.GetFiles(dossier, "*.exe.config"))
            {
                vm.FreeFrameInstall = new FreeFrameInstall(new ConfigurationFile(fichier));
                vm.FrameInstall.Add(vm.FreeFrameInstall);
            }
            new MainWindow { DataContext = vm }.Show();
        }
    }
}
