/*
 * Builds sampled sine-wave pulse trains for one or two pulse schemes so a chart can plot them.
 * CalculateChartValues reads frequency, on-cycle and off-time settings through TxSettingHelper on
 * a thread-pool task. For each scheme it fills a new array, stores it in Chart1DataPoints or
 * Chart2DataPoints and raises ChartDataReady with the scheme number. ChartTime sets how many
 * seconds are drawn and therefore the sample count, and NbrDataPoints is rewritten on every run.
 * Subscribers must read the chart arrays only after the event, because the arrays are replaced
 * from the worker task.
 */
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using HelperLibrary.EventArg;
using System;
using System.Threading.Tasks;

namespace ZenriNix.Helpers.PulseChartHelp
{
    public static class PulseChartHelper
    {
        /// <summary>
        /// Each calculation overwrites this, so after a run it holds the sample count of the last
        /// scheme drawn rather than the initial 1000.
        /// </summary>
        public static int NbrDataPoints { get; private set; } = 1000;
        public static double[] Chart1DataPoints { get; set; } = new double[NbrDataPoints];
        public static double[] Chart2DataPoints { get; set; } = new double[NbrDataPoints];
        public static int ChartTime { get; set; } = 6;
        public static int MaxChartZoomTime { get; } = 15;
        public static int MinChartZoomTime { get; } = 1;

        public static event EventHandler<IntEventArgs> ChartDataReady;
        private static void OnChartDataReady(IntEventArgs e)
        {
            // When the delegate's Target is a Control (for several subscribers, that of the last
            // one added), the event goes through Control.Invoke so handlers run on that control's
            // thread; otherwise it is raised directly on the calling worker thread.
            EventHandler<IntEventArgs> chartDataReady = ChartDataReady;
            if (chartDataReady != null)
            {
                //check if the event has any targets (i.e exist)
                if (chartDataReady.Target is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control target = chartDataReady.Target as System.Windows.Forms.Control;
                    target.Invoke(chartDataReady, null, e);
                }
                else
                {
                    chartDataReady(null, e);
                }
            }
        }

        public static void CalculateChartValues(int amplitude = 100)
        {
            // The method returns at once; results reach callers only through ChartDataReady, once
            // per scheme.
            Task.Run(() =>
            {
                /* Calculate Pulse Train 1 */
                int NumOfSchemes = TxSettingHelper.Exists(Setting.PulseRate2) ? 2 : 1;
                for (int i = 1; i <= NumOfSchemes; i++)
                {
                    // For any protocol other than Modbus the amplitude argument is ignored and 75
                    // is used.
                    if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
                        amplitude = 75;

                    // Frequency here is in tenths of a hertz, including the connected
                    // transmitter's offset.
                    int Frequency = TxSettingHelper.GetIntValue(Setting.Frequency) + GlobalConfig.ConnectedTx.FrequencyOffset; //Hz*10
                    int NumOfOnCycles = 0;
                    int OffTime = 0;

                    // Frequency / 2 samples per second equals five samples per sine period: 1000
                    // (100 Hz) over 6 s gives 500 * 6 = 3000 points, a step of 0.002 s and a
                    // period of 0.01 s.
                    NbrDataPoints = ((Frequency / 2) * ChartTime);

                    NumOfOnCycles = TxSettingHelper.GetIntValue($"OnCycles{i}");
                    OffTime = TxSettingHelper.GetIntValue($"OffTime{i}");

                    double[] DataPoints = new double[NbrDataPoints];
                    int NumOfDataPoints = 0;

                    // Each count is a half-cycle, so N on cycles give 2N sign changes of Y.
                    int TempOnCycles = 2 * NumOfOnCycles;
                    int localCount;
                    double ChartTimeStep = (double)ChartTime / DataPoints.Length; //in seconds
                    double maxAmplitude = amplitude / 100.0; //in Volts
                    double pulseAmplitude;
                    double ChartFrequency = Frequency / 10.0; //in Hertz
                    double PhaseTime = 0;

                    /* Off Time Calc */
                    double offTimePoints = OffTime / 10.0 / ChartTimeStep;
                    double Y = 0;
                    double elapsedTime = 0;
                    if (offTimePoints > 0)
                    {
                        // When there is an off time, exactly 10 zero samples are written before
                        // the first pulse, whatever the length of offTimePoints.
                        for (int k = 0; k < 10; k++)
                        {
                            if (NumOfDataPoints < DataPoints.Length)
                                DataPoints[NumOfDataPoints++] = Y;

                            elapsedTime += ChartTimeStep;
                        }
                    }

                    /* Pulse Draw */
                    while (elapsedTime < ChartTime)
                    {
                        /* Pulse 1 Up */
                        TempOnCycles = 2 * NumOfOnCycles;
                        // With no off time every half-cycle uses full amplitude; with an off time
                        // the pulse starts at 25% and grows by 25% per half-cycle up to the
                        // maximum (25, 50, 75, 100%).
                        if (OffTime == 0)
                            pulseAmplitude = maxAmplitude;
                        else
                            pulseAmplitude = 0.25 * maxAmplitude;


                        while (TempOnCycles > 0)
                        {
                            // Each inner loop draws one half-cycle: it keeps sampling until Y
                            // changes sign. The sample that crossed zero is stored at the start of
                            // the next loop, and writes past the array end are dropped while time
                            // keeps advancing.
                            while (Y >= 0)
                            {
                                if (NumOfDataPoints < DataPoints.Length)
                                    DataPoints[NumOfDataPoints++] = Y;


                                Y = pulseAmplitude * Math.Sin(2 * Math.PI * ChartFrequency * PhaseTime);

                                /* Increment Current Time */
                                PhaseTime += ChartTimeStep;
                                elapsedTime += ChartTimeStep;
                            }
                            if (pulseAmplitude < maxAmplitude)
                                pulseAmplitude += 0.25 * maxAmplitude;

                            TempOnCycles--;


                            while (Y <= 0)
                            {
                                if (NumOfDataPoints < DataPoints.Length)
                                    DataPoints[NumOfDataPoints++] = Y;


                                Y = pulseAmplitude * Math.Sin(2 * Math.PI * ChartFrequency * PhaseTime);

                                /* Increment Current Time */
                                PhaseTime += ChartTimeStep;
                                elapsedTime += ChartTimeStep;
                            }

                            if (pulseAmplitude < maxAmplitude)
                                pulseAmplitude += 0.25 * maxAmplitude;

                            TempOnCycles--;
                        }

                        if (offTimePoints > 0)
                        {
                            TempOnCycles = 4;
                            localCount = 0;
                            // After the on cycles, four ring-down half-cycles follow at 60, 45, 30
                            // and 15% of maximum, each 15% below the last.
                            pulseAmplitude = 0.6 * maxAmplitude;

                            while (TempOnCycles > 0)
                            {
                                while (Y >= 0)
                                {
                                    if (NumOfDataPoints < DataPoints.Length)
                                        DataPoints[NumOfDataPoints++] = Y;


                                    Y = pulseAmplitude * Math.Sin(2 * Math.PI * ChartFrequency * PhaseTime);

                                    /* Increment Current Time */
                                    PhaseTime += ChartTimeStep;
                                    elapsedTime += ChartTimeStep;
                                    // Counts the ring-down samples so they can be taken out of the
                                    // off time below.
                                    localCount++;
                                }
                                if (pulseAmplitude > 0)
                                    pulseAmplitude -= 0.15 * maxAmplitude;

                                TempOnCycles--;

                                while (Y <= 0)
                                {
                                    if (NumOfDataPoints < DataPoints.Length)
                                        DataPoints[NumOfDataPoints++] = Y;


                                    Y = pulseAmplitude * Math.Sin(2 * Math.PI * ChartFrequency * PhaseTime);

                                    /* Increment Current Time */
                                    PhaseTime += ChartTimeStep;
                                    elapsedTime += ChartTimeStep;
                                    localCount++;
                                }

                                if (pulseAmplitude > 0)
                                    pulseAmplitude -= 0.15 * maxAmplitude;

                                TempOnCycles--;
                            }

                            Y = 0;
                            // PhaseTime is reset so that the next pulse starts at phase zero
                            // after the gap.
                            PhaseTime = 0;

                            /* Off Time */
                            for (int k = 0; k < (offTimePoints - localCount); k++)
                            {
                                // The gap has offTimePoints minus the ring-down samples, so the
                                // ring-down lies inside the off time; if the ring-down took more
                                // points than the gap, no zeros are written.
                                if (NumOfDataPoints < DataPoints.Length)
                                    DataPoints[NumOfDataPoints++] = Y;

                                /* Increment Current Time */
                                elapsedTime += ChartTimeStep;
                            }
                        }
                    }

                    if (i == 1)
                        Chart1DataPoints = DataPoints;
                    else if (i == 2)
                        Chart2DataPoints = DataPoints;

                    // Raised once per scheme with its number (1 or 2), after that scheme's array
                    // is stored.
                    OnChartDataReady(new IntEventArgs(i));
                }
            });
        }
    }
}
