/*
 * Holds a display name, a sort path and a reflected property together.
 */
using System.Reflection;

namespace PWExportService.Apis
{
    public class PropertySet
    {
        public string Name { get; set; }
        public string SortMemberPath { get; set; }
        public PropertyInfo Property { get; set; }
    }
}
