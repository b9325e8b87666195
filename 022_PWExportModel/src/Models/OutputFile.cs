/*
 * Wraps the list of file targets, which starts null.
 */
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class OutputFile : DataContract
    {
        public virtual List<FileBase> Files { get; set; }
    }
}
