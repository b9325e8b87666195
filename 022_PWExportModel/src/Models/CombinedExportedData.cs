/*
 * Aggregate of exported data: models, packs, export type and base export type names, an e-mail
 * configuration and period names. Every property starts null until it is assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class CombinedExportedData : DataContract
    {
      
        public virtual List<Model> Models { get; set; }

        public virtual List<Pack> Packs { get; set; }

        public virtual List<string> ExportTypes { get; set; }
        public virtual List<string> BaseExportTypes { get; set; }
        public virtual Config EMailConfig { get; set; }
        public virtual List<string> ExportPeriods { get; set; }
    }
}
