/*
 * Export model definition: output file name, reference strings, a field list, filter text, date
 * and order fields, and a LastSync timestamp. Fields starts null. WithoutColumnName is nullable,
 * so null stays distinct from false. Dir<Model>() places these items under "Models".
 */
using System;
using System.Collections.Generic;

namespace PWExportModel.Models
{
    public class Model : ExportBase
    {
        public Model()
        {
        }

        public string ExportFileName { get; set; }

        public string TypeRef { get; set; }

        public string ListRef { get; set; }

        public virtual List<Field> Fields { get; set; }

        public string Message { get; set; }

        public string Filter { get; set; }

        public bool Reverse { get; set; }

        public string Path { get; set; }

        public virtual Field DateField { get; set; }

        public string SyncDateProperty { get; set; }

        public virtual Field OrderField { get; set; }

        public DateTime LastSync { get; set; }

        public bool? WithoutColumnName { get; set; }
    }
}
