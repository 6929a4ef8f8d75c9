/*
 * Names the serial protocols a transmitter may use; LifetimeRangeHelper computes battery life only
 * for Modbus.
 */
namespace ZenriNix
{
    public enum ProtocolType
    {
        None,
        Modbus,
        Legacy2,
        Legacy
    }
}
