using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenriNix.DataModels;
using ZenriNix.Interfaces;

namespace ZenriNix.Transmitters
{
    /// <summary>
    /// Base for every transmitter kind. The range and access level of each setting are defined
    /// once in NewSetting, and the builders place the settings either in the legacy text menu or
    /// in the Modbus tables, so a concrete class only states its protocol and which builders it
    /// uses.
    /// </summary>
    /// <remarks>
    /// Units, as the pulse maths in TxSettingHelper and the legacy labels imply: Frequency plus
    /// FrequencyOffset is in 0.1 Hz, PulseLength and OffTime are in 0.1 s, and PulseRate is the
    /// pulse period in whole seconds with 0 meaning continuous. So OnCycles = f x length and
    /// OffTime = 10 x rate - length.
    ///
    /// Legacy text menu (this project's own scheme):
    ///   "2" prints the settings page; "5" opens the control-bit page, "3" prints it, "4" closes it.
    ///   "1", n, value sets item n of the settings page, numbered from 1 in mLegacyMenu order.
    ///   "5", "1", b, value, "4" sets control bit CB0.b (5 log, 6 regulation, 7 cell type).
    ///   "10" replies with the battery voltage, and "0" ends the session.
    ///
    /// Modbus map (addresses are shared by all Modbus kinds unless noted):
    ///   Coils 0..15: the first sixteen Setting members, in order.
    ///   Input: FirmwareVersion at 0 (8 chars on MB_, 16 on MB2_), BootloaderVersion at 8 (MB2_
    ///          only, 16 chars), byte block at 4 (MB_) or 16 (MB2_), ReadVBat at 8 (MB_) or 24
    ///          (MB2_), LogSize after ReadVBat with the log in the registers after it.
    ///   Holding: SerialNo 0..3, byte pairs 4..11 (high byte first, mHoldingBytes order), EMTx50
    ///            byte pairs 12..13, words 19..27 (mHoldingWords order), DPTPressure 28.
    /// </remarks>
    public abstract class Transmitter : ITransmitter
    {
        #region Constants
        /// <summary>
        /// Every kind keeps the frequency in one byte as (10 x f) - 150, so 0..255 is 15.0..40.5 Hz.
        /// </summary>
        private const int FrequencyStoredOffset = 150;
        private const int ByteMax = 255;
        private const int WordMax = 0xFFFF;
        private const int PulseRateMax = 20;
        /// <summary>
        /// Pulses stop at 1 s so that OffTime = 10 x rate - length is never negative.
        /// </summary>
        private const int PulseLengthMin = 1;
        private const int PulseLengthMax = 10;
        private const int HystMax = 1023;
        private const int SerialNoLength = 8;
        #endregion

        #region Maps
        private static readonly Setting[] mLegacyMenu =
        {
            Setting.Frequency, Setting.PowerMode, Setting.SwitchOnDelay, Setting.OnCycles1, Setting.OffTime1,
            Setting.OnTimex10Multiplier,
            Setting.IHystUpper0, Setting.IHystLower0, Setting.IHystUpper1, Setting.IHystLower1,
            Setting.IHystUpper2, Setting.IHystLower2,
            Setting.PHystUpper0, Setting.PHystLower0, Setting.PHystUpper1, Setting.PHystLower1,
            Setting.PHystUpper2, Setting.PHystLower2,
            Setting.BatteryCutoff, Setting.ModIndexLimit, Setting.DCOFrequency,
            Setting.OnCycles2, Setting.OffTime2
        };

        /// <summary>
        /// Control bits CB0.5, CB0.6 and CB0.7, in that order.
        /// </summary>
        private static readonly Setting[] mLegacyControlBits = { Setting.LogEnable, Setting.RegulationType, Setting.CellType };

        /// <summary>
        /// Shown but never sent on legacy kinds: TxSettingHelper derives them from OnCycles and
        /// OffTime.
        /// </summary>
        private static readonly Setting[] mLegacyDerived = { Setting.PulseLength1, Setting.PulseRate1, Setting.PulseLength2, Setting.PulseRate2 };

        private static readonly Setting[] mSecondRate = { Setting.PulseRate2, Setting.PulseLength2, Setting.OnCycles2, Setting.OffTime2 };

        private static readonly Setting[] mHoldingBytes =
        {
            Setting.Frequency, Setting.PowerMode, Setting.PulseRate1, Setting.PulseRate2,
            Setting.PulseLength1, Setting.PulseLength2, Setting.OnCycles1, Setting.OnCycles2,
            Setting.OffTime1, Setting.OffTime2, Setting.SwitchOnDelay, Setting.ModbusAddress,
            Setting.OnTimex10Multiplier, Setting.BatteryCutoff, Setting.ModIndexLimit, Setting.DCOFrequency
        };

        private static readonly Setting[] mHoldingWords =
        {
            Setting.ConfigValue_L, Setting.ConfigValue_H,
            Setting.PHystUpper0, Setting.PHystLower0, Setting.PHystUpper1, Setting.PHystLower1,
            Setting.PHystUpper2, Setting.PHystLower2, Setting.CurrentLimit
        };

        private static readonly Setting[] mEMTx50HoldingBytes = { Setting.DeviceFitted, Setting.DeviceEnabled, Setting.DeviceLatching, Setting.DeviceTypes };
        #endregion

        #region Properties
        public ProtocolType SerialProtocolType { get; }
        public Dictionary<string, TxSettingModel> TxSettings { get; } = new Dictionary<string, TxSettingModel>();
        public int FrequencyOffset { get { return FrequencyStoredOffset; } }
        #endregion

        protected Transmitter(ProtocolType serialProtocolType)
        {
            SerialProtocolType = serialProtocolType;
        }

        /// <summary>
        /// The two Modbus maps: MB_ has 18 input registers, MB2_ has 26 with longer version
        /// strings and a bootloader version.
        /// </summary>
        protected enum ModbusFamily
        {
            MB,
            MB2
        }

        #region Builders
        /// <summary>
        /// Adds every setting that LegacyProtocol reads, or Legacy2Protocol when secondRate is set.
        /// </summary>
        protected void AddLegacySettings(bool secondRate)
        {
            AddMenuSetting(Setting.ModelNo, null);
            AddMenuSetting(Setting.FirmwareVersion, null);

            for (int i = 0; i < mLegacyMenu.Length; i++)
            {
                if (secondRate || !IsSecondRate(mLegacyMenu[i]))
                    AddMenuSetting(mLegacyMenu[i], new[] { "1", (i + 1).ToString(), "value" });
            }

            for (int i = 0; i < mLegacyControlBits.Length; i++)
            {
                AddMenuSetting(mLegacyControlBits[i], new[] { "5", "1", (i + 5).ToString(), "value", "4" });
            }

            foreach (Setting setting in mLegacyDerived)
            {
                if (secondRate || !IsSecondRate(setting))
                    AddMenuSetting(setting, null);
            }

            // The reply to "10" is the voltage, so "value" follows it.
            AddMenuSetting(Setting.ReadVBat, new[] { "10", "value" });
            AddMenuSetting(Setting.Disconnect, new[] { "0" });
        }

        /// <summary>
        /// Adds the coils, input and holding registers that every Modbus kind has.
        /// </summary>
        protected void AddModbusSettings(ModbusFamily family, bool secondRate)
        {
            for (int coil = 0; coil < 16; coil++)
            {
                AddRegister((Setting)coil, RegisterType.Coil, coil);
            }

            bool mb2 = family == ModbusFamily.MB2;
            AddRegister(Setting.FirmwareVersion, RegisterType.InputRegister, 0, maxStringLength: mb2 ? 16 : 8);
            if (mb2)
                AddRegister(Setting.BootloaderVersion, RegisterType.InputRegister, 8, maxStringLength: 16);
            AddRegister(Setting.ReadVBat, RegisterType.InputRegister, mb2 ? 24 : 8);
            AddRegister(Setting.LogSize, RegisterType.InputRegister, mb2 ? 25 : 9);

            AddRegister(Setting.SerialNo, RegisterType.HoldingRegister, 0, maxStringLength: SerialNoLength);
            AddHoldingBytes(mHoldingBytes, 4, secondRate);
            for (int i = 0; i < mHoldingWords.Length; i++)
            {
                AddRegister(mHoldingWords[i], RegisterType.HoldingRegister, 19 + i);
            }
        }

        /// <summary>
        /// Adds the activation devices and the digital pressure sensor of the EMTx50 kinds.
        /// </summary>
        protected void AddEMTx50Settings(ModbusFamily family)
        {
            AddHoldingBytes(mEMTx50HoldingBytes, 12, true);
            AddRegister(Setting.DPTPressure, RegisterType.HoldingRegister, 28);
            // The sensor's unit code is the first input byte after the version strings.
            AddRegister(Setting.DPTAmbient, RegisterType.InputRegister, family == ModbusFamily.MB2 ? 16 : 4, RegisterByte.HighByte);
        }

        /// <summary>
        /// Pulse factor table for BatteryLifeCalculator, one entry per pulse rate in the range:
        /// 1 for continuous, then about perSecond for each second of pulse period, levelling off
        /// towards limit as the idle drain starts to dominate.
        /// </summary>
        protected static double[] PulseFactorTable(double perSecond, double limit)
        {
            double[] factors = new double[PulseRateMax + 1];
            factors[0] = 1;
            for (int rate = 1; rate <= PulseRateMax; rate++)
            {
                double linear = perSecond * rate;
                factors[rate] = linear / (1 + linear / limit);
            }
            return factors;
        }

        private void AddMenuSetting(Setting setting, string[] legacySerialCommands)
        {
            TxSettingModel model = NewSetting(setting);
            model.LegacySerialCommands = legacySerialCommands;
            TxSettings.Add(setting.ToString(), model);
        }

        private void AddRegister(Setting setting, RegisterType registerType, int registerAdd,
                                 RegisterByte registerByte = RegisterByte.Word, int maxStringLength = 0)
        {
            TxSettingModel model = NewSetting(setting);
            model.RegisterType = registerType;
            model.RegisterAdd = registerAdd;
            model.RegisterByte = registerByte;
            model.MaxStringLength = maxStringLength;
            TxSettings.Add(setting.ToString(), model);
        }

        /// <summary>
        /// Packs byte settings two to a holding register, high byte first. A skipped second-rate
        /// setting keeps its slot.
        /// </summary>
        private void AddHoldingBytes(Setting[] settings, int firstAddress, bool secondRate)
        {
            for (int i = 0; i < settings.Length; i++)
            {
                if (secondRate || !IsSecondRate(settings[i]))
                    AddRegister(settings[i], RegisterType.HoldingRegister, firstAddress + i / 2,
                                i % 2 == 0 ? RegisterByte.HighByte : RegisterByte.LowByte);
            }
        }

        private static bool IsSecondRate(Setting setting)
        {
            return Array.IndexOf(mSecondRate, setting) >= 0;
        }
        #endregion

        #region Ranges and Access Levels
        /// <summary>
        /// Range and access level of each setting, the same on every kind. Combo box settings
        /// cover every value the pulse maths can produce from the Frequency, PulseLength and
        /// PulseRate ranges.
        /// </summary>
        private static TxSettingModel NewSetting(Setting setting)
        {
            switch (setting)
            {
                case Setting.ModelNo:
                case Setting.FirmwareVersion:
                case Setting.BootloaderVersion:
                    return Text(AccessLevel.ReadOnly);
                case Setting.SerialNo:
                    return Text(AccessLevel.Manufacture);

                case Setting.Frequency:
                    return Named(AccessLevel.Customer, FrequencyRange());
                case Setting.PowerMode:
                    return Named(AccessLevel.Customer, new Dictionary<string, int>
                    {
                        { "Continuous", 0 }, { "Bidirectional", 1 }, { "Unidirectional", 2 }
                    });
                case Setting.PulseRate1:
                case Setting.PulseRate2:
                    return Named(AccessLevel.Customer, PulseRateRange());
                case Setting.PulseLength1:
                case Setting.PulseLength2:
                    return Named(AccessLevel.Customer, PulseLengthRange());

                case Setting.SwitchOnDelay:
                case Setting.BatteryCutoff:
                    return Number(AccessLevel.Advanced, 0, ByteMax);
                case Setting.PHystUpper0:
                case Setting.PHystLower0:
                case Setting.PHystUpper1:
                case Setting.PHystLower1:
                case Setting.PHystUpper2:
                case Setting.PHystLower2:
                case Setting.IHystUpper0:
                case Setting.IHystLower0:
                case Setting.IHystUpper1:
                case Setting.IHystLower1:
                case Setting.IHystUpper2:
                case Setting.IHystLower2:
                    return Number(AccessLevel.Advanced, 0, HystMax);
                case Setting.LogEnable:
                    return Number(AccessLevel.Advanced, 0, 1);
                case Setting.DeviceEnabled:
                case Setting.DeviceLatching:
                    return Number(AccessLevel.Advanced, 0, 127);
                case Setting.DeviceTypes:
                    return Number(AccessLevel.Advanced, 0, 15);
                case Setting.DPTPressure:
                    return Number(AccessLevel.Advanced, 0, WordMax);

                case Setting.ConfigValue_L:
                case Setting.ConfigValue_H:
                    return Number(AccessLevel.Manufacture, 0, WordMax);
                case Setting.DeviceFitted:
                    return Number(AccessLevel.Manufacture, 0, 127);
                case Setting.ModbusAddress:
                    return Number(AccessLevel.Manufacture, 1, 247);
                case Setting.CurrentLimit:
                    return Number(AccessLevel.Manufacture, 0, ByteMax);
                case Setting.RegulationType:
                case Setting.CellType:
                    return Number(AccessLevel.Manufacture, 0, 1);
                // Matches the form, which offers the battery read from Manufacture up.
                case Setting.ReadVBat:
                    return Number(AccessLevel.Manufacture, 0, WordMax);

                case Setting.OnCycles1:
                case Setting.OnCycles2:
                case Setting.OffTime1:
                case Setting.OffTime2:
                case Setting.ModIndexLimit:
                case Setting.DCOFrequency:
                    return Number(AccessLevel.Debug, 0, ByteMax);
                case Setting.OnTimex10Multiplier:
                case Setting.EraseLog:
                case Setting.ConnectionStatus:
                case Setting.WriteToFlash:
                case Setting.SpareCoil_10:
                case Setting.SpareCoil_9:
                case Setting.SpareCoil_8:
                case Setting.SpareCoil_7:
                case Setting.SpareCoil_6:
                case Setting.SpareCoil_5:
                case Setting.SpareCoil_4:
                case Setting.SpareCoil_3:
                case Setting.SpareCoil_2:
                case Setting.SpareCoil_1:
                    return Number(AccessLevel.Debug, 0, 1);
                case Setting.Disconnect:
                    return Number(AccessLevel.Debug, 0, 0);

                case Setting.LogSize:
                    return Number(AccessLevel.ReadOnly, 0, WordMax);
                case Setting.DPTAmbient:
                    return Number(AccessLevel.ReadOnly, 0, ByteMax);

                default:
                    throw new ArgumentOutOfRangeException(nameof(setting), setting, "No range defined");
            }
        }

        private static TxSettingModel Number(AccessLevel accessLevel, int min, int max)
        {
            return new TxSettingModel
            {
                SettingType = SettingType.Int,
                AccessLevel = accessLevel,
                IntMinValue = min,
                IntMaxValue = max
            };
        }

        /// <summary>
        /// A range whose shown text differs from the stored value. Min and max are still set for
        /// the custom value box.
        /// </summary>
        private static TxSettingModel Named(AccessLevel accessLevel, Dictionary<string, int> range)
        {
            TxSettingModel model = Number(accessLevel, range.Values.Min(), range.Values.Max());
            model.CustomRangeRequired = true;
            model.RangeDictionary = range;
            return model;
        }

        /// <summary>
        /// Starts empty rather than null, so labels and WasChanged work before the first read.
        /// </summary>
        private static TxSettingModel Text(AccessLevel accessLevel)
        {
            return new TxSettingModel
            {
                SettingType = SettingType.String,
                AccessLevel = accessLevel,
                StringCurrentValue = ""
            };
        }

        /// <summary>
        /// Shown in Hz: "15.0" is stored as 0 and "40.5" as 255.
        /// </summary>
        private static Dictionary<string, int> FrequencyRange()
        {
            Dictionary<string, int> range = new Dictionary<string, int>();
            for (int stored = 0; stored <= ByteMax; stored++)
            {
                range.Add(((stored + FrequencyStoredOffset) / 10.0).ToString("0.0", CultureInfo.InvariantCulture), stored);
            }
            return range;
        }

        /// <summary>
        /// Shown in seconds, with 0 as "Continuous" at index 0 as the form expects.
        /// </summary>
        private static Dictionary<string, int> PulseRateRange()
        {
            Dictionary<string, int> range = new Dictionary<string, int> { { "Continuous", 0 } };
            for (int rate = 1; rate <= PulseRateMax; rate++)
            {
                range.Add(rate.ToString(), rate);
            }
            return range;
        }

        /// <summary>
        /// Shown in ms, stored in 0.1 s: "100" is 1 and "1000" is 10.
        /// </summary>
        private static Dictionary<string, int> PulseLengthRange()
        {
            Dictionary<string, int> range = new Dictionary<string, int>();
            for (int length = PulseLengthMin; length <= PulseLengthMax; length++)
            {
                range.Add((length * 100).ToString(), length);
            }
            return range;
        }
        #endregion
    }
}
