/*
 * RunInstaller(true) lets installation tools such as InstallUtil find and run this installer; the
 * constructor calls InitializeComponent.
 */
using AldaBex;
using PWLicenceService.Apis;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using Utils.API;

namespace PWLicenceService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
