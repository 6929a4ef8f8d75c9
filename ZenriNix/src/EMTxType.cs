/*
 * Lists the transmitter models EMTx20 through EMTx51, with None for no model.
 */
namespace ZenriNix
{
    public enum EMTxType
    {
        None,
        EMTx20,
        EMTx30,
        EMTx40,
        EMTx50,
        EMTx51
    }
}
