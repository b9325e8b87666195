/*
 * Mail definition with To, Cc and Cci recipient lists, which start null, and a subject and body,
 * which start empty. ToString returns the subject, or an empty string when the subject is null.
 */
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class OutputMail : DataContract
    {
        public virtual List<EMailBase> To { get; set; }

        public virtual List<EMailBase> Cc { get; set; }
        
        public virtual List<EMailBase> Cci { get; set; }

        public string Subject { get; set; } = "";

        public string Body { get; set; } = "";

        public override string ToString()
        {
            return Subject != null ? Subject : "";
        }
    }
}
