/*
 * Kinds of device a Peripherique can be, kept in its TypePeripherique property.
 */
namespace RalroTix
{
    public enum ETypePeripherique
    {
        Borne,
        Indicateur,
        DetecteurRadioactivite,
        ModuleEntreesSorties,
        Camera,
        LAPI,
        Barriere,
        TagRFID_RecepteurTelecommande,
        Afficheur,
        Eclairage,
        LecteurCarteCodeBarre
    }
}
