/*
 * Names the kinds of frame: three detail variants, a list and a tab.
 */
namespace EvbeRel.Extended.ENUMS
{
    public enum FrameType
    {
        FDetailMenu,
        FDetailFirst,
        FDetailSecond,
        FList,
        FTab
    }
}
