/*
 * Plain mapping entry for one column; its length and position stay null when unset.
 */
namespace PWExportModel.ETTModels
{
    public class MapColumn
    {
        public string Name { get; set; }
        public string Message { get; set; }
        public int? Lenght { get; set; }
        public int? Position { get; set; }
    }
}
