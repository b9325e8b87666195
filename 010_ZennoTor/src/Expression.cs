/*
 * Empty class with no members or behaviour.
 */
namespace ZennoTor
{
    public class Expression
    {
    }
}
