using ZenriNix.Helpers;

namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx40 on the MB2_ Modbus map, with two pulse rates. It has no MB_ form.
    /// </summary>
    public class MB2_EMTx40 : Transmitter
    {
        /// <summary>
        /// This project's own figures, not measured data: a 0.4 s benchmark pulse at 22 Hz, life
        /// of 40000 / power hours when continuous, and about 2.5 times that per second of pulse
        /// period, levelling off at 20 times. The benchmark is in seconds because
        /// GetAdjustmentFactor divides onCycles by the frequency in Hz.
        /// </summary>
        private static readonly BatteryLifeCalculator mBatteryLifeCalculator =
            new BatteryLifeCalculator(0.4, 22, 40000, -1, PulseFactorTable(2.5, 20));

        public MB2_EMTx40() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB2, secondRate: true);
        }

        /// <summary>
        /// frequency is (Frequency + FrequencyOffset) / 10, in Hz, as LifetimeRangeHelper passes it.
        /// </summary>
        public static double GetBatteryLifeHours(int power, int pulseRate, double frequency, int onCycles)
        {
            return mBatteryLifeCalculator.GetBatteryLifeHours(power, pulseRate, frequency, onCycles);
        }
    }
}
