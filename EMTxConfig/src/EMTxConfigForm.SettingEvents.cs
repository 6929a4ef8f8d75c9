/*
 * Moves the user's edits from the form controls into the transmitter setting store held by
 * TxSettingHelper, and then calls ShowSyncStatus. Combo boxes turn their display text into a value
 * through each setting's RangeDictionary. Pulse, frequency and power-mode changes also recompute
 * the pulse chart and battery lifetime, then re-select the dependent combos from the store. The
 * output power trackbar writes the PHyst settings and rescales the chart Y axes. The DPS
 * activation text box filters keystrokes and validates later through BeginInvoke, with two flags
 * that stop re-entry. The async methods run the save, load, log and battery-voltage exchanges
 * through GlobalConfig.SerialProtocol and switch the form between its connected and disconnected
 * views.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using System.Threading.Tasks;
using System.Globalization;

using HelperLibrary;

using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Helpers.TxConfigHelp;
using ZenriNix.Helpers.PowerTrackbarHelp;
using ZenriNix.Helpers.PulseChartHelp;
using ZenriNix.Helpers.LifetimeRangeHelp;
using ZenriNix.Helpers.HelpForms;

using EMTxConfig.Popups;

namespace EMTxConfig
{
    public partial class EMTxConfigForm : Form
    {
        /// <summary>
        /// Filters keystrokes before they reach the box. Editing and navigation keys pass, as do
        /// numpad digits, top-row digits without Shift, and any key pressed with Control, such as
        /// Ctrl+V. Every other key gets SuppressKeyPress, so no character is inserted. A pasted
        /// value can still hold non-digits, so ValidateDpsActivationLevel parses the text again.
        /// </summary>
        private void TextBox_DpsActivationLevel_KeyDown(object sender, KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            switch (keyCode)
            {
                case Keys.Back:
                case Keys.Tab:
                case Keys.Enter:
                case Keys.ShiftKey:
                case Keys.ControlKey:
                case Keys.Menu:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    break;
                default:
                    // Shift is excluded because Shift with a top-row digit types a symbol, not a
                    // number.
                    if ((keyCode >= Keys.D0 && keyCode <= Keys.D9 && !e.Shift) ||
                        (keyCode >= Keys.NumPad0 && keyCode <= Keys.NumPad9))
                    {
                        break;
                    }

                    // Control is let through so clipboard shortcuts keep working; the pasted text
                    // is checked later by the parse and the range test.
                    if (e.Control)
                    {
                        break;
                    }
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        /// <summary>
        /// Defers validation until the current key event has finished.
        /// mDpsActivationValidationPending is set while a validation is queued, and
        /// mDpsActivationIsValidating while it runs. Text the validation writes itself ("N/A", "0"
        /// or the stored value) raises TextChanged again, but that call returns here because the
        /// running flag is set. Several keystrokes that arrive before the queued call runs collapse
        /// into one validation.
        /// </summary>
        private void TextBox_DpsActivationLevel_TextChanged(object sender, EventArgs e)
        {
            if (!textBox_DpsActivationLevel.Enabled) return;
            if (mDpsActivationValidationPending || mDpsActivationIsValidating) return;

            // Validate after the keystroke has been handled so popup interactions
            // do not leave the event sender in an unsafe state.
            mDpsActivationValidationPending = true;
            BeginInvoke(new Action(() =>
            {
                // The pending flag is cleared first, so an edit made after this point can queue a
                // fresh validation once this one ends.
                mDpsActivationValidationPending = false;
                if (mDpsActivationIsValidating) return;

                mDpsActivationIsValidating = true;
                try
                {
                    ValidateDpsActivationLevel();
                }
                finally
                {
                    // The flag is cleared in finally because a flag left set by an exception would
                    // make every later TextChanged return early.
                    mDpsActivationIsValidating = false;
                }
            }));
        }

        /// <summary>
        /// Checks run in this order: the settings must exist, "N/A" becomes "0", empty text stores
        /// 0, non-numeric text is rejected, and then the range is tested. A rejection shows an
        /// error, restores the stored value and refocuses the box, and the store is left unchanged.
        /// Example: with an upper limit of 50, typing 75 shows the range error and the box goes
        /// back to the stored value.
        /// </summary>
        private void ValidateDpsActivationLevel()
        {
            if (!textBox_DpsActivationLevel.Enabled) return;
            // Both DPTPressure and DeviceTypes must exist. Without either one the box shows "N/A"
            // and nothing is stored.
            if (!TxSettingHelper.Exists(Setting.DPTPressure) || !TxSettingHelper.Exists(Setting.DeviceTypes))
            {
                textBox_DpsActivationLevel.Text = "N/A";
                return;
            }

            // Text left at "N/A" from an earlier state is replaced with "0". It then parses and
            // stores 0, so it is never rejected as non-numeric.
            if (textBox_DpsActivationLevel.Text == "N/A")
            {
                textBox_DpsActivationLevel.Text = "0";
            }

            // Clearing the box counts as 0 and stores 0 without any error.
            if (string.IsNullOrWhiteSpace(textBox_DpsActivationLevel.Text))
            {
                TxSettingHelper.SetIntValue(Setting.DPTPressure, 0);
                ShowSyncStatus();
                return;
            }

            if (!int.TryParse(textBox_DpsActivationLevel.Text, out int newValue))
            {
                MessageBoxHelper.ShowError("Enter a numeric DPS activation level.");
                // Writing the stored value back keeps the box in line with the store after a
                // rejected entry.
                textBox_DpsActivationLevel.Text = TxSettingHelper.GetIntValue(Setting.DPTPressure).ToString();
                ReturnFocusToDpsActivationLevel();
                return;
            }

            int upperLimit = GetDpsActivationUpperLimit();
            // Both bounds are checked, as a pasted value passes the key filter.
            if (newValue < 0 || newValue > upperLimit)
            {
                MessageBoxHelper.ShowError(string.Format("DPS activation level must be between 0 and {0}.", upperLimit));
                textBox_DpsActivationLevel.Text = TxSettingHelper.GetIntValue(Setting.DPTPressure).ToString();
                ReturnFocusToDpsActivationLevel();
                return;
            }

            TxSettingHelper.SetIntValue(Setting.DPTPressure, newValue);
            ShowSyncStatus();
        }

        /// <summary>
        /// The focus change is queued with BeginInvoke so that it runs after the error box has
        /// closed and the current handler has returned. The caret goes to the end of the text with
        /// nothing selected.
        /// </summary>
        private void ReturnFocusToDpsActivationLevel()
        {
            if (!textBox_DpsActivationLevel.Enabled) return;
            BeginInvoke(new Action(() =>
            {
                textBox_DpsActivationLevel.Focus();
                textBox_DpsActivationLevel.SelectionStart = textBox_DpsActivationLevel.TextLength;
                textBox_DpsActivationLevel.SelectionLength = 0;
            }));
        }

        /// <summary>
        /// A shared handler for text boxes. The cast needs the sender to be a TextBox, and any
        /// other control throws InvalidCastException.
        /// </summary>
        private void TextBox_SelectAll(object sender, EventArgs e)
        {
            TextBox tBox = (TextBox)sender;
            tBox.SelectAll();
        }
        
        /// <summary>
        /// The setting name comes from the control name with "comboBox_" removed, so each combo's
        /// name must match its setting. Disabled combos are ignored, so selections made while a box
        /// is disabled are never written to the store. RangeDictionary[cBox.Text] throws
        /// KeyNotFoundException if the text is not one of its keys.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cBox = (ComboBox)sender;
            string name = cBox.Name.Replace("comboBox_", "");

            if (!cBox.Enabled) return;
            if (cBox.Text == null) return;
            
            // PHystUpper2 and PHystLower2 set the ceiling that the trackbar handler uses. The
            // trackbar is moved away from its value and back again so that ValueChanged fires
            // twice and PHyst0 is recomputed. For example, value 5 with minimum 1 goes to 1 and
            // then to 5; a value already at the minimum moves to minimum + 1 first.
            if (name == "PHystUpper2" || name == "PHystLower2")
            {
                TxSettingHelper.SetIntValue(name, TxSettingHelper.GetSetting(name).RangeDictionary[cBox.Text]);
                if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
                {
                    int tempValue = trackBar_OutputPowerSetting.Value;
                    if (tempValue == trackBar_OutputPowerSetting.Minimum)
                        trackBar_OutputPowerSetting.Value = trackBar_OutputPowerSetting.Minimum + 1;
                    else
                        trackBar_OutputPowerSetting.Value = trackBar_OutputPowerSetting.Minimum;
                    trackBar_OutputPowerSetting.Value = tempValue;
                }
            }
            else if (name == "PowerMode")
            {
                // A PowerMode change also decides whether the output power trackbar is editable.
                TxSettingHelper.SetIntValue(Setting.PowerMode, TxSettingHelper.GetSetting(Setting.PowerMode).RangeDictionary[cBox.Text]);
                if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
                {
                    // Manual output power is only editable when PowerMode is 0.
                    trackBar_OutputPowerSetting.Enabled = (TxSettingHelper.GetIntValue(Setting.PowerMode) != 0) ? false : true;
                    trackBar_OutputPowerSetting.Value = PowerTrackBarHelper.GetTrackBarValue(trackBar_OutputPowerSetting.Maximum, trackBar_OutputPowerSetting.Minimum);
                    // The chart and battery life are recomputed after the trackbar value is set.
                    // The battery calculation takes the trackbar value times 10 as a percentage,
                    // so a value of 7 passes 70.
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
            }
            else if (name == "Frequency")
            {
                // UpdateFrequency returns false when the on-cycle rule would be broken. Either
                // way, the on-cycle, off-time and frequency combos are then selected from the
                // store. A change of SelectedIndex raises this handler again for an enabled combo.
                // OnCycles and OffTime then take the final else branch and write their own value
                // back.
                if (TxSettingHelper.UpdateFrequency(Setting.Frequency, cBox.Text))
                {
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
                else
                {
                    MessageBoxHelper.ShowError("The number of on cycles cannot be less than 4.\n\nThe frequency you have selected would violate this rule.\n\nPlease choose a higher frequency or increase the pulse length then set the desired frequency again.");
                }

                comboBox_OnCycles1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles1).SelectedIndexOfValue;
                comboBox_OffTime1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime1).SelectedIndexOfValue;

                // The second pulse scheme's combos are synced only when the PulseRate2 setting
                // exists.
                if (TxSettingHelper.Exists(Setting.PulseRate2))
                {
                    comboBox_OnCycles2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles2).SelectedIndexOfValue;
                    comboBox_OffTime2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime2).SelectedIndexOfValue;
                }

                comboBox_Frequency.SelectedIndex = TxSettingHelper.GetSetting(Setting.Frequency).SelectedIndexOfValue;
            }
            else if (name == "PulseRate1")
            {
                // Unlike frequency and pulse length, a rejected pulse rate shows no message; the
                // combos are still synced back from the store.
                if (TxSettingHelper.UpdatePulseRate(Setting.PulseRate1, cBox.Text))
                {
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
                comboBox_OnCycles1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles1).SelectedIndexOfValue;
                comboBox_OffTime1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime1).SelectedIndexOfValue;
                comboBox_PulseRate1.SelectedIndex = TxSettingHelper.GetSetting(Setting.PulseRate1).SelectedIndexOfValue;
            }
            else if (name == "PulseRate2")
            {
                if (TxSettingHelper.UpdatePulseRate(Setting.PulseRate2, cBox.Text))
                {
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
                comboBox_OnCycles2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles2).SelectedIndexOfValue;
                comboBox_OffTime2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime2).SelectedIndexOfValue;
                comboBox_PulseRate2.SelectedIndex = TxSettingHelper.GetSetting(Setting.PulseRate2).SelectedIndexOfValue;
            }
            else if (name == "PulseLength1")
            {
                // On rejection, the pulse length combo is reselected from the store, so it shows
                // the value the store still holds.
                if (TxSettingHelper.UpdatePulseLength(Setting.PulseLength1, cBox.Text))
                {
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
                else
                {
                    MessageBoxHelper.ShowError("The number of on cycles cannot be less than 4.\n\nThe pulse length you have selected would violate this rule.\n\nPlease choose a longer pulse length.");
                }

                comboBox_OnCycles1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles1).SelectedIndexOfValue;
                comboBox_OffTime1.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime1).SelectedIndexOfValue;
                comboBox_PulseLength1.SelectedIndex = TxSettingHelper.GetSetting(Setting.PulseLength1).SelectedIndexOfValue;
            }
            else if (name == "PulseLength2")
            {
                if (TxSettingHelper.UpdatePulseLength(Setting.PulseLength2, cBox.Text))
                {
                    PulseChartHelper.CalculateChartValues(100);
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
                else
                {
                    MessageBoxHelper.ShowError("The number of on cycles cannot be less than 4.\n\nThe pulse length you have selected would violate this rule.\n\nPlease choose a longer pulse length.");
                }

                comboBox_OnCycles2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OnCycles2).SelectedIndexOfValue;
                comboBox_OffTime2.SelectedIndex = TxSettingHelper.GetSetting(Setting.OffTime2).SelectedIndexOfValue;
                comboBox_PulseLength2.SelectedIndex = TxSettingHelper.GetSetting(Setting.PulseLength2).SelectedIndexOfValue;
            }
            else
            {
                // Every other combo maps its text to a value and stores it, with no dependent
                // updates.
                TxSettingHelper.SetIntValue(name, TxSettingHelper.GetSetting(name).RangeDictionary[cBox.Text]);
            }
             
            // Pulse-length visibility is refreshed after the store holds the new rate, for the
            // scheme whose rate changed.
            if (name == "PulseRate1")
            {
                HandlePulseLengthVisibility(1, true);
            }

            if (name == "PulseRate2") 
            {
                HandlePulseLengthVisibility(2, true);
            }

            // A device type change affects the DPS activation level, so its value is updated first
            // and its access afterwards.
            if (name == "DeviceTypes")
            {
                UpdateDpsActivationLevelForDeviceType();
                UpdateDpsActivationLevelAccess();
            }

            // Every branch ends here, so the sync indicator shows any change made above.
            ShowSyncStatus();
        }

        /// <summary>
        /// The label is set before the Enabled check, so it is also refreshed when the trackbar is
        /// disabled. Example: a value of 6 shows "60%".
        /// </summary>
        private void TrackBar_CustomPowerSetting_ValueChanged(object sender, EventArgs e)
        {
            // The percentage label is only shown for Modbus units with PowerMode 0; otherwise
            // it is blanked.
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus && TxSettingHelper.GetIntValue(Setting.PowerMode) == 0)
            {
                label_PowerPercentage.Text = string.Format("{0}%", trackBar_OutputPowerSetting.Value * 10);
            }
            else
            {
                label_PowerPercentage.Text = "";
            }
            label_PowerPercentage.Update();

            // A disabled trackbar, such as one where PowerMode is not 0, changes only the label.
            // It writes no setting and leaves the chart scale unchanged.
            if (!trackBar_OutputPowerSetting.Enabled) return;

            // For lifetime calcluations - power percentage multiplied by 10 
            // ..as main power tBar maximum range is 10.
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
            {
                // Units that have PHystUpper0 write both ends of the band; the others write only
                // PHystLower0.
                if (TxSettingHelper.Exists(Setting.PHystUpper0))
                {
                    // Example: PHystUpper2 200 and PHystLower2 50 give a ceiling of 150.
                    int maxPowerSetting = TxSettingHelper.GetIntValue(Setting.PHystUpper2) - TxSettingHelper.GetIntValue(Setting.PHystLower2);

                    int phystUpperCalculated = PowerTrackBarHelper.GetPhystValue(trackBar_OutputPowerSetting.Value * 10);
                    TxSettingHelper.SetIntValue(Setting.PHystUpper0, phystUpperCalculated);
                    // A value above the ceiling moves the whole band up: PHystLower0 takes the
                    // excess and PHystUpper0 keeps the computed value. With a ceiling of 150 and a
                    // computed 180, the result is lower 30 and upper 180.
                    if (TxSettingHelper.GetIntValue(Setting.PHystUpper0) > maxPowerSetting)
                    {
                        TxSettingHelper.SetIntValue(Setting.PHystLower0, TxSettingHelper.GetIntValue(Setting.PHystUpper0) - maxPowerSetting);
                    }
                    else
                    {
                        // When the computed value fits under the ceiling, the upper end is set to
                        // the ceiling and the lower end to 0. With a ceiling of 150 and a computed
                        // 120, the result is lower 0 and upper 150.
                        TxSettingHelper.SetIntValue(Setting.PHystLower0, 0);
                        TxSettingHelper.SetIntValue(Setting.PHystUpper0, maxPowerSetting);
                    }
                    // Update the PHystUpper0 and PHystLower0 controls:
                    comboBox_PHystUpper0.SelectedIndex = TxSettingHelper.GetSetting(Setting.PHystUpper0).SelectedIndexOfValue;
                    comboBox_PHystLower0.SelectedIndex = TxSettingHelper.GetSetting(Setting.PHystLower0).SelectedIndexOfValue;
                    // Update repaints the combos at once, so the new values show while the
                    // trackbar is still being dragged.
                    comboBox_PHystUpper0.Update();
                    comboBox_PHystLower0.Update();
                }
                else // Not a dual-state unit:
                {
                    // Here the trackbar position goes only to PHystLower0, and its combo is synced
                    // to match.
                    int phystLowerFromTrackBar = PowerTrackBarHelper.GetPhystValue(trackBar_OutputPowerSetting.Value * 10);
                    TxSettingHelper.SetIntValue(Setting.PHystLower0, phystLowerFromTrackBar);
                    comboBox_PHystLower0.SelectedIndex = TxSettingHelper.GetSetting(Setting.PHystLower0).SelectedIndexOfValue;
                    comboBox_PHystLower0.Update();
                }


                LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
            }

            ShowSyncStatus();

            // Pulse brightness changes due to output power adjustment
            double axisYLimit = (100.0 / (trackBar_OutputPowerSetting.Value * 10) + 0.1);

            // The Y range is symmetric about zero, from -axisYLimit to +axisYLimit, on both
            // charts. Example: a value of 5 gives 100 / 50 + 0.1 = 2.1, so the axis spans -2.1 to
            // 2.1. A value of 10 gives ±1.1, so pulses fill more of the chart at higher power.
            chart_PulseScheme1.ChartAreas["ChartArea1"].AxisY.Maximum = axisYLimit;
            chart_PulseScheme1.ChartAreas["ChartArea1"].AxisY.Minimum = axisYLimit * -1;
            chart_PulseScheme2.ChartAreas["ChartArea1"].AxisY.Maximum = axisYLimit;
            chart_PulseScheme2.ChartAreas["ChartArea1"].AxisY.Minimum = axisYLimit * -1;

            chart_PulseScheme1.Update();
            chart_PulseScheme2.Update();
        }

        /// <summary>
        /// A user preference that is saved at once; it sends nothing to the transmitter.
        /// </summary>
        private void CheckBox_EnableHeartbeatData_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.ShowHeartbeat = checkBox_EnableHeartbeatData.Checked;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The checkbox name decides which mask is rebuilt, tested in the order Fitted, Enabled,
        /// Latching. A name that matches none leaves type at None, so only ShowSyncStatus runs.
        /// Each mask is rebuilt from all seven checkboxes of its group, not just the one that
        /// changed, so the stored value always reflects the whole group.
        /// </summary>
        private void CheckBox_EMTx50ActivationConfig_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cBox = sender as CheckBox;
            if (!cBox.Enabled) return;

            CheckType type = CheckType.None; // Default. Not used.
            if (cBox.Name.Contains("Fitted")) type = CheckType.Fitted;
            else if (cBox.Name.Contains("Enabled")) type = CheckType.Enabled;
            else if (cBox.Name.Contains("Latching")) type = CheckType.Latching;

            switch (type)
            {
                case CheckType.Fitted:
                    // Bit flags of DeviceStatus, one bit per output. The Enabled and Latching
                    // masks below use the same layout.
                    int fittedResult = 0;
                    // The flags are added, which works as a bitwise OR when each DeviceStatus
                    // value is a distinct bit.
                    if (checkBox_MechanicalPsFitted.Checked) fittedResult += (int)DeviceStatus.MechanicalPs;
                    if (checkBox_DigitalPsFitted.Checked) fittedResult += (int)DeviceStatus.DigitalPs;
                    if (checkBox_MagneticFitted.Checked) fittedResult += (int)DeviceStatus.MagneticSensor;
                    if (checkBox_SaltWaterFitted.Checked) fittedResult += (int)DeviceStatus.SaltwaterSensor;
                    if (checkBox_BwgpFitted.Checked) fittedResult += (int)DeviceStatus.Bwgp;
                    if (checkBox_DualRateFitted.Checked) fittedResult += (int)DeviceStatus.DualRate;
                    if (checkBox_ArgfFitted.Checked) fittedResult += (int)DeviceStatus.Argf;
                    TxSettingHelper.SetIntValue(Setting.DeviceFitted, fittedResult);
                    // The access level is applied again after a Fitted or Enabled change. A
                    // Latching change does not do this.
                    ApplyAccessLevel(true);
                    break;
                case CheckType.Enabled:
                    int enabledResult = 0;
                    if (checkBox_MechanicalPsEnabled.Checked) enabledResult += (int)DeviceStatus.MechanicalPs;
                    if (checkBox_DigitalPsEnabled.Checked) enabledResult += (int)DeviceStatus.DigitalPs;
                    if (checkBox_MagneticEnabled.Checked) enabledResult += (int)DeviceStatus.MagneticSensor;
                    if (checkBox_SaltWaterEnabled.Checked) enabledResult += (int)DeviceStatus.SaltwaterSensor;
                    if (checkBox_BwgpEnabled.Checked) enabledResult += (int)DeviceStatus.Bwgp;
                    if (checkBox_DualRateEnabled.Checked) enabledResult += (int)DeviceStatus.DualRate;
                    if (checkBox_ArgfEnabled.Checked) enabledResult += (int)DeviceStatus.Argf;
                    TxSettingHelper.SetIntValue(Setting.DeviceEnabled, enabledResult);
                    ApplyAccessLevel(true);
                    break;
                case CheckType.Latching:
                    int latchingResult = 0;
                    if (checkBox_MechanicalPsLatching.Checked) latchingResult += (int)DeviceStatus.MechanicalPs;
                    if (checkBox_DigitalPsLatching.Checked) latchingResult += (int)DeviceStatus.DigitalPs;
                    if (checkBox_MagneticLatching.Checked) latchingResult += (int)DeviceStatus.MagneticSensor;
                    if (checkBox_SaltWaterLatching.Checked) latchingResult += (int)DeviceStatus.SaltwaterSensor;
                    if (checkBox_BwgpLatching.Checked) latchingResult += (int)DeviceStatus.Bwgp;
                    if (checkBox_DualRateLatching.Checked) latchingResult += (int)DeviceStatus.DualRate;
                    if (checkBox_ArgfLatching.Checked) latchingResult += (int)DeviceStatus.Argf;
                    TxSettingHelper.SetIntValue(Setting.DeviceLatching, latchingResult);
                    break;
            }
            ShowSyncStatus();
        }
        
        /// <summary>
        /// The preference is saved before ShowDualRateMode runs.
        /// </summary>
        private void CheckBox_EnableDualRate_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.ShowDualRate = checkBox_EnableDualRate.Checked;
            Properties.Settings.Default.Save();

            ShowDualRateMode();
        }

        /// <summary>
        /// Stores the label text as the serial number whenever it changes. The edit dialog in
        /// Label_SerialNo_MouseDoubleClick changes the text, and this handler saves it.
        /// </summary>
        private void Label_SerialNo_TextChanged(object sender, EventArgs e)
        {
            if (!label_SerialNo.Enabled) return;
            TxSettingHelper.SetStringValue(Setting.SerialNo, label_SerialNo.Text);
            ShowSyncStatus();
        }

        private void Label_ConfigValue_TextChanged(object sender, EventArgs e)
        {
            if (!label_ConfigValue.Enabled) return;
            // The text is 8 hex digits. Characters 4 to 7, the low 16 bits, go to ConfigValue_L
            // and characters 0 to 3, the high 16 bits, go to ConfigValue_H. For example,
            // "0001ABCD" gives ConfigValue_L = 0xABCD and ConfigValue_H = 0x0001. Shorter text
            // throws.
            TxSettingHelper.SetIntValue(Setting.ConfigValue_L, int.Parse(label_ConfigValue.Text.Remove(0, 4), NumberStyles.HexNumber));
            TxSettingHelper.SetIntValue(Setting.ConfigValue_H, int.Parse(label_ConfigValue.Text.Remove(4), NumberStyles.HexNumber));
            // The model number is read only after both halves have been stored, so it comes from
            // the new config value.
            label_ModelNo.Text = TxConfigValueHelper.GetModelNo();
            ShowSyncStatus();
        }

        /// <summary>
        /// Editing requires a connected transmitter, Manufacture access or higher, and a setting
        /// that is not read-only. An accepted entry only sets the label text;
        /// Label_SerialNo_TextChanged does the store write.
        /// </summary>
        private void Label_SerialNo_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!TxSettingHelper.Exists(Setting.SerialNo)) return;
            if (GlobalConfig.TxIsConnected && mCurrentAccessLevel >= AccessLevel.Manufacture && TxSettingHelper.GetSetting(Setting.SerialNo).AccessLevel != AccessLevel.ReadOnly)
            {
                using (InputForm inputForm= new InputForm("Enter Serial No", 8, false))
                {
                    if (inputForm.ShowDialog() == DialogResult.OK)
                    {
                        label_SerialNo.Text = inputForm.UserInput;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same access rules as the serial number. The generator form starts from the
        /// current 32-bit value, built from both halves.
        /// </summary>
        private void Label_ConfigValue_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!TxSettingHelper.Exists(Setting.ConfigValue_L)) return;
            if (GlobalConfig.TxIsConnected && mCurrentAccessLevel >= AccessLevel.Manufacture && TxSettingHelper.GetSetting(Setting.ConfigValue_L).AccessLevel != AccessLevel.ReadOnly)
            {
                int configValue = TxSettingHelper.GetIntValue(Setting.ConfigValue_L);
                // Rebuild the 32-bit value with ConfigValue_H in the high half. This is the inverse
                // of the split in Label_ConfigValue_TextChanged.
                configValue |= (TxSettingHelper.GetIntValue(Setting.ConfigValue_H) << 16);
                using (ConfigValueGeneratorForm cForm = new ConfigValueGeneratorForm(configValue))
                {
                    if (cForm.ShowDialog() == DialogResult.OK)
                    {
                        // X8 gives exactly eight uppercase hex digits, zero-padded, which the
                        // split in Label_ConfigValue_TextChanged needs. Example: 0x1ABCD becomes
                        // "0001ABCD".
                        label_ConfigValue.Text = cForm.ConfigValue.ToString("X8");
                    }
                }
            }
        }

        // Shows dropdown on connection banner click
        private async void ConnectionBanner_Click(object sender, EventArgs e)
        {
            await ShowConnectionPanelAsync();
        }

        private void ConfigBanner_Click(object sender, EventArgs e)
        {
            ShowConfigPanel();
        }

        private void FirmwareBanner_Click(object sender, EventArgs e)
        {
            ShowFirmwarePanel();
        }

        private async void TabControl_CommsInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected tab index chooses which interface to enable.
            await EnableConnectionInterfaceAsync(tabControl_CommsInterface.SelectedIndex);
        }

        private void TabControl_CommsInterface_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Tab changes are cancelled while a connection attempt is under way, so the interface
            // cannot change mid-connect.
            if (GlobalConfig.Connecting) e.Cancel = true;
        }

        /// <summary>
        /// The banner shows "Syncing" before the wait, so the user sees activity while the
        /// heartbeat finishes. The save exchange starts only after HeartbeatServiceCompletion
        /// completes. On failure this method does not change the banner.
        /// </summary>
        private async Task SaveSettingsAsync()
        {
            label_ConfigBanner.ForeColor = InfoColor;
            label_ConfigBanner.Text = "Syncing";

            await HeartbeatServiceCompletion();

            // Success is shown only for a save that went through; the protocols report their
            // failures through SerialError.
            if (await GlobalConfig.SerialProtocol.SaveTxSettingsAsync())
                DisplayNotification("Settings successfully synced");
        }
        
        /// <summary>
        /// Runs two stages, handshake and then settings read. On success the controls are filled
        /// before the access level and connected view are applied, and the heartbeat timer starts
        /// last. A failure at either stage clears TxIsConnected, shows the disconnected view and
        /// gives the same error.
        /// </summary>
        private async Task GetSettingsAsync()
        {
            if (await GlobalConfig.SerialProtocol.HandshakeWithTxAsync())
            {
                if (await GlobalConfig.SerialProtocol.GetTxSettingsAsync())
                {
                    PopulateFormControls();                  
                    ApplyAccessLevel(true);
                    ShowTxConnectedForm();
                    label_ConfigBanner.ForeColor = PositiveColor;
                    label_ConfigBanner.Text = "Configuration Synced";
                    mHeartbeatTimer.Start();
                }
                else // Failed to get settings!
                {
                    GlobalConfig.TxIsConnected = false;
                    await ShowTxDisconnectedFormAsync();
                    MessageBoxHelper.ShowError("Failed to load transmitter configuration.\n\nPlease try again.");
                }
            }
            else // Failed to handshake!
            {
                GlobalConfig.TxIsConnected = false;
                await ShowTxDisconnectedFormAsync();
                MessageBoxHelper.ShowError("Failed to load transmitter configuration.\n\nPlease try again.");
            }
        }
        
        /// <summary>
        /// Writes the log file on a thread-pool thread. Its name is the LogFolder path plus a
        /// timestamped file name. A failure to create or write the file is caught and shown as a
        /// folder error. After the await, the access level and connected view are applied whether
        /// or not the write succeeded.
        /// </summary>
        private async Task DownloadLogAsync()
        {            
            await Task.Run(() =>
            {
                String resultsLog = "";
                string fullName = Properties.Settings.Default.LogFolder + "\\" + DateTimeHelper.GetFileNameTimestamp() + " EMTx Log.txt";

                // Open the file to write to:
                try
                {
                    using System.IO.StreamWriter logFile = new System.IO.StreamWriter(fullName);
                    logFile.WriteLine("Example Instruments Ltd");
                    logFile.WriteLine();
                    logFile.WriteLine("EMTx Log: " + DateTimeHelper.GetIcdTimestamp());
                    logFile.WriteLine();
                    logFile.WriteLine("Data:");
                    logFile.WriteLine();
                    logFile.WriteLine(resultsLog);
                    logFile.Close();
                }
                catch (Exception) // File access error
                {
                    MessageBoxHelper.ShowError("Please select a valid save folder and try again.");
                }
            });
            ApplyAccessLevel(true);
            ShowTxConnectedForm();
        }
        
        /// <summary>
        /// The heartbeat timer is stopped and mWaitHandle reset before the battery read, and
        /// mWaitHandle is set again at the end, so code waiting on it blocks for the whole
        /// exchange. A null reply means the link is lost: the port is closed and the disconnected
        /// view is shown. The heartbeat restarts only after a successful read.
        /// </summary>
        private async Task GetVBatAsync()
        {
            mHeartbeatTimer.Stop();
            mWaitHandle.Reset();
            string receiveString = await GlobalConfig.SerialProtocol.ReadVBatAsync();

            if (textBox_VBatResult.InvokeRequired)
            {
                // BeginInvoke queues this delegate on the UI thread and returns at once, so
                // mWaitHandle.Set below can run before the delegate has finished.
                this.BeginInvoke((MethodInvoker)async delegate
                {
                    if (receiveString != null)
                    {
                        // Only non-Modbus units re-apply the access level and connected view after
                        // a successful read.
                        if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
                        {
                            ApplyAccessLevel(true);
                            ShowTxConnectedForm();
                        }
                        textBox_VBatResult.Text = receiveString;
                        mHeartbeatTimer.Start();
                    }
                    else
                    {
                        GlobalConfig.TxIsConnected = false;
                        SerialPortHelper.ClosePort();
                        await ShowTxDisconnectedFormAsync();
                        MessageBoxHelper.ShowError("Connection lost!");
                    }
                });
            }
            else
            {
                if (receiveString != null)
                {
                    if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
                    {
                        ApplyAccessLevel(true);
                        ShowTxConnectedForm();
                    }
                    textBox_VBatResult.Text = receiveString;
                    mHeartbeatTimer.Start();
                }
                else
                {
                    GlobalConfig.TxIsConnected = false;
                    SerialPortHelper.ClosePort();
                    await ShowTxDisconnectedFormAsync();
                    MessageBoxHelper.ShowError("Connection lost!");
                }
            }
            mWaitHandle.Set();
        }
        
        /// <summary>
        /// Releases the designer's component container only on an explicit dispose, not from a
        /// finalizer, then lets the base Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
