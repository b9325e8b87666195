using VelroFen.Enums;
using VelroFen.Models;

namespace VelroFen.ViewModels
{
    /// <summary>
    /// Les adresses des serveurs (licence, synchronisation, process principal, export) que le service process utilise
    /// </summary>
    public class ServeursInstall : FrameInstall
    {
        public ServeursInstall(ConfigurationFile configuration)
            : base("Serveurs", configuration, Operation.Setting, "UrlLicence", "PortLicence", "HttpsLicence", "UrlSynchro", "PortSynchro", "URLServiceExport")
        {
        }
    }
}
