/*
 * Lists the ways a generated RDLC report can be delivered or shown.
 */
namespace EvbeRel.RDLC
{
    public enum StyleReturnRDLC
    {
        Print,
        Stream,
        Viewer,
        ModalViewer
    }
}
