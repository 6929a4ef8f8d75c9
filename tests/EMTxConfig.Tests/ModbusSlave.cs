/*
 * Wraps the transmitter's slave so that ModbusApi can talk to it in memory. SendMessageAsync
 * records the frame, has the inner slave answer at once, then may corrupt or drop that answer.
 * GetResponseAsync hands back the stored answer, so callers must send before they read. A null
 * answer looks to ModbusApi like a timeout.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using HelperLibrary;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// Test transport for ModbusApi: the stand-in transmitter's Modbus RTU slave answering from
    /// in-memory tables, with the requests kept, and dropped replies and bad CRCs on request.
    /// </summary>
    public class ModbusSlave : IModbusHardwareIO
    {
        private readonly EMTxTransmitter.ModbusSlave mSlave;
        private List<byte> mReply;

        public byte Address { get => mSlave.Address; set => mSlave.Address = value; }
        public bool[] Coils => mSlave.Coils;
        public ushort[] InputRegisters => mSlave.InputRegisters;
        public ushort[] HoldingRegisters => mSlave.HoldingRegisters;
        public List<byte[]> Requests { get; } = new List<byte[]>();
        public int RepliesToDrop { get; set; }
        public bool CorruptCrc { get; set; }

        public ModbusSlave(int nbrInReg, int nbrHoldReg)
        {
            mSlave = new EMTxTransmitter.ModbusSlave(nbrInReg, nbrHoldReg);
        }

        public Task<bool> SendMessageAsync(List<byte> message)
        {
            Requests.Add(message.ToArray());
            mReply = mSlave.Answer(message);
            // XOR on the final CRC byte makes every reply fail its check; this happens before a
            // drop.
            if (mReply != null && CorruptCrc)
                mReply[mReply.Count - 1] ^= 0xFF;
            // The inner slave has already handled the request, so a dropped write still changes
            // its tables.
            if (RepliesToDrop > 0)
            {
                RepliesToDrop--;
                mReply = null;
            }
            // Sending always reports success; failures show up only in the reply.
            return Task.FromResult(true);
        }

        public Task<List<byte>> GetResponseAsync(int length, int timeout_ms)
        {
            // Length and timeout are ignored, and the same reply comes back until the next send.
            return Task.FromResult(mReply);
        }
    }
}
