/*
 * Kinds of passage: entry, exit and tare weighings, plus entry, exit and simple access.
 */
namespace RalroTix
{
    public enum ETypePassage
    {
        PesageEntree,
        PesageSortie,
        PesageAvecTare,
        AccesEntree,
        AccesSortie,
        AccesSimple
    }
}
