/*
 * Runs the main window of a transmitter configuration tool. The constructor sizes the window, sets
 * its title, icons and tray notification, then gathers the combo boxes, check boxes and detail
 * labels from several layout panels into lists sorted by name. Three subscription properties keep
 * at most one asynchronous data handler attached, whether on the USB endcap serial port, the BLE
 * dongle or Windows BLE. Switching the app mode or the connection interface runs through those
 * properties. EnableConnectionInterfaceAsync picks an interface by index, terminates the others
 * and starts scanning or port listing. The #define makes the Debug.Print calls compile in every
 * build configuration, because Debug methods are conditional on the DEBUG symbol.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Deployment.Application;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using EMTxConfig.Properties;
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using HelperLibrary;
using HelperLibrary.EventArg;
using Microsoft.Win32;
using Debug = System.Diagnostics.Debug;
using Timer = System.Timers.Timer;

namespace EMTxConfig
{
    public partial class EMTxConfigForm : Form
    {
        /// <summary>
        /// Used both as the balloon tip title and as the tray icon's hover text.
        /// </summary>
        public const string AppName = "EMTx Config";

        private const int ActivationMethodsGroupBoxHeight = 210;
        /// <summary>
        /// The value 2 matches the USB endcap case in EnableConnectionInterfaceAsync.
        /// </summary>
        private readonly int _DefaultConnectionInterface = 2;

        /// <summary>
        /// Setting this true attaches the serial port handler and clears the two BLE flags, which
        /// detaches their handlers. The guards on the current state stop the handler from being
        /// added twice, which would make it fire twice per event, and stop a removal when nothing
        /// is attached.
        /// </summary>
        public bool SubscribedToUsbEndcapAsyncDataReceived
        {
            get => mSubscribedToUsbEndcapAsyncDataReceived;
            set
            {
                if (value && !mSubscribedToUsbEndcapAsyncDataReceived)
                {
                    mSubscribedToUsbEndcapAsyncDataReceived = true;
                    // Clearing the other flags cannot recurse back here: their false branch only
                    // detaches their own handler and never writes this property.
                    SubscribedToWindowsBleAsyncDataReceived = false;
                    SubscribedToBleDongleAsyncDataReceived = false;
                    SerialPortHelper.SerialPort.DataReceived += OnAsyncUsbEndcapDataReceived;
                }
                else if (!value && mSubscribedToUsbEndcapAsyncDataReceived)
                {
                    mSubscribedToUsbEndcapAsyncDataReceived = false;
                    SerialPortHelper.SerialPort.DataReceived -= OnAsyncUsbEndcapDataReceived;
                }
            }
        }

        /// <summary>
        /// Works the same way as the USB property, but for the dongle's DataReceived event. It
        /// shares OnAsyncBleDataReceived with the Windows BLE path, so the BLE handler cannot tell
        /// which source raised the event.
        /// </summary>
        public bool SubscribedToBleDongleAsyncDataReceived
        {
            get => mSubscribedToBleDongleAsyncDataReceived;
            set
            {
                if (value && !mSubscribedToBleDongleAsyncDataReceived)
                {
                    mSubscribedToBleDongleAsyncDataReceived = true;
                    SubscribedToUsbEndcapAsyncDataReceived = false;
                    SubscribedToWindowsBleAsyncDataReceived = false;
                    BluetoothInterface.DataReceived += OnAsyncBleDataReceived;
                }
                else if (!value && mSubscribedToBleDongleAsyncDataReceived)
                {
                    mSubscribedToBleDongleAsyncDataReceived = false;
                    BluetoothInterface.DataReceived -= OnAsyncBleDataReceived;
                }
            }
        }

        /// <summary>
        /// Same pattern for the Windows BLE connector. Turning it on clears the USB and dongle
        /// flags, so only one source feeds data at a time.
        /// </summary>
        public bool SubscribedToWindowsBleAsyncDataReceived
        {
            get => mSubscribedToWindowsBleAsyncDataReceived;
            set
            {
                if (value && !mSubscribedToWindowsBleAsyncDataReceived)
                {
                    mSubscribedToWindowsBleAsyncDataReceived = true;
                    SubscribedToUsbEndcapAsyncDataReceived = false;
                    SubscribedToBleDongleAsyncDataReceived = false;
                    WindowsBleConnector.DataReceived += OnAsyncBleDataReceived;
                }
                else if (!value && mSubscribedToWindowsBleAsyncDataReceived)
                {
                    mSubscribedToWindowsBleAsyncDataReceived = false;
                    WindowsBleConnector.DataReceived -= OnAsyncBleDataReceived;
                }
            }
        }

        private bool mDpsActivationValidationPending = false;
        private bool mDpsActivationIsValidating = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created controls. The constructor collects the combo boxes and check boxes from
        /// some of these panels, and the labels from the details panel, into name-sorted lists.
        /// </summary>
        private GroupBox groupBox_AdvancedSettings;
        private TextBox textBox_DebugRxData;
        private Button button_LegacyTxSend;
        private TextBox textBox_LegacyTxData;
        private Label label17;
        private ComboBox comboBox_PowerMode;
        private ComboBox comboBox_PHystLower2;
        private ComboBox comboBox_PHystUpper2;
        private ComboBox comboBox_PHystLower1;
        private ComboBox comboBox_PHystUpper1;
        private ComboBox comboBox_PHystLower0;
        private ComboBox comboBox_PHystUpper0;
        private ComboBox comboBox_OffTime2;
        private ComboBox comboBox_OffTime1;
        private ComboBox comboBox_OnCycles1;
        private Label label27;
        private Label label28;
        private Label label5;
        private TextBox textBox_VBatResult;
        private GroupBox groupBox_DebugOutput;
        private GroupBox groupBox_LegacyTxData;
        private Label label36;
        private ComboBox comboBox_OnCycles2;
        private Button button_ClearRxData;
        private Label label_PHystLower2;
        private Label label_PHystUpper2;
        private Label label_PHystLower1;
        private Label label_PHystUpper1;
        private Label label_PHystLower0;
        private Label label_PHystUpper0;
        private CheckBox checkBox_EnableHeartbeatData;
        private GroupBox groupBox_ModbusTxData;
        private Label label59;
        private TextBox textBox_ModbusTxSlaveAddress;
        private Label label58;
        private Label label55;
        private TextBox textBox_ModbusTxAddress;
        private Button button_ModbusTxSend;
        private TextBox textBox_ModbusTxQtyValue;
        private Label label56;
        private TextBox textBox_ModbusTxFunctionCode;
        private Label label64;
        private Label label63;
        private Label label62;
        private GroupBox groupBox_AssignCustomValue;
        private ComboBox comboBox_CustomNewValueProperty;
        private TextBox textBox_CustomNewValue;
        private Button button_SetCustomNewValue;
        private TableLayoutPanel tableLayoutPanel_AdvancedSettings;
        private ComboBox comboBox_BatteryCutoff;
        private Label label24;
        private Label label19;
        private ComboBox comboBox_CurrentLimit;
        private TextBox textBox_Password;
        private TableLayoutPanel tableLayoutPanel_ConfigPanel;
        private GroupBox groupBox_Details;
        private TableLayoutPanel tableLayoutPanel_Details;
        private Label label_ConfigValueLabel;
        private Label label_ConfigValue;
        private Label label_SerialNoLabel;
        private Label label_SerialNo;
        private Label label_ModelNo;
        private Label label_1;
        private Label label_3;
        private Label label_FirmwareVersion;
        private GroupBox groupBox_PowerSetting;
        private TableLayoutPanel tableLayoutPanel_PowerSetting;
        private Label label_BatteryLifeRate2;
        private Label label_BatteryLifeRate1;
        private TrackBar trackBar_OutputPowerSetting;
        private Label label_Min;
        private Label label_Max;
        private Label label_RangeLabel;
        private Label label_BatteryLifeLabel;
        private Label label_Range;
        private TableLayoutPanel tableLayoutPanel_ConfigButtons;
        private Button button_Sync;
        private Button button_Disconnect;
        private GroupBox groupBox_PulseSettings;
        private TableLayoutPanel tableLayoutPanel_PulseSettings;
        private Panel panel1;
        private Label label11;
        private Button button_ZoomIn;
        private Label label_ChartTime;
        private Button button_ZoomOut;
        private Label label15;
        private Label label_PulseRate1;
        private Label label4;
        private ComboBox comboBox_Frequency;
        private CheckBox checkBox_EnableDualRate;
        private Panel panel_PulseSchemes;
        private Chart chart_PulseScheme2;
        private Chart chart_PulseScheme1;
        private Label label18;
        private Label label_LengthUnits;
        private Label label_Rate1;
        private Label label_RateUnits;
        private ComboBox comboBox_PulseRate1;
        private ComboBox comboBox_PulseLength2;
        private ComboBox comboBox_PulseLength1;
        private Label label13;
        private Label label12;
        private Label label_Rate2;
        private ComboBox comboBox_PulseRate2;
        private TableLayoutPanel tableLayoutPanel_ConnectionBanner;
        private PictureBox pictureBox_ConnectionBannerRight;
        private PictureBox pictureBox_ConnectionBannerLeft;
        private Label label_ConnectionBanner;
        private TableLayoutPanel tableLayoutPanel_ConfigBanner;
        private PictureBox pictureBox_ConfigBannerRight;
        private PictureBox pictureBox_ConfigBannerLeft;
        private Label label_ConfigBanner;
        private TabControl tabControl_CommsInterface;
        private TabPage tabPage_WindowsBLE;
        private BleWindowsConnectionControl bleWindowsConnectionControl;
        private TabPage tabPage_DongleBLE;
        private BleDongleConnectionControl bleDongleConnectionControl;
        private TabPage tabPage_UsbEndcap;
        private UsbConnectionControl usbConnectionControl;
        private TableLayoutPanel tableLayoutPanel_FirmwareBanner;
        private PictureBox pictureBox_FirmwareBannerRight;
        private Label label_FirmwareBanner;
        private PictureBox pictureBox_FirmwareBannerLeft;
        private TableLayoutPanel tableLayoutPanel_MainView;
        private TableLayoutPanel tableLayoutPanel_MainButtons;
        private PictureBox pictureBox_ScreenCaptureButton;
        private PictureBox pictureBox_ScreenCaptureFolderButton;
        private PictureBox pictureBox_FirmwareModeButton;
        private PictureBox pictureBox_ConfigModeButton;
        private FirmwareUploadControl firmwareUploadControl;
        private TableLayoutPanel tableLayoutPanel_AppBanner;
        private PictureBox pictureBox_AppBanner;
        private Label label_ConfigModeButton;
        private Label label_FirmwareModeButton;
        private Button button_ReadBatteryVoltage;
        private TableLayoutPanel tableLayoutPanel_CheckBoxes;
        private Label label20;
        private Label label2;
        private Label label3;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label1;
        private Label label10;
        private CheckBox checkBox_MechanicalPsFitted;
        private CheckBox checkBox_DigitalPsFitted;
        private CheckBox checkBox_MagneticFitted;
        private CheckBox checkBox_SaltWaterFitted;
        private CheckBox checkBox_BwgpFitted;
        private CheckBox checkBox_DualRateFitted;
        private CheckBox checkBox_ArgfFitted;
        private Label label_PowerPercentage;
        private Label label26;
        private Label label_BootloaderVersion;
        private Label label_AppBanner;
        private GroupBox groupBox_ActivationMethods;
        private TableLayoutPanel tableLayoutPanel_ActivationMethods;
        private Label label9;
        private CheckBox checkBox_DigitalPsEnabled;
        private ComboBox comboBox_DeviceTypes;
        private Label label23;
        private Label label25;
        private Label label29;
        private CheckBox checkBox_MechanicalPsEnabled;
        private Label label30;
        private CheckBox checkBox_MagneticEnabled;
        private Label label31;
        private Label label32;
        private CheckBox checkBox_SaltWaterEnabled;
        private Label label33;
        private CheckBox checkBox_BwgpEnabled;
        private Label label34;
        private CheckBox checkBox_ArgfEnabled;
        private Label label35;
        private CheckBox checkBox_DualRateEnabled;
        private Label label16;
        private Label label14;
        private ComboBox comboBox_SwitchOnDelay;
        private Label label37;
        private Label label21;
        private CheckBox checkBox_MechanicalPsLatching;
        private CheckBox checkBox_DigitalPsLatching;
        private CheckBox checkBox_MagneticLatching;
        private CheckBox checkBox_SaltWaterLatching;
        private CheckBox checkBox_DualRateLatching;
        private CheckBox checkBox_BwgpLatching;
        private CheckBox checkBox_ArgfLatching;
        private TextBox textBox_DpsActivationLevel;

        public EMTxConfigForm()
        {
            // Must run before any line below, because every control reference stays null until the
            // designer code has created it.
            InitializeComponent();
            SetAddRemoveProgramsIcon();

            Height = _FormHeight;
            Width = _StandardFormWidth;
            Text = AppTitle + @" | transmitter-config.example";
            Icon = Resources.IK_Rallato_Logo;

            // mNotification is used by the static DisplayNotification. It has to be visible, or
            // balloon tips are not shown.
            mNotification.Icon = Resources.IK_Rallato_Logo;
            mNotification.Text = AppName;
            mNotification.Visible = true;

            // Controls only holds the panel's direct children, so a combo box nested inside
            // another container on these panels is not collected.
            mComboBoxList.AddRange(tableLayoutPanel_PowerSetting.Controls.OfType<ComboBox>());
            mComboBoxList.AddRange(tableLayoutPanel_PulseSettings.Controls.OfType<ComboBox>());
            mComboBoxList.AddRange(tableLayoutPanel_AdvancedSettings.Controls.OfType<ComboBox>());
            mComboBoxList.AddRange(tableLayoutPanel_ActivationMethods.Controls.OfType<ComboBox>());

            // Check boxes come from the fitted-options panel and the activation methods panel, in
            // that order, before sorting.
            mCheckBoxList.AddRange(tableLayoutPanel_CheckBoxes.Controls.OfType<CheckBox>());
            mCheckBoxList.AddRange(tableLayoutPanel_ActivationMethods.Controls.OfType<CheckBox>());

            mLabelList.AddRange(tableLayoutPanel_Details.Controls.OfType<Label>());

            // Sorting by Name gives a fixed order that does not depend on the designer's add
            // order. For example, comboBox_OffTime1 comes before comboBox_OffTime2. CompareTo here
            // is a culture-aware comparison.
            mComboBoxList.Sort((a, b) => a.Name.CompareTo(b.Name));
            mCheckBoxList.Sort((a, b) => a.Name.CompareTo(b.Name));
            mLabelList.Sort((a, b) => a.Name.CompareTo(b.Name));
        }

        /// <summary>
        /// Win32 SendMessage, with wParam marshalled as a bool for messages that take a true/false
        /// flag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        public static void DisplayNotification(string message)
        {
            // The 2000 ms timeout is only a request, since the shell decides how long the balloon
            // actually stays up.
            mNotification.ShowBalloonTip(2000, AppName, message, ToolTipIcon.None);
        }

        /// <summary>
        /// On the first run of a ClickOnce deployment, finds the current user's uninstall entry
        /// whose DisplayName equals the assembly name and points its DisplayIcon at AppIconFile.
        /// Any failure is printed and swallowed.
        /// </summary>
        private static void SetAddRemoveProgramsIcon()
        {
            // CurrentDeployment throws when the app is not network-deployed, for example when it
            // is started directly. The catch below absorbs this, so the method then does nothing.
            try
            {
                // Only set icon on installation, e.g. the registry settings are still missing.
                if (ApplicationDeployment.CurrentDeployment.IsFirstRun)
                {
                    // Without the icon file there is nothing to register, so the method returns
                    // before touching the registry.
                    if (!File.Exists(AppIconFile))
                    {
                        var message = $@"We could not find the application icon.";
                        Debug.Print(message);
                        return;
                    }

                    // Look for the correct uninstall registry key.
                    using var uninstallRegistryKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                    // If the uninstall key cannot be opened, this call throws and the catch block
                    // handles it.
                    var registryKeyNames = uninstallRegistryKey.GetSubKeyNames();
                    foreach (var registryKeyName in registryKeyNames)
                    {
                        // The entry is opened writable because SetValue below needs write access.
                        using var uninstallEntry = uninstallRegistryKey.OpenSubKey(registryKeyName, true);
                        var displayNameEntry = uninstallEntry.GetValue("DisplayName");
                        var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                        // The match is an exact, case-sensitive string equality against the
                        // assembly's simple name.
                        if (displayNameEntry != null && displayNameEntry.ToString() == assemblyName)
                        {
                            uninstallEntry.SetValue("DisplayIcon", AppIconFile);
                            // Only the first matching entry is updated. Any later entries with the
                            // same display name keep their old icon.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is only printed to debug output. The user sees nothing and
                // startup continues.
                var message = $"We could not properly setup the application icons.\n\n{ex.Message}";
                Debug.Print(message);
            }
        }

        /// <summary>
        /// Stops the heartbeat timer, then waits for mWaitHandle on a thread-pool thread so the UI
        /// thread is not blocked. WaitOne has no timeout, so the returned task completes only once
        /// the handle is signalled.
        /// </summary>
        private async Task HeartbeatServiceCompletion()
        {
            mHeartbeatTimer.Stop();
            await Task.Run(() => { mWaitHandle.WaitOne(); });
            // The timer is stopped again after the wait, so it is left stopped even if it was
            // started while the wait was running.
            mHeartbeatTimer.Stop();
        }

        /// <summary>
        /// Maps the current connection interface to its subscription property. Each setter detaches
        /// the other two handlers, and an interface value with no case leaves all subscriptions
        /// unchanged.
        /// </summary>
        private void SubscribeToDataEvent()
        {
            switch (GlobalConfig.ConnectionInterface)
            {
                case ConnectionType.WindowsBle:
                    SubscribedToWindowsBleAsyncDataReceived = true;
                    break;

                case ConnectionType.DongleBle:
                    SubscribedToBleDongleAsyncDataReceived = true;
                    break;

                case ConnectionType.UsbEndcap:
                    SubscribedToUsbEndcapAsyncDataReceived = true;
                    break;
            }
        }

        /// <summary>
        /// Clears all three flags. Each setter does nothing when its flag is already false, so this
        /// can be called when nothing is attached.
        /// </summary>
        private void UnsubscribeFromDataEvent()
        {
            SubscribedToWindowsBleAsyncDataReceived = false;
            SubscribedToBleDongleAsyncDataReceived = false;
            SubscribedToUsbEndcapAsyncDataReceived = false;
        }

        /// <summary>
        /// Config mode passes through SwitchConnectionInterface. Firmware update mode detaches
        /// every data handler, so no config data handler stays attached while that mode is active.
        /// The active mode's button and label get BrandSecondary, and the other mode's get the dark
        /// background.
        /// </summary>
        private void SwitchAppMode()
        {
            switch (GlobalConfig.AppMode)
            {
                case AppMode.Config:
                    SwitchConnectionInterface();
                    pictureBox_ConfigModeButton.BackColor = label_ConfigModeButton.BackColor = BrandSecondary;
                    pictureBox_FirmwareModeButton.BackColor = label_FirmwareModeButton.BackColor = BrandDarkBackground;
                    break;

                case AppMode.FirmwareUpdate:
                    UnsubscribeFromDataEvent();
                    pictureBox_ConfigModeButton.BackColor = label_ConfigModeButton.BackColor = BrandDarkBackground;
                    pictureBox_FirmwareModeButton.BackColor = label_FirmwareModeButton.BackColor = BrandSecondary;
                    break;
            }
        }

        private void SwitchConnectionInterface()
        {
            // This ensures that the serial port is disconnected if the
            // previous config mode was having a valid connection.
            UnsubscribeFromDataEvent();
            // Only the USB endcap is resubscribed straight away; the BLE interfaces stay
            // unsubscribed here.
            if (GlobalConfig.AppMode == AppMode.Config && GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap)
            {
                SubscribeToDataEvent();
            }
        }

        /// <summary>
        /// Index 0 selects Windows BLE, 1 the BLE dongle and 2 the USB endcap, and any other value
        /// does nothing. The other interfaces are terminated only when the selection actually
        /// changes. Scanning or COM port listing runs on every call, even when the interface is
        /// already selected.
        /// </summary>
        private async Task EnableConnectionInterfaceAsync(int connectionInterface)
        {
            switch (connectionInterface)
            {
                case 0:
                    if (GlobalConfig.ConnectionInterface != ConnectionType.WindowsBle)
                    {
                        GlobalConfig.ConnectionInterface = ConnectionType.WindowsBle;
                        bleDongleConnectionControl.TerminateInterfaceAsync();
                        usbConnectionControl.TerminateInterface();
                    }
                    await bleWindowsConnectionControl.StartScanningAsync();
                    break;

                case 1:
                    if (GlobalConfig.ConnectionInterface != ConnectionType.DongleBle)
                    {
                        GlobalConfig.ConnectionInterface = ConnectionType.DongleBle;
                        bleWindowsConnectionControl.TerminateInterfaceAsync();
                        usbConnectionControl.TerminateInterface();
                    }
                    await bleDongleConnectionControl.StartScanningAsync();
                    break;

                case 2:
                    if (GlobalConfig.ConnectionInterface != ConnectionType.UsbEndcap)
                    {
                        GlobalConfig.ConnectionInterface = ConnectionType.UsbEndcap;
                        bleDongleConnectionControl.TerminateInterfaceAsync();
                        bleWindowsConnectionControl.TerminateInterfaceAsync();
                    }
                    // For the USB endcap this lists COM ports rather than scanning, and the call
                    // is awaited before the method returns.
                    await usbConnectionControl.GetComPorts();
                    break;
            }
        }

        private void InitialiseAppColours()
        {
            // A chained assignment gives every listed property the right-most value,
            // BrandDarkBackground. label_Rate1's fore colour is set again below to ColorRate1, and
            // that is the value that remains.
            tableLayoutPanel_AppBanner.BackColor = label_AppBanner.BackColor = pictureBox_AppBanner.BackColor =
            tableLayoutPanel_MainButtons.BackColor = pictureBox_ConfigModeButton.BackColor = pictureBox_FirmwareModeButton.BackColor =
            pictureBox_ScreenCaptureButton.BackColor = pictureBox_ScreenCaptureFolderButton.BackColor =
            textBox_Password.BackColor =

            pictureBox_ConnectionBannerLeft.BackColor = pictureBox_ConnectionBannerRight.BackColor = label_ConnectionBanner.BackColor =
            pictureBox_ConfigBannerLeft.BackColor = pictureBox_ConfigBannerRight.BackColor = label_ConfigBanner.BackColor =
            pictureBox_FirmwareBannerLeft.BackColor = pictureBox_FirmwareBannerRight.BackColor = label_FirmwareBanner.BackColor = label_Rate1.ForeColor = BrandDarkBackground;

            // Banner text uses NegativeForegroundColor so it stands out on the dark banner
            // background.
            label_ConnectionBanner.ForeColor = label_ConfigBanner.ForeColor = label_FirmwareBanner.ForeColor = NegativeForegroundColor;
            label_AppBanner.ForeColor = label_ConfigModeButton.ForeColor = label_FirmwareModeButton.ForeColor = Color.White;

            // Each rate's label, battery-life label and chart series share one colour, linking
            // scheme 1 and scheme 2 visually across the form. Series[0] throws if a chart has no
            // series.
            label_Rate1.ForeColor = label_BatteryLifeRate1.ForeColor = chart_PulseScheme1.Series[0].Color = ColorRate1;
            label_Rate2.ForeColor = label_BatteryLifeRate2.ForeColor = chart_PulseScheme2.Series[0].Color = ColorRate2;
        }

        private void InitialiseToolTips()
        {
            // Delays are in milliseconds: a tip shows after 1000 ms of hovering, stays for 5000 ms
            // and reappears after 500 ms when moving between controls. ShowAlways also shows tips
            // when the form is not the active window.
            mToolTip.AutoPopDelay = 5000;
            mToolTip.InitialDelay = 1000;
            mToolTip.ReshowDelay = 500;
            mToolTip.ShowAlways = true;

            // Each icon and its caption get the same text, so hovering over either one shows the
            // tip.
            mToolTip.SetToolTip(pictureBox_ConfigModeButton, "Enable Configuration mode");
            mToolTip.SetToolTip(label_ConfigModeButton, "Enable Configuration mode");

            mToolTip.SetToolTip(pictureBox_FirmwareModeButton, "Enable Firmware Update mode");
            mToolTip.SetToolTip(label_FirmwareModeButton, "Enable Firmware Update mode");

            mToolTip.SetToolTip(pictureBox_ScreenCaptureButton, "Take screenshot");
            mToolTip.SetToolTip(pictureBox_ScreenCaptureFolderButton, "Choose screenshot save location");

            mToolTip.SetToolTip(textBox_Password, "Password");

            mToolTip.SetToolTip(label_ConnectionBanner, "Transmitter connection status");
            mToolTip.SetToolTip(pictureBox_ConnectionBannerLeft, "Transmitter connection status");
            mToolTip.SetToolTip(pictureBox_ConnectionBannerRight, "Transmitter connection status");

            mToolTip.SetToolTip(label_ConfigBanner, "Configuration synchronisation status");
            mToolTip.SetToolTip(pictureBox_ConfigBannerLeft, "Configuration synchronisation status");
            mToolTip.SetToolTip(pictureBox_ConfigBannerRight, "Configuration synchronisation status");

            mToolTip.SetToolTip(label_FirmwareBanner, "Firmware Update mode active");
            mToolTip.SetToolTip(pictureBox_FirmwareBannerLeft, "Firmware Update mode active");
            mToolTip.SetToolTip(pictureBox_FirmwareBannerRight, "Firmware Update mode active");
        }

        /// <summary>
        /// Keeps a scheme's pulse length box in step with its pulse rate. Only schemes 1 and 2 are
        /// handled, and anything else returns at once. Passing applyNow as false lets a caller
        /// update several boxes before running ApplyAccessLevel once.
        /// </summary>
        private void HandlePulseLengthVisibility(int pulseScheme, bool applyNow = true)
        {
            if (pulseScheme != 1 && pulseScheme != 2) return;

            var pulseRateCombo = pulseScheme == 1 ? comboBox_PulseRate1 : comboBox_PulseRate2;
            var pulseLengthCombo = pulseScheme == 1 ? comboBox_PulseLength1 : comboBox_PulseLength2;
            var settingKey = pulseScheme == 1 ? "PulseLength1" : "PulseLength2";

            // Rate index 0 means the pulse length does not apply. For example, with
            // comboBox_PulseRate1 at index 0, comboBox_PulseLength1 is disabled and shows only
            // N/A.
            if (pulseRateCombo.SelectedIndex == 0)
            {
                pulseLengthCombo.Enabled = false;
                // Clearing first leaves exactly one item, so index 0 is valid. Setting
                // SelectedIndex raises SelectedIndexChanged, so any handlers on the box run here.
                pulseLengthCombo.Items.Clear();
                pulseLengthCombo.Items.Add("N/A");
                pulseLengthCombo.SelectedIndex = 0;
                if (applyNow) ApplyAccessLevel(true);
            }
            else if (!pulseLengthCombo.Enabled)
            {
                pulseLengthCombo.Items.Clear();
                PopulateComboBox(pulseLengthCombo);
                // Restores the index stored for PulseLength1 or PulseLength2. That index must fall
                // within the freshly populated items, or setting SelectedIndex throws.
                pulseLengthCombo.SelectedIndex = TxSettingHelper.GetSetting(settingKey).SelectedIndexOfValue;
                if (applyNow) ApplyAccessLevel(true);
            }
        }
    }
}
