/*
 * Tests ModbusProtocol's settings read and save, battery read, log unload, log erase and failure
 * paths against the in-memory slave. The constructor sets the transport, the connected transmitter
 * and the protocol as statics that the protocol uses. Values are placed in the slave's tables at
 * the addresses that Setting.GetSetting() gives. They are then read through the protocol and
 * checked through each Setting's stored value, so a test's reads must come before its checks.
 */
using System;
using System.Threading.Tasks;
using HelperLibrary;
using Xunit;
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// ModbusProtocol on an MB2_EMTx20, joined as the form joins them after an "@MB2_EMTx20_1"
    /// identify.
    /// </summary>
    public class ModbusProtocolTests
    {
        private readonly ModbusSlave mSlave = new ModbusSlave(26, 31);

        public ModbusProtocolTests()
        {
            ModbusApi.HardwareIO = mSlave;
            GlobalConfig.ConnectedTx = new MB2_EMTx20();
            GlobalConfig.SerialProtocol = new ModbusProtocol(1, 16, 26, 31);
        }

        /// <summary>
        /// Writes a value into one byte of a setting's register and keeps the other byte, or into
        /// the whole word when the setting is neither high nor low byte. Example: a register
        /// holding 0x1234 with a HighByte value of 7 becomes 0x0734.
        /// </summary>
        private void SetHolding(Setting setting, int value)
        {
            var model = setting.GetSetting();
            ushort register = mSlave.HoldingRegisters[model.RegisterAdd];
            mSlave.HoldingRegisters[model.RegisterAdd] = model.RegisterByte == RegisterByte.HighByte
                ? (ushort)((register & 0x00FF) | (value << 8))
                : model.RegisterByte == RegisterByte.LowByte ? (ushort)((register & 0xFF00) | value) : (ushort)value;
        }

        [Fact]
        public async Task GetTxSettings_FillsCoilsBytesWordsAndStrings()
        {
            // For coil settings the Setting enum's number is used directly as the coil address.
            mSlave.Coils[(int)Setting.LogEnable] = true;
            // Two ASCII characters in one register, high byte first, so the string read back
            // starts "V2".
            mSlave.InputRegisters[Setting.FirmwareVersion.GetSetting().RegisterAdd] = ('V' << 8) | '2';
            SetHolding(Setting.Frequency, 70);
            SetHolding(Setting.PowerMode, 2);
            SetHolding(Setting.ConfigValue_H, 0x0020);

            // The handshake runs before the read and leaves the ConnectionStatus coil set in the
            // slave.
            Assert.True(await GlobalConfig.SerialProtocol.HandshakeWithTxAsync());
            Assert.True(mSlave.Coils[(int)Setting.ConnectionStatus]);
            Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());

            Assert.Equal(1, Setting.LogEnable.GetIntValue());
            Assert.StartsWith("V2", Setting.FirmwareVersion.GetSetting().StringValue);
            Assert.Equal(70, Setting.Frequency.GetIntValue());
            Assert.Equal(2, Setting.PowerMode.GetIntValue());
            Assert.Equal(0x0020, Setting.ConfigValue_H.GetIntValue());
            // A fresh read leaves nothing marked as changed by the user.
            Assert.Equal(0, TxSettingHelper.GetNumberOfSettingsUserHasChanged());
        }

        [Fact]
        public async Task SaveTxSettings_WritesOnlyChangesKeepsTheOtherByteAndFlashes()
        {
            // Frequency is read before the save so that a known value exists to keep; after
            // PowerMode is written, Frequency must still read 70.
            SetHolding(Setting.Frequency, 70);
            await GlobalConfig.SerialProtocol.GetTxSettingsAsync();
            mSlave.Requests.Clear();

            Setting.PowerMode.SetIntValue(1);
            Setting.SerialNo.SetStringValue("SN1234");
            Assert.True(await GlobalConfig.SerialProtocol.SaveTxSettingsAsync());

            // One write for each of the two changed settings plus the flash coil; unchanged
            // settings send nothing.
            Assert.Equal(3, mSlave.Requests.Count);
            Assert.Equal(0, TxSettingHelper.GetNumberOfSettingsUserHasChanged());
            await GlobalConfig.SerialProtocol.GetTxSettingsAsync();
            Assert.Equal(70, Setting.Frequency.GetIntValue());
            Assert.Equal(1, Setting.PowerMode.GetIntValue());
            // The serial number is padded with NULs to the eight characters its registers hold.
            Assert.Equal("SN1234\0\0", Setting.SerialNo.GetSetting().StringValue);
            Assert.True(mSlave.Coils[(int)Setting.WriteToFlash]);
        }

        [Fact]
        public async Task ReadVBat_ReadsMillivoltsFromInputRegister24InOneAttempt()
        {
            // 3712 millivolts is shown as volts with two decimals: "3.71V".
            mSlave.InputRegisters[24] = 3712;
            Assert.Equal("3.71V", await GlobalConfig.SerialProtocol.ReadVBatAsync());

            mSlave.Requests.Clear();
            // One dropped reply gives null after a single request. NbrAttempts is back at its
            // default afterwards.
            mSlave.RepliesToDrop = 1;
            Assert.Null(await GlobalConfig.SerialProtocol.ReadVBatAsync());
            Assert.Single(mSlave.Requests);
            Assert.Equal(ModbusApi.Default_NbrAttempts, ModbusApi.NbrAttempts);
        }

        [Fact]
        public async Task Log_UnloadsLogSizeRegistersALowByteALineAndEraseSetsItsCoil()
        {
            // LogSize is input register 25; three registers follow it, the log is two long.
            var slave = new ModbusSlave(29, 31);
            ModbusApi.HardwareIO = slave;
            slave.InputRegisters[25] = 2;
            slave.InputRegisters[26] = 12;
            // Only the low byte is used: 0x0114 gives 0x14, which is 20. The 99 in register 28
            // never appears.
            slave.InputRegisters[27] = 0x0114;
            slave.InputRegisters[28] = 99;
            var protocol = (ModbusProtocol)GlobalConfig.SerialProtocol;
            Assert.Equal("12" + Environment.NewLine + "20" + Environment.NewLine, await protocol.UnloadLog());

            Assert.True(await protocol.EraseLogAsync());
            Assert.True(slave.Coils[(int)Setting.EraseLog]);
        }

        [Fact]
        public async Task SilentOrRefusingTransmitter_FailsTheReadAndTheSave()
        {
            // Drops every reply, so each request times out.
            mSlave.RepliesToDrop = int.MaxValue;
            Assert.False(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
            // A change whose write fails stays changed, and nothing is written to flash.
            Setting.PowerMode.SetIntValue(1);
            Assert.False(await GlobalConfig.SerialProtocol.SaveTxSettingsAsync());
            Assert.True(Setting.PowerMode.WasChanged());
            // Byte 1 of a frame is the function code, and 5 is Write Single Coil, so no coil was
            // written at all.
            Assert.DoesNotContain(mSlave.Requests, request => request[1] == 5);

            // A transmitter with fewer holding registers than the map refuses the read.
            ModbusApi.HardwareIO = new ModbusSlave(26, 20);
            Assert.False(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
            Assert.Equal(ModbusApi.ErrorNums.ILLEGAL_DATA_ADDRESS, ModbusApi.ModbusStatus);
        }
    }
}
