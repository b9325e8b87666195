/*
 * Pairs a subreport name with a Stream, both freely settable.
 */
using System.IO;

namespace EvbeRel.RDLC
{
    public class StreamReport
    {
        public string SubReportName { get; set; }
        public Stream Stream { get; set; }
    }
}
