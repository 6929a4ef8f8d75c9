using System;

namespace ZenriNix
{
    /// <summary>
    /// Bits of the DeviceFitted, DeviceEnabled and DeviceLatching masks, one per activation method.
    /// </summary>
    [Flags]
    public enum DeviceStatus
    {
        MechanicalPs = 1,
        DigitalPs = 2,
        MagneticSensor = 4,
        SaltwaterSensor = 8,
        Bwgp = 16,
        DualRate = 32,
        Argf = 64
    }
}
