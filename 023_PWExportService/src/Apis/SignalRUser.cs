/*
 * Keeps a process-wide list of connected users, one entry per name, guarded by a single lock.
 * AddOrGet creates or reuses the entry for a name and points it at the caller's latest hub
 * context. Remove drops the entry whose stored context has the given connection id.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR.Hubs;

namespace PWExportService.Apis
{
    public class SignalRUser
    {
        public string Name { get; set; }

        public HubCallerContext UserContext { get; set; }

        private SignalRUser() { }

        public static SignalRUser AddOrGet(string name,HubCallerContext user)
        {
            lock (_UsersLock)
            {
                var u = _Users.FirstOrDefault(w => w.Name == name);
                if (u == null)
                {
                    u = new SignalRUser { Name = name };
                    _Users.Add(u);
                }
                // The context is overwritten even when the name already exists, so after a
                // reconnect Remove matches the newest connection id, not the old one.
                u.UserContext = user;
                return u;
            }
        }

        public static void Remove(string connectionId)
        {
            lock (_UsersLock)
            {
                var u = _Users.FirstOrDefault(w => w.UserContext.ConnectionId == connectionId);
                if (u != null)
                {
                    _Users.Remove(u);
                }
            }
        }

        public static List<SignalRUser> _Users = new List<SignalRUser>();

        private static readonly object _UsersLock = new object();
    }
}
