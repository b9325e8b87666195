/*
 * Report data for one ticket: it is built around a TKTicket, and fill then adds the FHApport and
 * the local date and time of that call.
 */
using EvbeRel.Work;
using System;

using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.ViewModels;
using EvbeRel.FramesWindow;

namespace EvbeRel.Extended.ViewModel
{
    public class ApportRDLCTKTicket : ApportRDLC
    {
        public FHApport FHApport { get; private set; }
        public DateTime DateHeureMaintenant { get; set; }
        public string Utilisateur { get; private set; }
        internal ApportRDLCTKTicket(TKTicket tKTicket)
        {
            this.TKTicket = tKTicket;
        }

        /// <summary>
        /// The print-activity argument is ignored, and calling fill again replaces both the apport
        /// and the timestamp.
        /// </summary>
        public override void fill(FHApport fHApport, PAActivite_Impression pAActivite_Impression = null)
        {
            this.FHApport = fHApport;
            this.DateHeureMaintenant = DateTime.Now;
        }
    }
}
