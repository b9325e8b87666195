/*
 * Pairs a file extension and a content type with a reflected method.
 */
using System.Reflection;

namespace PWExportModel.Models
{
    public class Tpl
    {
        public string Extension { get; set; }
        public string ContentType { get; set; }
        public MethodInfo Method { get; set; }
    }
}
