using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace HelperLibrary
{
    public static class ModbusApi
    {
        public enum ErrorNums
        {
            CRC_ERR,                // CRC of last response not valid
            ILLEGAL_FUNCTION,       // consistent with MODBUS specifications
            ILLEGAL_DATA_ADDRESS,   // consistent with MODBUS specifications
            ILLEGAL_DATA_VALUE,     // consistent with MODBUS specifications
            SERIAL_PORT_NOT_OPEN,   // sendmessaage failed
            UNKNOWN_ERROR,          // response to unknown nodbus error context
            TIMEOUT,                // got a timeout while waiting for a response
            NO_ERROR                // no error, previous command was successful
        };

        #region options
        public static int Default_NbrAttempts => 3;
        public static int Default_Timeout_ms => 1000;

        public static int NbrAttempts { get; set; } = Default_NbrAttempts; // number of attempts to talk with hardware
        public static int Timeout_ms { get; set; } = Default_Timeout_ms; // timeout to wait for hardware response
        #endregion

        private static readonly ModbusMessageProvider mMessageProvider = new ModbusMessageProvider();
        private static readonly Stopwatch mStopwatch = new Stopwatch();

        public static ErrorNums ModbusStatus { get; private set; } // Modbus exception

        private static string mModbusMessage;
        public static string ModbusMessage
        {
            get
            {
                string output = mModbusMessage;
                mModbusMessage = "";
                return output;
            }
        }

        // pass desired hardware to read/write (SerialPortHelper/BleDongleHelper/WindowsBleConnector)
        public static IModbusHardwareIO HardwareIO { get; set; } = null;
        // Function Code 01 read-coil
        // Function Code 03 read-holding-register
        // Function Code 04 read-input-register

        private static List<byte> GetCRC(List<byte> message)
        {
            // Function to return a CRC to be sent in a Modbus RTU message
            List<byte> CRC = new List<byte>();
            // Modbus RTU CRC-16 starts at 0xFFFF and uses reflected polynomial 0xA001.
            UInt16 Checksum = 0xFFFF;
            char CarryFlag;

            for (int i = 0; i < message.Count; i++)
            {
                Checksum = (UInt16)(Checksum ^ message[i]);                        // Exclusive OR first byte of fream with CRC
                for (int j = 0; j < 8; j++)                                        // 8 time for each bit in each byte
                {
                    CarryFlag = (char)(Checksum & 0x0001);                         // extract LSb
                    // The mask clears bit 15 after the shift, so no sign bit can leak in.
                    Checksum = (UInt16)((Checksum >> 1) & 0x7FFF);                 // shift right 1 bit

                    if (CarryFlag == 1)                                            // Perform following if LSb was 1
                        Checksum = (UInt16)(Checksum ^ 0xA001);                    // Exclusive OR current value with fixed polynominal
                }
            }
            // Low byte goes first, which is the byte order Modbus RTU frames expect on the wire.
            CRC.Add((byte)(Checksum & 0xFF));
            CRC.Add((byte)((Checksum >> 8) & 0xFF));
            return CRC;
        }
        /// <summary>
        /// Appends to and returns the same list, so the caller's message is changed in place.
        /// </summary>
        private static List<byte> AddCRC(this List<byte> message)
        {
            // Function to add a CRC to a Modbus RTU message
            List<byte> _CRC = GetCRC(message);
            message.Add(_CRC[0]);
            message.Add(_CRC[1]);
            return message;
        }
        private static bool CheckCRC(this List<byte> message)
        {
            if (message == null)
                return false;

            // Function to check CRC to verify a Modbus RTU message
            // Splits message into single bytes
            // Calculates CRC for message before CRC characters
            // If calculated CRC = CRC characters in message -> true

            List<byte> _message = new List<byte>();                               // message to manipulate
            // The last two bytes are taken as the received CRC; on a list shorter than 2 bytes the
            // CRC slice is empty and cannot match.
            for (int i = 0; i < message.Count - 2; i++)
            {
                _message.Add(message[i]);
            }

            List<byte> _CRC_already = new List<byte>();
            for (int i = message.Count - 2; i < message.Count; i++)
            {
                _CRC_already.Add(message[i]);
            }

            List<byte> _CRC = GetCRC(_message);

            return _CRC.SequenceEqual(_CRC_already);
        }

        /// <summary>
        /// Request layout: address, function, start high/low, count or value high/low, [byte count,
        /// data...], CRC low/high.
        /// </summary>
        private static List<byte> BuildMessage(
            byte SlaveAddress,
            byte FuncCode,
            UInt16 StartReg,
            UInt16 NbrRegisters,
            List<UInt16> values = null)
        {
            // Function to build a Modbus RTU message from parameters
            List<byte> message = new List<byte>()
            {
                SlaveAddress,
                FuncCode,
                (byte)(StartReg >> 8),
                (byte) StartReg,
                (byte)((NbrRegisters) >> 8),
                (byte) NbrRegisters
            };

            if (values != null)
            {
                // Byte count is a single byte, so more than 127 values would wrap it.
                message.Add((byte)(values.Count * 2));

                foreach (UInt16 value in values)
                {
                    message.Add((byte)(value >> 8));
                    message.Add((byte)value);
                }
            }
            AddCRC(message);
            return message;
        }

        private static ErrorNums CheckResponse(List<byte> response)
        {
            // check CRC of response is valid and does not contain an error exception
            // return error status based on modbus RTU standard given exception
            if (!response.CheckCRC())
                return ErrorNums.CRC_ERR;
            // A function code with the high bit set marks an exception response; byte 2 holds the
            // exception code.
            if ((response[1] & 0x80) == 0x80)
            {
                if (response[2] == 0x01)
                    return ErrorNums.ILLEGAL_FUNCTION;
                else if (response[2] == 0x02)
                    return ErrorNums.ILLEGAL_DATA_ADDRESS;
                else if (response[2] == 0x03)
                    return ErrorNums.ILLEGAL_DATA_VALUE;
                else
                    return ErrorNums.UNKNOWN_ERROR;
            }
            return ErrorNums.NO_ERROR;
        }

        private async static Task<List<byte>> GetResponseAsync(int length)
        {
            if (HardwareIO == null)
                return null;

            // Each call waits up to Timeout_ms; null from the transport is treated as a timeout.
            var response = await HardwareIO.GetResponseAsync(length, ModbusApi.Timeout_ms);
            if (response == null) // timeout
            {
                mMessageProvider.NotifyNewMessage(string.Format("Rx Timeout: {0}ms\n\n", mStopwatch.ElapsedMilliseconds));
                return null;
            }

            // print entire received response
            StringBuilder sb = new StringBuilder("Rx: ");
            foreach (byte _byte in response)
            {
                sb.Append(string.Format("{0:X2} ", _byte));
            }
            sb.Append(string.Format("[{0}ms]\n\n", mStopwatch.ElapsedMilliseconds));
            // Stored so ModbusMessage can return the last line once, since reading it clears it.
            mModbusMessage = sb.ToString();
            mMessageProvider.NotifyNewMessage(mModbusMessage);

            return response;
        }

        // Function Code 01
        public async static Task<List<byte>> ReadCoilsAsync(byte SlaveAddress, UInt16 StartReg, UInt16 NbrRegisters)
        {
            // Rounds up to whole bytes of coil bits, e.g. 10 coils gives 1 + 9/8 = 2 bytes; 0
            // coils gives 1.
            int ByteCount = 1 + ((NbrRegisters - 1) / 8);         // only for read request, need to round up number of bytes to nearest 8 bits
            // 5 = address + function + byte count + 2 CRC bytes.
            int responseLength = 5 + ByteCount;

            var message = BuildMessage(SlaveAddress, 0x01, StartReg, NbrRegisters);
            var response = await SendReadFunctionAsync(message, responseLength);
            if (response == null) // timeout
                return null;

            ModbusStatus = CheckResponse(response);
            if (ModbusStatus == ErrorNums.NO_ERROR)
            {
                List<byte> values = new List<byte>();
                // Copies only the data bytes, skipping 3 header bytes and 2 CRC bytes.
                for (int i = 0; i < response.Count - 5; i++)
                {
                    values.Add(response[i + 3]);                 // response id[0] [1], byte count[2], data [... total bytes from bytes count value in loop]
                }
                return values;
            }
            return null;
        }

        // Function code 03
        public async static Task<List<UInt16>> ReadMultipleHoldingRegistersAsync(byte SlaveAddress, UInt16 StartReg, UInt16 NbrRegisters)
        {
            // Each register takes 2 bytes, e.g. 4 registers give 5 + 8 = 13 bytes.
            int responseLength = 5 + (2 * NbrRegisters);    // 2 registers per return

            var message = BuildMessage(SlaveAddress, 0x03, StartReg, NbrRegisters);
            var response = await SendReadFunctionAsync(message, responseLength);
            if (response == null) // timeout
                return null;

            ModbusStatus = CheckResponse(response);
            if (ModbusStatus != ErrorNums.NO_ERROR)
                return null;

            List<UInt16> values = new List<UInt16>();
            // Registers are big-endian: the high byte is at 3+2i and the low byte at 4+2i.
            for (int i = 0; i < ((response.Count - 5) / 2); i++)
            {
                UInt16 value = response[(2 * i) + 3];                            // response id[0] [1], byte count[2], data [... total bytes from bytes count value in loop]
                value = (UInt16)(value << 8);
                value += response[(2 * i) + 4];
                values.Add(value);
            }
            return values;
        }

        // Function Code 04
        public async static Task<List<UInt16>> ReadMultipleInputRegistersAsync(byte SlaveAddress, UInt16 StartReg, UInt16 NbrRegisters)
        {
            // Function to request data from one or more Input Registers on remote device.
            // Returns an List of unsigned 16 bit integers that have been read where each element corresponds to one register.
            // Parameters to be parsed are SlaveAddress, Start register requested and the Total number of contigous registers wanted.
            // Writes messages to debugprovider outlining progress.

            int responseLength = 5 + (2 * NbrRegisters);    // 2 registers per return

            var message = BuildMessage(SlaveAddress, 0x04, StartReg, NbrRegisters);
            var response = await SendReadFunctionAsync(message, responseLength);
            if (response == null) // timeout
                return null;

            ModbusStatus = CheckResponse(response);
            if (ModbusStatus != ErrorNums.NO_ERROR)
                return null;

            List<UInt16> values = new List<UInt16>();
            for (int i = 0; i < ((response.Count - 5) / 2); i++)
            {
                UInt16 value = response[(2 * i) + 3];                            // response id[0] [1], byte count[2], data [... total bytes from bytes count value in loop]
                value = (UInt16)(value << 8);
                value += response[(2 * i) + 4];
                values.Add(value);
            }
            return values;
        }

        // Function Code 05
        public async static Task<bool> WriteSingleCoilAsync(byte SlaveAddress, UInt16 RegAddress, UInt16 value)
        {
            int responseLength = 8;
            // Any nonzero value becomes 0xFF00, the Modbus ON code; zero stays OFF.
            if (value != 0)
                value = 0xFF00;

            // The coil value is sent in the count field of the frame.
            var message = BuildMessage(SlaveAddress, 0x05, RegAddress, value);
            return await SendWriteFunctionAsync(message, responseLength);
        }

        // Function Code 06 write-holding-register
        public async static Task<bool> WriteHoldingRegisterAsync(byte SlaveAddress, UInt16 Register, UInt16 value)
        {
            int responseLength = 8;

            var message = BuildMessage(SlaveAddress, 0x06, Register, value);
            return await SendWriteFunctionAsync(message, responseLength);
        }

        // Function code 16 write-multiple-holding-registers
        public async static Task<bool> WriteMultipleHoldingRegistersAsync(byte SlaveAddress, UInt16 StartReg, UInt16 NbrRegisters, UInt16[] values)
        {
            // The echo for function 16 is address, function, start, count and CRC: 8 bytes.
            int responseLength = 8;

            // NbrRegisters is sent as given and is not checked against values.Length.
            var message = BuildMessage(SlaveAddress, 0x10, StartReg, NbrRegisters, values.ToList());
            return await SendWriteFunctionAsync(message, responseLength);
        }

        private async static Task<List<byte>> SendReadFunctionAsync(List<byte> message, int responseLength)
        {
            List<byte> response = null;
            int attempt = 0;
            // Only timeouts are retried; a frame with a bad CRC or an exception ends the loop.
            while (response == null && attempt < NbrAttempts)
            {
                await SendMessageToHardware(message);
                response = await GetResponseAsync(responseLength);
                if (response == null) // timeout
                    attempt++;
            }
            // Reaching NbrAttempts means every try timed out; if NbrAttempts is 0, this returns
            // null with no send.
            if (attempt == NbrAttempts)
            {
                ModbusStatus = ErrorNums.TIMEOUT;
                return null;
            }
            return response;
        }

        private async static Task<bool> SendWriteFunctionAsync(List<byte> message, int responseLength)
        {
            List<byte> response = null;
            int attempt = 0;
            while (response == null && attempt < NbrAttempts)
            {
                await SendMessageToHardware(message);
                response = await GetResponseAsync(responseLength);
                if (response == null) // timeout
                    attempt++;
            }
            if (attempt == NbrAttempts)
            {
                ModbusStatus = ErrorNums.TIMEOUT;
                return false;
            }

            // Only reached with a response, so CRC and exception checks run on real data.
            ModbusStatus = CheckResponse(response);
            if (ModbusStatus == ErrorNums.NO_ERROR)
            {
                return true;
            }
            return false;
        }

        private async static Task<bool> SendMessageToHardware(List<byte> message)
        {
            if (HardwareIO == null)
                return false;

            // Blocks the calling thread 10 ms before each send to leave a gap between frames.
            Thread.Sleep(10);
            if (await HardwareIO.SendMessageAsync(message))
            {
                // Restarted only on a good send, so Rx times are measured from the last transmit.
                mStopwatch.Restart();

                // print entire transmitted response
                StringBuilder sb = new StringBuilder("Tx: ");
                foreach (byte _byte in message)
                {
                    sb.Append(string.Format("{0:X2} ", _byte));
                }
                sb.Append("\n");
                mModbusMessage = sb.ToString();
                mMessageProvider.NotifyNewMessage(mModbusMessage);
                return true;
            }
            // On a send failure the elapsed time is still counted from the previous transmit.
            mMessageProvider.NotifyNewMessage(string.Format("Tx Timeout: {0}ms\n\n", mStopwatch.ElapsedMilliseconds));
            return false;
        }
    }
}
