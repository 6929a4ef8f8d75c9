/*
 * Finds a Bluegiga BLE dongle on a serial port, scans for transmitters, lists them with
 * signal-strength icons and connects to the one the user picks. Three collections of found devices
 * are kept index-aligned under one lock by the discovery and timeout handlers, and the owner-drawn
 * list box is bound to the table among them. A connect attempt stops scanning, connects, then
 * starts the read stream; a one-shot 15 second timer reports a timeout unless another form's
 * connection event or a dongle reset stops it first. StartScanningAsync is the entry point that
 * disconnects, clears the lists, reattaches the dongle and restarts scanning, resetting the dongle
 * and retrying after comms errors.
 */
using ZenriNix;
using HelperLibrary;
using HelperLibrary.EventArg;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace EMTxConfig
{
    public partial class BleDongleConnectionControl : UserControl
    {
        /// <summary>
        /// Static, so subscribers receive timeouts raised by every instance of this control.
        /// </summary>
        public static event EventHandler<EventArgs> ConnectionTimedOut;
        /// <summary>
        /// When the delegate's Target is a Control, the call is marshalled with Invoke, which
        /// blocks until the handlers finish on that control's thread. For a multicast delegate,
        /// Target is that of the last subscriber added.
        /// </summary>
        protected virtual void OnConnectionTimedOut(EventArgs e)
        {
            var handler = ConnectionTimedOut;

            if (handler != null)
            {
                if (handler.Target is Control target)
                {
                    target.Invoke(handler, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Static like ConnectionTimedOut; the string argument carries the device's ToString text,
        /// or an empty string when no device is recorded.
        /// </summary>
        public static event EventHandler<StringEventArgs> TxConnected;
        protected virtual void OnTxConnected(StringEventArgs e)
        {
            var handler = TxConnected;

            if (handler != null)
            {
                if (handler.Target is Control target)
                {
                    target.Invoke(handler, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Raised when ConnectedToBleDevice changes from true to false.
        /// </summary>
        public static event EventHandler<EventArgs> TxDisconnected;
        protected virtual void OnTxDisconnected(EventArgs e)
        {
            var handler = TxDisconnected;

            if (handler != null)
            {
                if (handler.Target is Control target)
                {
                    target.Invoke(handler, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Filled in the constructor from resources whose key contains "SignalStrength";
        /// ListBox_Devices_DrawItem looks images up by those keys.
        /// </summary>
        readonly ImageList mImageList = new ImageList();
        /// <summary>
        /// This list, mFoundDeviceTable and mRssiFilterList must stay the same length and in the
        /// same order, because index i in one is used for index i in the others. Every add, remove
        /// and clear is applied to all three.
        /// </summary>
        readonly BindingList<DongleBleDevice> mFoundDeviceList = new BindingList<DongleBleDevice>();
        readonly DataTable mFoundDeviceTable = new DataTable();
        readonly List<RssiFilter> mRssiFilterList = new List<RssiFilter>();

        /// <summary>
        /// Set only after a connect attempt fully succeeds, and cleared when ConnectedToBleDevice
        /// goes false.
        /// </summary>
        DongleBleDevice mConnectedDevice = null;

        public BleDongleHelper BleDongleHelper => mBleDongleHelper;
        readonly BleDongleHelper mBleDongleHelper = new BleDongleHelper();

        /// <summary>
        /// Interval is 15000 ms. AutoReset is turned off in the constructor, so each Start gives at
        /// most one Elapsed.
        /// </summary>
        readonly System.Timers.Timer mTimer = new System.Timers.Timer(15000);

        bool mScanningForBleDevices = false;
        /// <summary>
        /// Events fire only when the value actually changes, so setting the same value twice raises
        /// nothing.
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
                        if (mConnectedDevice != null)
                        {
                            OnTxConnected(new StringEventArgs(mConnectedDevice.ToString()));
                        }
                        else
                        {
                            OnTxConnected(new StringEventArgs(""));
                        }
                    }
                    else
                    {
                        // The device is cleared before TxDisconnected fires, so handlers already
                        // see no connected device.
                        mConnectedDevice = null;
                        OnTxDisconnected(new EventArgs());
                    }
                }
            }
        }
        bool mConnectedToBleDevice = false;

        public bool ScanningForBleDevices
        {
            get => mScanningForBleDevices;
            // The progress bar is refreshed on every assignment, even when the value is unchanged.
            // Off the UI thread, the update is queued with BeginInvoke, and the lambda reads the
            // field when it runs, so the latest value wins.
            private set
            {
                if (mScanningForBleDevices != value)
                {
                    mScanningForBleDevices = value;
                }

                if (progressBar_SearchingForDevices.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(() =>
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
                    }));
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

        readonly object mThreadLock = new object();

        public BleDongleConnectionControl()
        {
            InitializeComponent();

            // Clears the design-time placeholder text.
            label_Information.Text = "";

            BleDongleHelper.Timeout = 2;

            //When a TX times out
            //  find what index it was in the lists
            //  remove it from the lists
            BleDongleHelper.DeviceTimeout += (object s, DongleBleDeviceEventArgs e) =>
            {
                // Runs on whatever thread the helper raises the event on; the lock keeps the three
                // collections aligned while the same index is removed from each.
                lock (mThreadLock)
                {
                    DongleBleDevice dongleBleDevice = mFoundDeviceList.FirstOrDefault(x => x.MacAddress == e.Value.MacAddress);
                    if (dongleBleDevice != null)
                    {
                        int index = mFoundDeviceList.IndexOf(dongleBleDevice);

                        mFoundDeviceList.RemoveAt(index);
                        mFoundDeviceTable.Rows.RemoveAt(index);
                        mRssiFilterList.RemoveAt(index);
                    }
                }
            };

            // Reads the invariant-culture resource set, creating it if needed (true) without
            // falling back to parent cultures (false).
            var resourceSet = Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, false);
            if (resourceSet != null)
            {
                foreach (System.Collections.DictionaryEntry res in resourceSet)
                {
                    if (res.Key.ToString().Contains("SignalStrength"))
                    {
                        if (res.Value is Bitmap bitmap)
                        {
                            mImageList.Images.Add((string)res.Key, bitmap);
                        }
                    }
                }
            }

            // Column order matches the Rows.Add(SignalStrength, text) call in
            // BLED112Dongle_DeviceDiscovered.
            mFoundDeviceTable.Columns.Add("SignalStrength", typeof(int));
            mFoundDeviceTable.Columns.Add("Device", typeof(string));

            //When the device list changes (i.e when a transmitter is discovered or stops broadcasting), update the connect button state
            mFoundDeviceList.ListChanged += (object s, ListChangedEventArgs e) =>
            {
                // ListChanged also fires on Clear, so clearing the lists disables Connect.
                button_Connect.Enabled = mFoundDeviceList.Count > 0;
            };

            mTimer.AutoReset = false;
            mTimer.Elapsed += Timer_Elapsed;

            // Any transmitter connection reported by the main form or the firmware upload control
            // cancels the pending connection timeout.
            EMTxConfigForm.NewTransmitterConnected += NewTransmitterConnected;
            FirmwareUploadControl.TxConnected += NewTransmitterConnected;

            BleDongleHelper.DongleReset += BleDongleHelper_DongleReset;
        }

        /// <summary>
        /// Known devices get their RSSI smoothed by that device's RssiFilter on every report. The
        /// stored entry is replaced only if its BroadcastTime is more than one second old and the
        /// signal-strength level differs. Example: stored level 2 with BroadcastTime 1.5 s ago and
        /// a new level 3 replaces the list entry and table row and repaints only that row; the same
        /// report 0.5 s after the stored time changes nothing stored.
        /// </summary>
        private void BLED112Dongle_DeviceDiscovered(object sender, DongleBleDeviceEventArgs e)
        {
            lock (mThreadLock)
            {
                DongleBleDevice foundDevice = mFoundDeviceList.FirstOrDefault(x => x.MacAddress == e.Value.MacAddress);

                if (foundDevice != null)
                {
                    DateTime deviceActiveThreshold = DateTime.UtcNow - TimeSpan.FromSeconds(1);

                    int index = mFoundDeviceList.IndexOf(foundDevice);

                    //Get the filtered RSSI value for this device and update it in e.Value
                    e.Value.RSSI = mRssiFilterList[index].GetFilteredRssi(e.Value.RSSI);

                    //Update the changed RSSI time of this device and values in the lists 
                    if (foundDevice.BroadcastTime < deviceActiveThreshold && e.Value.SignalStrength != foundDevice.SignalStrength)
                    {
                        mFoundDeviceList[index] = e.Value;
                        mFoundDeviceTable.Rows[index]["SignalStrength"] = e.Value.SignalStrength;
                        mFoundDeviceTable.Rows[index]["Device"] = e.Value.ToString();

                        //Update the signal strength list box
                        listBox_Devices.Invalidate(listBox_Devices.GetItemRectangle(index));
                        listBox_Devices.Update();
                    }
                }
                else
                {
                    //Update the signal strength list box, adding this new unknown device
                    listBox_Devices.DataSource = null;

                    // With the list box detached from its data source, each collection grows by
                    // one entry at the same new index. The new device's RssiFilter is seeded with
                    // its first reading.
                    mFoundDeviceList.Add(e.Value);
                    mFoundDeviceTable.Rows.Add(e.Value.SignalStrength, e.Value.ToString());

                    mRssiFilterList.Add(new RssiFilter(e.Value.MacAddress, e.Value.RSSI));

                    // Rebinding makes the list box rebuild its items from the table, including the
                    // new row.
                    listBox_Devices.DataSource = mFoundDeviceTable;
                }
            }
        }

        /// <summary>
        /// A dongle reset ends the current attempt, so the pending timeout is cancelled.
        /// </summary>
        private void BleDongleHelper_DongleReset(object sender, EventArgs e)
        {
            mTimer.Stop();
        }

        private void NewTransmitterConnected(object sender, EventArgs e)
        {
            mTimer.Stop();
        }
        /// <summary>
        /// With no SynchronizingObject set, Elapsed runs on a thread-pool thread. After the error
        /// box and the timeout event, scanning is restarted from scratch.
        /// </summary>
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            MessageBoxHelper.ShowError("Connection timed out.\n\nPlease try again.");

            OnConnectionTimedOut(new EventArgs());

            await StartScanningAsync();
        }

        private async void Button_Connect_Click(object sender, EventArgs e)
        {
            // The selected list-box index is used directly as an index into mFoundDeviceList; this
            // works because the bound table rows are in the same order.
            DongleBleDevice device = mFoundDeviceList[listBox_Devices.SelectedIndex];

            if (device == null)
                return;

            //Disable the connect button and stop scanning while establishing a connection.
            button_Connect.Enabled = false;

            //Set the connected flag to false. This will be set to true once connected and the read stream has started
            ConnectedToBleDevice = false;

            //Set the connecting flag while establishing a connection
            GlobalConfig.Connecting = true;

            // Started before any dongle calls. If neither NewTransmitterConnected nor DongleReset
            // stops it within 15 s, Timer_Elapsed reports the timeout and rescans.
            mTimer.Start();

            label_Information.Text = $"\nConnecting to {device}...";

            // Each failure branch below resets the dongle, restarts scanning and ends the connect.
            ScanningForBleDevices = false;
            try
            {
                await mBleDongleHelper.StopScanningAsync();
            }
            catch (Exception ex)
            {
                Debug.Print("Failed to stop scanning. Exception: " + ex.Message);

                label_Information.Text = "Dongle comms failed. Resetting dongle.\n\nPlease wait...";

                await mBleDongleHelper.ResetDongleAsync();

                await StartScanningAsync();

                return;
            }

            try
            {
                await mBleDongleHelper.ConnectAsync(device);
            }
            catch (Exception ex)
            {
                Debug.Print("Failed to connect to device. Exception: " + ex.Message);

                label_Information.Text = "Failed to connect to device. Resetting dongle.\n\nPlease wait...";

                await mBleDongleHelper.ResetDongleAsync();

                await StartScanningAsync();

                return;
            }

            try
            {
                await mBleDongleHelper.StartReadStreamAsync();
            }
            catch (Exception ex)
            {
                Debug.Print("Failed to start read stream. Exception: " + ex.Message);

                label_Information.Text = "Failed to start read stream. Resetting dongle.\n\nPlease wait...";

                await mBleDongleHelper.ResetDongleAsync();

                await StartScanningAsync();

                return;
            }

            // For any other AppMode, the "Connecting to" text stays in the label.
            switch (ZenriNix.GlobalConfig.AppMode)
            {
                case AppMode.Config:
                    label_Information.Text = $"Connected to {device}\n\nWaiting for EMTx to send configuration...";
                    break;
                case AppMode.FirmwareUpdate:
                    label_Information.Text = $"Connected to {device}\n\nWaiting for EMTx bootloader entry...";
                    break;
            }

            // Recorded before the flag is set, so TxConnected carries the device text rather than
            // an empty string.
            mConnectedDevice = device;

            ConnectedToBleDevice = true;
        }

        /// <summary>
        /// Each row is a DataRowView from the bound table. The icon is a square as tall as the item
        /// (20 × 20 px with ItemHeight 20) at the left, and the text starts 2 px to its right and 3
        /// px down.
        /// </summary>
        private void ListBox_Devices_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || mFoundDeviceTable.Rows.Count == 0)
                return;

            DataRowView row = (DataRowView)listBox_Devices.Items[e.Index];

            e.DrawBackground();

            Graphics g = e.Graphics;
            Rectangle imageRect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Height, e.Bounds.Height);

            try
            {
                // Levels 0 to 4 pick the matching icon; any other value shows the level 0 icon.
                switch ((int)row["SignalStrength"])
                {
                    case 0:
                        g.DrawImage(mImageList.Images["SignalStrength0_256x256"], imageRect);
                        break;
                    case 1:
                        g.DrawImage(mImageList.Images["SignalStrength1_256x256"], imageRect);
                        break;
                    case 2:
                        g.DrawImage(mImageList.Images["SignalStrength2_256x256"], imageRect);
                        break;
                    case 3:
                        g.DrawImage(mImageList.Images["SignalStrength3_256x256"], imageRect);
                        break;
                    case 4:
                        g.DrawImage(mImageList.Images["SignalStrength4_256x256"], imageRect);
                        break;
                    default:
                        g.DrawImage(mImageList.Images["SignalStrength0_256x256"], imageRect);
                        break;
                }

                Point location = new Point(e.Bounds.X + e.Bounds.Height + 2, e.Bounds.Y + 3);
                // A new Font and brush are created for every item drawn, and disposed after it.
                using (Font font = new Font("Segoe UI Semibold", 8, FontStyle.Regular))
                using (SolidBrush brush = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(row["Device"].ToString(), font, brush, location);
                }
            }
            catch {}
        }

        //Return true if a Bluegiga dongle is connected
        private async Task<bool> ConnectDongleAsync()
        {
            // Tears down any existing connection, scan and dongle first, which also detaches the
            // DeviceDiscovered handler from the current dongle object. This keeps repeated calls
            // from stacking subscriptions on it.
            await TerminateInterfaceAsync();

            List<string> portNameList = new List<string>();

            string donglePortName;
            // Repeats until a port is found, port enumeration fails, or the user chooses Cancel.
            while (true)
            {
                ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, "\nSearching for Bluegiga BLE dongle...");

                try
                {
                    portNameList = await SerialPortHelper.GetLongPortNames(null);
                }
                catch
                {
                    MessageBoxHelper.ShowError("Failed to enumerate COM ports.");

                    return false;
                }

                // The first port whose long name contains "Bluegiga" is used; other matching ports
                // are ignored.
                donglePortName = portNameList.FirstOrDefault(x => x.Contains("Bluegiga"));

                if (donglePortName == null)
                {
                    DialogResult retry = MessageBoxHelper.Show("No Bluegiga BLE dongle found.\n\nEnsure dongle is connected and drivers are installed.\n\nWould you like to try again?", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                    if (retry == DialogResult.Retry)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    break;
                }
            }

            //Convert port number to short port number required by SerialPort()
            string shortPortName = SerialPortHelper.GetShortNameFromLongName(donglePortName);

            // The dongle is initialised on the short port name before BLED112Dongle is used in the
            // subscription below.
            mBleDongleHelper.InitialiseDongleConnection(shortPortName);

            Debug.Print("<<< BLE Dongle Connected >>>");
            ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"Bluegiga BLE dongle connected on {shortPortName}.\n\nScanning for EMTx devices...");

            // Discovery reports flow into BLED112Dongle_DeviceDiscovered from here until
            // DisconnectDongle unsubscribes.
            BleDongleHelper.BLED112Dongle.DeviceDiscovered += BLED112Dongle_DeviceDiscovered;

            return true;
        }

        //Close dongle connection and unsubscribe from the device discovered event
        private async Task DisconnectDongle()
        {
            // Unsubscribing is skipped when no dongle object exists.
            if (BleDongleHelper.BLED112Dongle != null)
            {
                BleDongleHelper.BLED112Dongle.DeviceDiscovered -= BLED112Dongle_DeviceDiscovered;
            }

            await mBleDongleHelper.TerminateDongleConnectionAsync();
        }

        private void ClearFoundDeviceListBox()
        {
            // Off the UI thread, the clear is queued with BeginInvoke and returns at once, so code
            // that follows may still see the old entries. On the UI thread, all three collections
            // are cleared immediately.
            if (listBox_Devices.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    mFoundDeviceList.Clear();
                    mFoundDeviceTable.Clear();
                    mRssiFilterList.Clear();
                }));
            }
            else
            {
                mFoundDeviceList.Clear();
                mFoundDeviceTable.Clear();
                mRssiFilterList.Clear();
            }
        }

        public async Task DisconnectFromTxAsync()
        {
            // Only the transmitter link is closed here; the dongle stays attached.
            await mBleDongleHelper.DisconnectAsync();

            ConnectedToBleDevice = false;
        }

        /// <summary>
        /// Order matters: disconnect and clear the old state, then reattach the dongle and start
        /// scanning. An exception from ConnectDongleAsync or from starting the scan resets the
        /// dongle and retries with no retry limit. A false result means no dongle was found and the
        /// user cancelled, so scanning is left off.
        /// </summary>
        public async Task StartScanningAsync()
        {
            await mBleDongleHelper.DisconnectAsync();

            ConnectedToBleDevice = false;

            ScanningForBleDevices = false;

            ClearFoundDeviceListBox();

            // Clears the flag set by Button_Connect_Click, so a failed or timed-out attempt no
            // longer counts as connecting.
            GlobalConfig.Connecting = false;

            while (true)
            {
                bool result;
                try
                {
                    result = await ConnectDongleAsync();
                }
                catch (Exception)
                {
                    ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, "Dongle comms failed. Resetting dongle.\n\nPlease wait...");

                    await mBleDongleHelper.ResetDongleAsync();

                    continue;
                }

                if (!result)
                {
                    ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, $"\nBluegiga BLE dongle not found.");

                    return;
                }

                try
                {
                    await mBleDongleHelper.StartScanningAsync();

                    break;
                }
                catch (Exception)
                {
                    ThreadSafeHelper.UpdateTextThreadSafe(label_Information, this, "Dongle comms failed. Resetting dongle.\n\nPlease wait...");

                    await mBleDongleHelper.ResetDongleAsync();
                }
            }

            // Reached only after the dongle is attached and scanning has started.
            ScanningForBleDevices = true;
        }

        /// <summary>
        /// Disconnects only if connected and stops scanning only if scanning. A failure to stop
        /// scanning is logged, and the flag stays true, but the dongle connection is still closed
        /// after it.
        /// </summary>
        public async Task TerminateInterfaceAsync()
        {
            //Disconnect from BLE device and stop scanning for more
            if (ConnectedToBleDevice)
            {
                await mBleDongleHelper.DisconnectAsync();

                ConnectedToBleDevice = false;
            }

            if (ScanningForBleDevices)
            {
                try
                {
                    //Stop scanning and close the connection with the BLE dongle
                    await mBleDongleHelper.StopScanningAsync();

                    ScanningForBleDevices = false;
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.Message);
                }
            }

            await DisconnectDongle();

            ClearFoundDeviceListBox();

            // Forces a repaint so rows removed by the clear disappear from the list box.
            listBox_Devices.Invalidate();
        }
    }
}
