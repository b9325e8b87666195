/*
 * Bundles a ticket name, the object to print and a copy count, created only through the New
 * factories.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvbeRel.RDLC
{
    public class RDLCInput
    {
        private RDLCInput() { }

        public static RDLCInput New(string ticketName, object tObject, int nBTicket = 1)
        {
            // Counts below one become 1, so New("x", o, 0) gives NbTicket 1.
            if (nBTicket < 1) nBTicket = 1;
            return new RDLCInput() { TicketName = ticketName, TObject = tObject, NbTicket = nBTicket };
        }

        public static IEnumerable<RDLCInput> New(string ticketName, IEnumerable<object> tObjects, int nBTicket = 1)
        {
            // Deferred: each enumeration builds new instances.
            return tObjects.Select(w => New(ticketName, w, nBTicket));
        }

        public string TicketName { get; set; }
        public object TObject { get; set; }
        public int NbTicket { get; set; }
    }
}
