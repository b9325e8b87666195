/*
 * Output file target made of a path, a file name and a Crush flag that defaults to false.
 */
namespace PWExportModel.Models
{
    public class FileBase : DataContract
    {
        public bool Crush { get; set; } = false;
        public string Path { get; set; }
        public string FileName { get; set; }
    }
}
