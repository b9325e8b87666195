/*
 * Single e-mail address entry, used in recipient lists.
 */
namespace PWExportModel.Models
{
    public class EMailBase : DataContract
    {
        public string Email { get; set; }
    }
}
