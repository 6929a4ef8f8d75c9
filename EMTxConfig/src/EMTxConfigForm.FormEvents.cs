/*
 * Handles the form's events: identifying a transmitter from serial text, wiring and unwiring every
 * event subscription, and responding to settings, diagnostic and key-press input. A USB endcap
 * reply is trimmed, matched against legacy prompts or parsed as a MODBUS identity, and the chosen
 * transmitter and protocol are stored together in GlobalConfig before NewTransmitterConnected is
 * raised. Load subscribes the handlers, sets AppMode to start the mode sequence and restores saved
 * UI choices. Closing runs in two passes: the first cancels the close, awaits the async teardown
 * in a fixed order, then sets mFormReadyToClose and calls Close again. The handlers share state
 * through GlobalConfig, Settings.Default, mHeartbeatTimer and mCurrentAccessLevel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Deployment.Application;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

using EMTxConfig.Properties;

using ZenriNix;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;
using ZenriNix.Helpers;
using ZenriNix.Helpers.HelpForms;
using ZenriNix.Helpers.PulseChartHelp;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Helpers.LifetimeRangeHelp;

using HelperLibrary;
using HelperLibrary.EventArg;

namespace EMTxConfig
{
    public partial class EMTxConfigForm : Form
    {
        //###########################################################################
        #region Event Functions
        //###########################################################################

        /// <summary>   
        /// Asynchronously reads a string from the physical serial com port. 
        /// Use this only to read the MODBUS address from EMT1 when doing
        /// an initial connect.
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAsyncUsbEndcapDataReceived(object sender, EventArgs e)
        {
            // Takes whatever serial text SerialPortHelper has buffered. The rest of the method
            // trims and matches it, so a reply split across two DataReceived events will not match
            // on either one.
            string message = SerialPortHelper.CaptureAsyncSerialData();

            // let's remove all noise from the beginning of the string so that
            // OEM tags can be identified and whole strings extracted.
            if (message.Contains('@')) // OEM tag was found
            {
                // Keeps only the text after the last '@', so any earlier tags and noise are
                // dropped too. For example "xx@\nEMTx20X-AA3S>" has its last '@' at index 2, so
                // Remove(0, 3) leaves "\nEMTx20X-AA3S>". Text with no '@' is kept whole.
                message = message.Remove(0, message.LastIndexOf('@') + 1); // remove entire string up to the char
            }

            // lets parse the message
            if (message.Contains("EMTx"))
            {
                // Legacy prompts must match exactly, including the leading newline and the
                // trailing '>'. The two legacy cases differ only in the case of the last letter.
                // Text without "EMTx" is ignored silently, with no state change and no error box.
                switch (message)
                {
                    // Legacy dongle mode
                    case "\nEMTx20X-AA3S>":
                        // The legacy transmitter and its protocol are set as a pair, because later
                        // code talks through GlobalConfig.SerialProtocol.
                        Debug.Print("*** LegacyEMTx20 Connected ***");
                        GlobalConfig.ConnectedTx = new LegacyEMTx20();
                        GlobalConfig.SerialProtocol = new LegacyProtocol();
                        break;

                    // Legacy2 Mode
                    case "\nEMTx20X-AA3s>":
                        // Lower-case final 's' selects the second legacy variant and its matching
                        // protocol.
                        Debug.Print("*** Legacy2EMTx20 Connected ***");
                        GlobalConfig.ConnectedTx = new Legacy2EMTx20();
                        GlobalConfig.SerialProtocol = new Legacy2Protocol();
                        break;

                    // Any other text containing "EMTx" is treated as a MODBUS identity string and
                    // handed to TxId to parse.
                    default:

                        // MODBUS mode
                        var txId = new TxId(message);

                        // A null Id means the parse failed. Returning here leaves
                        // GlobalConfig.ConnectedTx and TxIsConnected exactly as they were before
                        // the reply arrived.
                        if (txId.Id == null)
                        {
                            MessageBoxHelper.ShowError("Failed to parse MODBUS address.\n\nPlease try again.");
                            return; // Connection Error
                        }

                        // ModbusApi is pointed at this form's serial port helper before any MODBUS
                        // request can go out.
                        ModbusApi.HardwareIO = mSerialPortHelper;

                        // An Id other than the two known ones yields null. That null drops into
                        // the "not supported" branch below.
                        GlobalConfig.ConnectedTx = txId.Id switch
                        {
                            "MB_EMTx" => new MB_EMTx20(),
                            "MB2_EMTx20" => new MB2_EMTx20(),
                            _ => default
                        };

                        // The two MODBUS variants differ only in the third constructor argument.
                        // The slave address comes from the parsed TxId. An unknown Id gives a null
                        // protocol, matching the null transmitter above.
                        GlobalConfig.SerialProtocol = txId.Id switch
                        {
                            "MB_EMTx" => new ModbusProtocol(txId.Address, 16, 18, 31),
                            "MB2_EMTx20" => new ModbusProtocol(txId.Address, 16, 26, 31),
                            _ => default
                        };

                        // The debug print runs only for a recognised Id, so an unknown one is
                        // reported solely through the error box below.
                        if (GlobalConfig.ConnectedTx != null)
                            Debug.Print($"*** {txId.Id} Connected ***");
                        break;
                }

                // ConnectedTx is null only for an unknown MODBUS Id, because the legacy cases
                // always set it.
                if (GlobalConfig.ConnectedTx != null)
                {
                    // TxIsConnected is set before the event is raised, so subscribers already see
                    // the connected state.
                    GlobalConfig.TxIsConnected = true; // Connection Success
                    OnNewTransmitterConnected(new EventArgs());
                }
                else
                {
                    // An unrecognised transmitter leaves the app disconnected. The user is told to
                    // update the application.
                    GlobalConfig.TxIsConnected = false;
                    MessageBoxHelper.ShowError("3. Transmitter not supported.\n\nPlease install the latest version of EMTx Config application.");
                    return;
                }
            }
        }

        /// <summary>
        /// Subscribed to Protocol.SerialError in Load. It shows the protocol's message with a reset
        /// instruction appended.
        /// </summary>
        private void DisplayErrorMessageBox(object sender, StringEventArgs e)
        {
            MessageBoxHelper.ShowError(e.Value + "\n\nPlease reset transmitter.");
        }

        //###########################################################################

        private async void HeartbeatTimer_Elapsed(object sender, EventArgs e)
        {
            // Only MODBUS transmitters are polled. Load sets AutoReset to false, so each Elapsed
            // fires once and another tick needs mHeartbeatTimer.Start(), as
            // Button_ModbusTxSend_Click does.
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
                await GetVBatAsync();
        }

        //###########################################################################

        private async void EMTxConfigForm_Load(object sender, EventArgs e)
        {

            // Initialised first, so any handler subscribed below that shows an error box can use
            // it.
            MessageBoxHelper.Initialize(this);

            // Applies to all apps
            mHeartbeatTimer.Elapsed += HeartbeatTimer_Elapsed;
            // Every subscription in this block has a matching removal in
            // EMTxConfigForm_FormClosing. A handler added here needs its removal added there too.
            Protocol.SerialError += DisplayErrorMessageBox;
            Protocol.NewSerialDataReceived += UpdateDebugTextBox;
            ModbusMessageProvider.NewTxRxData += UpdateDebugTextBox;
            SerialPortHelperMessageProvider.NewTxRxData += UpdateDebugTextBox;
            NewTransmitterConnected += NewTxConnected;
            PulseChartHelper.ChartDataReady += ChartUpdated;
            LifetimeRangeHelper.BatteryLifeUpdated += BatteryLifeUpdated;

            FirmwareUploadControl.TxConnected += FirmwareUpload_TxConnected;
            FirmwareUploadControl.TxDisconnected += FirmwareUpload_TxDisconnected;
            FirmwareUploadControl.DataTxdOrRxd += UpdateDebugTextBox;

            // Both BLE connection controls share the same connected and timed-out handlers, so
            // either interface leads into the same connection path.
            BleDongleConnectionControl.TxConnected += NewBleTxConnected;
            BleDongleConnectionControl.ConnectionTimedOut += BleConnectionTimedOut;

            BleWindowsConnectionControl.TxConnected += NewBleTxConnected;
            BleWindowsConnectionControl.ConnectionTimedOut += BleConnectionTimedOut;

            GlobalConfig.TxConnected += GlobalConfig_TxConnected;
            GlobalConfig.AppModeChanged += AppModeChanged;
            GlobalConfig.ConnectionInterfaceChanged += ConnectionInterfaceChanged;

            // Colours and tooltips are set before AppMode is assigned, so the mode change below
            // runs against a styled form.
            InitialiseAppColours();
            InitialiseToolTips();

            // Assigning AppMode raises AppModeChanged. That is why the subscriptions above must
            // come first, or the start-up sequence would not run.
            GlobalConfig.AppMode = AppMode.Config; // Must initialise app mode to kick start sequence. don't do this in the designer

            // Note: This line of code must be after the appmode has been initialised.
            //       the right panel is only visible in Legacy apps. so this is another
            //       work around to remove the panel on app start-up rather than after
            //       app mode has been initialised.
            label_Range.Visible = label_RangeLabel.Visible = false; // only visible in legacy apps

            // hide controls from view, but keep the real estate.
            int i = tableLayoutPanel_PowerSetting.GetRow(label_Range);
            // The row is shrunk to a fixed 7 pixels rather than removed, so the layout keeps a
            // small gap where the range labels sat.
            tableLayoutPanel_PowerSetting.RowStyles[i].SizeType = SizeType.Absolute;
            tableLayoutPanel_PowerSetting.RowStyles[i].Height = 7;

            // Sizes the chart to fill its panel.
            chart_PulseScheme1.Height = panel_PulseSchemes.Height;

            // Shows the current chart window in seconds, matching what the zoom buttons later
            // display.
            label_ChartTime.Text = $"{PulseChartHelper.ChartTime}s";

            // Restores the last stored password text from the user settings.
            textBox_Password.Text = Settings.Default.Password;

            // Tab index mapping: 0 is BLE Windows, 1 is BLE Dongle and 2 is USB Endcap. An empty
            // or unrecognised stored value falls back to _DefaultConnectionInterface.
            switch (Settings.Default.PreviousConnectionInterface)
            {
                case "BLE Windows":
                    tabControl_CommsInterface.SelectTab(0);
                    break;

                case "BLE Dongle":
                    tabControl_CommsInterface.SelectTab(1);
                    break;

                case "USB Endcap":
                    tabControl_CommsInterface.SelectTab(2);
                    break;

                default:
                    tabControl_CommsInterface.SelectTab(_DefaultConnectionInterface);
                    break;
            }

            // Subscribed only after the tab has been restored, so restoring it does not run the
            // change handler.
            tabControl_CommsInterface.SelectedIndexChanged += TabControl_CommsInterface_SelectedIndexChanged;

            // The checkbox state is restored before its handler is attached, for the same reason
            // as the tab control above.
            checkBox_EnableHeartbeatData.Checked = Settings.Default.ShowHeartbeat;
            checkBox_EnableHeartbeatData.CheckedChanged += CheckBox_EnableHeartbeatData_CheckedChanged;

            // The connection panel is awaited before the timer is configured, so the timer is set
            // to one-shot only after the panel is up.
            await ShowConnectionPanelAsync();

            // From here on each heartbeat tick fires once and must be restarted explicitly.
            mHeartbeatTimer.AutoReset = false;
        }

        //###########################################################################

        private async void EMTxConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close is cancelled until teardown has set mFormReadyToClose. The final Close()
            // then re-enters this handler and is allowed through.
            if (!mFormReadyToClose)
                e.Cancel = true;

            // mFormClosing stops the teardown from running twice, for example if the user clicks
            // close again while the awaits below are pending.
            if (!mFormClosing)
            {
                mFormClosing = true;

                // Disposes the notification before any await.
                mNotification.Dispose();

                // Typing one of these exact codes into the password box before closing chooses
                // which password is stored for the next start-up. Any other text leaves the stored
                // password unchanged.
                switch (textBox_Password.Text)
                {
                    case @"@US":
                        Settings.Default.Password = @"123";
                        Settings.Default.Save();
                        break;

                    case @"@AD":
                        Settings.Default.Password = _AdvancedPassword;
                        Settings.Default.Save();
                        break;

                    case @"@MN":
                        Settings.Default.Password = _ManufacturePassword;
                        Settings.Default.Save();
                        break;

                    case @"@DB":
                        Settings.Default.Password = _DebugPassword;
                        Settings.Default.Save();
                        break;

                    default:
                        break;
                }

                // The heartbeat is allowed to finish before handlers are removed and the
                // transmitter is disconnected. Button_ModbusTxSend_Click takes the same step
                // before it uses the link.
                await HeartbeatServiceCompletion();

                mHeartbeatTimer.Elapsed -= HeartbeatTimer_Elapsed;
                Protocol.SerialError -= DisplayErrorMessageBox;
                Protocol.NewSerialDataReceived -= UpdateDebugTextBox;
                ModbusMessageProvider.NewTxRxData -= UpdateDebugTextBox;
                SerialPortHelperMessageProvider.NewTxRxData -= UpdateDebugTextBox;
                NewTransmitterConnected -= NewTxConnected;
                PulseChartHelper.ChartDataReady -= ChartUpdated;
                LifetimeRangeHelper.BatteryLifeUpdated -= BatteryLifeUpdated;
                // Some of these removals cover handlers attached while connecting rather than in
                // Load, such as the serial and BLE data handlers.
                SerialPortHelper.SerialPort.DataReceived -= OnAsyncUsbEndcapDataReceived;

                FirmwareUploadControl.TxConnected -= FirmwareUpload_TxConnected;
                FirmwareUploadControl.TxDisconnected -= FirmwareUpload_TxDisconnected;
                FirmwareUploadControl.DataTxdOrRxd -= UpdateDebugTextBox;

                BleDongleConnectionControl.TxConnected -= NewBleTxConnected;
                BleDongleConnectionControl.ConnectionTimedOut -= BleConnectionTimedOut;
                BluetoothInterface.DataReceived -= OnAsyncBleDataReceived;

                BleWindowsConnectionControl.TxConnected -= NewBleTxConnected;
                BleWindowsConnectionControl.ConnectionTimedOut -= BleConnectionTimedOut;
                WindowsBleConnector.DataReceived -= OnAsyncBleDataReceived;

                GlobalConfig.TxConnected -= GlobalConfig_TxConnected;
                GlobalConfig.AppModeChanged -= AppModeChanged;
                GlobalConfig.ConnectionInterfaceChanged -= ConnectionInterfaceChanged;

                tabControl_CommsInterface.SelectedIndexChanged -= TabControl_CommsInterface_SelectedIndexChanged;

                // The transmitter is disconnected through its protocol while the port is still
                // open. The port is closed only at the end.
                if (GlobalConfig.TxIsConnected)
                {
                    await GlobalConfig.SerialProtocol.DisconnectTxAsync();
                    GlobalConfig.TxIsConnected = false;
                }

                // The upload is cancelled, then its flag is polled every 100 ms on a pool thread,
                // so the UI thread stays responsive. There is no timeout, so closing waits for as
                // long as the flag stays set.
                if (firmwareUploadControl.UploadInProgress)
                {
                    firmwareUploadControl.CancelUpload();

                    await Task.Run(() =>
                    {
                        while (firmwareUploadControl.UploadInProgress)
                            System.Threading.Thread.Sleep(100);
                    });
                }

                // The bootloader link is dropped only after any upload has stopped.
                if (firmwareUploadControl.TxIsConnected)
                    await firmwareUploadControl.DisconnectFromBootloaderAsync();

                // Both BLE interfaces are terminated whichever one was in use.
                await bleDongleConnectionControl.TerminateInterfaceAsync();
                await bleWindowsConnectionControl.TerminateInterfaceAsync();

                // The serial port is closed last, after every step that might still send through
                // it.
                if (SerialPortHelper.PortIsOpen)
                    SerialPortHelper.ClosePort();

                // The flag is set before Close(). The re-entered handler then skips the cancel,
                // and skips the teardown because mFormClosing is already true.
                mFormReadyToClose = true;
                MessageBoxHelper.Shutdown();
                Close();
            }
        }

        //###########################################################################
        #endregion
        //###########################################################################
        #region Settings Panel
        //###########################################################################

        private void Button_MouseEnter(object sender, EventArgs e)
        {
            // Hover highlight. The leave handler below restores the dark background.
            HandleButtonMouseOver(sender as Control, BrandSecondary);
        }

        //###########################################################################

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            HandleButtonMouseOver(sender as Control, BrandDarkBackground);
        }

        //###########################################################################

        private void ConfigModeButton_Click(object sender, EventArgs e)
        {
            // The mode changes only when no connection is in progress or open on either the config
            // path or the firmware path. Otherwise the click is ignored silently.
            if (!GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                GlobalConfig.AppMode = AppMode.Config;
        }

        /// <summary>
        /// Same guard as the config button, so the mode cannot switch under a live connection.
        /// </summary>
        private void FirmwareModeButton_Click(object sender, EventArgs e)
        {
            if (!GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                GlobalConfig.AppMode = AppMode.FirmwareUpdate;
        }

        //###########################################################################
        // = Disconnect Quit =
        //###########################################################################

        private async void Button_Disconnect_Click(object sender, EventArgs e)
        {
            // The button is disabled at once and re-enabled only if the user decides to stay
            // connected. On the disconnect path it stays disabled here.
            button_Disconnect.Enabled = false; // prevent multiple clicks
            // Counts settings edited in the UI but not yet written to the transmitter. The warning
            // appears only when at least one exists.
            if (TxSettingHelper.GetNumberOfSettingsUserHasChanged() > 0)
            {
                DialogResult dialogResult = MessageBoxHelper.ShowWarning(
                    "Transmitter settings have been changed but have not been saved.\n\n" +
                    "If you disconnect now these changes will not be applied.\n\n" +
                    "Are you sure you want to disconnect?");

                // Any answer other than No goes on to disconnect.
                if (dialogResult == DialogResult.No)
                {
                    button_Disconnect.Enabled = true;

                    return; // change mind and stay connected.
                }
            }

            await DisconnectAsync();
        }

        //###########################################################################
        // = Bump & Sync =
        //###########################################################################

        private async void Button_Sync_Click(object sender, EventArgs e)
        {
            // Settings are saved before disconnecting, so the write completes while the link is
            // still up.
            ShowBusyProcessingForm();
            await SaveSettingsAsync();
            await DisconnectAsync();
        }

        //###########################################################################
        #endregion
        //###########################################################################
        #region Diagnostic Mode
        //###########################################################################

        // = Legacy TX Send =

        private void Button_LegacyTxSend_Click(object sender, EventArgs e)
        {
            // Raw text sending applies only to non-MODBUS protocols. For a MODBUS transmitter the
            // click does nothing.
            if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
            {
                GlobalConfig.SerialProtocol.SendLegacySerialData(textBox_LegacyTxData.Text, 0);
                // The input box is cleared after each send.
                textBox_LegacyTxData.Text = "";
            }
        }

        //###########################################################################

        // = Clear RX Data =

        private void Button_ClearRxData_Click(object sender, EventArgs e)
        {
            textBox_DebugRxData.Clear();
        }

        //###########################################################################

        // = Save Log Folder... =

        private void Button_LogFolderDialog_Click(object sender, EventArgs e)
        {
            // The stored value "default" stands for the desktop, and the dialog opens there.
            if (Settings.Default.LogFolder == "default")
                mFolderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else
                mFolderBrowserDialog.SelectedPath = Settings.Default.LogFolder;

            // The dialog result is not checked, so the selected path is saved whichever button
            // closes it. On cancel, the path set just above is saved again.
            _ = mFolderBrowserDialog.ShowDialog();

            Settings.Default.LogFolder = mFolderBrowserDialog.SelectedPath;
            Settings.Default.Save();
        }

        //###########################################################################

        // = Screen Capture Folder... =

        private void Button_ScreenCaptureFolderDialog_Click(object sender, EventArgs e)
        {
            if (Settings.Default.ScreenCaptureFolder == "default")
                mFolderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else
                mFolderBrowserDialog.SelectedPath = Settings.Default.ScreenCaptureFolder;

            mFolderBrowserDialog.Description = @"Screenshot save location:";

            _ = mFolderBrowserDialog.ShowDialog();

            // Saved right away, so the screen capture button picks up the new folder.
            Settings.Default.ScreenCaptureFolder = mFolderBrowserDialog.SelectedPath;
            Settings.Default.Save();
        }

        //###########################################################################

        // = Screen Capture =

        private void Button_ScreenCapture_Click(object sender, EventArgs e)
        {
            string path;

            // Get File Location to save
            if (Settings.Default.ScreenCaptureFolder == "default")
                path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else
                path = Settings.Default.ScreenCaptureFolder;

            // Store original title text from form
            // change title length to force print to each screenshot at correct location
            string originalText = Text;

            // At the standard width, everything after the first '|' is replaced with a timestamp.
            // For example "EMTx Config | x" becomes "EMTx Config | " plus " " plus the stamp. At
            // other widths, " | " plus the stamp is appended. A title with no '|' has IndexOf
            // equal to -1, Remove(0) empties it, and only " " plus the stamp remains.
            if (Width == _StandardFormWidth)
                Text = originalText.Remove(originalText.IndexOf('|') + 1) + " " + DateTimeHelper.GetIcdTimestamp();
            else
                Text = originalText + " | " + DateTimeHelper.GetIcdTimestamp();

            try
            {
                using Bitmap bmp = new(Width - 20, Height - 11);
                using Graphics gfx = Graphics.FromImage(bmp);

                // The pixels are read from the screen, so the stamped title must already be
                // showing. The region starts 10 pixels right and 1 pixel down from the form's
                // corner.
                gfx.CopyFromScreen(this.Location.X + 10, this.Location.Y + 1, 0, 0, new Size(Width - 10, Height - 11), CopyPixelOperation.SourceCopy);

                // The file name starts with a timestamp, so repeated captures in one folder do not
                // share a name.
                String save = Path.Combine(path, DateTimeHelper.GetFileNameTimestamp() + " EMTx Config Screenshot" + ".png");
                bmp.Save(save);

                DisplayNotification("Screenshot saved to:\n" + path);
            }
            catch (Exception)
            {
                // Any failure, including an unwritable or missing folder, leads to this one
                // message.
                MessageBoxHelper.ShowError("Please select a valid save folder and try again.");
            }

            // The original title is restored on both the success path and the failure path.
            Text = originalText;
        }

        //###########################################################################

        // = Read Battery Voltage =

        private async void Button_ReadBatteryVoltage_Click(object sender, EventArgs e)
        {
            if (GlobalConfig.ConnectedTxProtocol != ProtocolType.Modbus)
            {
                // The old result is cleared and the busy form shown before the read is awaited.
                textBox_VBatResult.Text = "";
                ShowBusyProcessingForm();
                await GetVBatAsync();
            }
        }

        //###########################################################################

        // = MODBUS SEND =
        //
        // Native MODBUS Transmitter Only

        private async void Button_ModbusTxSend_Click(object sender, EventArgs e)
        {
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
            {
                // Any heartbeat in flight finishes first, so the manual request does not overlap
                // it. The timer is restarted at the end.
                await HeartbeatServiceCompletion();

                // The slave address is parsed as decimal. The function code, address and quantity
                // are parsed as hex. For example, address text "0010" gives 16.
                byte slaveAddress = Convert.ToByte(textBox_ModbusTxSlaveAddress.Text);
                byte functionCode = byte.Parse(textBox_ModbusTxFunctionCode.Text, System.Globalization.NumberStyles.HexNumber);
                ushort address = ushort.Parse(textBox_ModbusTxAddress.Text, System.Globalization.NumberStyles.HexNumber);
                ushort qtyValue = ushort.Parse(textBox_ModbusTxQtyValue.Text, System.Globalization.NumberStyles.HexNumber);

                // Function codes 1, 3, 4, 5 and 6 are handled. For code 5, the quantity box
                // supplies the coil value. An unsupported code still reaches the debug echo and
                // the timer restart below.
                if (functionCode == 1)
                    await ModbusApi.ReadCoilsAsync(slaveAddress, address, qtyValue);
                else if (functionCode == 3)
                    await ModbusApi.ReadMultipleHoldingRegistersAsync(slaveAddress, address, qtyValue);
                else if (functionCode == 4)
                    await ModbusApi.ReadMultipleInputRegistersAsync(slaveAddress, address, qtyValue);
                else if (functionCode == 5)
                    await ModbusApi.WriteSingleCoilAsync(slaveAddress, address, qtyValue);
                else if (functionCode == 6)
                    await ModbusApi.WriteHoldingRegisterAsync(slaveAddress, address, qtyValue);
                else
                    MessageBoxHelper.ShowError("MODBUS function " + textBox_ModbusTxFunctionCode.Text + " not supported.");

                // Echoes the last MODBUS message into the debug box through the same handler the
                // data events use.
                UpdateDebugTextBox(this, new StringEventArgs(ModbusApi.ModbusMessage));
                mHeartbeatTimer.Start();
            }
        }

        //###########################################################################

        // = Set Custom New Value =

        private void Button_SetCustomNewValue_Click(object sender, EventArgs e)
        {
            if (comboBox_CustomNewValueProperty.Text != null &&
                textBox_CustomNewValue.Text != null)
            {
                string property = comboBox_CustomNewValueProperty.Text;
                // The key filter allows only digits and backspace, and the Leave handler turns
                // empty text into "0", so the text is normally a plain non-negative number.
                int value = Convert.ToInt32(textBox_CustomNewValue.Text);
                int max;
                int min = 0;

                // An unknown property name returns without a message.
                if (!TxSettingHelper.Exists(property))
                    return;

                // Get Max value for this setting type
                if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
                {
                    if (TxSettingHelper.GetSetting(property).RegisterType == RegisterType.Coil)
                        max = 1;
                    else if (TxSettingHelper.GetSetting(property).RegisterByte == RegisterByte.Word)
                        max = 0xFFFF;
                    else
                        max = 0xFF;
                }
                else
                {
                    max = TxSettingHelper.GetSetting(property).IntMaxValue;
                    min = TxSettingHelper.GetSetting(property).IntMinValue;
                }

                // For example, a MODBUS byte setting given 300 exceeds 0xFF (255), so the error is
                // shown and nothing is stored.
                if (value > max)
                    MessageBoxHelper.ShowError(string.Format("Maximum possible value for this setting is {0}.", max));
                else if (value < min)
                    MessageBoxHelper.ShowError(string.Format("Minimum possible value for this setting is {0}.", min));
                else
                {
                    // The value is stored in the setting helper first, then the controls are
                    // refreshed from it.
                    TxSettingHelper.SetIntValue(property, value);
                    PopulateFormControls(); // handles syncing controls with protocol.
                    ShowSyncStatus(); // shows or hides status icon against setting
                }
            }
        }

        //###########################################################################

        // = Zoom In =

        private void Button_ZoomIn_Click(object sender, EventArgs e)
        {
            // One click shrinks the window by 1 second, down to MinChartZoomTime. The label and
            // the chart are recalculated even when the limit stops the change.
            if (chart_PulseScheme1.Series["Series1"].Points.Count != 0) // don't allow zoom if no pulse sent
            {
                if (PulseChartHelper.ChartTime > PulseChartHelper.MinChartZoomTime)
                {
                    PulseChartHelper.ChartTime = PulseChartHelper.ChartTime - 1;
                }

                label_ChartTime.Text = $"{PulseChartHelper.ChartTime}s";
                // Recalculation raises the chart-ready path handled by ChartUpdated, which was
                // subscribed in Load.
                PulseChartHelper.CalculateChartValues(100);
            }
        }

        //###########################################################################

        // = Zoom Out =

        private void Button_ZoomOut_Click(object sender, EventArgs e)
        {
            // One click widens the window by 1 second, up to MaxChartZoomTime. It needs an
            // existing trace, as zoom-in does.
            if (chart_PulseScheme1.Series["Series1"].Points.Count != 0) // don't allow zoom if no pulse sent
            {
                if (PulseChartHelper.ChartTime < PulseChartHelper.MaxChartZoomTime)
                {
                    PulseChartHelper.ChartTime = PulseChartHelper.ChartTime + 1;
                }

                label_ChartTime.Text = $"{PulseChartHelper.ChartTime}s";
                PulseChartHelper.CalculateChartValues(100);
            }
        }

        //###########################################################################
        #endregion // Diagnostic Mode
        //###########################################################################
        #region Key Press Validation
        //###########################################################################

        // = MODBUS Ux Controls =

        private void TextBox_ModbusTx_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows hex input only. Codes 65 to 70 are 'A' to 'F', 97 to 102 are 'a' to 'f', and
            // 8 is backspace. Any other key is swallowed by setting Handled.
            if (!Char.IsNumber(e.KeyChar) &&    // numeral
                !(e.KeyChar >= 65 && e.KeyChar <= 70) && // A to F
                !(e.KeyChar >= 97 && e.KeyChar <= 102) &&   // a to f
                !(e.KeyChar == 8)) // backspace
            {
                e.Handled = true;
            }
        }

        //###########################################################################

        private void TextBox_ModbusTxSlaveAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The slave address box takes decimal digits and backspace only, matching its decimal
            // parse in the send handler.
            if (!Char.IsNumber(e.KeyChar) &&    // numeral
                !(e.KeyChar == 8)) // backspace
            {
                e.Handled = true;
            }
        }

        //###########################################################################

        // = Custom DPS Activation =

        private void TextBox_DpsActivationLevel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows digits and any control character, which covers backspace.
            if (!char.IsNumber(e.KeyChar) &&
                !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        //###########################################################################

        // =============================
        // Calc value based on TX type
        // =============================
        private void TextBox_ModbusTx_Leave(object sender, EventArgs e)
        {
            TextBox txBox = (TextBox)sender;

            // Left-pads with zeros to the box's MaxLength. For example, with MaxLength 4, "1A"
            // becomes "001A".
            txBox.Text = txBox.Text.PadLeft(txBox.MaxLength, '0');
        }

        //###########################################################################

        // *****************
        // = Debug Access =
        // *****************

        private void TextBox_Password_TextChanged(object sender, EventArgs e)
        {
            // The access level is re-evaluated only when the text is exactly 3 characters long.
            // While typing, the previous level stays in force.
            if (textBox_Password.TextLength == 3)
            {
                if (textBox_Password.Text == _DebugPassword)
                {
                    // Debug level clears both BLE name filters, so the device scans are not
                    // limited by name. Every other level applies _BleDeviceFilter.
                    WindowsBleWatcher.NameFilter = null;
                    BleDongleHelper.NameFilter = null;
                    Width = _DebugModeFormWidth;

                    mCurrentAccessLevel = AccessLevel.Debug;

                    // The debug send and custom-value groups are enabled only while a transmitter
                    // is connected.
                    if (GlobalConfig.TxIsConnected)
                    {
                        groupBox_LegacyTxData.Enabled = true;
                        groupBox_ModbusTxData.Enabled = true;
                        groupBox_AssignCustomValue.Enabled = true;
                    }
                    else
                    {
                        groupBox_LegacyTxData.Enabled = false;
                        groupBox_ModbusTxData.Enabled = false;
                        groupBox_AssignCustomValue.Enabled = false;
                    }
                }
                else if (textBox_Password.Text == _ManufacturePassword)
                {
                    WindowsBleWatcher.NameFilter = _BleDeviceFilter;
                    BleDongleHelper.NameFilter = _BleDeviceFilter;
                    Width = _AdvancedSettingFormWidth;

                    // The Manufacture and Advanced levels share the form width and filters, but
                    // set different access levels.
                    mCurrentAccessLevel = AccessLevel.Manufacture;

                    groupBox_LegacyTxData.Enabled = false;
                    groupBox_ModbusTxData.Enabled = false;
                    groupBox_AssignCustomValue.Enabled = false;
                }
                else if (textBox_Password.Text == _AdvancedPassword)
                {
                    WindowsBleWatcher.NameFilter = _BleDeviceFilter;
                    BleDongleHelper.NameFilter = _BleDeviceFilter;
                    Width = _AdvancedSettingFormWidth;

                    mCurrentAccessLevel = AccessLevel.Advanced;

                    groupBox_LegacyTxData.Enabled = false;
                    groupBox_ModbusTxData.Enabled = false;
                    groupBox_AssignCustomValue.Enabled = false;
                }
                else
                {
                    WindowsBleWatcher.NameFilter = _BleDeviceFilter;
                    BleDongleHelper.NameFilter = _BleDeviceFilter;
                    Width = _StandardFormWidth;

                    mCurrentAccessLevel = AccessLevel.Customer;

                    groupBox_LegacyTxData.Enabled = false;
                    groupBox_ModbusTxData.Enabled = false;
                    groupBox_AssignCustomValue.Enabled = false;
                }

                // These comparisons depend on the declared order of AccessLevel. A level passes
                // only if it is declared at or above Manufacture.
                if (mCurrentAccessLevel >= AccessLevel.Manufacture)
                {
                    button_ReadBatteryVoltage.Visible = true;
                    textBox_VBatResult.Visible = true;
                }
                else
                {
                    button_ReadBatteryVoltage.Visible = false;
                    textBox_VBatResult.Visible = false;
                }

                // The serial number is shown for any MODBUS transmitter. The config value also
                // needs Manufacture level or higher. For other protocols, both are hidden.
                if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
                {
                    label_SerialNo.Visible = true;
                    label_SerialNoLabel.Visible = true;

                    if (mCurrentAccessLevel >= AccessLevel.Manufacture)
                    {
                        label_ConfigValue.Visible = true;
                        label_ConfigValueLabel.Visible = true;
                    }
                    else
                    {
                        label_ConfigValue.Visible = false;
                        label_ConfigValueLabel.Visible = false;
                    }
                }
                else
                {
                    label_SerialNo.Visible = false;
                    label_SerialNoLabel.Visible = false;
                    label_ConfigValue.Visible = false;
                    label_ConfigValueLabel.Visible = false;
                }

                // The access level is applied to the connected transmitter's controls only when
                // one is connected.
                if (GlobalConfig.TxIsConnected)
                    ApplyAccessLevel(true);
            }
        }

        //###########################################################################

        private void TextBox_CustomNewValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and backspace only, so a minus sign cannot be typed and the custom value
            // cannot be negative.
            if (!Char.IsNumber(e.KeyChar) && !(e.KeyChar == 8)) e.Handled = true; // numeral & backspace only
        }

        //###########################################################################

        private void TextBox_CustomNewValue_Leave(object sender, EventArgs e)
        {
            // Empty text becomes "0" when focus leaves, so Button_SetCustomNewValue_Click has a
            // number to convert.
            if (textBox_CustomNewValue.Text == "") textBox_CustomNewValue.Text = "0";
        }

        //###########################################################################
        #endregion // Key Press Validation
        //###########################################################################
    }
}
