/*
 * Drives one BLE dongle shared by every instance through static state: it opens and closes the
 * link on a serial port, scans for advertising devices, connects to one, writes bytes to it and
 * reads back the bytes that BluetoothInterface.HandleEvent buffers. Scanning starts a one-second
 * timer that drops devices from FoundDeviceList once their last broadcast is older than Timeout
 * seconds, raising DeviceTimeout for each one. Blocking driver calls run inside Task.Run. Connect
 * and read-stream setup poll the ConnectionStatusReceived flag that HandleEvent sets. Every dongle
 * command is skipped while no dongle is open, but the receive-buffer reads expect one, so
 * InitialiseDongleConnection comes first; ResetDongleAsync and TerminateDongleConnectionAsync drop
 * the dongle, and it must be initialised again afterwards.
 */
using BgApiDriver;
using HelperLibrary.EventArg;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace HelperLibrary
{
    public class BleDongleHelper : IModbusHardwareIO
    {
        /// <summary>
        /// CleanupTimeouts drops a device once its BroadcastTime is older than this many seconds,
        /// so with 10 a silent device goes on the first timer tick after 10 s.
        /// </summary>
        public static int Timeout { get; set; } = 10;                    // Timeout measured in seconds
        /// <summary>
        /// Set only by ConnectAsync when a dongle is present and no exception escaped, and cleared
        /// by DisconnectAsync before anything else.
        /// </summary>
        public static bool TxIsConnected { get; private set; } = false;
        public static bool FirmwareUpdate { get; private set; } = false;
        /// <summary>
        /// Null until InitialiseDongleConnection and again after TerminateDongleConnectionAsync or
        /// ResetDongleAsync, which is what every null check below tests.
        /// </summary>
        public static BluetoothInterface BLED112Dongle { get; private set; }
        public static string DonglePortName { get; private set; } = "";

        /// <summary>
        /// HandleEvent adds entries here or replaces the one with the same MacAddress;
        /// CleanupTimeouts swaps in a new list instead of editing this one, so a reference held by
        /// a caller keeps the old contents.
        /// </summary>
        public static List<DongleBleDevice> FoundDeviceList { get; private set; } = new List<DongleBleDevice>();
        /// <summary>
        /// Per instance, unlike the static dongle; StartScanningAsync starts it and
        /// StopScanningAsync stops it, and Elapsed runs on a thread-pool thread every 1000 ms.
        /// </summary>
        private System.Timers.Timer mTimer = new System.Timers.Timer(1000);
        private static readonly object mThreadLock = new object();
        public static event EventHandler<EventArgs> DongleReset;

        public static event EventHandler<DongleBleDeviceEventArgs> DeviceTimeout;

        /// <summary>
        /// HandleEvent accepts every named device when this is null or empty; otherwise it keeps a
        /// device whose lowercased name contains any entry, so only lowercase entries can match.
        /// </summary>
        public static List<string> NameFilter { get; set; } = null;

        /// <summary>
        /// Only wires the timer; nothing runs until StartScanningAsync.
        /// </summary>
        public BleDongleHelper()
        {
            mTimer.AutoReset = true;
            mTimer.Elapsed += MTimer_Elapsed;
        }

        protected virtual void OnDongleReset(EventArgs e)
        {
            EventHandler<EventArgs> handler = DongleReset;
            if (handler != null)
            {
                // Target is the object of the last handler in the invocation list; when that is a
                // Control, Invoke runs the handlers on its UI thread and blocks until they return,
                // because this event can be raised from a worker thread.
                if (DongleReset.Target is System.Windows.Forms.Control)
                {
                    var target = DongleReset.Target as System.Windows.Forms.Control;
                    target.Invoke(DongleReset, this, e);
                }
                else
                    handler(this, e);
            }
        }

        protected virtual void OnDeviceTimeout(DongleBleDeviceEventArgs e)
        {
            EventHandler<DongleBleDeviceEventArgs> handler = DeviceTimeout;
            if (handler != null)
            {
                // Same marshalling as OnDongleReset, needed because CleanupTimeouts raises this
                // from the timer's thread-pool thread.
                if (DeviceTimeout.Target is System.Windows.Forms.Control)
                {
                    var target = DeviceTimeout.Target as System.Windows.Forms.Control;
                    target.Invoke(DeviceTimeout, this, e);
                }
                else
                    handler(this, e);
            }
        }

        private void MTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CleanupTimeouts();
        }

        private void CleanupTimeouts()
        {
            lock (mThreadLock)
            {
                var threshold = DateTime.UtcNow - TimeSpan.FromSeconds(Timeout);
                // Create a copy of the found device list to iterate through
                var foundDevices = new List<DongleBleDevice>(FoundDeviceList);
                // ToList takes the matches first so foundDevices can be edited inside ForEach;
                // DeviceTimeout handlers run while mThreadLock is held.
                foundDevices.Where(x => x.BroadcastTime < threshold).ToList().ForEach(device =>
                {
                    // Remove device from found device list
                    foundDevices.Remove(device);
                    // Fire the device timedout event
                    OnDeviceTimeout(new DongleBleDeviceEventArgs(device));
                });
                // Set found device list to the updated list of devices
                FoundDeviceList = foundDevices;
            }
        }

        public void InitialiseDongleConnection(string ComPortName)
        {
            // A second call is ignored while a dongle is open, even with a different port name.
            if (null != BLED112Dongle) return;
            DonglePortName = ComPortName;
            BLED112Dongle = new BluetoothInterface(ComPortName);
            BLED112Dongle.Open();
        }

        public async Task TerminateDongleConnectionAsync()
        {
            if (null != BLED112Dongle)
            {
                await BLED112Dongle.CloseAsync();
                BLED112Dongle = null;
            }
        }

        public async Task DisconnectAsync()
        {
            // Cleared first, so the flag reads false even with no dongle open or when the command
            // throws.
            TxIsConnected = false;
            if (null != BLED112Dongle)
            {
                try
                {
                    await Task.Run(() =>
                    {
                        BLED112Dongle.ble_cmd_connection_disconnect(BLED112Dongle.ConnectionHandle);
                    });
                }
                catch (AggregateException aex)
                {
                    foreach (Exception ex in aex.InnerExceptions)
                    {
                        throw ex;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// The driver response is not checked here, and with no dongle open it returns without
        /// sending.
        /// </summary>
        public static async Task WriteDataAsync(byte[] dataToTransmit)
        {
            if (null != BLED112Dongle)
            {
                try
                {
                    await Task.Run(() =>
                        {
                            BLED112Dongle.ble_cmd_attclient_attribute_write(BLED112Dongle.ConnectionHandle,
                                0x55, dataToTransmit);
                        });
                }
                catch (AggregateException aex)
                {
                    foreach (Exception ex in aex.InnerExceptions)
                    {
                        throw ex;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// A null device is ignored without error. With no dongle open, nothing is connected and
        /// TxIsConnected reads false.
        /// </summary>
        public async Task ConnectAsync(DongleBleDevice device)
        {
            if (null == device) return;
            if (null != BLED112Dongle)
            {
                try
                {
                    await Task.Run(() =>
                    {
                        var bluetoothAddress = new BgApiDriver.bd_addr { Address = device.Address };
                        // Cleared before the command so a status event left over from earlier
                        // cannot end the wait below.
                        BLED112Dongle.ConnectionStatusReceived = false;
                        // Configure Bluetooth module to connect using specified address, connection interval, latency and timeout values.
                        var response = BLED112Dongle.ble_cmd_gap_connect_direct(bluetoothAddress, 0, 60, 76, 100, 0);
                        if (0 != response.result)
                            throw new Exception(string.Format("Failed to connect to BLE device. Response result: 0x{0:X4}",
                                response.result));

                        // Polling every 50 ms gives at most about 40 checks before the 2000 ms
                        // limit.
                        int timeout = 2000;                     // Timeout is in ms
                        var sw = new Stopwatch();
                        sw.Start();
                        // Wait for indication that the device has been connected, or until the response timeout has elapsed
                        while (!BLED112Dongle.ConnectionStatusReceived && sw.ElapsedMilliseconds < timeout)
                            Thread.Sleep(50);
                        if (sw.ElapsedMilliseconds >= timeout)
                            throw new Exception("Failed to connect to BLE device. Connection timed out.");

                        // Stored only after the status arrives, so a failed attempt leaves the
                        // previous ConnectionHandle in place.
                        BLED112Dongle.ConnectionHandle = response.connection_handle;
                    });

                }
                catch (AggregateException aex)
                {
                    foreach (Exception ex in aex.InnerExceptions)
                    {
                        throw ex;
                    }
                }
            }
            // Reached only when no exception escaped; with no dongle open this sets false.
            TxIsConnected = null != BLED112Dongle;
        }

        public async Task StartReadStreamAsync()
        {
            if (null != BLED112Dongle)
            {
                try
                {
                    await Task.Run(() =>
                    {
                        // The same status flag serves as the signal this wait looks for, so it is
                        // cleared first for the same reason as in ConnectAsync.
                        BLED112Dongle.ConnectionStatusReceived = false;
                        // Configure Bluetooth module to start stream reads.
                        var response = BLED112Dongle.ble_cmd_attclient_attribute_write(
                            BLED112Dongle.ConnectionHandle, 
                            0x53, new byte[] { 0x1, 0 });
                        if (0 != response.result)
                            throw new Exception(string.Format("Failed to start read stream on BLE device. Response result: 0x{0:X4}",
                                response.result));
                        int timeout = 2000;                     // Timeout is in ms
                        var sw = new Stopwatch();
                        sw.Start();
                        // Wait for indication that the device has been connected, or until the response timeout has elapsed
                        while (!BLED112Dongle.ConnectionStatusReceived && sw.ElapsedMilliseconds < timeout)
                            Thread.Sleep(50);
                        if (sw.ElapsedMilliseconds >= timeout)
                            throw new Exception("Failed to start read stream on BLE device. Connection timed out.");
                    });

                }
                catch (AggregateException aex)
                {
                    foreach (Exception ex in aex.InnerExceptions)
                    {
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Arguments pass straight through, so 0 and 0 wait the full 5 s default; an empty buffer
        /// gives null, not an empty array.
        /// </summary>
        public static async Task<byte[]> GetBytesAsync(int numBytes = 0, int timeoutMs = 0)
        {
            var data = await GetBleDongleReceivedDataAsync(numBytes, timeoutMs);
            // Each char holds one received byte (HandleEvent), so values above 127 come back too.
            return string.IsNullOrEmpty(data) ? null : data.Select(c => (byte)c).ToArray();
        }

        /// <summary>
        /// Expects an open dongle, since it reads the dongle's buffer directly.
        /// </summary>
        public static async Task<string> GetBleDongleReceivedDataAsync(int numChars = 0, int timeoutMs = 0)
        {
            if (0 == timeoutMs) timeoutMs = 5000;           // Default to 5 second timeout     

            // With a count, it returns as soon as at least numChars are buffered or the timeout
            // passes, so the result can be shorter or longer; with numChars 8 and 12 buffered, all
            // 12 are returned and the buffer is emptied.
            if (0 < numChars)
            {
                await Task.Run(() =>
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    while ((BLED112Dongle.ReceivedData.Length < numChars) && stopwatch.ElapsedMilliseconds < timeoutMs)
                    {
                        Thread.Sleep(20);
                    }
                });
            }
            else  // Wait until timeout
            {
                // Without a count there is no early exit: it waits the whole timeout, then returns
                // everything gathered.
                await Task.Run(() =>
                {
                    Thread.Sleep(timeoutMs);
                });
            }

            // The buffer is read and cleared under the lock the event thread appends under, so
            // data arriving meanwhile is kept for the next read.
            string s_BLED112DongleResponse;
            lock (BLED112Dongle)
            {
                s_BLED112DongleResponse = BLED112Dongle.ReceivedData;
                BLED112Dongle.ReceivedData = "";                    // Clear the buffer
            }
            BLED112Dongle.DataWasReceived = false;
            return s_BLED112DongleResponse;
        }

        public async Task StartScanningAsync()
        {
            // With no dongle it returns before the timer is started.
            if (null == BLED112Dongle) return;
            try
            {
                await Task.Run(() =>
                {
                    int attempts = 5;                       // Default to 5 attempts
                    BgApiDriver.BgApi.ble_msg_gap_set_scan_parameters_rsp_t response = null;
                    // The post-decrement allows at most 5 calls, each after a 200 ms pause, and
                    // stops at the first zero result; two failures then a success take about 600
                    // ms of sleeps.
                    while ((null == response || 0 != response.result) && attempts-- > 0)
                    {
                        Thread.Sleep(200);
                        response = BLED112Dongle.ble_cmd_gap_set_scan_parameters(200, 200, 1);
                    }
                    if (0 != response.result)
                    {
                        throw new Exception(string.Format("Failed to send scan parameters. Response result: 0x{0:X4}",
                            response.result));
                    }
                });
            }
            catch (AggregateException aex)
            {
                foreach (Exception ex in aex.InnerExceptions)
                {
                    throw ex;
                }
            }

            // Discovery is attempted only after the scan parameters are accepted, since a failure
            // above leaves the method.
            try
            {
                await Task.Run(() =>
                {
                    int attempts = 5;                       // Default to 5 attempts
                    BgApiDriver.BgApi.ble_msg_gap_discover_rsp_t response = null;
                    while ((null == response || 0 != response.result) && attempts-- > 0)
                    {
                        Thread.Sleep(200);
                        response = BLED112Dongle.ble_cmd_gap_discover(1);
                    }
                    if (0 != response.result)
                    {
                        throw new Exception(string.Format("Failed to enable device scanning. Response result: 0x{0:X4}",
                            response.result));
                    }
                });
            }
            catch (AggregateException aex)
            {
                foreach (Exception ex in aex.InnerExceptions)
                {
                    throw ex;
                }
            }
            // The timeout timer starts only once discovery has been accepted.
            mTimer.Start();
        }

        public async Task StopScanningAsync()
        {
            // Stopped before the dongle check, so timeouts stop even with no dongle open.
            mTimer.Stop();
            if (null != BLED112Dongle)
            {
                await Task.Run(() =>
                {
                    try
                    {
                        BLED112Dongle.ble_cmd_gap_end_procedure();
                        Thread.Sleep(200);                  // Allow time for the dongle to process the damn command - could fail if too many consecutive commands are sent
                    }
                    catch (Exception ex)
                    {
                        // The dongle may be locked up by another process
                        Debug.Print(ex.Message);
                        throw ex;
                    }
                });
            }
        }

        public async Task<bool> SendMessageAsync(List<byte> message)
        {
            try
            {
                // Any exception, including one from a null message, becomes false; true means only
                // that none escaped, which includes having no dongle open.
                await WriteDataAsync(message.ToArray());
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public async Task<List<byte>> GetResponseAsync(int responseLength, int timeout_ms = 0)
        {
            List<byte> response = new List<byte>();
            // When timeout_ms is 0, the 5000 ms default applies.
            var s_response = await GetBleDongleReceivedDataAsync(responseLength, timeout_ms);
            for (int i = 0; i < s_response.Length; i++)
            {
                response.Add(BitConverter.GetBytes(s_response[i])[0]); // WARNING - Assumes default code page conversion acting on lower 127 characters
            }
            // With responseLength 8: 5 bytes whose byte 1 is 0x83 come back as an exception reply,
            // 8 bytes come back unchanged, and 3, 6 or 9 bytes give null.
            if (response.Count < 5) // Exception response is 5 bytes 
                return null;

            // Check for exception response
            if ((response[1] & 0x80) == 0x80 && response.Count == 5)
            {
                return response;
            }
            else if (response.Count == responseLength)
            {
                return response;
            }
            return null;
        }

        /// <summary>
        /// Closes and drops the dongle before waiting, so InitialiseDongleConnection must be called
        /// again after the 3 s reset time.
        /// </summary>
        public async Task ResetDongleAsync()
        {
            if (null != BLED112Dongle)
            {
                // DongleReset is raised before the 3 s wait, so handlers run while the hardware is
                // still restarting; with no dongle open, nothing is sent and no event fires.
                BLED112Dongle.ble_cmd_system_reset(0);
                await BLED112Dongle.CloseAsync();
                BLED112Dongle = null;
                OnDongleReset(new EventArgs());
                // Allow sufficient time for the Dongle to reset
                await Task.Run(() =>
                {
                    System.Threading.Thread.Sleep(3000);        // 3 second hardware reset time
                });
            }
        }
    }
}
