/*
 * Lists the three page zones a report element can be placed in.
 */
namespace DLL_RDLCGenerateur
{
    public enum AbsolutePositionBloc
    {
        Header,
        Center,
        Footer
    }
}
