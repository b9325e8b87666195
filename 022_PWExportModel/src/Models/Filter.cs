/*
 * Empty data contract used as the element type of Assoc.Filters.
 */
namespace PWExportModel.Models
{
    public class Filter : DataContract
    {
    }
}
