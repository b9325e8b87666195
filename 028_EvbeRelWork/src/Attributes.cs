/*
 * Declares two marker attributes with no members; nothing in this file reads them.
 */
namespace EvbeRel.Work
{
    public class CleAttribute : System.Attribute
    {
    }

    public class SynchroAttribute : System.Attribute
    {
    }
}
