/*
 * Lists the four Modbus data tables: coils, discrete inputs, input registers and holding
 * registers.
 */
namespace ZenriNix
{
    public enum RegisterType
    {
        Coil,
        DiscreteInput,
        InputRegister,
        HoldingRegister
    }
}
