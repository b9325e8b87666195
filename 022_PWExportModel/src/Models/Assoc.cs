/*
 * Pairs a model string with a list of filters, which starts null.
 */
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class Assoc : DataContract
    {
        public string Model { get; set; }
        public List<Filter> Filters { get; set; }
    }
}
