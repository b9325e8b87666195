/*
 * Entry point that passes one PWService instance to ServiceBase.Run, which blocks while the
 * service control manager runs it.
 */
using System.ServiceProcess;


namespace PWExportService
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new PWService()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
