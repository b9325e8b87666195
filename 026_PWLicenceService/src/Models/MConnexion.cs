/*
 * Three named modes, with None meaning neither of the others.
 */
using Microsoft.AspNet.SignalR;

namespace PWLicenceService.Models
{
    public enum MConnexion
    {
        ModeUser,
        ModeConnexion,
        None
    }
}
