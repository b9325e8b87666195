/*
 * Three ordered levels with implicit values 0 to 2, Faible lowest and Fort highest.
 */
namespace EvbeRel.InputControls
{
    public enum ForceMotDePasse
    {
        Faible,
        Moyen,
        Fort,
    }
}
