using System;

namespace ZenriNix.Helpers
{
    /// <summary>
    /// Estimates battery life as PowerFactor * power^PowerExponent * pulse factor.
    /// </summary>
    public class BatteryLifeCalculator
    {
        /// <summary>Input values to the calculator</summary>
        public InputValues Input { get; }

        /// <summary>Pulse Length value used as a benchmark In ms</summary>
        public double BenchmarkPulseLength { get; }

        /// <summary>Power factor placed infront of Power Exponent</summary>
        public int PowerFactor { get; }

        /// <summary>Power Multiplier</summary>
        public int PowerExponent { get; }

        /// <summary>Pulse factors for benchmark pulse length</summary>
        public double[] BasePulseFactors { get; }
        public class InputValues
        {
            public double PulseLength { get; }
            public double Frequency { get; }

            public InputValues(double pulseLength, double frequency)
            {
                PulseLength = pulseLength;
                Frequency = frequency;
            }
        }


        /// <param name="inputPulseLength">Input Pulse Length To Calculator In ms</param>
        /// <param name="benchmarkFrequency">Frequency value used as a benchmark In Hz</param>
        /// <param name="powerFactor">Power factor placed infront of Power Exponent</param>
        /// <param name="powerExponent">Power Multiplier</param>
        /// <param name="basePulseFactors">Pulse factors for benchmark pulse length</param>
        public BatteryLifeCalculator(double inputPulseLength, double benchmarkFrequency, int powerFactor, int powerExponent, double[] basePulseFactors)
        {
            Input = new InputValues(inputPulseLength, benchmarkFrequency);

            // Snaps the benchmark pulse to a whole number of cycles. For example, 2.6 ms at 1000
            // Hz gives 3 cycles, so the benchmark becomes 0.003.
            int benchmarkCycles = (int)Math.Round(inputPulseLength * benchmarkFrequency);
            BenchmarkPulseLength = benchmarkCycles / benchmarkFrequency;

            PowerFactor = powerFactor;
            PowerExponent = powerExponent;
            BasePulseFactors = basePulseFactors;
        }

        /// <summary>
        /// A pulse rate of 0 returns 1, so the benchmark factor is used unchanged.
        /// </summary>
        protected double GetAdjustmentFactor(int pulseRate, double frequency, int onCycles)
        {
            if (pulseRate == 0)
                return 1;

            double adjustedPulseLength = onCycles / frequency;
            // A shorter pulse than the benchmark gives a factor above 1, which means longer life.
            return BenchmarkPulseLength / adjustedPulseLength;
        }
        protected double GetPulseFactor(int pulseRate, double frequency, int onCycles)
        {
            double adjustmentFactor = GetAdjustmentFactor(pulseRate, frequency, onCycles);
            // pulseRate is used as the index into BasePulseFactors, so it must lie within that
            // array.
            return adjustmentFactor * BasePulseFactors[pulseRate];
        }
        public double GetBatteryLifeHours(int power, int pulseRate, double frequency, int onCycles)
        {
            double pulseFactor = GetPulseFactor(pulseRate, frequency, onCycles);
            return PowerFactor * Math.Pow(power, PowerExponent) * pulseFactor;
        }
    }
}
