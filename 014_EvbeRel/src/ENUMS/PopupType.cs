/*
 * Three popup kinds with fixed values 0, 1 and 2.
 */
namespace EvbeRel.ENUMS
{
    public enum PopupType
    {
        Information = 0,
        Avertissement = 1,
        Erreur = 2
    }
}
