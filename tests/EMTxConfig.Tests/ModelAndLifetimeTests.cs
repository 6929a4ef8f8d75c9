/*
 * Tests the model-number decoding, the battery-life estimate and the power track bar helpers
 * against the static settings in Setting and GlobalConfig. Each test installs a transmitter, and
 * for Modbus a ModbusProtocol, through ConnectModbus or by direct assignment. It then writes the
 * raw values the helper reads, calls the helper and checks the result. The settings are static and
 * shared between tests, so the tests set the values their helpers read instead of relying on an
 * earlier test.
 */
using Xunit;
using ZenriNix;
using ZenriNix.Helpers.LifetimeRangeHelp;
using ZenriNix.Helpers.PowerTrackbarHelp;
using ZenriNix.Helpers.TxConfigHelp;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;

namespace EMTxConfig.Tests
{
    public class ModelAndLifetimeTests
    {
        /// <summary>
        /// Stores the transmitter, a ModbusProtocol and the high and low configuration words in the
        /// statics that the model and battery tests then read.
        /// </summary>
        private static void ConnectModbus(ZenriNix.Interfaces.ITransmitter transmitter, int configH, int configL)
        {
            GlobalConfig.ConnectedTx = transmitter;
            GlobalConfig.SerialProtocol = new ModbusProtocol(1, 16, 26, 31);
            Setting.ConfigValue_H.SetCurrentValue(configH);
            Setting.ConfigValue_L.SetCurrentValue(configL);
        }

        [Fact]
        public void GetModelNo_DecodesTheConfigurationWord()
        {
            ConnectModbus(new MB_EMTx30(), 0x1120, 0x1FFF);
            Assert.Equal("EMTx30U-0C3ST  V00", TxConfigValueHelper.GetModelNo());

            // Changing only the low word to 0x5FFF is expected to give "Unknown", so the low word
            // takes part in the decoding.
            Setting.ConfigValue_L.SetCurrentValue(0x5FFF);
            Assert.Equal("Unknown", TxConfigValueHelper.GetModelNo());

            // With both words zero, the model string is expected to be empty rather than
            // "Unknown".
            Setting.ConfigValue_H.SetCurrentValue(0);
            Setting.ConfigValue_L.SetCurrentValue(0);
            Assert.Equal("", TxConfigValueHelper.GetModelNo());

            // For a legacy transmitter the stored ModelNo string is expected back as it is, even
            // though both configuration words are still zero.
            GlobalConfig.ConnectedTx = new LegacyEMTx20();
            Setting.ModelNo.SetCurrentValue("EMTx20X-AA3S");
            Assert.Equal("EMTx20X-AA3S", TxConfigValueHelper.GetModelNo());
        }

        [Fact]
        public void CalculateBatteryLife_UsesTheSeriesAndPackFormula()
        {
            ConnectModbus(new MB_EMTx20(), 0x0020, 0x1FFF);
            Setting.Frequency.SetCurrentValue(70);
            Setting.PulseRate1.SetCurrentValue(0);

            // The argument is the power in mW, as the test's own comment implies. Stored frequency
            // 70 is 22.0 Hz, and pulse rate 0 is continuous. BatteryLife holds one entry per rate,
            // and -1 marks a rate with no value, here rate 2.
            LifetimeRangeHelper.CalculateBatteryLife(10);
            Assert.Equal(new double[] { 37.5, -1 }, LifetimeRangeHelper.BatteryLife);

            // Pulsed once a second for 0.5 s at 100 mW: 11 cycles at 22 Hz.
            Setting.PulseRate1.SetCurrentValue(1);
            Setting.OnCycles1.SetCurrentValue(11);
            LifetimeRangeHelper.CalculateBatteryLife(100);
            Assert.Equal(9.3, LifetimeRangeHelper.BatteryLife[0]);

            // The 3-cell lithium EMTx30 pack has a formula of its own.
            ConnectModbus(new MB_EMTx30(), 0x1121, 0x0FFF);
            Setting.Frequency.SetCurrentValue(70);
            LifetimeRangeHelper.CalculateBatteryLife(10);
            Assert.Equal(50.0, LifetimeRangeHelper.BatteryLife[0]);
        }

        [Fact]
        public void CalculateBatteryLife_IsUnknownOffModbusOrForAnUnknownPack()
        {
            ConnectModbus(new MB2_EMTx20(), 0x0090, 0x1FFF);
            LifetimeRangeHelper.CalculateBatteryLife(10);
            Assert.Equal(new double[] { -1, -1 }, LifetimeRangeHelper.BatteryLife);

            GlobalConfig.ConnectedTx = new LegacyEMTx20();
            GlobalConfig.SerialProtocol = new LegacyProtocol();
            LifetimeRangeHelper.CalculateBatteryLife(10);
            Assert.Equal(new double[] { -1, -1 }, LifetimeRangeHelper.BatteryLife);
        }

        [Fact]
        public void CalculateBatteryLife_GivesBothRatesOfAnEMTx50()
        {
            ConnectModbus(new MB2_EMTx50(), 0x20F0, 0x1FFF);
            Setting.Frequency.SetCurrentValue(70);
            Setting.PulseRate1.SetCurrentValue(0);
            Setting.PulseRate2.SetCurrentValue(2);
            Setting.OnCycles2.SetCurrentValue(11);

            LifetimeRangeHelper.CalculateBatteryLife(50);

            // The expected rate 1 entry is the transmitter's hour figure divided by 24 and rounded
            // to one decimal, so BatteryLife entries are in days.
            Assert.Equal(System.Math.Round(MB2_EMTx50.GetBatteryLifeHours(50, 0, 22, 0) / 24, 1), LifetimeRangeHelper.BatteryLife[0]);
            // Rate 2 pulses every 2 s with 11 cycles on, so its estimate is expected to exceed
            // that of the continuous rate 1.
            Assert.True(LifetimeRangeHelper.BatteryLife[1] > LifetimeRangeHelper.BatteryLife[0]);
        }

        [Fact]
        public void PowerTrackBar_MapsHysteresisToTensOfPercent()
        {
            GlobalConfig.ConnectedTx = new LegacyEMTx20();
            Setting.RegulationType.SetCurrentValue(1);
            Setting.PowerMode.SetCurrentValue(0);
            Setting.PHystUpper2.SetCurrentValue(800);
            Setting.PHystUpper0.SetCurrentValue(600);

            // 600 is 75% of 800, expected as track bar value 8; bar value 70 maps back to 70% of
            // 800, which is 560.
            Assert.Equal(8, PowerTrackBarHelper.GetTrackBarValue(10, 1));
            Assert.Equal(560, PowerTrackBarHelper.GetPhystValue(70));

            Setting.PHystUpper0.SetCurrentValue(20);
            // 20 is 2.5% of 800, and the expected value is 1, not 0.
            Assert.Equal(1, PowerTrackBarHelper.GetTrackBarValue(10, 1));

            Setting.RegulationType.SetCurrentValue(0);
            // With RegulationType 0 the expected value is 10, the first argument, whatever the
            // hysteresis.
            Assert.Equal(10, PowerTrackBarHelper.GetTrackBarValue(10, 1));
        }
    }
}
