/*
 * Mapping description for a table, holding its name, message, table, list reference and column
 * entries. Columns starts as an empty list, so entries can be added without a null check.
 */
using System.Collections.Generic;

namespace PWExportModel.ETTModels
{
    public class MapTable
    {
        public MapTable()
        {
        }

        public string Name { get; set; }

        public string Message { get; set; }

        public string Table { get; set; }

        public string ListRef { get; set; }

        public List<MapColumn> Columns { get; set; } = 
                                                       new List<MapColumn>();
    }
}
