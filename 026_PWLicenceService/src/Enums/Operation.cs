/*
 * Names two kinds of change: adding or removing.
 */
namespace PWLicenceService.Enums
{
    public enum Operation
    {
        Add,
        Remove
    };
}
