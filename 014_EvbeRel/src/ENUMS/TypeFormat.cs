/*
 * Three format kinds with implicit values 0, 1 and 2; inserting a member shifts later values.
 */
namespace EvbeRel.ENUMS
{
    public enum TypeFormat
    {
        Date,
        Time,
        DateTime
    }
}
