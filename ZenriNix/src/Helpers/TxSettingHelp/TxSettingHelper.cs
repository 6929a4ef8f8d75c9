/*
 * Extension methods that read and write transmitter settings by Setting enum or by name, each enum
 * overload forwarding via ToString. Every method works on the GlobalConfig.ConnectedTx.TxSettings
 * dictionary. Each setting holds a stored value (IntValue/StringValue) and a current value
 * (IntCurrentValue/StringCurrentValue), and WasChanged compares the two. The Update methods look
 * up a chosen text in the setting's RangeDictionary, store it, then recompute OnCycles and OffTime
 * through UpdateOffTimeAndOnCycles and restore earlier values when that rejects the result.
 * SetPulseLengthAndRate runs the same arithmetic in reverse.
 */
using ZenriNix.DataModels;
using System;
using System.Linq;

namespace ZenriNix.Helpers.TxSettingHelp
{
    public static class TxSettingHelper
    {
        #region Setting Setter and Validator
        public static bool SetCurrentValue(this Setting settingName, string value)
        {
            return SetCurrentValue(settingName.ToString(), value);
        }
        public static bool SetCurrentValue(this string settingName, string value)
        {
            if (!Exists(settingName))
                return false;

            SettingType type = GlobalConfig.ConnectedTx.TxSettings[settingName].SettingType;
            if (type == SettingType.Int)
            {
                // int.Parse throws on non-numeric text. Setting types other than Int and String
                // are left untouched, yet the method still returns true.
                GlobalConfig.ConnectedTx.TxSettings[settingName].IntCurrentValue = int.Parse(value);
            }
            else if (type == SettingType.String)
            {
                GlobalConfig.ConnectedTx.TxSettings[settingName].StringCurrentValue = value;
            }
            return true;
        }
        public static bool SetCurrentValue(this Setting settingName, int value)
        {
            return SetCurrentValue(settingName.ToString(),value);
        }
        public static bool SetCurrentValue(this string settingName, int value)
        {
            if (!Exists(settingName))
                return false;

            GlobalConfig.ConnectedTx.TxSettings[settingName].IntCurrentValue = value;

            return true;
        }

        public static bool SetStringValue(this Setting settingName, string value)
        {
            return SetStringValue(settingName.ToString(), value);
        }
        public static bool SetStringValue(this string settingName, string value)
        {
            if (!Exists(settingName))
                return false;

            // Pads with '\0' up to MaxStringLength; a longer string is stored unchanged, since
            // PadRight does not shorten.
            GlobalConfig.ConnectedTx.TxSettings[settingName].StringValue = value.PadRight(GetSetting(settingName).MaxStringLength,'\0');

            return true;
        }

        public static bool SetIntValue(this Setting settingName, int value)
        {
            return SetIntValue(settingName.ToString(), value);
        }
        public static bool SetIntValue(this string settingName, int value)
        {
            if (!Exists(settingName))
                return false;

            GlobalConfig.ConnectedTx.TxSettings[settingName].IntValue = value;

            return true;
        }

        public static int GetIntValue(this Setting settingName)
        {
            return GetIntValue(settingName.ToString());
        }
        public static int GetIntValue(this string settingName)
        {
            // -1 stands for a missing setting and cannot be told apart from a stored value of -1.
            if (!Exists(settingName))
                return -1;

            return GlobalConfig.ConnectedTx.TxSettings[settingName].IntValue;
        }

        public static bool WasChanged(this Setting settingName)
        {
            return WasChanged(settingName.ToString());
        }
        public static bool WasChanged(this string settingName)
        {
            // Unlike the setters, this indexes the dictionary directly, so an unknown name throws
            // KeyNotFoundException instead of returning false.
            if (GlobalConfig.ConnectedTx.TxSettings[settingName].StringCurrentValue != GlobalConfig.ConnectedTx.TxSettings[settingName].StringValue)
                return true;

            if (GlobalConfig.ConnectedTx.TxSettings[settingName].IntCurrentValue != GlobalConfig.ConnectedTx.TxSettings[settingName].IntValue)
                return true;

            return false;
        }

        public static bool Exists(this Setting settingName)
        {
            return Exists(settingName.ToString());
        }
        public static bool Exists(this string settingName)
        {
            if (GlobalConfig.ConnectedTx.TxSettings.ContainsKey(settingName))
                return true;

            return false;
        }

        public static TxSettingModel GetSetting(this Setting settingName)
        {
            return GetSetting(settingName.ToString());
        }
        public static TxSettingModel GetSetting(this string settingName)
        {
            return GlobalConfig.ConnectedTx.TxSettings[settingName];
        }
        #endregion
        #region Setting Helpers
        public static bool UpdatePulseRate(this Setting settingName, string value)
        {
            return UpdatePulseRate(settingName.ToString(), value);
        }
        public static bool UpdatePulseRate(this string settingName, string value)
        {
            if (!settingName.Contains("PulseRate"))
                return false;

            // Scheme 2 settings are optional, so a missing PulseRate2 is reported as false instead
            // of throwing on lookup.
            if (settingName == Setting.PulseRate2.ToString() && !Exists(Setting.PulseRate2))
                return false;

            //Backup in case the new value is invalid
            int prev = GetIntValue(settingName);
            // RangeDictionary maps the displayed text to the stored integer; unknown text throws
            // here, before anything has changed.
            SetIntValue(settingName, GetSetting(settingName).RangeDictionary[value]);

            // The scheme number comes from the name's suffix: "PulseRate2" gives 2.
            if (!UpdateOffTimeAndOnCycles(int.Parse(settingName.Replace("PulseRate", ""))))
            {
                SetIntValue(settingName, prev);
                return false;
            }

            return true;
        }

        public static bool UpdatePulseLength(this Setting settingName, string value)
        {
            return UpdatePulseLength(settingName.ToString(), value);
        }
        public static bool UpdatePulseLength(this string settingName, string value)
        {
            if (!settingName.Contains("PulseLength"))
                return false;

            if (settingName== Setting.PulseLength2.ToString() && !Exists(Setting.PulseLength2))
                return false;

            //Backup in case the new value is invalid
            int prev = GetIntValue(settingName);
            SetIntValue(settingName, GetSetting(settingName).RangeDictionary[value]);

            if (!UpdateOffTimeAndOnCycles(int.Parse(settingName.Replace("PulseLength", ""))))
            {
                SetIntValue(settingName, prev);
                return false;
            }

            return true;
        }

        public static bool UpdateFrequency(this Setting settingName, string value)
        {
            return UpdateFrequency(settingName.ToString(), value);
        }
        public static bool UpdateFrequency(this string settingName, string value)
        {
            if (!settingName.Contains("Frequency"))
                return false;

            //Backup in case the new value is invalid
            int prevFreq = GetIntValue(Setting.Frequency);

            // Scheme 1 outputs are saved because a success for scheme 1 has already overwritten
            // them when scheme 2 fails; a failing scheme writes nothing itself.
            int prevOnCycle1 = GetIntValue(Setting.OnCycles1);
            int prevOffTime1 = GetIntValue(Setting.OffTime1);

            SetIntValue(Setting.Frequency, GetSetting(Setting.Frequency).RangeDictionary[value]);

            if (!UpdateOffTimeAndOnCycles(1))
            {
                SetIntValue(Setting.Frequency, prevFreq);
                return false;
            }

            if (Exists(Setting.PulseRate2))
            {
                if (!UpdateOffTimeAndOnCycles(2))
                {
                    SetIntValue(Setting.Frequency, prevFreq);
                    SetIntValue(Setting.OnCycles1, prevOnCycle1);
                    SetIntValue(Setting.OffTime1, prevOffTime1);
                    return false;
                }
            }

            return true;
        }

        public static int GetNumberOfSettingsUserHasChanged()
        {
            int changedCount = 0;
            // Counts every entry whose current value differs from its stored value, in either the
            // int or the string pair.
            foreach (var setting in GlobalConfig.ConnectedTx.TxSettings)
            {
                if (WasChanged(setting.Key))
                    changedCount++;
            }
            return changedCount;
        }
        #endregion
        #region OffTime Calculator
        /// <summary>
        /// This function takes PulseLength and Frequency which are already set and sets OffTime and Onclycles Appropriately
        /// </summary>
        /// <param name="schemeNo">1 for Scheme 1 and 2 for Scheme 2</param>
        public static bool UpdateOffTimeAndOnCycles(int schemeNo)
        {
            // OnCycles is frequency times pulse length over 100, rounded half up. Example:
            // Frequency 1017 with offset 0 and PulseLength 3 give 3051, so 30 with remainder 51,
            // which rounds to 31.
            int OnCyclesX100 = (GetIntValue(Setting.Frequency) + GlobalConfig.ConnectedTx.FrequencyOffset) * GetIntValue($"PulseLength{schemeNo}");
            int OnCycles = OnCyclesX100 / 100;
            if (OnCyclesX100 % 100 >= 50)
                OnCycles++;

            // Fewer than 4 on cycles is rejected before any setting is written, which lets callers
            // roll back only what they changed.
            if (OnCycles < 4)
                return false;

            int OffTime = 0;
            if (GetIntValue($"PulseRate{schemeNo}") != 0)
            {
                // A PulseRate of 0 leaves OffTime at 0. Otherwise, PulseRate 2 with PulseLength 5
                // gives 2 * 10 - 5 = 15.
                OffTime = (GetIntValue($"PulseRate{schemeNo}") * 10) - GetIntValue($"PulseLength{schemeNo}");
            }

            SetIntValue($"OnCycles{schemeNo}", OnCycles);
            SetIntValue($"OffTime{schemeNo}", OffTime);

            return true;
        }
        public static void SetPulseLengthAndRate(int schemeNo)
        {
            if (!Exists($"PulseRate{schemeNo}"))
                return;

            float frequency = (float)(GetIntValue(Setting.Frequency) + GlobalConfig.ConnectedTx.FrequencyOffset) / (float)10.0;
            // Reverses UpdateOffTimeAndOnCycles: 1000 with offset 0 is 100 Hz, and 50 on cycles
            // give (1 / 100) * 50 * 10 = 5.
            float pulseLength = (1 / frequency) * GetIntValue($"OnCycles{schemeNo}") * 10;

            SetCurrentValue($"PulseLength{schemeNo}", (int)Math.Round(pulseLength));

            if (GetIntValue($"OffTime{schemeNo}") == 0)
            {
                //Not Used
                SetCurrentValue($"PulseRate{schemeNo}", 0);
            }
            else
            {
                // Integer division: OffTime 15 and PulseLength 5 give 20 / 10 = 2. PulseLength is
                // read through GetIntValue, that is IntValue, not the IntCurrentValue written
                // above.
                SetCurrentValue($"PulseRate{schemeNo}", (GetIntValue($"OffTime{schemeNo}") + GetIntValue($"PulseLength{schemeNo}")) / 10);
            }
        }
        #endregion
    }
}
