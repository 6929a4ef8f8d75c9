// Stand-in for the transmitter's Modbus RTU slave: the request/reply rules of functions 1, 3, 4,
// 5, 6 and 16 over in-memory coil and register tables, with CRC and exception replies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EMTxTransmitter
{
    public class ModbusSlave
    {
        private const byte _IllegalFunction = 1;
        private const byte _IllegalDataAddress = 2;
        private const byte _IllegalDataValue = 3;
        private const int _MaxRegisters = 125;
        private static readonly byte[] mFunctions = { 1, 3, 4, 5, 6, 16 };

        public byte Address { get; set; } = 1;
        public bool[] Coils { get; } = new bool[16];
        public ushort[] InputRegisters { get; }
        public ushort[] HoldingRegisters { get; }

        /// <summary>
        /// Raised after a coil write, with the coil's address, before the reply is built.
        /// </summary>
        public event Action<int> CoilWritten;

        public ModbusSlave(int nbrInReg, int nbrHoldReg)
        {
            InputRegisters = new ushort[nbrInReg];
            HoldingRegisters = new ushort[nbrHoldReg];
        }

        public static byte[] Crc(IEnumerable<byte> frame)
        {
            int crc = 0xFFFF;
            foreach (byte b in frame)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }

        /// <summary>
        /// The reply to one request frame, or null where a slave stays silent: a frame for another
        /// address, a short frame or a bad CRC.
        /// </summary>
        public List<byte> Answer(IList<byte> request)
        {
            if (request.Count < 4 || request[0] != Address || !Crc(request.Take(request.Count - 2)).SequenceEqual(request.Skip(request.Count - 2)))
                return null;

            byte function = request[1];
            if (Array.IndexOf(mFunctions, function) < 0)
                return Exception(function, _IllegalFunction);
            if (request.Count < 8)
                return Exception(function, _IllegalDataValue);
            int start = (request[2] << 8) | request[3];
            int count = (request[4] << 8) | request[5];
            var reply = new List<byte> { Address, function };
            switch (function)
            {
                case 1:
                    if (count < 1 || count > Coils.Length) return Exception(function, _IllegalDataValue);
                    if (start + count > Coils.Length) return Exception(function, _IllegalDataAddress);
                    reply.Add((byte)((count + 7) / 8));
                    for (int i = 0; i < count; i += 8)
                        reply.Add((byte)Enumerable.Range(0, 8).Where(b => i + b < count && Coils[start + i + b]).Sum(b => 1 << b));
                    break;
                case 3:
                case 4:
                    var table = function == 3 ? HoldingRegisters : InputRegisters;
                    if (count < 1 || count > _MaxRegisters) return Exception(function, _IllegalDataValue);
                    if (start + count > table.Length) return Exception(function, _IllegalDataAddress);
                    reply.Add((byte)(count * 2));
                    foreach (ushort value in table.Skip(start).Take(count))
                        reply.AddRange(new[] { (byte)(value >> 8), (byte)value });
                    break;
                case 5:
                    if (count != 0xFF00 && count != 0) return Exception(function, _IllegalDataValue);
                    if (start >= Coils.Length) return Exception(function, _IllegalDataAddress);
                    Coils[start] = count == 0xFF00;
                    CoilWritten?.Invoke(start);
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
                case 6:
                    if (start >= HoldingRegisters.Length) return Exception(function, _IllegalDataAddress);
                    HoldingRegisters[start] = (ushort)count;
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
                case 16:
                    // Write multiple registers here accepts up to 125 registers and never reads
                    // the byte count at request[6]. The Modbus specification limits this function
                    // to 123 registers and requires the byte count to equal twice the register
                    // count, answering exception 3 otherwise.
                    if (count < 1 || count > _MaxRegisters || request.Count < 9 + 2 * count) return Exception(function, _IllegalDataValue);
                    if (start + count > HoldingRegisters.Length) return Exception(function, _IllegalDataAddress);
                    for (int i = 0; i < count; i++)
                        HoldingRegisters[start + i] = (ushort)((request[7 + 2 * i] << 8) | request[8 + 2 * i]);
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
            }
            return WithCrc(reply);
        }

        private List<byte> Exception(byte function, byte code)
        {
            return WithCrc(new List<byte> { Address, (byte)(function | 0x80), code });
        }

        private static List<byte> WithCrc(List<byte> frame)
        {
            frame.AddRange(Crc(frame));
            return frame;
        }
    }
}
