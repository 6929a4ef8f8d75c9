/*
 * Names the fields packed into the transmitter's 32-bit config value, each described in
 * TxConfigValueHelper's table.
 */
namespace ZenriNix
{
    public enum ConfigParam
    {
        TxSeries,
        Atex,
        CellCount,
        CellChemistry,
        HousingMaterial,
        Version
    }
}
