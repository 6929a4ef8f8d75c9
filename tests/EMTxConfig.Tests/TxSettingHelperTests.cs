/*
 * Checks how pulse length, pulse rate and frequency updates keep the stored on-cycles and off-time
 * in step. It also checks that a change leaving a pulse under four cycles is refused and the
 * earlier values are put back. Connect installs a legacy transmitter together with the frequency
 * and the scheme 1 pulse values. The Update methods take the text a user types and return whether
 * it was accepted.
 */
using Xunit;
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Transmitters;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// Pulse maths on the legacy kinds, whose frequency is stored as (10 x f) - 150.
    /// </summary>
    public class TxSettingHelperTests
    {
        private static void Connect(ZenriNix.Interfaces.ITransmitter transmitter, int frequency, int pulseLength, int pulseRate)
        {
            GlobalConfig.ConnectedTx = transmitter;
            Setting.Frequency.SetCurrentValue(frequency);
            Setting.PulseLength1.SetCurrentValue(pulseLength);
            Setting.PulseRate1.SetCurrentValue(pulseRate);
        }

        [Fact]
        public void PulseLengthAndRate_SetOnCyclesAndOffTime()
        {
            // 22.0 Hz: stored 70.
            Connect(new LegacyEMTx20(), 70, 1, 2);

            // 500 ms at 22.0 Hz is 11 cycles. A pulse every 2 s less 0.5 s on leaves 1.5 s off,
            // stored as 15.
            Assert.True(Setting.PulseLength1.UpdatePulseLength("500"));
            Assert.Equal(11, Setting.OnCycles1.GetIntValue());
            Assert.Equal(15, Setting.OffTime1.GetIntValue());

            Assert.True(Setting.PulseRate1.UpdatePulseRate("Continuous"));
            // Continuous means no off time, so the stored off time becomes 0.
            Assert.Equal(0, Setting.OffTime1.GetIntValue());
            // On LegacyEMTx20 a rate for scheme 2 is expected to be refused.
            Assert.False(Setting.PulseRate2.UpdatePulseRate("2"));
        }

        [Fact]
        public void PulseOfFewerThanFourCycles_IsRefusedAndRolledBack()
        {
            // 15.0 Hz for 0.1 s is 1.5 cycles.
            Connect(new LegacyEMTx20(), 0, 5, 2);
            Setting.OnCycles1.SetCurrentValue(8);

            Assert.False(Setting.PulseLength1.UpdatePulseLength("100"));
            // Both the pulse length and the on-cycles keep the values they held before the refused
            // call.
            Assert.Equal(5, Setting.PulseLength1.GetIntValue());
            Assert.Equal(8, Setting.OnCycles1.GetIntValue());
        }

        [Fact]
        public void FrequencyChange_RollsBackBothSchemesWhenTheSecondFails()
        {
            Connect(new Legacy2EMTx20(), 70, 10, 2);
            Setting.PulseLength2.SetCurrentValue(2);
            Setting.PulseRate2.SetCurrentValue(2);
            Setting.OnCycles1.SetCurrentValue(22);

            // At 15.0 Hz scheme 1 has 15 cycles but scheme 2 only 3.
            Assert.False(Setting.Frequency.UpdateFrequency("15.0"));
            // At 15.0 Hz scheme 1 would have dropped to 15 cycles; its 22 is put back along with
            // the frequency.
            Assert.Equal(70, Setting.Frequency.GetIntValue());
            Assert.Equal(22, Setting.OnCycles1.GetIntValue());

            Assert.True(Setting.Frequency.UpdateFrequency("30.0"));
            // 30.0 Hz is stored as (10 x 30) - 150 = 150. Pulse length 10 (1.0 s) gives 30 cycles,
            // and pulse length 2 (0.2 s) gives 6.
            Assert.Equal(150, Setting.Frequency.GetIntValue());
            Assert.Equal(30, Setting.OnCycles1.GetIntValue());
            Assert.Equal(6, Setting.OnCycles2.GetIntValue());
        }

        [Fact]
        public void SetPulseLengthAndRate_DerivesThemFromTheDeviceCycles()
        {
            Connect(new LegacyEMTx20(), 70, 0, 0);
            Setting.OnCycles1.SetCurrentValue(11);
            Setting.OffTime1.SetCurrentValue(15);

            // 11 cycles at 22.0 Hz is 0.5 s, stored as 5. Then 0.5 s on plus 1.5 s off gives a
            // pulse every 2 s.
            TxSettingHelper.SetPulseLengthAndRate(1);
            Assert.Equal(5, Setting.PulseLength1.GetIntValue());
            Assert.Equal(2, Setting.PulseRate1.GetIntValue());

            Setting.OffTime1.SetCurrentValue(0);
            TxSettingHelper.SetPulseLengthAndRate(1);
            Assert.Equal(0, Setting.PulseRate1.GetIntValue());
            // A zero off time derives rate 0, and WasChanged does not report that derived value as
            // a change.
            Assert.False(TxSettingHelper.WasChanged(Setting.PulseRate1));
        }
    }
}
