using System;

namespace HelperLibrary
{
    /// <summary>
    /// Windows BLE device entity
    /// </summary>
    public class WindowsBleDevice
    {
        /// <summary>
        /// Broadcast time
        /// </summary>
        public DateTimeOffset BroadcastTime { get; }

        /// <summary>
        /// BLE Address
        /// </summary>
        public ulong Address { get; }

        /// <summary>
        /// Bluetooth ID
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Device Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// RSSi value
        /// </summary>
        public int RSSI { get; set; }

        /// <summary>
        /// RSSI as signal strength
        /// </summary>
        public SignalStrength SignalStrength => BleGenericHelper.GetSignalStrengthFromRssi(RSSI);

        /// <summary>
        /// Device Mac Address
        /// </summary>
        public string MacAddress => Id.Substring(41, 17).ToUpper();

        /// <summary>
        /// Windows BLE device contructor
        /// </summary>
        /// <param name="broadcastTime">Broadcast time</param>
        /// <param name="address">BLE Address</param>
        /// <param name="id">BLE Id</param>
        /// <param name="name">Device Name</param>
        /// <param name="rssi">RSSi value</param>
        public WindowsBleDevice(DateTimeOffset broadcastTime, ulong address, string id, string name, short rssi)
        {
            BroadcastTime = broadcastTime;
            Address = address;
            Id = id;
            Name = name;
            RSSI = rssi;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // MacAddress takes a fixed 17 characters starting at index 41 of Id, so it assumes the
            // usual Windows BLE device id layout and throws for shorter ids. A null or empty Name
            // is shown as "Unknown Device".
            return (string.IsNullOrEmpty(Name) ? "Unknown Device" : Name) ?? string.Empty;
        }
    }
}
