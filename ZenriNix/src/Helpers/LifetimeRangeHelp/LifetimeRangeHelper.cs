/*
 * Estimates battery life in days for the connected transmitter from its stored settings and a
 * chosen power level. CalculateBatteryLife reads the packed config value through TxSettingHelper
 * and uses the series, cell-count and chemistry bits to choose a formula. It then fills one
 * BatteryLife slot for each pulse profile, using two slots when PulseRate2 exists. Every exit
 * raises BatteryLifeUpdated, so listeners can read the shared static results, where -1 marks a
 * slot that was not computed.
 */
using ZenriNix.DataModels;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Transmitters;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriNix.Helpers.LifetimeRangeHelp
{
    public static class LifetimeRangeHelper
    {
        /// <summary>
        /// Slot 0 is pulse profile 1 and slot 1 is profile 2, both in days; -1 means not computed.
        /// </summary>
        public static double[] BatteryLife { get; private set; } = new double[] { -1, -1 };
        public static double Range_m { get; private set; } = -1;
        /// <summary>
        /// -1 passes through as the unknown marker; otherwise metres times 3.28084 rounded, so 100
        /// m gives 328 ft.
        /// </summary>
        public static int Range_ft
        {
            get
            {
                if (Range_m == -1)
                    return -1;
                else
                    return (int)Math.Round(Range_m * 3.28084);
            }
        }
        /// <summary>
        /// Table of config values; the static constructor fills in only ConfigValue.
        /// </summary>
        public static List<LifetimeRangeValueInfoModel> LifetimeRangeValueInfoList { get; private set; } = new List<LifetimeRangeValueInfoModel>();
        static LifetimeRangeHelper()
        {
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x201FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x201FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x200FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x200FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x10201FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x11201FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x10210FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x11210FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x20F01FFF });
            LifetimeRangeValueInfoList.Add(new LifetimeRangeValueInfoModel() { ConfigValue = 0x21F01FFF });
        }

        public static event EventHandler<EventArgs> BatteryLifeUpdated;

        /// <summary>
        /// Copying the delegate first means an unsubscribe between the null check and the call
        /// cannot leave it null.
        /// </summary>
        private static void OnBatteryLifeUpdated(EventArgs e)
        {
            EventHandler<EventArgs> handler = BatteryLifeUpdated;

            if (handler != null)
            {
                // When the delegate's target is a WinForms Control, the call is marshalled to that
                // control's thread with Invoke; otherwise handlers run on the caller's thread,
                // with a null sender in both cases.
                if (BatteryLifeUpdated.Target is Control control)
                {
                    control.Invoke(BatteryLifeUpdated, null, e);
                } else { 
                    handler(null, e);
                }
            }
        }

        public static void CalculateBatteryLife(int powerLevel)
        {
            // Both slots are reset first, so any early return leaves -1 in each while listeners
            // are still notified.
            BatteryLife[0] = BatteryLife[1] = -1;
            // Continues only for a Modbus transmitter that has both config halves; otherwise the
            // reset values are reported.
            if (!(GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus &&
                  TxSettingHelper.Exists(Setting.ConfigValue_H)) ||
                !TxSettingHelper.Exists(Setting.ConfigValue_L))
            {
                OnBatteryLifeUpdated(new EventArgs());
                return;
            }

            // The high word is shifted up 16 bits and the low word added: H 0x1020 and L 0x1FFF
            // give 0x10201FFF.
            int config = (TxSettingHelper.GetIntValue(Setting.ConfigValue_H) << 16) +
                          TxSettingHelper.GetIntValue(Setting.ConfigValue_L);
            // A second profile is computed only when PulseRate2 exists.
            int loopCount = TxSettingHelper.Exists(Setting.PulseRate2) ? 2 : 1;
            for (int i = 0; i < loopCount; i++)
            {
                double pulseMultiplier;
                // The power level is used directly as milliwatts in the fitted formulas.
                double pulsingPower_mW = powerLevel;
                // The stored frequency plus the transmitter's offset is in tenths of a hertz.
                // Example: 325 gives 32.5 Hz.
                double frequency_Hz = (TxSettingHelper.GetIntValue(Setting.Frequency) + GlobalConfig.ConnectedTx.FrequencyOffset) / 10.0;
                double onCycles = TxSettingHelper.GetIntValue(String.Format("OnCycles{0}", i + 1));
                // Dividing cycles by hertz gives the on-time in seconds.
                onCycles /= frequency_Hz;
                
                int pulseRateVal = TxSettingHelper.GetIntValue(String.Format("PulseRate{0}", i + 1));
                int pulseLengthVal = TxSettingHelper.GetIntValue(String.Format("PulseLength{0}", i + 1));
                // Rate 1 with length 10 is treated as continuous, the same as rate 0.
                int pulseRate = (pulseRateVal == 1 && pulseLengthVal == 10) ? 0 : pulseRateVal;
                // Continuous output uses a duty of 1.0; otherwise the duty is 0.417 over the
                // on-time in seconds, so 20 cycles at 32.5 Hz (about 0.615 s) give about 0.678.
                double dutyCycle = (pulseRate == 0) ? 1.0 : 0.417 / onCycles;
                // The raw cycle count, not divided by frequency, goes to the model-specific
                // calculators.
                int onCyclesValue = TxSettingHelper.GetIntValue(String.Format("OnCycles{0}", i + 1));

                // The mask keeps the series nibble (bits 28-31) and the cell-count and chemistry
                // nibbles (bits 16-23), dropping ATEX, housing and version, so 0x11210FFF becomes
                // 0x10210000.
                switch (config & 0xF0FF0000)
                {
                    // EMTx20
                    case 0x200000:
                        double[] pulseMultiplierEMTx20 = new double[] { 1.0, 2.772, 5.706, 8.56 };
                        // Rates beyond the table extrapolate linearly from the last entry: rate 5
                        // gives 5 * 8.56 / 3, about 14.27.
                        pulseMultiplier = (pulseRate < pulseMultiplierEMTx20.Length) ? pulseMultiplierEMTx20[pulseRate] :
                                                    pulseRate * pulseMultiplierEMTx20[pulseMultiplierEMTx20.Length - 1] / (pulseMultiplierEMTx20.Length - 1);
                        // Rate 0 ignores the table; other rates scale by the duty cycle.
                        pulseMultiplier = (pulseRate == 0) ? 1.0 : pulseMultiplier * dutyCycle;
                        // A power-law fit in hours divided by 24 for days: 100 mW continuous gives
                        // 8428.5 * 100^-0.971 / 24, about 4.0.
                        BatteryLife[i] = 8428.5 * Math.Pow(pulsingPower_mW, -0.971) * pulseMultiplier / 24;
                        break;
                    // EMTx30
                    case 0x10200000:
                        double[] pulseMultiplierEMTx30 = new double[] { 1.0, 2.821, 6.185, 9.314 };
                        pulseMultiplier = (pulseRate < pulseMultiplierEMTx30.Length) ? pulseMultiplierEMTx30[pulseRate] :
                                                    pulseRate * pulseMultiplierEMTx30[pulseMultiplierEMTx30.Length - 1] / (pulseMultiplierEMTx30.Length - 1);
                        pulseMultiplier = (pulseRate == 0) ? 1.0 : pulseMultiplier * dutyCycle;
                        BatteryLife[i] = 14567 * Math.Pow(pulsingPower_mW, -1.2413) * pulseMultiplier / 24;
                        break;
                    // Series 1 with cell-count value 2 and the lithium chemistry bit set.
                    case 0x10210000:
                        double[] pulseMultiplierEMTx30Lithium = new double[] { 1.0, 2.5, 5.0, 7.5 };
                        pulseMultiplier = (pulseRate < pulseMultiplierEMTx30Lithium.Length) ? pulseMultiplierEMTx30Lithium[pulseRate] :
                                                    pulseRate * pulseMultiplierEMTx30Lithium[pulseMultiplierEMTx30Lithium.Length - 1] / (pulseMultiplierEMTx30Lithium.Length - 1);
                        pulseMultiplier = (pulseRate == 0) ? 1.0 : pulseMultiplier * dutyCycle;
                        BatteryLife[i] = 12034 * Math.Pow(pulsingPower_mW, -1.0009) * pulseMultiplier / 24;
                        break;
                    case 0x30400000:
                        // Series 3 with cell-count value 4 and alkaline chemistry; its own model
                        // returns hours, converted to days below.
                        BatteryLife[i] = MB2_EMTx40.GetBatteryLifeHours(powerLevel, pulseRate, frequency_Hz, onCyclesValue);
                        BatteryLife[i] /= 24;
                        break;
                    case 0x20F00000:
                        // Series 2 with the 28-cell pack value 15 and alkaline chemistry; hours
                        // are converted to days.
                        BatteryLife[i] = MB2_EMTx50.GetBatteryLifeHours(powerLevel, pulseRate, frequency_Hz, onCyclesValue);
                        BatteryLife[i] /= 24;
                        break;
                    default:
                        // The config is the same on every pass, so an unmatched one exits on the
                        // first pass with both slots still -1.
                        OnBatteryLifeUpdated(new EventArgs());
                        return;
                }
                // Rounded to one decimal with halves away from zero, so 4.25 becomes 4.3.
                BatteryLife[i] = Math.Round(BatteryLife[i], 1, MidpointRounding.AwayFromZero);
            }
            OnBatteryLifeUpdated(new EventArgs());
        }
    }
}
