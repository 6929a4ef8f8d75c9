using BgApiDriver;
using HelperLibrary.EventArg;
using System;
using System.Diagnostics;
using System.Linq;
using Event = BgApiDriver.BgApiEvent;

namespace HelperLibrary
{
    /// <summary>
    /// BgApi driver subclass that collects attribute values into ReceivedData, flags connection
    /// status events and feeds scan responses into the shared found-device list.
    /// </summary>
    public class BluetoothInterface : BgApi
    {

        public int ConnectionHandle;
        public bool DataWasReceived
        {
            get { return mDataWasReceived; }
            set 
            {
                lock (mThreadLock)
                {
                    mDataWasReceived = value;
                }
            }
        }
        public bool ConnectionStatusReceived
        {
            get { return mConnectionStatusReceived; }
            set 
            {
                lock (mThreadLock)
                {
                    mConnectionStatusReceived = value;
                }
            }
        }

        private readonly object mThreadLock = new object();
        private bool mConnectionStatusReceived;
        /// <summary>
        /// Appended to from the driver's event thread and read and cleared by BleDongleHelper, both
        /// under a lock on this interface.
        /// </summary>
        public string ReceivedData = "";
        private bool mDataWasReceived;

        public BluetoothInterface(string comPort)
            : base(comPort)
        {
        }

        /// <summary>
        /// Static, so one subscription hears data from every interface instance.
        /// </summary>
        public static event EventHandler DataReceived;
        protected virtual void OnDataReceived()
        {
            EventHandler handler = DataReceived;

            if (handler != null)
            {
                if (handler.Target is System.Windows.Forms.Control)
                {
                    var target = DataReceived.Target as System.Windows.Forms.Control;
                    target.Invoke(DataReceived, this, EventArgs.Empty);
                }
                else
                    handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler<DongleBleDeviceEventArgs> DeviceDiscovered;
        protected virtual void OnDeviceDiscovered(DongleBleDeviceEventArgs e)
        {
            EventHandler<DongleBleDeviceEventArgs> handler = DeviceDiscovered;
            if (handler != null)
            {
                if (DeviceDiscovered.Target is System.Windows.Forms.Control)
                {
                    var target = DeviceDiscovered.Target as System.Windows.Forms.Control;
                    target.Invoke(DeviceDiscovered, this, e);
                }
                else
                    handler(this, e);
            }
        }

        public event EventHandler<DongleBleDeviceEventArgs> NewDeviceDiscovered;
        protected virtual void OnNewDeviceDiscovered(DongleBleDeviceEventArgs e)
        {
            EventHandler<DongleBleDeviceEventArgs> handler = NewDeviceDiscovered;
            if (handler != null)
            {
                if (NewDeviceDiscovered.Target is System.Windows.Forms.Control)
                {
                    var target = NewDeviceDiscovered.Target as System.Windows.Forms.Control;
                    target.Invoke(NewDeviceDiscovered, this, e);
                }
                else
                    handler(this, e);
            }
        }

        /// <summary>
        /// The base handler runs first, so driver state is updated before these extra actions.
        /// </summary>
        protected override void HandleEvent(Event evt)
        {
            base.HandleEvent(evt);
            log("Event: " + BitConverter.ToString(evt.Data));
            if (evt.Class == 4 && evt.Id == 5)              // Attribute client attribute value
            {
                if (evt.Data.Length < 9) return;
                // Byte 8 is the value length and the value starts at byte 9; the length is clamped
                // to the bytes actually present. With Data.Length 12 and a declared length of 5,
                // only 3 bytes are read.
                int valueLength = Math.Min(evt.Data[8], evt.Data.Length - 9);
                string data = "";
                for (int i = 0; i < valueLength; i++)
                {
                    data += (char)evt.Data[i + 9];
                }
                Debug.Print("* Raw bytes received from Dongle BLE: " +
                    BitConverter.ToString(evt.Data, 9, valueLength));

                lock (this)
                {
                    ReceivedData += data;
                }
                DataWasReceived = true;
                OnDataReceived();
            }
            else if (evt.Class == 3 && evt.Id == 0)         // Connection status
            {
                ConnectionStatusReceived = true;
            }
            else if (evt.Class == 6 && evt.Id == 0)         // GAP scan response
            {
                var scan = evt as ble_msg_gap_scan_response_evt_t;
                // Raw Event data: 
                // 8a ac 78 29 db 00 
                // 01 18 1b 
                // 12 00 ff 13 ff 13 ff 13 11 06 
                // e5 68 f1 9e a2 fc 83 ad 8f 9c 84 45 da e0 87 83 d5 
                // e6 55 
                //
                // Received Event:
                //  8a    AC 78 29 DB 00 01    18 1b    12    00    FF 13    FF 13    FF 13    11 06 E5 68 F1 9E A2 FC 83 AD 8F 9C 84 45 DA E0 87 83 D5    E6    55
                //  |     |                 |  |     |     |     |     |     |     |     |                                                       |     |
                //  |     + Address         +--+     |     +--   TyD     |. Flags|     +--  LoT --+---                                               +--- Rssi + Packet
                // Event                            RSSI    LoD         Device data                  CoID                                                       Type
                //                                                      Prox. Tx Power  
                //                                                      Module ID

                if (0 == evt.Data.Length) return;
                byte[] responseAddress = scan.sender.Address;
                int rssi = scan.rssi;
                string deviceName = "";
                // Advertising data is read as length/type/value records starting at offset 15. The
                // length byte counts the type byte, so 1 is subtracted.
                int idx = 15;
                while (idx < evt.Data.Length - 1)
                {
                    int length = evt.Data[idx++] - 1;
                    int recordType = evt.Data[idx++];
                    // Name records of type 8 and type 9 are concatenated when both are present.
                    if (9 == recordType || 8 == recordType)     // 0x09 = Complete Local Name in EIR (Extended Inquiry Response) Type, 0x08 = incomplete response
                    {
                        for (int i = 0; i < length && idx < evt.Data.Length; i++)
                            deviceName += Convert.ToChar(evt.Data[idx++]) + ""; // Convert ASCII code to string
                    }
                    else
                    {
                        idx += length;                          // Just skip this section
                    }
                }
                // Scan responses without a name are ignored entirely, and so never refresh a
                // device's broadcast time.
                if(string.IsNullOrEmpty(deviceName)) return;

                // NameFilter entries must already be lower case to match, since only the device
                // name is lowered.
                bool isFiltered = null == BleDongleHelper.NameFilter ||
                    0 == BleDongleHelper.NameFilter.Count || BleDongleHelper.NameFilter.Any(deviceName.ToLower().Contains);
                if (!isFiltered) return;

                if (deviceName.ToLower().Contains("rn4871"))         // Detect mislabeled EMTx30 microchip module
                    deviceName = "EMTx30";

                DongleBleDevice device = new DongleBleDevice(new DateTimeOffset(DateTime.Now), responseAddress, deviceName, rssi);
                // This lock is per instance, not BleDongleHelper's lock, so it does not exclude
                // CleanupTimeouts swapping the list.
                lock (mThreadLock)
                {
                    var dev = BleDongleHelper.FoundDeviceList.FirstOrDefault(x => x.MacAddress == device.MacAddress);
                    if (null != dev)                                        // If device is already in list, update it
                    {
                        var devIndex = BleDongleHelper.FoundDeviceList.IndexOf(dev);
                        // A fresh object replaces the old entry, which resets BroadcastTime and
                        // RSSI. Both branches raise DeviceDiscovered; a new device also raises
                        // NewDeviceDiscovered.
                        BleDongleHelper.FoundDeviceList[devIndex] = device;
                        OnDeviceDiscovered(new DongleBleDeviceEventArgs(device));
                    }
                    else                                          // The found device is new, add it to the list
                    {
                        BleDongleHelper.FoundDeviceList.Add(device);
                        OnDeviceDiscovered(new DongleBleDeviceEventArgs(device));
                        OnNewDeviceDiscovered(new DongleBleDeviceEventArgs(device));
                    }
                }
            }
        }
    }
}
