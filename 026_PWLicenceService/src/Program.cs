/*
 * Entry point that hands one PWLicence instance to the Windows service controller; ServiceBase.Run
 * blocks until the service stops.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace PWLicenceService
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        static void Main()
        {
            var ServicesToRun = new ServiceBase[] { new PWLicence() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
