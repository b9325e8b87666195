/*
 * Four sizes with implicit values 0 to 3, Little first; reordering members renumbers them.
 */
namespace EvbeRel.ENUMS
{
    public enum PopupSize
    {
        Little,
        Middle,
        Big,
        ExtraBig,
    }
}
