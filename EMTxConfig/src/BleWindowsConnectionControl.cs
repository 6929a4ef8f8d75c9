/*
 * Lets the user pick a nearby EMTx transmitter over Bluetooth LE and connect to it. A watcher
 * reports advertisements, which are merged into three index-aligned collections (device list,
 * display table and RSSI filters) and drawn in an owner-drawn list box with a signal-strength
 * icon. Clicking Connect stops scanning, starts a 15 second timer and connects; the timer is
 * stopped when another part of the program reports a new transmitter, otherwise it shows a timeout
 * and scanning restarts. Static events report connection, disconnection and timeout to
 * subscribers, marshalled onto a control's thread when the subscriber is a control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using ZenriNix;
using HelperLibrary;
using HelperLibrary.EventArg;
using Windows.Devices.Bluetooth.Advertisement;
using Timer = System.Timers.Timer;

namespace EMTxConfig
{
    public partial class BleWindowsConnectionControl : UserControl
    {
        #region Constructors and Finalizer
        /// <summary>
        /// Wires the watcher callbacks, loads the signal-strength icons, defines the table columns
        /// and arms the one-shot connection timer; scanning itself only starts when
        /// StartScanningAsync is called.
        /// </summary>
        public BleWindowsConnectionControl()
        {
            // Must run first, because the handlers and the code below use the designer-created
            // controls.
            InitializeComponent();

            label_Information.Text = "";

            // Update the search window to 2 seconds
            mBleWatcher.Timeout = 2;

            // Connect callback
            mBleWatcher.DeviceDiscovered += delegate (object s, WindowsBleDeviceEventArgs e)
            {
                // The discovery and timeout callbacks both change the three parallel collections,
                // so they share this lock to keep row idx meaning the same device in each of them.
                lock (mThreadLock)
                {
                    var dev = mFoundDeviceList.FirstOrDefault(x => x.Address == e.Value.Address);
                    if (dev != null)
                    {
                        // A known device's row is refreshed at most about once a second, and only
                        // when its signal-strength level has changed; other advertisements just
                        // feed the RSSI filter.
                        var deviceActiveThreshold = DateTime.UtcNow - TimeSpan.FromSeconds(1);
                        var idx = mFoundDeviceList.IndexOf(dev);
                        // The filter at the same index as the device smooths the raw RSSI before
                        // the new advertisement is compared with the stored device.
                        e.Value.RSSI = mRssiFilterList[idx].GetFilteredRssi(e.Value.RSSI);

                        if (dev.BroadcastTime < deviceActiveThreshold && (e.Value.SignalStrength != dev.SignalStrength))
                        {
                            mFoundDeviceList[idx] = e.Value;

                            mFoundDeviceTable.Rows[idx]["SignalStrength"] = e.Value.SignalStrength;
                            mFoundDeviceTable.Rows[idx]["Device"] = e.Value.ToString();
                            // Only the changed item's rectangle is invalidated, and Update forces
                            // DrawItem to repaint it at once instead of redrawing the whole list.
                            listBox_Devices.Invalidate(listBox_Devices.GetItemRectangle(idx));
                            listBox_Devices.Update();
                        }
                    }
                    else
                    {
                        // The list box is unbound while the new row is added and then bound again,
                        // so it picks up the table including the new row.
                        listBox_Devices.DataSource = null;

                        mFoundDeviceList.Add(e.Value);
                        // Values are positional, so they must follow the column order defined
                        // below: level first, then display text.
                        mFoundDeviceTable.Rows.Add(e.Value.SignalStrength, e.Value.ToString());
                        mRssiFilterList.Add(new RssiFilter(e.Value.MacAddress, e.Value.RSSI));

                        listBox_Devices.DataSource = mFoundDeviceTable;
                    }
                }
            };

            // Connect callback
            mBleWatcher.DeviceTimeout += delegate (object s, WindowsBleDeviceEventArgs e)
            {
                lock (mThreadLock)
                {
                    var dev = mFoundDeviceList.FirstOrDefault(x => x.Address == e.Value.Address);
                    if (dev != null)
                    {
                        var idx = mFoundDeviceList.IndexOf(dev);

                        // Removing the same index from all three collections keeps them aligned;
                        // RemoveAt on the binding list also fires ListChanged, which refreshes the
                        // Connect button.
                        mFoundDeviceList.RemoveAt(idx);
                        mFoundDeviceTable.Rows.RemoveAt(idx);
                        mRssiFilterList.RemoveAt(idx);
                    }
                }
            };

            // Get signal strength icons for each signal strength
            var resourceSet = EMTxConfig.Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false);
            // Every bitmap resource whose name contains SignalStrength is stored under its
            // resource name, which DrawItem later uses as the lookup key.
            if (resourceSet != null)
            {
                foreach (System.Collections.DictionaryEntry res in resourceSet)
                {
                    if (res.Key.ToString().Contains("SignalStrength"))
                    {
                        if (res.Value is Bitmap bitmap)
                        {
                            mSignalStrengthImageList.Images.Add((string)res.Key, bitmap);
                        }
                    }
                }
            }

            // Add columns to data table
            mFoundDeviceTable.Columns.Add("SignalStrength", typeof(int));
            // The column names are also used by the row updates in the discovery callback and by
            // DrawItem, so renaming one here requires changing those too.
            mFoundDeviceTable.Columns.Add("Device", typeof(string));

            // Callback when table is changed
            mFoundDeviceList.ListChanged += delegate (object s, ListChangedEventArgs e)
            {
                // ListChanged fires on adds, removals and Clear, so Connect is enabled only while
                // at least one device is listed.
                button_Connect.Enabled = mFoundDeviceList.Count > 0;
            };

            // If we don't get a valid advertisement within 15seconds, assume connection timeout
            mTimer.AutoReset = false;
            // With AutoReset off, each Start gives a single Elapsed call 15 seconds later unless
            // Stop is called first.
            mTimer.Elapsed += Timer_Elapsed;

            // If a new transmitter connects, terminate the connection timer
            EMTxConfigForm.NewTransmitterConnected += NewTransmitterConnected;
            // Both notifications stop the connection timer, ending the wait that began when
            // Connect was clicked.
            FirmwareUploadControl.TxConnected += NewTransmitterConnected;
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Runs when nobody stopped the timer in time: the user sees the error, subscribers are
        /// told, and StartScanningAsync disconnects any open link and resumes scanning.
        /// </summary>
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Display connection timeout message, report timeout, and restart scanning
            MessageBoxHelper.ShowError("Connection timed out.\n\nPlease try again.");
            OnConnectionTimedOut(new EventArgs());

            // Restart scanning
            await StartScanningAsync();
        }

        private void NewTransmitterConnected(object sender, EventArgs e)
        {
            // Stop connection timer when transmitter is connected
            mTimer.Stop();
        }

        /// <summary>
        /// The selected index is used directly on mFoundDeviceList, which relies on the list box
        /// rows and the device list sharing the same order.
        /// </summary>
        private async void Button_Connect_Click(object sender, EventArgs e)
        {
            // Get the device that was click
            var device = mFoundDeviceList[listBox_Devices.SelectedIndex];

            // Make sure a device was clicked
            if (device is null)
                return;

            // Connect to EMTx
            button_Connect.Enabled = false;

            // Setting false first raises TxDisconnected only if a link was open, and clears the
            // previous mConnectedDevice.
            ConnectedToBleDevice = false;
            GlobalConfig.Connecting = true;

            // Start connection timer
            mTimer.Start();

            // Display connecting message then try to connect
            label_Information.Text = $"\nConnecting to {device}...";
            // Hides the scanning progress bar before the watcher is stopped.
            ScanningForBleDevices = false;
            try
            {
                mBleWatcher.StopListening();

                // Attempt to connect
                await mBleConnector.ConnectToDeviceAsync(device.Address);

                // Modes other than these two leave the label at the Connecting text.
                switch (GlobalConfig.AppMode)
                {
                    case AppMode.Config:
                        label_Information.Text = $"Connected to {device}\n\nWaiting for EMTx to send configuration...";
                        break;
                    case AppMode.FirmwareUpdate:
                        label_Information.Text = $"Connected to {device}\n\nWaiting for EMTx bootloader entry...";
                        break;
                }

                // Must be set before ConnectedToBleDevice becomes true, because that setter puts
                // this device's text into the TxConnected event. The timer keeps running after a
                // successful link until a new transmitter is reported.
                mConnectedDevice = device;
                ConnectedToBleDevice = true;
            }
            catch (Exception ex)
            {
                // Stop connection timer
                mTimer.Stop();

                // Any failure of stopping the watcher or connecting ends here; the timer is
                // already stopped, so no timeout message follows.
                Debug.Print(ex.Message);
                label_Information.Text = $"\nFailed to connect to {device}";

                // Let the user see that connection failed
                await Task.Run(() => { Thread.Sleep(2000); });

                // Restart scanning
                await StartScanningAsync();
            }
        }

        /// <summary>
        /// Each item is drawn as a square icon whose side equals the item height, then the device
        /// text. For bounds X=0, Y=40, height 20 the icon fills (0,40)-(20,60) and the text starts
        /// at (22,43).
        /// </summary>
        private void ListBox_Devices_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Guards the -1 index used when the list is empty and redraws that arrive while the
            // table has been cleared.
            if ((e.Index < 0) || (mFoundDeviceTable.Rows.Count == 0))
                return;

            var row = (DataRowView)listBox_Devices.Items[e.Index];
            e.DrawBackground();
            var g = e.Graphics;
            var imageRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Height, e.Bounds.Height);

            try
            {
                // Levels 0 to 4 select the matching icon; any other value falls back to the
                // level-0 icon.
                switch ((int)row["SignalStrength"])
                {
                    case 0:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength0_256x256"], imageRect);
                        break;
                    case 1:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength1_256x256"], imageRect);
                        break;
                    case 2:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength2_256x256"], imageRect);
                        break;
                    case 3:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength3_256x256"], imageRect);
                        break;
                    case 4:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength4_256x256"], imageRect);
                        break;
                    default:
                        g.DrawImage(mSignalStrengthImageList.Images["SignalStrength0_256x256"], imageRect);
                        break;
                }

                // Draw device type name
                var pnt = new Point(e.Bounds.X + e.Bounds.Height + 2, e.Bounds.Y + 3);
                using (var font = new Font("Segoe UI Semibold", 8f))
                using (var brush = new SolidBrush(Color.Black))
                {
                    // Any exception while drawing, for example a null image from a missing key, is
                    // swallowed, leaving only the background for that item.
                    e.Graphics.DrawString(row["Device"].ToString(), font, brush, pnt);
                }
            }
            catch
            {
                // ignored
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Empties all three collections together so their indices stay aligned.
        /// </summary>
        private void ClearFoundDeviceListBox()
        {
            if (listBox_Devices.InvokeRequired)
            {
                // When called off the UI thread the clear is queued with BeginInvoke, so it may
                // happen after this method has returned.
                BeginInvoke((MethodInvoker)delegate
                {
                    mFoundDeviceList.Clear();
                    mFoundDeviceTable.Clear();
                    mRssiFilterList.Clear();
                });
            }
            else
            {
                mFoundDeviceList.Clear();
                mFoundDeviceTable.Clear();
                mRssiFilterList.Clear();
            }
        }
        #endregion

        #region Public Methods
        public async Task DisconnectFromTxAsync()
        {
            // Setting the flag afterwards raises TxDisconnected and clears the remembered device.
            await mBleConnector.DisconnectFromDeviceAsync();
            ConnectedToBleDevice = false;
        }

        public async Task StartScanningAsync()
        {
            // Disconnect happens before the scanning check, so even an already scanning control
            // drops an open link.
            if (ConnectedToBleDevice)
                await DisconnectFromTxAsync();

            if (ScanningForBleDevices)
                return;

            ConnectedToBleDevice = false;
            // The setter updates the progress bar even when the value does not change, so this
            // hides it until the radio is listening.
            ScanningForBleDevices = false;
            ClearFoundDeviceListBox();
            GlobalConfig.Connecting = false;

            bool? bleRadio;
            bool bleEnabled;

            while (true)
            {
                ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"\nSearching for Bluetooth radio...");
                // StartListeningAsync yields null when no radio exists, false when it is disabled,
                // and true when listening started, which falls through to the break.
                bleRadio = await mBleWatcher.StartListeningAsync();
                switch (bleRadio)
                {
                    case null:
                        MessageBoxHelper.ShowError($"No Bluetooth radio found.\n\nPlease select an alternate connection interface.");
                        ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"\nNo Bluetooth radio found.");
                        return;
                    case false:
                        var retry = MessageBoxHelper.Show($"Bluetooth radio is disabled.\n\nWould you like to try to enable Bluetooth radio now?", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        if (retry == DialogResult.Yes)
                        {
                            bleEnabled = await mBleWatcher.EnableBluetooth();
                            if (!bleEnabled)
                            {
                                MessageBoxHelper.ShowError($"Could not enable Bluetooth radio.");
                                return;
                            }

                            // After enabling the radio the loop tries to start listening again.
                            continue;
                        }

                        ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"\nBluetooth radio is disabled.");
                        return;
                }
                break;
            }

            ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"\nScanning for EMTx devices...");
            // Shows the marquee progress bar; a later call returns early while this flag stays
            // set.
            ScanningForBleDevices = true;
        }

        /// <summary>
        /// Unlike StartScanningAsync, clears the device list only when the watcher was running, and
        /// does not restart anything.
        /// </summary>
        public async Task TerminateInterfaceAsync()
        {
            // Disconnect from device
            if (ConnectedToBleDevice)
            {
                await mBleConnector.DisconnectFromDeviceAsync();
                ConnectedToBleDevice = false;
            }

            // Stop device watcher
            if (ScanningForBleDevices)
            {
                mBleWatcher.StopListening();
                ScanningForBleDevices = false;

                // Clear all devices
                ClearFoundDeviceListBox();
                listBox_Devices.Invalidate();
            }
        }
        #endregion

        #region Public Properties
        public WindowsBleConnector BleConnector => mBleConnector;

        /// <summary>
        /// Events are raised only on a real change, so repeated assignments of the same value
        /// notify nobody.
        /// </summary>
        public bool ConnectedToBleDevice
        {
            get => mConnectedToBleDevice;
            set
            {
                if (mConnectedToBleDevice != value)
                {
                    mConnectedToBleDevice = value;
                    if (mConnectedToBleDevice)
                    {
                        // Report connection was successful
                        if (mConnectedDevice != null)
                        {
                            OnTxConnected(new StringEventArgs(mConnectedDevice.ToString()));
                        }
                        else
                        {
                            // An empty string is sent when no device was remembered, such as when
                            // the flag is set without a device chosen from the list.
                            OnTxConnected(new StringEventArgs(""));
                        }
                    }
                    else
                    {
                        // Clear connected device
                        mConnectedDevice = null;

                        // Report disconnect
                        OnTxDisconnected(new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The progress bar is refreshed on every assignment, marshalled with BeginInvoke when
        /// called off the UI thread.
        /// </summary>
        public bool ScanningForBleDevices
        {
            get => mScanningForBleDevices;
            private set
            {
                if (mScanningForBleDevices != value)
                {
                    mScanningForBleDevices = value;
                }

                // Update progress bar
                if (progressBar_SearchingForDevices.InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)delegate
                    {
                        if (mScanningForBleDevices)
                        {
                            progressBar_SearchingForDevices.Visible = true;
                            progressBar_SearchingForDevices.Style = ProgressBarStyle.Marquee;
                        }
                        else
                        {
                            progressBar_SearchingForDevices.Visible = false;
                            progressBar_SearchingForDevices.Style = ProgressBarStyle.Continuous;
                        }
                    });
                }
                else
                {
                    if (mScanningForBleDevices)
                    {
                        progressBar_SearchingForDevices.Visible = true;
                        progressBar_SearchingForDevices.Style = ProgressBarStyle.Marquee;
                    }
                    else
                    {
                        progressBar_SearchingForDevices.Visible = false;
                        progressBar_SearchingForDevices.Style = ProgressBarStyle.Continuous;
                    }
                }
            }
        }
        #endregion

        #region Delegate, Events, and Event Invokers
        // Connection timeout indication
        public static event EventHandler<EventArgs> ConnectionTimedOut;
        /// <summary>
        /// These events are static, so subscribers hear every instance. When the delegate's Target
        /// is a control, the whole delegate is invoked synchronously on that control's thread;
        /// otherwise it runs on the calling thread, such as the timer's thread-pool thread.
        /// </summary>
        protected virtual void OnConnectionTimedOut(EventArgs e)
        {
            var handler = ConnectionTimedOut;
            if (handler != null)
            {
                if (ConnectionTimedOut.Target is Control control)
                {
                    control.Invoke(ConnectionTimedOut, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        // A transmitter has been connected
        public static event EventHandler<StringEventArgs> TxConnected;
        /// <summary>
        /// Uses the same rule as OnConnectionTimedOut for choosing the thread the handlers run on.
        /// </summary>
        protected virtual void OnTxConnected(StringEventArgs e)
        {
            var handler = TxConnected;
            if (handler != null)
            {
                if (TxConnected.Target is Control control)
                {
                    control.Invoke(TxConnected, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        // A transmitter has been disconnected
        public static event EventHandler<EventArgs> TxDisconnected;
        /// <summary>
        /// Uses the same rule as OnConnectionTimedOut for choosing the thread the handlers run on.
        /// </summary>
        protected virtual void OnTxDisconnected(EventArgs e)
        {
            var handler = TxDisconnected;
            if (handler != null)
            {
                if (TxDisconnected.Target is Control control)
                {
                    control.Invoke(TxDisconnected, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }
        #endregion

        #region Variable Declarations
        // Image lists
        private readonly ImageList mSignalStrengthImageList = new ImageList();

        // Private members
        private readonly BindingList<WindowsBleDevice> mFoundDeviceList = new BindingList<WindowsBleDevice>();
        /// <summary>
        /// One row per entry in mFoundDeviceList, in the same order; it is the list box data
        /// source.
        /// </summary>
        private readonly DataTable mFoundDeviceTable = new DataTable();
        /// <summary>
        /// One filter per found device, at the same index as that device.
        /// </summary>
        private readonly System.Collections.Generic.List<RssiFilter> mRssiFilterList = new System.Collections.Generic.List<RssiFilter>();
        /// <summary>
        /// Remembered only between a successful connect and the next disconnect, for the
        /// TxConnected text.
        /// </summary>
        private WindowsBleDevice mConnectedDevice = null;

        // BLE watcher and connector
        private readonly WindowsBleWatcher mBleWatcher = new WindowsBleWatcher(BluetoothLEScanningMode.Active);
        /// <summary>
        /// Exposed through BleConnector so other code can use the open link.
        /// </summary>
        private readonly WindowsBleConnector mBleConnector = new WindowsBleConnector();

        // Connection time-out
        private readonly Timer mTimer = new Timer(15 * 1000);

        /// <summary>
        /// Backing field for ScanningForBleDevices; StartScanningAsync uses it to avoid starting
        /// the watcher twice.
        /// </summary>
        private bool mScanningForBleDevices = false;
        /// <summary>
        /// Backing field for ConnectedToBleDevice; write it only through the property, or the
        /// events are not raised.
        /// </summary>
        private bool mConnectedToBleDevice = false;

        // Thread lock
        private readonly object mThreadLock = new object();
        #endregion
    }
}
