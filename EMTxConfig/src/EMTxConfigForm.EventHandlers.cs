/*
 * Handles the form's connection, mode and data events, turning them into UI changes, global
 * connection state and transmitter set-up. A Bluetooth LE connection first has its advertised name
 * checked in NewBleTxConnected, which records the transmitter family in GlobalConfig.NewBleTxType.
 * In Config mode it then subscribes to data, and in either mode it sends a "?" query on the active
 * link. OnAsyncBleDataReceived reads each reply, and when the reply carries an identification
 * string it pairs that with the recorded family to choose GlobalConfig.ConnectedTx and
 * GlobalConfig.SerialProtocol. Only when a transmitter object is chosen does it set TxIsConnected
 * and raise NewTransmitterConnected. The remaining handlers refresh labels, charts and the debug
 * text box from helper state.
 */
using HelperLibrary;
using HelperLibrary.EventArg;
using System;
using System.Diagnostics;
using System.Text;
using ZenriNix;
using ZenriNix.Helpers;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;
using ZenriNix.Helpers.LifetimeRangeHelp;
using ZenriNix.Helpers.PulseChartHelp;

namespace EMTxConfig
{
    // ReSharper disable once InconsistentNaming
    public partial class EMTxConfigForm
    {
        /// <summary>
        /// When the BLE connection times out, the handler only stops listening for data; it changes
        /// no banner or panel here.
        /// </summary>
        private void BleConnectionTimedOut(object sender, EventArgs e)
        {
            UnsubscribeFromDataEvent();
        }

        private void ConnectionInterfaceChanged(object sender, EventArgs e)
        {
            SwitchConnectionInterface();
        }

        private void AppModeChanged(object sender, EventArgs e)
        {
            SwitchAppMode();
        }

        /// <summary>
        /// The connection panel is awaited before the banner is changed, so the "Not Connected"
        /// text is set after the panel switch has finished.
        /// </summary>
        private async void FirmwareUpload_TxDisconnected(object sender, EventArgs e)
        {
            await ShowConnectionPanelAsync();
            label_ConnectionBanner.Text = "Not Connected";
            label_ConnectionBanner.ForeColor = NegativeForegroundColor;
        }

        private void FirmwareUpload_TxConnected(object sender, EventArgs e)
        {
            // Clearing and then re-adding mLatestDebugMessage keeps the most recent message
            // visible after the trim, rather than leaving the box empty.
            if (textBox_DebugRxData.TextLength > 10000)  // limit the debug textbox size
            {
                textBox_DebugRxData.Clear();
                textBox_DebugRxData.Text += mLatestDebugMessage;
            }
            
            ShowFirmwarePanel();
            label_ConnectionBanner.Text = "EMTx Connected";
            label_ConnectionBanner.ForeColor = PositiveColor;
        }

        /// <summary>
        /// e.Value true means a transmitter has connected, so raw data handling is dropped. On
        /// false the heartbeat timer is stopped, and the data subscription is restored only for the
        /// USB endcap interface; BLE interfaces subscribe again in NewBleTxConnected.
        /// </summary>
        private void GlobalConfig_TxConnected(object sender, BoolEventArgs e)
        {
            if (e.Value)
            {
                UnsubscribeFromDataEvent();
            }
            else
            {
                mHeartbeatTimer.Stop();
                if (GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap)
                    SubscribeToDataEvent();
            }
        }

        /// <summary>
        /// A value of -1 in LifetimeRangeHelper marks an unknown figure. For example, BatteryLife
        /// {120, -1} with dual rate checked gives "120 days (RATE 1)" and an empty rate 2 label.
        /// With dual rate unchecked it gives "120 days". Any protocol other than Modbus shows
        /// "Unknown" regardless of the helper values.
        /// </summary>
        private void BatteryLifeUpdated(object sender, EventArgs e)
        {
            if (GlobalConfig.ConnectedTxProtocol == ProtocolType.Modbus)
            {
                // The caption is hidden whenever the rate 1 figure is unknown, even if the rate 2
                // figure is known.
                label_BatteryLifeLabel.Visible = LifetimeRangeHelper.BatteryLife[0] != -1;

                if (checkBox_EnableDualRate.Checked)
                {
                    label_BatteryLifeRate1.Text = LifetimeRangeHelper.BatteryLife[0] == -1 ? "" : $"{LifetimeRangeHelper.BatteryLife[0]} days (RATE 1)";
                    label_BatteryLifeRate2.Text = LifetimeRangeHelper.BatteryLife[1] == -1 ? "" : $"{LifetimeRangeHelper.BatteryLife[1]} days (RATE 2)";
                }
                else
                {
                    label_BatteryLifeRate1.Text = LifetimeRangeHelper.BatteryLife[0] == -1 ? "" : $"{LifetimeRangeHelper.BatteryLife[0]} days";
                    label_BatteryLifeRate2.Text = "";
                }

                if (LifetimeRangeHelper.Range_m == -1)
                {
                    label_Range.Text = "Unknown";
                }
                else
                {
                    label_Range.Text = $"{LifetimeRangeHelper.Range_m} m" + $"  ({LifetimeRangeHelper.Range_ft} ft)";
                }
            }
            else
            {
                label_Range.Text = "Unknown";
                label_BatteryLifeRate1.Text = "Unknown";
                label_BatteryLifeRate2.Text = "";
            }
        }

        /// <summary>
        /// e.Value picks the chart: 1 and 2 redraw the matching chart, and any other value does
        /// nothing. The series is rebuilt from index 0 to NbrDataPoints - 1, so the matching data
        /// array must hold at least NbrDataPoints entries. The X axis maximum is set to the same
        /// count.
        /// </summary>
        private void ChartUpdated(object sender, IntEventArgs e)
        {
            if (e.Value == 1)
            {
                chart_PulseScheme1.Series["Series1"].Points.Clear();
                chart_PulseScheme1.ChartAreas["ChartArea1"].AxisX.Maximum = PulseChartHelper.NbrDataPoints;
                for (var i = 0; i < PulseChartHelper.NbrDataPoints; i++)
                {
                    chart_PulseScheme1.Series["Series1"].Points.AddXY(i, PulseChartHelper.Chart1DataPoints[i]);
                }
            }
            if (e.Value == 2)
            {
                chart_PulseScheme2.Series["Series1"].Points.Clear();
                chart_PulseScheme2.ChartAreas["ChartArea1"].AxisX.Maximum = PulseChartHelper.NbrDataPoints;
                for (var i = 0; i < PulseChartHelper.NbrDataPoints; i++)
                {
                    chart_PulseScheme2.Series["Series1"].Points.AddXY(i, PulseChartHelper.Chart2DataPoints[i]);
                }
            }
        }

        private void UpdateDebugTextBox(object sender, StringEventArgs e)
        {
            // When the heartbeat-data checkbox is unchecked, any message containing one of the
            // three listed frame strings is discarded before it reaches the text box or
            // mLatestDebugMessage. When the checkbox is checked, everything passes.
            if (!(checkBox_EnableHeartbeatData.Checked ||
                (!e.Value.Contains("Tx: 01 04 00 08 00 01 B0 08") &&
                 !e.Value.Contains("Tx: 01 04 00 18 00 01 B1 CD") &&
                 !e.Value.Contains("Rx: 01 04 02"))))
                return;
                
            mLatestDebugMessage = e.Value;
            // The multiline TextBox needs Environment.NewLine to show a line break, so bare "\n"
            // from the BLE handlers is converted here.
            mLatestDebugMessage = mLatestDebugMessage.Replace("\n", Environment.NewLine);
            textBox_DebugRxData.AppendText(mLatestDebugMessage);
        }

        /// <summary>
        /// Controls are cleared and the busy form is shown before the settings read starts, so
        /// stale values from a previous transmitter are not displayed while GetSettingsAsync runs.
        /// </summary>
        private async void NewTxConnected(object sender, EventArgs e)
        {
            ClearAllFormControls();
            ShowBusyProcessingForm();
            label_ConnectionBanner.ForeColor = InfoColor;
            label_ConnectionBanner.Text = "Getting Settings";
            await GetSettingsAsync();
        }

        private async void NewBleTxConnected(object sender, StringEventArgs e)
        {
            // The check ignores case. A name without "emtx" anywhere is rejected silently, with
            // NewBleTxType reset to None and no message shown.
            if (!e.Value.ToLower().Contains("emtx"))
            {
                GlobalConfig.NewBleTxType = EMTxType.None;
                return;
            }

            // This takes the first six characters; a shorter name is padded and so unsupported.
            var transmitterType = e.Value.ToLower().PadRight(6).Substring(0, 6);
            // The first six lowercase characters must match exactly. "EMTx30-A1" becomes "emtx30"
            // and maps to EMTx30, while "MyEMTx30" becomes "myemtx" and falls to the error branch.
            switch (transmitterType)
            {
                case "emtx20":
                    GlobalConfig.NewBleTxType = EMTxType.EMTx20;
                    break;
                case "emtx30":
                    GlobalConfig.NewBleTxType = EMTxType.EMTx30;
                    break;
                case "emtx40":
                    GlobalConfig.NewBleTxType = EMTxType.EMTx40;
                    break;
                case "emtx50":
                    GlobalConfig.NewBleTxType = EMTxType.EMTx50;
                    break;
                default:
                    GlobalConfig.NewBleTxType = EMTxType.None;
                    MessageBoxHelper.ShowError("1. Transmitter not supported.\n\nPlease install the latest version of EMTx Config application.");
                    return;
            }

            // This message goes through the same filter as received data. It matches none of the
            // filtered frames, so it is always shown.
            UpdateDebugTextBox(this, new StringEventArgs($"Connected to an {GlobalConfig.NewBleTxType}"));

            // Config mode starts handling incoming data on this form. FirmwareUpdate mode instead
            // raises the static event, passing the detected family to its subscribers. Any other
            // mode does neither.
            switch (GlobalConfig.AppMode)
            {
                case AppMode.Config:
                    SubscribeToDataEvent();
                    break;
                case AppMode.FirmwareUpdate:
                    OnNewBleTxConnectedForFirmwareUpdate(new EMTxTypeEventArgs(GlobalConfig.NewBleTxType));
                    break;
            }

            // For each BLE interface, the choice is saved as the default for the next start.
            // ModbusApi.HardwareIO is pointed at that link before the query is written, so later
            // Modbus traffic uses the same connection. The written byte is echoed into the debug
            // box by hand because it does not pass through UpdateDebugTextBox.
            switch (GlobalConfig.ConnectionInterface)
            {
                case ConnectionType.DongleBle:
                    Debug.Print("*** BLE Dongle Transmitter Connected ***");

                    // set app default to BLE dongle
                    Properties.Settings.Default.PreviousConnectionInterface = "BLE Dongle";
                    Properties.Settings.Default.Save();

                    ModbusApi.HardwareIO = bleDongleConnectionControl.BleDongleHelper;
                    await BleDongleHelper.WriteDataAsync(new byte[] { 0x3F });  // MODBUS Read "?" command
                    textBox_DebugRxData.AppendText("?");
                    break;

                case ConnectionType.WindowsBle:
                    Debug.Print("*** Windows BLE Transmitter Connected ***");

                    // set app default to BLE Windows
                    Properties.Settings.Default.PreviousConnectionInterface = "BLE Windows";
                    Properties.Settings.Default.Save();

                    ModbusApi.HardwareIO = bleWindowsConnectionControl.BleConnector;
                    await WindowsBleConnector.SendDataAsync(new byte[] { 0x3F });  // MODBUS Read "?" command
                    textBox_DebugRxData.AppendText("?");
                    break;
            }
        }

        /// <summary>
        /// Dongle data is fetched from the helper, while Windows BLE data arrives as bytes in the
        /// event arguments and is decoded as ASCII. Both paths end up in one string that is logged
        /// and then checked for an identification reply.
        /// </summary>
        private async void OnAsyncBleDataReceived(object sender, EventArgs e)
        {
            string serialDataRcvd;

            if (GlobalConfig.ConnectionInterface == ConnectionType.DongleBle)
            {
                serialDataRcvd = await BleDongleHelper.GetBleDongleReceivedDataAsync(0,200);
            }
            else
            {
                var args = e as ByteArrayEventArgs;
                Debug.Print("*** Raw bytes received from Windows BLE: " + BitConverter.ToString(args.Value) + " ***");
                serialDataRcvd = Encoding.ASCII.GetString(args.Value);
            }

            // The hex form is built only for the debug output and is not used for parsing.
            var serialDataRcvdHex = BitConverter.ToString(Encoding.ASCII.GetBytes(serialDataRcvd)).Replace("-", " ");
            Debug.Print("** Received Data: '" + serialDataRcvd + "' | Hex: " + serialDataRcvdHex + "\n");
            UpdateDebugTextBox(this, new StringEventArgs(serialDataRcvd + "\n"));

            // Replies without "EMTx" are only logged. Only an identification reply can change
            // ConnectedTx or SerialProtocol.
            if (serialDataRcvd.Contains("EMTx"))
            {
                // strip anything before 'MB' for proper parsing
                var startIndex = serialDataRcvd.IndexOf("MB", StringComparison.Ordinal);
                // The string is trimmed only when "MB" is found after the start. A result of -1
                // (not found) or 0 (already at the start) leaves it unchanged; for example
                // "\r\nMB2_EMTx30..." loses its first two characters.
                if (startIndex > 0)
                {
                    serialDataRcvd = serialDataRcvd.Substring(startIndex);
                    Debug.Print("** Cleaned Data: '" + serialDataRcvd + "' | Hex: " + BitConverter.ToString(Encoding.ASCII.GetBytes(serialDataRcvd)).Replace("-", " ") + "\n");
                }

                var txId = new TxId(serialDataRcvd);
                // On a parse failure the method returns before touching ConnectedTx,
                // SerialProtocol or TxIsConnected, so their previous values stay in place.
                if (txId.Id == null)
                {
                    MessageBoxHelper.ShowError("Failed to parse MODBUS address.\n\nPlease try again.");
                    return;
                }

                // The family comes from the BLE name and the Id comes from the reply, and only
                // matching pairs produce objects. For example, an EMTx30 name with the Id
                // "MB2_EMTx50" falls to the null arms and is reported as unsupported. EMTx40
                // accepts only the "MB2_EMTx40" form.
                switch (GlobalConfig.NewBleTxType)
                {
                    case EMTxType.EMTx50:
                        GlobalConfig.ConnectedTx = txId.Id switch
                                {
                                    "MB_EMTx" => new MB_EMTx50(),
                                    "MB2_EMTx50" => new MB2_EMTx50(),
                                    _ => null
                                };

                        // The protocol uses 18 as its third argument for the "MB_EMTx" Id and 26
                        // for the MB2 Ids. The other arguments are the same in every case, and the
                        // address always comes from the parsed reply.
                        GlobalConfig.SerialProtocol = txId.Id switch
                                {
                                    "MB_EMTx" => new ModbusProtocol(txId.Address, 16, 18, 31),
                                    "MB2_EMTx50" => new ModbusProtocol(txId.Address, 16, 26, 31),
                                    _ => null
                                };
                        break;
                    
                    case EMTxType.EMTx40:
                        Debug.Print("*** Inside EMTx40 case, about to evaluate switch ***");
                        Debug.Print("*** txId.Id for matching = '" + txId.Id + "' ***");
                        Debug.Print("*** txId.Id Type = '" + txId.Id?.GetType().FullName + "' ***");
                        Debug.Print($"*** txId.Id Length = {txId.Id?.Length} ***");
                        Debug.Print("*** txId.Id Trimmed = '" + txId.Id?.Trim() + "' ***");
                        Debug.Print("*** Bytes: " + BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes(txId.Id ?? "")) + " ***");

                        GlobalConfig.ConnectedTx = txId.Id switch
                        {
                            "MB2_EMTx40" => new MB2_EMTx40(),
                            _ => null
                        };
                        
                        Debug.Print("*** After ConnectedTx assignment: " + 
                                  (GlobalConfig.ConnectedTx == null ? "NULL" : GlobalConfig.ConnectedTx.GetType().Name) + " ***");

                        GlobalConfig.SerialProtocol = txId.Id switch
                        {
                            "MB2_EMTx40" => new ModbusProtocol(txId.Address, 16, 26, 31),
                            _ => null
                        };
                        
                        Debug.Print("*** After SerialProtocol assignment: " + 
                                  (GlobalConfig.SerialProtocol == null ? "NULL" : GlobalConfig.SerialProtocol.GetType().Name) + " ***");
                        break;

                    case EMTxType.EMTx30:
                        GlobalConfig.ConnectedTx = txId.Id switch
                                    {
                                        "MB_EMTx" => new MB_EMTx30(),
                                        "MB2_EMTx30" => new MB2_EMTx30(),
                                        _ => null
                                    };

                        GlobalConfig.SerialProtocol = txId.Id switch
                                    {
                                        "MB_EMTx" => new ModbusProtocol(txId.Address, 16, 18, 31),
                                        "MB2_EMTx30" => new ModbusProtocol(txId.Address, 16, 26, 31),
                                        _ => null
                                    };
                        break;
                    
                    case EMTxType.EMTx20:
                        GlobalConfig.ConnectedTx = txId.Id switch
                                    {
                                        "MB_EMTx" => new MB_EMTx20(),
                                        "MB2_EMTx20" => new MB2_EMTx20(),
                                        _ => null
                                    };

                        GlobalConfig.SerialProtocol = txId.Id switch
                                    {
                                        "MB_EMTx" => new ModbusProtocol(txId.Address, 16, 18, 31),
                                        "MB2_EMTx20" => new ModbusProtocol(txId.Address, 16, 26, 31),
                                        _ => null
                                    };
                        break;
                    // This branch covers NewBleTxType None, which is the value left after a name
                    // that failed the checks in NewBleTxConnected.
                    default:
                        Debug.Print("*** UNKNOWN Tx TYPE ***");
                        GlobalConfig.ConnectedTx = null;
                        GlobalConfig.SerialProtocol = null;
                        GlobalConfig.TxIsConnected = false;
                        break;
                }

                // Success requires only ConnectedTx to be non-null. In every shown arm,
                // SerialProtocol is null exactly when ConnectedTx is null.
                if (GlobalConfig.ConnectedTx != null)
                {
                    Debug.Print("*** " + txId.Id + " Connected ***");

                    GlobalConfig.TxIsConnected = true;
                    OnNewTransmitterConnected(new EventArgs());

                }
                else
                {
                    Debug.Print("*** TxId Parsing Results - Transmitter not supported ***");
                    Debug.Print("*** txId.Id = '" + txId.Id + "' ***");
                    Debug.Print($"*** txId.Address = '{txId.Address}' ***");
                    Debug.Print($"*** GlobalConfig.NewBleTxType = '{GlobalConfig.NewBleTxType}' ***\n");

                    // The state is marked disconnected before the blocking error box appears.
                    GlobalConfig.TxIsConnected = false;
                    MessageBoxHelper.ShowError("2. Transmitter not supported.\n\nPlease install the latest version of EMTx Config application.");
                }
            }

        }
    }
}
