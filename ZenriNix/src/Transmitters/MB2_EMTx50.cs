using ZenriNix.Helpers;

namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx50 on the MB2_ Modbus map, with two pulse rates.
    /// </summary>
    public class MB2_EMTx50 : Transmitter
    {
        /// <summary>
        /// This project's own figures, not measured data: a 0.4 s benchmark pulse at 22 Hz, life
        /// of 80000 / power hours when continuous (the 28 cell pack), and about 2.7 times that per
        /// second of pulse period, levelling off at 20 times. The benchmark is in seconds because
        /// GetAdjustmentFactor divides onCycles by the frequency in Hz.
        /// </summary>
        private static readonly BatteryLifeCalculator mBatteryLifeCalculator =
            new BatteryLifeCalculator(0.4, 22, 80000, -1, PulseFactorTable(2.7, 20));

        public MB2_EMTx50() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB2, secondRate: true);
            AddEMTx50Settings(ModbusFamily.MB2);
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
