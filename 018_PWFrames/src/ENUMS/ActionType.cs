/*
 * Ajoute has the same integer value as DetailActions.Ajouter.
 */
namespace PW.ENUMS
{
    public enum ActionType
    {
        Ajoute = (int)EvbeRel.ENUMS.DetailActions.Ajouter,
    }
}
