/*
 * Three modes with fixed values 0, 1 and 2.
 */
namespace EvbeRel.ENUMS
{
    public enum ModeApplication
    {
        Demo = 0,
        Light = 1,
        Standard = 2,
    }
}
