// Stand-in for VegaTattile, the driver of the Tattile Vega plate-reading camera (created by 019's CameraLAPI):
// the camera's protocol is in no file of the repo, so nothing is read from the device and its plate queue
// stays empty. It keeps the camera's address (and the local address the camera would send its reads to).
using NorreVel;

namespace RALVALIN_LAPI
{
	public class VegaTattile : LAPI
	{
		public string AdresseIPLocale { get; private set; } = "";

		public VegaTattile(int Id, string Libelle, bool Actif, int ModeFonctionnement, string AdresseIP, int Port, int Timeout)
			: base(Id, Libelle, new Ethernet(AdresseIP, Port, Timeout), 1, Actif, (ModeFonctionnement)ModeFonctionnement)
		{
		}

		public VegaTattile(int Id, string Libelle, bool Actif, int ModeFonctionnement, string AdresseIP, int Port, int Timeout, string AdresseIPLocale)
			: this(Id, Libelle, Actif, ModeFonctionnement, AdresseIP, Port, Timeout)
		{
			this.AdresseIPLocale = AdresseIPLocale;
		}
	}
}
