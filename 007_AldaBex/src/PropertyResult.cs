/*
 * One decoded key segment from ConvertLicence; Property and Value stay null when IsValid is false.
 */
using System.Reflection;

namespace AldaBex
{
    public class PropertyResult
    {
        public PropertyInfo Property { get; set; }
        public object Value { get; set; }
        public bool IsValid { get; set; }
    }
}
