/*
 * Describes one advertising device: when it was heard, its raw address, its name and its signal
 * level, with only RSSI settable after construction. Display text comes from the name, and the
 * signal category is recomputed from RSSI on every read.
 */
using System;
using System.Linq;

namespace HelperLibrary
{
    public class DongleBleDevice
    {
        public DateTimeOffset BroadcastTime { get; }
        public byte[] Address { get; }
        /// <summary>
        /// The address is stored least-significant byte first, so it is reversed for display. Bytes
        /// 01 02 03 04 05 06 give 06:05:04:03:02:01.
        /// </summary>
        public string MacAddress => string.Join(":", Address.Reverse().ToArray().Select(x => x.ToString("X2")));
        public string Name { get; }
        public int RSSI { get; set; }
        public SignalStrength SignalStrength => BleGenericHelper.GetSignalStrengthFromRssi(RSSI);

        public DongleBleDevice(DateTimeOffset dateTime, byte[] address, string name, int rssi)
        {
            BroadcastTime = dateTime;
            Address = address;
            Name = name;
            RSSI = rssi;
        }

        public override string ToString()
        {
            // A null or empty name shows as "Unknown Device".
            var name = string.IsNullOrEmpty(Name) ? "Unknown Device" : Name;
            return "" + name;
        }
    }
}
