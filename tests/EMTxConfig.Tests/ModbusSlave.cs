using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HelperLibrary;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// Test transport for ModbusApi: a Modbus RTU slave over in-memory tables that answers
    /// functions 1, 3, 4, 5, 6 and 16, with exception replies, dropped replies and bad CRCs on
    /// request.
    /// </summary>
    public class ModbusSlave : IModbusHarwareIO
    {
        public byte Address { get; set; } = 1;
        public bool[] Coils { get; } = new bool[16];
        public ushort[] InputRegisters { get; }
        public ushort[] HoldingRegisters { get; }
        public List<byte[]> Requests { get; } = new List<byte[]>();
        public int RepliesToDrop { get; set; }
        public bool CorruptCrc { get; set; }

        private List<byte> mReply;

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

        public Task<bool> SendMessageAsync(List<byte> message)
        {
            Requests.Add(message.ToArray());
            mReply = Answer(message);
            if (RepliesToDrop > 0)
            {
                RepliesToDrop--;
                mReply = null;
            }
            return Task.FromResult(true);
        }

        public Task<List<byte>> GetResponseAsync(int length, int timeout_ms)
        {
            return Task.FromResult(mReply);
        }

        private List<byte> Answer(List<byte> request)
        {
            byte function = request[1];
            int start = (request[2] << 8) | request[3];
            int count = (request[4] << 8) | request[5];
            var reply = new List<byte> { Address, function };
            switch (function)
            {
                case 1:
                    if (start + count > Coils.Length) return Exception(function, 2);
                    reply.Add((byte)((count + 7) / 8));
                    for (int i = 0; i < count; i += 8)
                        reply.Add((byte)Enumerable.Range(0, 8).Where(b => i + b < count && Coils[start + i + b]).Sum(b => 1 << b));
                    break;
                case 3:
                case 4:
                    var table = function == 3 ? HoldingRegisters : InputRegisters;
                    if (start + count > table.Length) return Exception(function, 2);
                    reply.Add((byte)(count * 2));
                    foreach (ushort value in table.Skip(start).Take(count))
                        reply.AddRange(new[] { (byte)(value >> 8), (byte)value });
                    break;
                case 5:
                    if (start >= Coils.Length) return Exception(function, 2);
                    Coils[start] = count == 0xFF00;
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
                case 6:
                    if (start >= HoldingRegisters.Length) return Exception(function, 2);
                    HoldingRegisters[start] = (ushort)count;
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
                case 16:
                    if (start + count > HoldingRegisters.Length) return Exception(function, 2);
                    for (int i = 0; i < count; i++)
                        HoldingRegisters[start + i] = (ushort)((request[7 + 2 * i] << 8) | request[8 + 2 * i]);
                    reply.AddRange(request.Skip(2).Take(4));
                    break;
                default:
                    return Exception(function, 1);
            }
            return WithCrc(reply);
        }

        private List<byte> Exception(byte function, byte code)
        {
            return WithCrc(new List<byte> { Address, (byte)(function | 0x80), code });
        }

        private List<byte> WithCrc(List<byte> frame)
        {
            frame.AddRange(Crc(frame));
            if (CorruptCrc)
                frame[frame.Count - 1] ^= 0xFF;
            return frame;
        }
    }
}
