// Stand-in for the event and address types of the BLED112 BGAPI host driver: a received BGAPI
// event packet (BgApiEvent), the parsed GAP scan response event, and the 6-byte Bluetooth address.
using System;

namespace BgApiDriver
{
    /// <summary>
    /// A Bluetooth device address as carried in BGAPI packets: 6 bytes, least significant first.
    /// </summary>
    public class bd_addr
    {
        public byte[] Address { get; set; }
    }

    /// <summary>
    /// An event packet received from the dongle. Data is the whole packet, the 4-byte header
    /// included, so the payload starts at Data[4].
    /// </summary>
    public class BgApiEvent
    {
        public BgApiEvent(byte[] packet)
        {
            if (null == packet) throw new ArgumentNullException(nameof(packet));
            if (packet.Length < BgApi.HeaderLength)
                throw new ArgumentException("A BGAPI packet has at least a 4-byte header.", nameof(packet));
            Data = packet;
            Class = packet[2];
            Id = packet[3];
        }

        public byte Class { get; }
        public byte Id { get; }
        public byte[] Data { get; }
    }

    /// <summary>
    /// GAP scan response event (class 6, id 0). Payload: int8 rssi, uint8 packet_type,
    /// bd_addr sender, uint8 address_type, uint8 bond, uint8array data. Fields missing from a
    /// short packet read as zero.
    /// </summary>
    public class ble_msg_gap_scan_response_evt_t : BgApiEvent
    {
        public ble_msg_gap_scan_response_evt_t(byte[] packet)
            : base(packet)
        {
            const int rssiOffset = BgApi.HeaderLength;
            const int senderOffset = BgApi.HeaderLength + 2;
            rssi = packet.Length > rssiOffset ? (sbyte)packet[rssiOffset] : (sbyte)0;
            var address = new byte[6];
            if (packet.Length > senderOffset)
                Array.Copy(packet, senderOffset, address, 0, Math.Min(6, packet.Length - senderOffset));
            sender = new bd_addr { Address = address };
        }

        public sbyte rssi { get; }
        public bd_addr sender { get; }
    }
}
