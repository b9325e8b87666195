/*
 * Holds only a string identifier for a user record.
 */
namespace PWLicenceService.Models
{
    public class UserBdd
    {
        public string Id { get; set; }
    }
}
