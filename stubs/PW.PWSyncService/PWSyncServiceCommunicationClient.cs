// Stand-in for PW.PWSyncService.PWSyncServiceCommunicationClient, the WCF client of the site's sync service
// (PWSyncService), a service that is not in the repo: there is no such service to reach, so restarting it and
// asking it for an import at once both answer false (the maintenance screen shows its failure message).
namespace PW.PWSyncService
{
    public class PWSyncServiceCommunicationClient
    {
        public PWSyncServiceCommunicationClient(string endpointConfigurationName)
        {
        }

        public bool RedemarrerService()
        {
            return false;
        }

        public bool ImporterImmediatement()
        {
            return false;
        }
    }
}
