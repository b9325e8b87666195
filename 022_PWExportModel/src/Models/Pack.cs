/*
 * Bundle of model outputs with a recurrence, e-mail and file targets, stored under "Packs". When a
 * Pack is constructed, Output and Period take the current first entries of the shared type and
 * period lists, which are "Excel" and "Aucun" by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PWExportModel.Models
{
    public class Pack : ExportBase
    {
        public virtual List<ModelOutput> Models { get; set; }

        public Recurrence Recurrence { get; set; }

        public DateTime LastSync { get; set; }

        public List<OutputMail> EMails { get; set; }

        public OutputFile Files { get; set; }

        public bool DateInFile { get; set; }

        public string Output { get; set; } = FilesType2.GetFilesType().FirstOrDefault();

        public string Period { get; set; } = DataPeriod.GetDataPeriods().FirstOrDefault();

        public string UseFtp { get; set; }
    }
}
