/*
 * Lists the three page zones a report element can be placed in.
 */
namespace EvbeRel.RDLC
{
    public enum AbsolutePositionBloc
    {
        Header,
        Center,
        Footer
    }
}
