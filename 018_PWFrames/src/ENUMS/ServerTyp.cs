/*
 * Server role codes; only Eol_Maitre, with value 1, is defined.
 */
namespace EvbeRel.ENUMS
{
    public enum ServerTyp
    {
        Eol_Maitre = 1,
    }
}
