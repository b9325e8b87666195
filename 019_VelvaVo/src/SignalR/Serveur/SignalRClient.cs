/*
 * Describes a connected SignalR caller: the base holds its hub caller context, and the
 * autonomous-process subtype adds a point id parsed from text plus its mode state.
 */
using Microsoft.AspNet.SignalR.Hubs;
using System;

namespace VelvaVo.SignalR.Serveur
{
    public class SignalRClient
    {
        public SignalRClient()
        {
        }
        public HubCallerContext UserContext { get; set; }
    }

    public class SignalRClientProcessAutonome : SignalRClient
    {
        public SignalRClientProcessAutonome(string pontId)
        {
            try
            {
                // Text that is not an integer or that overflows Int32 leaves PontId at -1.
                PontId = Convert.ToInt32(pontId);
            }
            catch (Exception)
            {
                PontId = -1;
            }
        }
        public int PontId { get; private set; }
        public bool ModeAutonomeActif { get; set; }
    }
}
