// Stand-in support code: the radio behind the WinRT Bluetooth stand-ins, a BLED112-like dongle
// reached through the BgApiDriver stand-in on the serial port that EMTX_BLE_ADAPTER names (the
// stand-in transmitter plays the dongle there). No variable, or no such port, means no adapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BgApiDriver;

namespace Windows.Devices.Bluetooth
{
    internal sealed class AdapterLink : BgApi
    {
        internal const string EnvironmentVariable = "EMTX_BLE_ADAPTER";
        private const int _Connect_ms = 2000;

        private static readonly object sLock = new object();
        private static readonly Dictionary<ulong, string> sNames = new Dictionary<ulong, string>();
        private static AdapterLink sDefault;
        private readonly ManualResetEventSlim mConnected = new ManualResetEventSlim();
        private int mConnection;

        private AdapterLink(string port)
            : base(port)
        {
        }

        internal static bool Present
        {
            get
            {
                string port = Environment.GetEnvironmentVariable(EnvironmentVariable);
                return !string.IsNullOrWhiteSpace(port) && File.Exists(port);
            }
        }

        /// <summary>
        /// The adapter's link, opened on first use on the calling thread.
        /// </summary>
        internal static AdapterLink Default
        {
            get
            {
                lock (sLock)
                {
                    if (sDefault == null)
                    {
                        var link = new AdapterLink(Environment.GetEnvironmentVariable(EnvironmentVariable));
                        link.Open();
                        sDefault = link;
                    }
                    return sDefault;
                }
            }
        }

        /// <summary>
        /// Address, local name and RSSI of each named advertisement.
        /// </summary>
        internal event Action<ulong, string, short> AdvertisementReceived;

        /// <summary>
        /// The value of each notification of the connected device.
        /// </summary>
        internal event Action<byte[]> ValueReceived;

        internal event Action Disconnected;

        /// <summary>
        /// The name a device last advertised, or null for a device not seen.
        /// </summary>
        internal static string NameOf(ulong address)
        {
            lock (sNames)
            {
                return sNames.TryGetValue(address, out string name) ? name : null;
            }
        }

        internal void StartScan()
        {
            Check(ble_cmd_gap_set_scan_parameters(200, 200, 1).result);
            Check(ble_cmd_gap_discover(1).result);
        }

        internal void StopScan()
        {
            ble_cmd_gap_end_procedure();
        }

        /// <summary>
        /// True once the dongle reports the connection within 2 s.
        /// </summary>
        internal bool Connect(ulong address)
        {
            mConnected.Reset();
            var address6 = new byte[6];
            for (int i = 0; i < 6; i++)
                address6[i] = (byte)(address >> (8 * i));
            var response = ble_cmd_gap_connect_direct(new bd_addr { Address = address6 }, 0, 60, 76, 100, 0);
            if (response.result != 0 || !mConnected.Wait(_Connect_ms))
                return false;
            mConnection = response.connection_handle;
            return true;
        }

        internal bool Write(int handle, byte[] data)
        {
            return ble_cmd_attclient_attribute_write(mConnection, handle, data).result == 0;
        }

        internal void Disconnect()
        {
            ble_cmd_connection_disconnect(mConnection);
        }

        protected override void HandleEvent(BgApiEvent evt)
        {
            base.HandleEvent(evt);
            byte[] data = evt.Data;
            if (evt is ble_msg_gap_scan_response_evt_t scan)
            {
                // The advertising data (length, type, value records) follows the data length at 14.
                string name = null;
                for (int i = 15; i + 1 < data.Length && data[i] > 0; i += data[i] + 1)
                {
                    if (data[i + 1] == 0x08 || data[i + 1] == 0x09)
                        name = System.Text.Encoding.ASCII.GetString(data, i + 2, Math.Min(data[i] - 1, data.Length - i - 2));
                }
                if (name == null)
                    return;
                ulong address = 0;
                for (int i = 5; i >= 0; i--)
                    address = (address << 8) | scan.sender.Address[i];
                lock (sNames)
                {
                    sNames[address] = name;
                }
                AdvertisementReceived?.Invoke(address, name, scan.rssi);
            }
            else if (evt.Class == 3 && evt.Id == 0)
            {
                mConnected.Set();
            }
            else if (evt.Class == 3 && evt.Id == 4)
            {
                Disconnected?.Invoke();
            }
            else if (evt.Class == 4 && evt.Id == 5 && data.Length >= 9)
            {
                var value = new byte[Math.Min(data[8], data.Length - 9)];
                Array.Copy(data, 9, value, 0, value.Length);
                ValueReceived?.Invoke(value);
            }
        }

        private static void Check(ushort result)
        {
            if (result != 0)
                throw new IOException($"The Bluetooth adapter refused a command: 0x{result:X4}.");
        }
    }
}
