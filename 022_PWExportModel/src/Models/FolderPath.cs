/*
 * Export item holding one text value besides the inherited Id and Name.
 */
namespace PWExportModel.Models
{
    public class FolderPath : ExportBase
    {
        public string Text { get; set; }
    }
}
