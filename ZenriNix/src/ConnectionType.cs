/*
 * Lists the ways a transmitter can be linked: Windows BLE, dongle BLE, USB endcap, or none.
 */
namespace ZenriNix
{
    public enum ConnectionType
    {
        None,
        WindowsBle,
        DongleBle,
        UsbEndcap
    }
}
