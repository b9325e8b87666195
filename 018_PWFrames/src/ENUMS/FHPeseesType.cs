/*
 * Integer codes of weighing record kinds, with no member for 4.
 */
namespace PW.ENUMS
{
    public enum FHPeseesType
    {
        Entree = 1,
        Sortie = 2,
        Retour = 3,
        Brute = 5,
        Tare = 6,
    }
}
