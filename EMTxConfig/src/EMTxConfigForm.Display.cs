/*
 * Fills, enables and resets the controls of the transmitter configuration form from the settings
 * held by TxSettingHelper, and switches the form between connected, disconnected and busy views.
 * PopulateFormControls first empties everything through ClearAllFormControls. It then fills
 * labels, combo boxes, the DPS activation box and check boxes, computes chart and battery-life
 * values, and ends in ApplyAccessLevel, which decides what the current access level, protocol and
 * device bit masks allow to be edited. Most bulk updates sit inside a WM_SETREDRAW off/on pair
 * sent through SendMessage, so the form repaints once at the end. The DPS helpers share one rule:
 * the DPTAmbient value picks the upper limit stored on the DPTPressure setting, and zero means no
 * DPS. DisconnectAsync awaits each teardown step in turn before showing the disconnected view.
 */
using EMTxConfig.Popups;
using EMTxConfig.Properties;
using ZenriNix;
using ZenriNix.Helpers;
using ZenriNix.Helpers.LifetimeRangeHelp;
using ZenriNix.Helpers.PowerTrackbarHelp;
using ZenriNix.Helpers.PulseChartHelp;
using ZenriNix.Helpers.TxConfigHelp;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Protocols;
using HelperLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EMTxConfig
{
    public partial class EMTxConfigForm : Form
    {
        /// <summary>
        /// Sets Enabled and Visible on the configuration controls from the protocol, connection
        /// state, access level and the device bit masks. It reads settings through TxSettingHelper,
        /// so it must run after the controls are populated. Passing blockRedraw as false lets a
        /// caller that already suspended painting, as PopulateFormControls does, skip the inner
        /// pair. Without that, drawing would resume and refresh before the caller's own work was
        /// finished.
        /// </summary>
        private void ApplyAccessLevel(bool blockRedraw = true)
        {
            if (blockRedraw)
            {
                // Paired with the resume at the end of the method, and sent only when blockRedraw
                // is true.
                _ = SendMessage(Handle, WM_SETREDRAW, false, 0);
            }

            // Enable Config related labels
            label_ModelNo.Enabled = true;
            label_FirmwareVersion.Enabled = true;

            // Serial number and config value labels exist only for Modbus transmitters; every
            // other protocol hides both pairs.
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
            {
                label_SerialNo.Visible = true;
                label_SerialNoLabel.Visible = true;
                label_SerialNo.Enabled = true;
                label_SerialNoLabel.Enabled = true;
                // The config value pair is shown only while connected and at Manufacture level or
                // above. Nothing in this branch hides it again, so it stays as a previous call
                // left it.
                if(GlobalConfig.TxIsConnected && mCurrentAccessLevel >= AccessLevel.Manufacture)
                {
                    label_ConfigValue.Visible = true;
                    label_ConfigValueLabel.Visible = true;
                    label_ConfigValue.Enabled = true;
                    label_ConfigValueLabel.Enabled = true;
                }
            }
            else
            {
                label_ConfigValue.Visible = false;
                label_ConfigValueLabel.Visible = false;
                label_SerialNo.Visible = false;
                label_SerialNoLabel.Visible = false;
            }

            // Enable only combo boxes that the user can access
            foreach (ComboBox comboBox in mComboBoxList)
            {
                // Each combo box is tied to its setting by name, with the "comboBox_" prefix
                // removed; for example comboBox_PowerMode reads the PowerMode setting. Renaming a
                // control breaks this link without any error.
                string settingName = comboBox.Name.Replace("comboBox_", "");
                if ((comboBox == comboBox_PulseLength1) || (comboBox == comboBox_PulseLength2))
                {
                    // Pulse length boxes ignore the access level. PopulateComboBox puts a lone
                    // "N/A" item in a box whose setting is missing, and that selection is what
                    // keeps these boxes disabled.
                    comboBox.Enabled = (string)comboBox.SelectedItem != "N/A";
                }
                else if (comboBox == comboBox_DeviceTypes)
                {
                    // The device type box ignores the access level and is editable only while the
                    // DPS bit is set in both the fitted and the enabled masks.
                    if (TxSettingHelper.Exists(settingName))
                    {
                        int deviceFitted = TxSettingHelper.GetIntValue(Setting.DeviceFitted);
                        int deviceEnabled = TxSettingHelper.GetIntValue(Setting.DeviceEnabled);
                        // ANDing with the DigitalPs flag isolates that one bit; any nonzero result
                        // means the device is marked in that mask.
                        bool dpsFitted = ((deviceFitted & (int)DeviceStatus.DigitalPs) > 0);
                        bool dpsEnabled = ((deviceEnabled & (int)DeviceStatus.DigitalPs) > 0);

                        comboBox.Enabled = dpsFitted && dpsEnabled;
                    }
                    else
                    {
                        comboBox.Enabled = false;
                    }
                }
                else
                {
                    // Exists is tested first, so GetSetting is never reached for a missing setting
                    // because of && short-circuiting. The box is editable when the user's level is
                    // at least the setting's required level.
                    comboBox.Enabled = TxSettingHelper.Exists(settingName) && (mCurrentAccessLevel >= TxSettingHelper.GetSetting(settingName).AccessLevel);
                }
            }

            // Enable only check boxes that the user can access
            foreach (CheckBox checkBox in mCheckBoxList)
            {
                string check = string.Empty;
                // The name tests run in this order, so a name containing both "Fitted" and
                // "Enabled" is treated as a Fitted box.
                if (checkBox.Name.Contains("Fitted"))
                {
                    check = Setting.DeviceFitted.ToString();
                }
                else if (checkBox.Name.Contains("Enabled"))
                {
                    check = Setting.DeviceEnabled.ToString();
                }
                else if (checkBox.Name.Contains("Latching"))
                {
                    check = Setting.DeviceLatching.ToString();
                }
                // A box whose mask setting is missing is disabled and skips the rest of the loop
                // body.
                if (TxSettingHelper.Exists(check) == false)
                {
                    checkBox.Enabled = false;
                    continue;
                }

                // Only Fitted boxes are gated by the access level. Enabled and Latching boxes
                // follow the hardware masks instead.
                if (check == nameof(Setting.DeviceFitted))
                {
                    checkBox.Enabled = TxSettingHelper.Exists(check) && (mCurrentAccessLevel >= TxSettingHelper.GetSetting(check).AccessLevel);
                }
                else
                {
                    // checkValue stays 0 when the name matches no device. The AND below is then
                    // zero, so an Enabled or Latching box with an unrecognised name ends up
                    // disabled.
                    int checkValue = 0;
                    if (checkBox.Name.Contains("MechanicalPs"))
                    {
                        checkValue = (int)DeviceStatus.MechanicalPs;
                    }
                    else if (checkBox.Name.Contains("DigitalPs"))
                    {
                        checkValue = (int)DeviceStatus.DigitalPs;
                    }
                    else if (checkBox.Name.Contains("Magnetic"))
                    {
                        checkValue = (int)DeviceStatus.MagneticSensor;
                    }
                    else if (checkBox.Name.Contains("SaltWater"))
                    {
                        checkValue = (int)DeviceStatus.SaltwaterSensor;
                    }
                    else if (checkBox.Name.Contains("Bwgp"))
                    {
                        checkValue = (int)DeviceStatus.Bwgp;
                    }
                    else if (checkBox.Name.Contains("DualRate"))
                    {
                        checkValue = (int)DeviceStatus.DualRate;
                    }
                    else if (checkBox.Name.Contains("Argf"))
                    {
                        checkValue = (int)DeviceStatus.Argf;
                    }

                    int deviceFitted = TxSettingHelper.GetIntValue(Setting.DeviceFitted);
                    int deviceEnabled = TxSettingHelper.GetIntValue(Setting.DeviceEnabled);
                    // An Enabled box is editable only when its device is fitted. A Latching box is
                    // editable only when its device is both fitted and enabled. For example, a
                    // device that is fitted but not enabled gives true for its Enabled box and
                    // false for its Latching box. The comparison relies on the ToString text of
                    // the Setting members matching their nameof text. The default arm keeps the
                    // box's current state.
                    checkBox.Enabled = check switch
                    {
                        nameof(Setting.DeviceEnabled) => ((deviceFitted & checkValue) > 0),
                        nameof(Setting.DeviceLatching) => ((deviceFitted & checkValue) > 0) ? ((deviceEnabled & checkValue) > 0) : false,
                        _ => checkBox.Enabled,
                    };
                }
            }

            // The power trackbar follows PowerMode, not the access level: it is editable only
            // while PowerMode is 0.
            trackBar_OutputPowerSetting.Enabled = TxSettingHelper.GetIntValue(Setting.PowerMode) == 0;
            UpdateDpsActivationLevelAccess();


            // ReadVBat is fetched without an Exists check. On Modbus the button becomes visible
            // but its Enabled state is left as it was; other protocols enable it.
            if (mCurrentAccessLevel >= TxSettingHelper.GetSetting(Setting.ReadVBat).AccessLevel)
            {
                button_ReadBatteryVoltage.Visible = true;
                textBox_VBatResult.Visible = true;
                if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
                {
                    button_ReadBatteryVoltage.Enabled = true;
                }
            }
            else
            {
                button_ReadBatteryVoltage.Visible = false;
                textBox_VBatResult.Visible = false;
            }

            // Sync is available only while there are user changes not yet written, the same rule
            // ShowSyncStatus applies.
            button_Sync.Enabled = TxSettingHelper.GetNumberOfSettingsUserHasChanged() > 0;

            if (blockRedraw)
            {
                // Resumes painting and repaints the whole form once with all the changes above.
                _ = SendMessage(Handle, WM_SETREDRAW, true, 0);
                Refresh();
            }
        }

        /// <summary>
        /// Changes only the Enabled state of the DPS activation box, never its text or limit. Three
        /// gates must all pass: both DPT settings exist, DPTAmbient is nonzero, and the DPS is
        /// fitted and enabled with the user at or above the DPTPressure level.
        /// </summary>
        private void UpdateDpsActivationLevelAccess()
        {
            // Make sure the correct Activation pressure unit and limits are set.
            if ((TxSettingHelper.Exists(Setting.DPTAmbient) == false) ||
                (TxSettingHelper.Exists(Setting.DPTPressure) == false))
            {
                textBox_DpsActivationLevel.Enabled = false;
                return;
            }

            // A DPTAmbient of 0 means no DPS is present, matching the rule in
            // UpdateDpsPressureIntMaxValue.
            if (TxSettingHelper.GetIntValue(Setting.DPTAmbient) == 0)
            {
                textBox_DpsActivationLevel.Enabled = false;
                return;
            }

            // Ensure that the DPS is enabled
            int deviceFitted = TxSettingHelper.GetIntValue(Setting.DeviceFitted);
            int deviceEnabled = TxSettingHelper.GetIntValue(Setting.DeviceEnabled);
            bool dpsFitted = ((deviceFitted & (int)DeviceStatus.DigitalPs) > 0);
            bool dpsEnabled = ((deviceEnabled & (int)DeviceStatus.DigitalPs) > 0);
            textBox_DpsActivationLevel.Enabled = dpsFitted && dpsEnabled && (mCurrentAccessLevel >= TxSettingHelper.GetSetting(Setting.DPTPressure).AccessLevel);
        }

        /// <summary>
        /// Rebuilds every value shown on the form. ClearAllFormControls must come first because it
        /// empties the combo boxes; PopulateComboBox only adds items, so skipping the clear would
        /// duplicate them. The clear ends by resuming painting, so painting is suspended again
        /// straight after it.
        /// </summary>
        private void PopulateFormControls()
        {
            ClearAllFormControls();
            // Use native Windows messaging APIs to disable redrawing while updating the form (major performance boost)
            _ = SendMessage(Handle, WM_SETREDRAW, false, 0);

            // The power trackbar and its Min and Max labels are hidden for the Legacy and Legacy2
            // protocols.
            label_Min.Visible = label_Max.Visible = trackBar_OutputPowerSetting.Visible = (GlobalConfig.ConnectedTxProtocol != ProtocolType.Legacy) && (GlobalConfig.ConnectedTxProtocol != ProtocolType.Legacy2);

            foreach (Label label in mLabelList)
            {
                PopulateLabel(label);
            }

            // The position comes from PowerTrackBarHelper and is computed from the bar's own
            // Maximum and Minimum, so those bounds must already be set.
            trackBar_OutputPowerSetting.Value = PowerTrackBarHelper.GetTrackBarValue(trackBar_OutputPowerSetting.Maximum, trackBar_OutputPowerSetting.Minimum);

            foreach (ComboBox comboBox in mComboBoxList)
            {
                PopulateComboBox(comboBox);
            }

            PopulateDpsActivationLevelTextBox();

            HandlePulseLengthVisibility(1, false);
            HandlePulseLengthVisibility(2, false);

            // The hysteresis captions read Items[0] to Items[2] of comboBox_PowerMode, so that box
            // must hold at least three items by this point; PopulateComboBox fills it above. When
            // PHystUpper0 exists, each mode gets an Upper and a Lower caption. Otherwise the three
            // mode names go into Lower0, Upper1 and Lower1, and the other captions are blanked.
            if (TxSettingHelper.Exists(Setting.PHystUpper0))
            {
                label_PHystUpper0.Text = $"{comboBox_PowerMode.Items[0]} Upper";
                label_PHystLower0.Text = $"{comboBox_PowerMode.Items[0]} Lower";
                label_PHystUpper1.Text = $"{comboBox_PowerMode.Items[1]} Upper";
                label_PHystLower1.Text = $"{comboBox_PowerMode.Items[1]} Lower";
                label_PHystUpper2.Text = $"{comboBox_PowerMode.Items[2]} Upper";
                label_PHystLower2.Text = $"{comboBox_PowerMode.Items[2]} Lower";
            }
            else
            {
                label_PHystUpper0.Text = "";
                label_PHystLower0.Text = $"{comboBox_PowerMode.Items[0]}";
                label_PHystUpper1.Text = $"{comboBox_PowerMode.Items[1]}";
                label_PHystLower1.Text = $"{comboBox_PowerMode.Items[2]}";
                label_PHystUpper2.Text = "";
                label_PHystLower2.Text = "";
            }

            foreach (CheckBox checkBox in mCheckBoxList)
            {
                PopulateCheckBox(checkBox);
            }

            // The dual-rate option appears only when PulseRate2 exists. Its checked state is
            // restored from the saved ShowDualRate user setting, and it is forced off when
            // PulseRate2 is absent.
            checkBox_EnableDualRate.Visible = TxSettingHelper.Exists(Setting.PulseRate2);
            checkBox_EnableDualRate.Checked = TxSettingHelper.Exists(Setting.PulseRate2) ? Settings.Default.ShowDualRate : false;

            PulseChartHelper.CalculateChartValues(100);
            // The trackbar value is scaled by ten before it is passed in; a position of 7, for
            // example, passes 70.
            LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
            // Redraw is already suspended here, so blockRedraw is false and the single resume
            // below covers everything.
            ApplyAccessLevel(false);
            _ = SendMessage(Handle, WM_SETREDRAW, true, 0);
            Refresh();
        }

        /// <summary>
        /// The setting is chosen by the label name without its "label_" prefix. Labels that match
        /// none of these branches, or whose setting is missing, keep the text they already had.
        /// </summary>
        private void PopulateLabel(Label label)
        {
            string settingName = label.Name.Replace("label_", "");

            if (settingName == "ConfigValue" && TxSettingHelper.Exists(Setting.ConfigValue_L))
            {
                // Joins two 16-bit halves, high half shifted up 16 bits. For example, L = 0x1234
                // and H = 0x00AB give 0x00AB1234, shown as "00AB1234". A zero result is shown
                // blank. Only ConfigValue_L is checked with Exists before both halves are read.
                int value = TxSettingHelper.GetIntValue(Setting.ConfigValue_L);
                value |= TxSettingHelper.GetIntValue(Setting.ConfigValue_H) << 16;
                label.Text = value == 0 ? "" : value.ToString("X8");
            }
            else if (settingName == "ModelNo")
            {
                // Falls back to TxConfigValueHelper when the transmitter has no ModelNo setting.
                label.Text = TxSettingHelper.Exists(Setting.ModelNo) ? TxSettingHelper.GetSetting(Setting.ModelNo).StringValue : TxConfigValueHelper.GetModelNo();
            }
            else if (settingName == "SerialNo" && TxSettingHelper.Exists(Setting.SerialNo))
            {
                label.Text = TxSettingHelper.GetSetting(Setting.SerialNo).StringValue;
            }
            else if (settingName == "FirmwareVersion")
            {
                // FirmwareVersion is read without an Exists check.
                label.Text = TxSettingHelper.GetSetting(Setting.FirmwareVersion).StringValue;
            }
            else if (settingName == "BootloaderVersion")
            {
                if (TxSettingHelper.Exists(Setting.BootloaderVersion))
                {
                    string bootloaderText = TxSettingHelper.GetSetting(Setting.BootloaderVersion).StringValue;
                    // The bootloader text is shown only when it contains "emtx" in any letter
                    // case; every other path falls through and blanks the label.
                    if (bootloaderText.ToLower().Contains("emtx"))
                    {
                        label.Text = bootloaderText;
                        return;
                    }
                }
                label.Text = "";
            }
        }

        /// <summary>
        /// Fills the box from the setting's Range and selects the stored value's index. It expects
        /// an empty item list, which ClearAllFormControls provides. A missing setting gives a
        /// single selected "N/A" item, which ApplyAccessLevel relies on for the pulse-length boxes.
        /// PHyst boxes are also shown or hidden to match whether their setting exists.
        /// </summary>
        private void PopulateComboBox(ComboBox comboBox)
        {
            string settingName = comboBox.Name.Replace("comboBox_", "");

            if (TxSettingHelper.Exists(settingName))
            {
                comboBox.Items.AddRange(TxSettingHelper.GetSetting(settingName).Range);
                // SelectedIndexOfValue must be -1 or a valid index into the Range just added, or
                // the ComboBox throws.
                comboBox.SelectedIndex = TxSettingHelper.GetSetting(settingName).SelectedIndexOfValue;

                if (comboBox.Name.ToLower().Contains("physt"))
                {
                    comboBox.Visible = true;
                }
            }
            else
            {
                comboBox.Items.Add("N/A");
                comboBox.SelectedIndex = 0;

                if (comboBox.Name.ToLower().Contains("physt"))
                {
                    comboBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// Shows "N/A" and writes 0 to DPTPressure when either DPT setting is missing or DPTAmbient
        /// is 0. Otherwise it shows the stored pressure. It also refreshes the pressure limit
        /// through UpdateDpsPressureIntMaxValue and leaves the Enabled state to ApplyAccessLevel.
        /// </summary>
        private void PopulateDpsActivationLevelTextBox()
        {
            // Make sure the correct Activation pressure unit and limits are set.
            if ((TxSettingHelper.Exists(Setting.DPTAmbient) == false) ||
                (TxSettingHelper.Exists(Setting.DPTPressure) == false))
            {
                textBox_DpsActivationLevel.Text = "N/A";
                textBox_DpsActivationLevel.Enabled = false;
                TxSettingHelper.SetIntValue(Setting.DPTPressure, 0);
                return;
            }

            if (UpdateDpsPressureIntMaxValue() == false)
            {
                textBox_DpsActivationLevel.Text = "N/A";
                textBox_DpsActivationLevel.Enabled = false;
                TxSettingHelper.SetIntValue(Setting.DPTPressure, 0);
                return;
            }


            textBox_DpsActivationLevel.Text = TxSettingHelper.GetIntValue(Setting.DPTPressure).ToString();
        }

        /// <summary>
        /// The control name picks which mask setting is read, and the control's identity picks the
        /// device bit. checkType starts as default(CheckType), the enum member with value zero,
        /// when the name contains none of the three words. A break goes on to the shared reset at
        /// the end; a return skips it.
        /// </summary>
        private void PopulateCheckBox(CheckBox checkBox)
        {
            int checkValue = 0;
            CheckType checkType = default(CheckType);
            if (checkBox.Name.Contains("Fitted"))
            {
                checkType = CheckType.Fitted;
            }
            else if (checkBox.Name.Contains("Enabled"))
            {
                checkType = CheckType.Enabled;
            }
            else if (checkBox.Name.Contains("Latching"))
            {
                checkType = CheckType.Latching;
            }

            switch (checkType)
            {
                case CheckType.Fitted:
                    string deviceFitted = Setting.DeviceFitted.ToString();
                    if (TxSettingHelper.Exists(deviceFitted) == false)
                    {
                        break;
                    }

                    int deviceFittedValue = TxSettingHelper.GetIntValue(deviceFitted);
                    if (checkBox == checkBox_MechanicalPsFitted) checkValue = (int)DeviceStatus.MechanicalPs;
                    else if (checkBox == checkBox_DigitalPsFitted) checkValue = (int)DeviceStatus.DigitalPs;
                    else if (checkBox == checkBox_MagneticFitted) checkValue = (int)DeviceStatus.MagneticSensor;
                    else if (checkBox == checkBox_SaltWaterFitted) checkValue = (int)DeviceStatus.SaltwaterSensor;
                    else if (checkBox == checkBox_BwgpFitted) checkValue = (int)DeviceStatus.Bwgp;
                    else if (checkBox == checkBox_DualRateFitted) checkValue = (int)DeviceStatus.DualRate;
                    else if (checkBox == checkBox_ArgfFitted) checkValue = (int)DeviceStatus.Argf;

                    // The box is checked when the device's bit is set in the mask. An unrecognised
                    // box keeps checkValue 0 and is left unchecked.
                    checkBox.Checked = (deviceFittedValue & checkValue) > 0;

                    return;
                case CheckType.Enabled:
                    string deviceEnabled = Setting.DeviceEnabled.ToString();
                    if (TxSettingHelper.Exists(deviceEnabled) == false)
                    {
                        break;
                    }
                    int deviceEnabledValue = TxSettingHelper.GetIntValue(deviceEnabled);
                    if (checkBox == checkBox_MechanicalPsEnabled) checkValue = (int)DeviceStatus.MechanicalPs;
                    else if (checkBox == checkBox_DigitalPsEnabled) checkValue = (int)DeviceStatus.DigitalPs;
                    else if (checkBox == checkBox_MagneticEnabled) checkValue = (int)DeviceStatus.MagneticSensor;
                    else if (checkBox == checkBox_SaltWaterEnabled) checkValue = (int)DeviceStatus.SaltwaterSensor;
                    else if (checkBox == checkBox_BwgpEnabled) checkValue = (int)DeviceStatus.Bwgp;
                    else if (checkBox == checkBox_DualRateEnabled) checkValue = (int)DeviceStatus.DualRate;
                    else if (checkBox == checkBox_ArgfEnabled) checkValue = (int)DeviceStatus.Argf;

                    checkBox.Checked = (deviceEnabledValue & checkValue) > 0;
                    return;
                case CheckType.Latching:
                    string deviceLatching = Setting.DeviceLatching.ToString();
                    if (TxSettingHelper.Exists(deviceLatching) == false)
                    {
                        break;
                    }

                    int deviceLatchingValue = TxSettingHelper.GetIntValue(deviceLatching);
                    if (checkBox == checkBox_MechanicalPsLatching) checkValue = (int)DeviceStatus.MechanicalPs;
                    else if (checkBox == checkBox_DigitalPsLatching) checkValue = (int)DeviceStatus.DigitalPs;
                    else if (checkBox == checkBox_MagneticLatching) checkValue = (int)DeviceStatus.MagneticSensor;
                    else if (checkBox == checkBox_SaltWaterLatching) checkValue = (int)DeviceStatus.SaltwaterSensor;
                    else if (checkBox == checkBox_BwgpLatching) checkValue = (int)DeviceStatus.Bwgp;
                    else if (checkBox == checkBox_DualRateLatching) checkValue = (int)DeviceStatus.DualRate;
                    else if (checkBox == checkBox_ArgfLatching) checkValue = (int)DeviceStatus.Argf;

                    checkBox.Checked = (deviceLatchingValue & checkValue) > 0;
                    return;
                default:
                    break;
            }

            // Reached only through a break, such as a missing mask setting. The box is both
            // unchecked and disabled. On the return paths the Enabled state is left for
            // ApplyAccessLevel to decide.
            checkBox.Checked = checkBox.Enabled = false;
        }

        /// <summary>
        /// Maps DPTAmbient to the maximum allowed on DPTPressure and writes it into that setting's
        /// IntMaxValue: 0 gives 0, 1 gives 100, 2 gives 200, 6 gives 600, and any other value gives
        /// 65535. It returns true for any nonzero unit; for example 2 sets a maximum of 200 and
        /// returns true. Neither setting is checked with Exists here, so callers check existence
        /// first.
        /// </summary>
        private bool UpdateDpsPressureIntMaxValue()
        {
            // Make sure the correct DPS Activation pressure unit and limits are set.
            int dpsActivationPressureUnit = TxSettingHelper.GetIntValue(Setting.DPTAmbient);
            bool dpsIsPresentOnHardware = dpsActivationPressureUnit != 0;
            TxSettingHelper.GetSetting(Setting.DPTPressure).IntMaxValue = dpsActivationPressureUnit switch
            {
                0 => 0,
                1 => 100,
                2 => 200,
                6 => 600,
                _ => 65535,
            };

            return dpsIsPresentOnHardware;
        }

        /// <summary>
        /// Returns 0 when DPTPressure is missing. Otherwise it refreshes the limit and returns it,
        /// ignoring the presence flag, so a DPTAmbient of 0 also yields 0.
        /// </summary>
        private int GetDpsActivationUpperLimit()
        {
            if (TxSettingHelper.Exists(Setting.DPTPressure) == false)
            {
                return 0;
            }

            _ = UpdateDpsPressureIntMaxValue();
            return TxSettingHelper.GetSetting(Setting.DPTPressure).IntMaxValue;
        }


        /// <summary>
        /// Re-applies the DPS limit after the unit or device type changes. Missing settings show
        /// "N/A" without writing the pressure. When the DPS reappears while the box still reads
        /// "N/A", the box and setting reset to 0. The Enabled state is left to
        /// UpdateDpsActivationLevelAccess.
        /// </summary>
        private void UpdateDpsActivationLevelForDeviceType()
        {
            // Make sure the correct DPS Activation pressure unit and limits are set.
            if ((TxSettingHelper.Exists(Setting.DPTPressure) == false) ||
                (TxSettingHelper.Exists(Setting.DPTAmbient) == false))
            {
                textBox_DpsActivationLevel.Text = "N/A";
                textBox_DpsActivationLevel.Enabled = false;
                return;
            }
            if (UpdateDpsPressureIntMaxValue() == false)
            {
                textBox_DpsActivationLevel.Text = "N/A";
                textBox_DpsActivationLevel.Enabled = false;
                TxSettingHelper.SetIntValue(Setting.DPTPressure, 0);
                return;
            }
            else if (textBox_DpsActivationLevel.Text == "N/A")
            {
                textBox_DpsActivationLevel.Text = "0";
                TxSettingHelper.SetIntValue(Setting.DPTPressure, 0);
            }

            int dpsActivationLevelMax = TxSettingHelper.GetSetting(Setting.DPTPressure).IntMaxValue;
            // Only the upper bound is applied, and only to numeric text. For example, with a
            // maximum of 100, a box reading "250" becomes "100" and DPTPressure is set to 100.
            // Text that does not parse is left untouched.
            if (int.TryParse(textBox_DpsActivationLevel.Text, out int dpsActivationLevelCurrent))
            {
                if (dpsActivationLevelCurrent > dpsActivationLevelMax)
                {
                    textBox_DpsActivationLevel.Text = dpsActivationLevelMax.ToString();
                    TxSettingHelper.SetIntValue(Setting.DPTPressure, dpsActivationLevelMax);
                }
            }
        }

        /// <summary>
        /// Blanks and disables every populated control, giving PopulateFormControls an empty
        /// starting point. Only the four listed labels lose their text; the other labels keep
        /// theirs until PopulateLabel rewrites them. It ends by resuming painting and refreshing,
        /// so the empty form is drawn once.
        /// </summary>
        private void ClearAllFormControls()
        {
            // Use native Windows messaging APIs to disable redrawing while updating the form (major performance boost)
            _ = SendMessage(Handle, WM_SETREDRAW, false, 0);
            foreach (Label label in mLabelList)
            {
                if (label.Name == "label_ModelNo" ||
                    label.Name == "label_FirmwareVersion" ||
                    label.Name == "label_SerialNo" ||
                    label.Name == "label_ConfigValue")
                {
                    label.Enabled = false;
                    label.Text = "";
                }
            }
            foreach (ComboBox comboBox in mComboBoxList)
            {
                comboBox.Enabled = false;
                // Clearing the items is required because PopulateComboBox appends with AddRange.
                comboBox.Items.Clear();
            }
            textBox_DpsActivationLevel.Enabled = false;
            textBox_DpsActivationLevel.Text = "";
            foreach (CheckBox checkBox in mCheckBoxList)
            {
                checkBox.Enabled = false;
                checkBox.Checked = false;
            }
            trackBar_OutputPowerSetting.Enabled = false;

            label_Range.Text = "";
            label_BatteryLifeRate2.Text = "";
            label_BatteryLifeRate1.Text = "";
            textBox_VBatResult.Text = "";

            ClearCharts();

            _ = SendMessage(Handle, WM_SETREDRAW, true, 0);
            Refresh();
        }

        /// <summary>
        /// Disables the same set of controls as ClearAllFormControls but keeps their values, so the
        /// last configuration stays readable while disconnected.
        /// </summary>
        private void DisableAllFormControls()
        {
            // Use native Windows messaging APIs to disable redrawing while updating the form (major performance boost)
            _ = SendMessage(Handle, WM_SETREDRAW, false, 0);
            foreach (Label label in mLabelList)
            {
                if (label.Name == "label_ModelNo" ||
                    label.Name == "label_FirmwareVersion" ||
                    label.Name == "label_SerialNo" ||
                    label.Name == "label_ConfigValue")
                {
                    label.Enabled = false;
                }
            }
            foreach (ComboBox comboBox in mComboBoxList)
            {
                comboBox.Enabled = false;
            }
            textBox_DpsActivationLevel.Enabled = false;
            foreach (CheckBox checkBox in mCheckBoxList)
            {
                checkBox.Enabled = false;
            }
            trackBar_OutputPowerSetting.Enabled = false;

            _ = SendMessage(Handle, WM_SETREDRAW, true, 0);
            Refresh();
        }

        /// <summary>
        /// Each teardown step is awaited in turn: heartbeat completion, the protocol disconnect,
        /// then each BLE control that reports a connection, and finally the disconnected view.
        /// </summary>
        private async Task DisconnectAsync()
        {
            // Update UI
            if (label_ConfigBanner.InvokeRequired)
            {
                // BeginInvoke only queues the banner update onto the UI thread and does not wait
                // for it, so the awaits below can start before the banner is drawn.
                _ = BeginInvoke(new MethodInvoker(() =>
                    {
                        label_ConfigBanner.ForeColor = InfoColor;
                        label_ConfigBanner.Text = "Disconnecting";
                    }
                ));
            }
            else
            {
                label_ConfigBanner.ForeColor = InfoColor;
                label_ConfigBanner.Text = "Disconnecting";
            }

            await HeartbeatServiceCompletion();

            await GlobalConfig.SerialProtocol.DisconnectTxAsync();

            /* Set TxIsConnected to false because it may not happen due to a race condition in
                * BLE protocol function BleWindowsHandler.DatReceived. The delegate called there 
                * might not have been completed before the BLE is disconnected. */
            GlobalConfig.TxIsConnected = false;

            // The two BLE controls are checked separately, and each one that reports a connection
            // is disconnected.
            if (bleDongleConnectionControl.ConnectedToBleDevice)
            {
                await bleDongleConnectionControl.DisconnectFromTxAsync();
            }

            if (bleWindowsConnectionControl.ConnectedToBleDevice)
            {
                await bleWindowsConnectionControl.DisconnectFromTxAsync();
            }

            await ShowTxDisconnectedFormAsync();
        }

        /// <summary>
        /// Opens the connected view. The custom value property list holds only Int settings, and
        /// for Modbus only those backed by holding registers. The list is cleared first so a
        /// reconnect does not duplicate entries. Entries follow the enumeration order of
        /// TxSettings.
        /// </summary>
        private void ShowTxConnectedForm()
        {
            // Show connection as disconnect button as active
            label_Range.Enabled = label_BatteryLifeRate1.Enabled = label_BatteryLifeRate2.Enabled = button_Disconnect.Enabled = true;
            label_ConnectionBanner.Text = "EMTx Connected";
            label_ConnectionBanner.ForeColor = PositiveColor;
            // The raw data and custom value groups open only for Debug, a strict
            // equality test, so higher levels do not get them.
            groupBox_LegacyTxData.Enabled = groupBox_ModbusTxData.Enabled = groupBox_AssignCustomValue.Enabled = mCurrentAccessLevel == AccessLevel.Debug;
            comboBox_CustomNewValueProperty.Items.Clear();
            foreach (KeyValuePair<string, ZenriNix.DataModels.TxSettingModel> item in GlobalConfig.ConnectedTx.TxSettings)
            {
                if (item.Value.SettingType == SettingType.Int)
                {
                    if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus && item.Value.RegisterType == RegisterType.HoldingRegister)
                    {
                        _ = comboBox_CustomNewValueProperty.Items.Add(item.Key);
                    }
                    else if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
                    {
                        _ = comboBox_CustomNewValueProperty.Items.Add(item.Key);
                    }
                }
            }
            // The value box is reset to "0" on every connection.
            textBox_CustomNewValue.Text = "0";

            ShowConfigPanel();
        }

        /// <summary>
        /// DisableAllFormControls leaves the buttons, range labels and raw-data groups alone, so
        /// they are switched off here before the connection panel is shown.
        /// </summary>
        private async Task ShowTxDisconnectedFormAsync()
        {
            DisableAllFormControls();

            // Disable disconnect button until a connection is made
            label_Range.Enabled = label_BatteryLifeRate1.Enabled = label_BatteryLifeRate2.Enabled = button_Disconnect.Enabled = button_Sync.Enabled = button_ReadBatteryVoltage.Enabled = groupBox_LegacyTxData.Enabled = groupBox_ModbusTxData.Enabled = groupBox_AssignCustomValue.Enabled = false;
            label_ConnectionBanner.Text = "Not Connected";
            label_ConnectionBanner.ForeColor = NegativeForegroundColor;
            await ShowConnectionPanelAsync();
        }

        /// <summary>
        /// Disables editing while an operation runs, without suspending redraw or refreshing, and
        /// keeps all values. Nothing here re-enables the controls.
        /// </summary>
        private void ShowBusyProcessingForm()
        {
            // Disable any controls that might interfere with workflow
            button_Disconnect.Enabled = button_Sync.Enabled = button_ReadBatteryVoltage.Enabled = label_ModelNo.Enabled = label_SerialNo.Enabled = label_FirmwareVersion.Enabled = label_ConfigValue.Enabled = trackBar_OutputPowerSetting.Enabled = false;
            foreach (ComboBox comboBox in mComboBoxList)
            {
                comboBox.Enabled = false;
            }
            textBox_DpsActivationLevel.Enabled = false;
            foreach (CheckBox checkBox in mCheckBoxList)
            {
                checkBox.Enabled = false;
            }
        }

        private void ShowSyncStatus()
        {
            // Update forces the banner to paint at once, even if the UI thread stays busy after
            // this call.
            if (TxSettingHelper.GetNumberOfSettingsUserHasChanged() > 0)
            {
                button_Sync.Enabled = true;

                label_ConfigBanner.ForeColor = NegativeForegroundColor;
                label_ConfigBanner.Text = "Configuration NOT Synced";
                label_ConfigBanner.Update();
            }
            else
            {
                button_Sync.Enabled = false;
                label_ConfigBanner.ForeColor = PositiveColor;
                label_ConfigBanner.Text = "Configuration Synced";
                label_ConfigBanner.Update();
            }
        }

        /// <summary>
        /// One check box drives the visibility of all eight rate-2 controls. The rate 1 chart takes
        /// half the panel height in dual mode and the full height otherwise.
        /// </summary>
        private void ShowDualRateMode()
        {
            // Toggle visibility of rate 2 pulse scheme controls
            label_LengthUnits.Visible = label_RateUnits.Visible = label_Rate1.Visible = label_Rate2.Visible = label_BatteryLifeRate2.Visible = comboBox_PulseLength2.Visible = comboBox_PulseRate2.Visible = chart_PulseScheme2.Visible = checkBox_EnableDualRate.Checked;

            if (checkBox_EnableDualRate.Checked)
            {
                // If dual mode is enabled then make the rate 1 chart half the height
                chart_PulseScheme1.Height = panel_PulseSchemes.Height / 2;

                // A BatteryLife[0] value of -1 means no battery life has been computed, so the
                // suffix and the recalculation are skipped.
                if (LifetimeRangeHelper.BatteryLife[0] != -1d)
                {
                    label_BatteryLifeRate1.Text += " (RATE 1)";
                    label_BatteryLifeRate1.ForeColor = BrandDarkBackground;

                    // Re-Calculate rate 1 and 2 battery life values
                    LifetimeRangeHelper.CalculateBatteryLife(trackBar_OutputPowerSetting.Value * 10);
                }
            }
            else
            {
                // Make the rate 1 chart full height again
                chart_PulseScheme1.Height = panel_PulseSchemes.Height;
                // Replace removes every " (RATE 1)" suffix when dual mode is switched off.
                label_BatteryLifeRate1.Text = label_BatteryLifeRate1.Text.Replace(" (RATE 1)", "");
                label_BatteryLifeRate1.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Each chart must contain a series named "Series1", because the Series indexer looks it up
        /// by name.
        /// </summary>
        private void ClearCharts()
        {
            chart_PulseScheme1.Series["Series1"].Points.Clear();
            chart_PulseScheme2.Series["Series1"].Points.Clear();
        }

        /// <summary>
        /// Shows the connection tab area by giving its table row a fixed 691-pixel height, hides
        /// the config and firmware panels, and then enables the interface for the currently
        /// selected tab.
        /// </summary>
        private async Task ShowConnectionPanelAsync()
        {
            // Reset the connection banner
            pictureBox_ConnectionBannerLeft.BackColor = label_ConnectionBanner.BackColor = pictureBox_ConnectionBannerRight.BackColor = BrandDarkBackground;

            // Find the row that holds the connection interface
            var connectionRow = tableLayoutPanel_MainView.GetRow(tabControl_CommsInterface);

            // Show the connection control
            tabControl_CommsInterface.Visible = true;
            tableLayoutPanel_MainView.RowStyles[connectionRow].SizeType = SizeType.Absolute;
            tableLayoutPanel_MainView.RowStyles[connectionRow].Height = 691;

            // Hide the config control
            HideConfigPanel();

            // Hide the firmware panel
            HideFirmwarePanel();

            // Enable the connection interface
            await EnableConnectionInterfaceAsync(tabControl_CommsInterface.SelectedIndex);
        }
    }
}
