/*
 * Empty base type; its subclasses inherit no members from it.
 */
namespace PWExportModel.Models
{
    public class DataContract
    {
    }
}
