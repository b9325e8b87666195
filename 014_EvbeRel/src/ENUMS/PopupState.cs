/*
 * Three popup answers with fixed values 0, 1 and 2.
 */
namespace EvbeRel.ENUMS
{
    public enum PopupState
    {
        Oui = 0,
        Non = 1,
        Ok = 2,
    }
}
