/*
 * Pass direction codes: Entree is 1 and Sortie is 2.
 */
namespace EvbeRel.ENUMS
{
    public enum TypePasse
    {
        Entree = 1,
        Sortie = 2,
    }
}
