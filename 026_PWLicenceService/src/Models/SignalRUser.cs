/*
 * State kept for one SignalR client: its hub context, user record, client IP address and
 * connection, stop and task flags.
 */
using EvbeRel.Work;
using Microsoft.AspNet.SignalR.Hubs;
using Newtonsoft.Json;
using PWLicenceService.Apis;
using Utils.API;
using WorkEntities;

namespace PWLicenceService.Models
{
    public class SignalRUser
    {
        public bool Stop { get; set; }
        public SignalRUser()
        {

            // The user record starts out non-null, so callers can set its fields at once.
            this.Z_Utilisateur = new Z_Utilisateur();
        }
        public bool Connected { get; set; }

		public Z_Utilisateur Z_Utilisateur { get; set; }
		/// <summary>
		/// Defaults to an empty string, which EstAdresseIPReservee always treats as not reserved.
		/// </summary>
		public string ClientAdresseIP { get; set; } = "";
		public HubCallerContext UserContext { get; set; }
        public int Tocken { get; set; }
        public bool IsTaskUser { get; set; }
    }
}
