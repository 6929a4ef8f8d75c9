/*
 * Maps between a power level and the PHyst-named transmitter settings, and picks the value a power
 * track bar should show. GetTrackBarValue reads PowerMode and RegulationType through
 * TxSettingHelper. It returns max when RegulationType is 0; otherwise it feeds a PHyst setting
 * through GetOutputPower and clamps the result to [min, max]. GetPhystValue and GetOutputPower
 * share one mapping: a plain ratio against PHystUpper2 when PHystUpper0 exists, otherwise a
 * straight line through PHystLower1 at power 100 and PHystUpper1 at power 50.
 */
using System;

using ZenriNix.Helpers.TxSettingHelp;

namespace ZenriNix.Helpers.PowerTrackbarHelp
{
    public static class PowerTrackBarHelper
    {
        public static int GetTrackBarValue(int max, int min)
        {
            int power = 0;
            // GetIntValue returns -1 for a missing setting, so a missing PowerMode matches no
            // branch and power stays 0, which the clamp below turns into min whenever min is above
            // 0.
            if (TxSettingHelper.GetIntValue(Setting.PowerMode) == 0)
            {
                //Continous power output
                if (TxSettingHelper.GetIntValue(Setting.RegulationType) == 0)
                    return max;

                power = TxSettingHelper.Exists(Setting.PHystUpper0) ? GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystUpper0)) : GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystLower0));
            }
            else if (TxSettingHelper.GetIntValue(Setting.PowerMode) == 1)
            {
                //Bidirectional power
                if (TxSettingHelper.GetIntValue(Setting.RegulationType) == 0)
                    return max;

                power = TxSettingHelper.Exists(Setting.PHystUpper0) ? GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystUpper1)) : GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystUpper1));
            }
            else if (TxSettingHelper.GetIntValue(Setting.PowerMode) == 2)
            {
                //Unidirectional power
                if (TxSettingHelper.GetIntValue(Setting.RegulationType) == 0)
                    return max;

                power = TxSettingHelper.Exists(Setting.PHystUpper0) ? GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystUpper2)) : GetOutputPower(TxSettingHelper.GetIntValue(Setting.PHystLower1));
            }

            if (power > max)
                return max;
            else if (power < min)
                return min;

            return power;
        }

        public static int GetPhystValue(int outputPower)
        {
            int maxPower = 100;
            int midPower = 50;
            double phystValue;
            if (TxSettingHelper.Exists(Setting.PHystUpper0))
            {
                phystValue = outputPower * TxSettingHelper.GetIntValue(Setting.PHystUpper2) / 100.0;
            }
            else
            {
                /* y = mx+c. y=power. x=Physt */
                /* c = y-mx */

                double phystAtMaxPower = TxSettingHelper.GetIntValue(Setting.PHystLower1);
                double phystAtMidPower = TxSettingHelper.GetIntValue(Setting.PHystUpper1);

                double m = (midPower - maxPower) / (phystAtMidPower - phystAtMaxPower);
                double c = maxPower - (m * phystAtMaxPower);

                // Inverts the line used by GetOutputPower: with m = -1.25 and c = 150, an
                // outputPower of 75 gives (75 - 150) / -1.25 = 60, and the cast then truncates
                // toward zero.
                phystValue = (outputPower - c) / m;
            }

            return (int)phystValue;
        }

        public static int GetOutputPower(int phystValue)
        {
            int maxPower = 100;
            int midPower = 50;
            double power;

            if (TxSettingHelper.Exists(Setting.PHystUpper0))
            {
                // Example: PHystUpper2 = 200 and phystValue = 150 give 150 * 100 / 200 = 75, which
                // the rounding below turns into 8.
                power = phystValue * 100.0 / TxSettingHelper.GetIntValue(Setting.PHystUpper2);
            }
            else
            {
                /* y = mx+c. y=power. x=Physt */
                /* c = y-mx */

                double phystAtMaxPower = TxSettingHelper.GetIntValue(Setting.PHystLower1);
                double phystAtMidPower = TxSettingHelper.GetIntValue(Setting.PHystUpper1);

                // Example: PHystLower1 = 40 and PHystUpper1 = 80 give m = -50 / 40 = -1.25 and c =
                // 100 + 50 = 150, so a phystValue of 60 maps to 75. The two settings must differ,
                // or the divisor is zero.
                double m = (midPower - maxPower) / (phystAtMidPower - phystAtMaxPower);
                double c = maxPower - (m * phystAtMaxPower);

                power = (m * phystValue) + c;
            }

            // Divides by ten and rounds halves away from zero, so 75 becomes 8 and 65 becomes 7;
            // GetPhystValue does not reverse this step.
            power = Math.Round(power / 10.0, MidpointRounding.AwayFromZero);

            return (int)power;
        }
    }
}
