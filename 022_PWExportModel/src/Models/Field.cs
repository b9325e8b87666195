/*
 * Describes one exported column: label text, source column, type name, position, optional length
 * and path, plus visibility flags. ToString formats a Column of "Qty", a Type of "int" and a Text
 * of "Quantity" as "Qty (int): Quantity".
 */
using System;

namespace PWExportModel.Models
{
    public class Field : DataContract
    {
        public bool Forbiden { get; set; } = false;

        public bool Visible { get; set; }

        public string Text { get; set; }

        public string Column { get; set; }

        public string Type { get; set; }

        public int Position { get; set; }

        public int? Length { get; set; }

        public string Path { get; set; }

        public string AbsoluteField { get; set; }

        public override string ToString()
        {
            return $"{Column} ({Type}): {Text}";
        }
    }
}
