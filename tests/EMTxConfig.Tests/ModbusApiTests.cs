/*
 * Drives ModbusApi's static async calls against an in-memory slave set as its hardware transport.
 * Each test checks the decoded result, ModbusApi.ModbusStatus and the raw frames the slave
 * recorded. xUnit builds a new instance for each test, so every test gets a fresh slave with empty
 * tables. The static attempt count and timeout are reset first because statics outlive a single
 * test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HelperLibrary;
using Xunit;

namespace EMTxConfig.Tests
{
    public class ModbusApiTests
    {
        /// <summary>
        /// 18 input registers and 31 holding registers; addresses past these get an exception
        /// reply.
        /// </summary>
        private readonly ModbusSlave mSlave = new ModbusSlave(18, 31);

        public ModbusApiTests()
        {
            ModbusApi.HardwareIO = mSlave;
            // Timeouts_AreRetriedUpToNbrAttempts counts requests, so every test must start from
            // the default attempt count.
            ModbusApi.NbrAttempts = ModbusApi.Default_NbrAttempts;
            ModbusApi.Timeout_ms = ModbusApi.Default_Timeout_ms;
        }

        [Fact]
        public async Task ReadHoldingRegisters_SendsRtuFrameAndDecodesBigEndianValues()
        {
            mSlave.HoldingRegisters[0] = 0x1234;
            mSlave.HoldingRegisters[9] = 0xABCD;

            // Each register arrives high byte first, so the bytes 12 34 decode as 0x1234.
            var values = await ModbusApi.ReadMultipleHoldingRegistersAsync(1, 0, 10);

            // The classic reference frame: read 10 holding registers from slave 1, CRC C5 CD.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }, mSlave.Requests[0]);
            Assert.Equal(10, values.Count);
            Assert.Equal(0x1234, values[0]);
            Assert.Equal(0xABCD, values[9]);
            Assert.Equal(ModbusApi.ErrorNums.NO_ERROR, ModbusApi.ModbusStatus);
        }

        [Fact]
        public async Task ReadCoils_UnpacksBitsLsbFirst()
        {
            // Coils 0 and 3 set bits 0 and 3 of the first byte (0x09), and coil 9 sets bit 1 of
            // the second byte (0x02).
            mSlave.Coils[0] = mSlave.Coils[3] = mSlave.Coils[9] = true;

            var bytes = await ModbusApi.ReadCoilsAsync(1, 0, 16);

            Assert.Equal(new List<byte> { 0x09, 0x02 }, bytes);
        }

        [Fact]
        public async Task Writes_SendOnCodeForCoilsAndByteCountForBlocks()
        {
            // A coil value of 1 goes out as FF 00, the Modbus on code.
            Assert.True(await ModbusApi.WriteSingleCoilAsync(1, 4, 1));
            Assert.True(await ModbusApi.WriteMultipleHoldingRegistersAsync(1, 2, 2, new ushort[] { 0x4142, 0x4344 }));

            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x04, 0xFF, 0x00 }, mSlave.Requests[0].Take(6));
            Assert.True(mSlave.Coils[4]);
            // Byte 6 of a multiple-register write is the byte count: 2 registers × 2 bytes = 4.
            Assert.Equal(4, mSlave.Requests[1][6]);
            Assert.Equal(new ushort[] { 0x4142, 0x4344 }, new[] { mSlave.HoldingRegisters[2], mSlave.HoldingRegisters[3] });
        }

        [Fact]
        public async Task Timeouts_AreRetriedUpToNbrAttempts()
        {
            // Two dropped replies cost two attempts and the third succeeds. With three drops, all
            // the default attempts time out and three requests are still sent.
            mSlave.RepliesToDrop = 2;
            Assert.NotNull(await ModbusApi.ReadMultipleInputRegistersAsync(1, 0, 1));
            Assert.Equal(3, mSlave.Requests.Count);

            mSlave.Requests.Clear();
            mSlave.RepliesToDrop = 3;
            Assert.False(await ModbusApi.WriteHoldingRegisterAsync(1, 0, 5));
            Assert.Equal(3, mSlave.Requests.Count);
            Assert.Equal(ModbusApi.ErrorNums.TIMEOUT, ModbusApi.ModbusStatus);
        }

        [Fact]
        public async Task BadReplies_FailWithoutRetry()
        {
            // Flipping a CRC byte fails the read after one request with no retry. The later write
            // to register 40 lies past the 31 holding registers and gets an exception reply, so
            // the count is 2.
            mSlave.CorruptCrc = true;
            Assert.Null(await ModbusApi.ReadMultipleInputRegistersAsync(1, 0, 1));
            Assert.Equal(ModbusApi.ErrorNums.CRC_ERR, ModbusApi.ModbusStatus);

            mSlave.CorruptCrc = false;
            Assert.False(await ModbusApi.WriteHoldingRegisterAsync(1, 40, 1));
            Assert.Equal(ModbusApi.ErrorNums.ILLEGAL_DATA_ADDRESS, ModbusApi.ModbusStatus);
            Assert.Equal(2, mSlave.Requests.Count);
        }
    }
}
