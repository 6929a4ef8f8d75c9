// Stand-in for the transmitter's bootloader: the frames the firmware upload sends (start byte
// 0x80, payload length, payload, CRC-16 of the payload low byte first), answered from a code
// space kept in memory, which it can write out in the TI-TXT format of the image files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EMTxTransmitter
{
    public class Bootloader
    {
        #region Constants
        private const byte _StartByte = 0x80;
        private const byte _DataBlock = 0x10;
        private const byte _Version = 0x19;
        private const byte _Erase = 0x15;
        private const byte _RunApplication = 0x1c;
        private const byte _RunBootloader = 0x1d;
        private const int _BytesPerLine = 16;
        #endregion

        private static readonly byte[] mAcknowledge = { 0x00 };
        private readonly string mVersion;

        /// <summary>
        /// The code space written since the last erase, by address.
        /// </summary>
        public SortedDictionary<int, byte> Memory { get; } = new SortedDictionary<int, byte>();

        public Action<string> Log { get; set; } = message => { };

        /// <summary>
        /// Raised when a run application frame ends the bootloader.
        /// </summary>
        public event Action RunApplication;

        public Bootloader(string version)
        {
            mVersion = version;
        }

        /// <summary>
        /// Answers a whole frame through send and returns true; false while it is still short of
        /// its length. A frame whose CRC is wrong is refused with no reply.
        /// </summary>
        public bool Answer(IList<byte> frame, Action<byte[]> send)
        {
            if (frame.Count < 2 || frame.Count < frame[1] + 4)
                return false;

            byte[] payload = frame.Skip(2).Take(frame[1]).ToArray();
            byte[] crc = Crc(payload);
            if (frame[0] != _StartByte || frame[1] == 0 || frame[frame.Count - 2] != crc[0] || frame[frame.Count - 1] != crc[1])
            {
                Log("bootloader refused " + BitConverter.ToString(frame.ToArray()));
                return true;
            }

            switch (payload[0])
            {
                case _RunBootloader:
                    Log("bootloader runs");
                    send(mAcknowledge);
                    break;
                case _Version:
                    Log("bootloader version " + mVersion);
                    send(Encoding.ASCII.GetBytes(mVersion));
                    break;
                case _Erase:
                    Log("bootloader erased the code space");
                    Memory.Clear();
                    send(mAcknowledge);
                    break;
                case _DataBlock:
                    int address = payload[1] | (payload[2] << 8);
                    for (int i = 4; i < payload.Length; i++)
                        Memory[address + i - 4] = payload[i];
                    Log($"bootloader data {address:X4}, {payload.Length - 4} bytes");
                    send(mAcknowledge);
                    break;
                case _RunApplication:
                    Log($"bootloader holds {Memory.Count} bytes, runs the application");
                    RunApplication?.Invoke();
                    break;
                default:
                    Log($"bootloader command {payload[0]:X2} not known");
                    break;
            }
            return true;
        }

        /// <summary>
        /// CRC-16 with polynomial 0x1021 from 0xFFFF, most significant bit first, low byte first.
        /// </summary>
        public static byte[] Crc(IEnumerable<byte> payload)
        {
            int crc = 0xFFFF;
            foreach (byte b in payload)
            {
                crc ^= b << 8;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }

        /// <summary>
        /// The code space as TI-TXT: "@address" before each run of consecutive bytes, sixteen
        /// bytes a line, "q" at the end.
        /// </summary>
        public string ToText()
        {
            var text = new StringBuilder();
            int next = -1, onLine = 0;
            foreach (KeyValuePair<int, byte> cell in Memory)
            {
                if (cell.Key != next || onLine == _BytesPerLine)
                {
                    if (onLine > 0)
                        text.Append("\n");
                    if (cell.Key != next)
                        text.Append($"@{cell.Key:X4}\n");
                    onLine = 0;
                }
                text.Append(onLine++ == 0 ? $"{cell.Value:X2}" : $" {cell.Value:X2}");
                next = cell.Key + 1;
            }
            return text.Append(onLine > 0 ? "\nq\n" : "q\n").ToString();
        }
    }
}
