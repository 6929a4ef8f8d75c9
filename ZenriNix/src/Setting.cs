/*
 * Names the transmitter settings the program addresses. Blank lines and the Spare members split
 * them into groups: coil flags, 8-bit and 16-bit inputs, 8-bit and 16-bit holding values,
 * device-check flags, pressure readings, the model number, current hysteresis values and
 * Disconnect. ConfigValue_H and ConfigValue_L together form the packed config value that
 * TxConfigValueHelper and LifetimeRangeHelper decode.
 */
namespace ZenriNix
{
    public enum Setting
    {
        LogEnable,
        RegulationType,
        CellType,
        EraseLog,
        ConnectionStatus,
        WriteToFlash,
        SpareCoil_10,
        SpareCoil_9,
        SpareCoil_8,
        SpareCoil_7,
        SpareCoil_6,
        SpareCoil_5,
        SpareCoil_4,
        SpareCoil_3,
        SpareCoil_2,
        SpareCoil_1,

        FirmwareVersion,
        BootloaderVersion,
        SpareInput8bit_8,
        SpareInput8bit_7,
        SpareInput8bit_6,
        SpareInput8bit_5,
        SpareInput8bit_4,
        SpareInput8bit_3,
        SpareInput8bit_2,
        SpareInput8bit_1,

        ReadVBat,
        LogSize,
        SpareInput16bit_8,
        SpareInput16bit_7,
        SpareInput16bit_6,
        SpareInput16bit_5,
        SpareInput16bit_4,
        SpareInput16bit_3,
        SpareInput16bit_2,
        SpareInput16bit_1,

        SerialNo,
        /// <summary>
        /// Added to the transmitter's FrequencyOffset and divided by ten to give hertz in
        /// battery-life estimates.
        /// </summary>
        Frequency,
        PowerMode,
        /// <summary>
        /// LifetimeRangeHelper reads the PulseRate, PulseLength and OnCycles values by composed
        /// strings such as PulseRate1 and OnCycles2.
        /// </summary>
        PulseRate1,
        PulseRate2,
        PulseLength1,
        PulseLength2,
        OnCycles1,
        OnCycles2,
        OffTime1,
        OffTime2,
        SwitchOnDelay,
        ModbusAddress,
        OnTimex10Multiplier,
        BatteryCutoff,
        ModIndexLimit,
        DCOFrequency,
        SpareHolding8bit_13,
        SpareHolding8bit_12,
        SpareHolding8bit_11,
        SpareHolding8bit_10,
        SpareHolding8bit_9,
        SpareHolding8bit_8,
        SpareHolding8bit_7,
        SpareHolding8bit_6,
        SpareHolding8bit_5,
        SpareHolding8bit_4,
        SpareHolding8bit_3,
        SpareHolding8bit_2,
        SpareHolding8bit_1,

        /// <summary>
        /// The low and high 16-bit halves of the packed config value, combined as high &lt;&lt; 16
        /// plus low.
        /// </summary>
        ConfigValue_L,
        ConfigValue_H,
        PHystUpper0,
        PHystLower0,
        PHystUpper1,
        PHystLower1,
        PHystUpper2,
        PHystLower2,
        CurrentLimit,

        SpareHolding16bit_9,
        SpareHolding16bit_8,
        SpareHolding16bit_7,
        SpareHolding16bit_6,
        SpareHolding16bit_5,
        SpareHolding16bit_4,
        SpareHolding16bit_3,
        SpareHolding16bit_2,
        SpareHolding16bit_1,

        DeviceFitted,
        DeviceEnabled,
        DeviceLatching,
        DeviceTypes,

        DPTAmbient,
        DPTPressure,

        // Tx Config model number
        ModelNo,

        IHystUpper0,
        IHystLower0,
        IHystUpper1,
        IHystLower1,
        IHystUpper2,
        IHystLower2,

        Disconnect
    }
}
