// Stand-in for the BLED112 BGAPI host driver that BluetoothInterface derives from: frames BGAPI
// commands onto a serial port, waits for their responses, and passes events to HandleEvent on a
// background reader thread. Only the commands the callers use are provided.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace BgApiDriver
{
    /// <summary>
    /// BGAPI host over a serial port. Packet: byte0 bit 7 = message type (0 command/response,
    /// 1 event), bits 6..3 = technology type (0 = BLE), bits 2..0 = payload length bits 10..8;
    /// byte1 = payload length bits 7..0; byte2 = class id; byte3 = command/event id; then the
    /// little-endian payload.
    /// </summary>
    public class BgApi
    {
        internal const int HeaderLength = 4;
        private const int ResponseTimeoutMs = 1000;
        private const int ReadPollTimeoutMs = 100;
        private const int MaxPayloadLength = 0x7FF;

        private readonly string mComPort;
        private readonly object mCommandLock = new object();
        private readonly object mResponseLock = new object();
        private SerialPort mPort;
        private Thread mReaderThread;
        private volatile bool mRunning;
        private int mExpectedClass = -1;
        private int mExpectedId = -1;
        private byte[] mResponsePayload;

        /// <summary>
        /// Mono runs a Control.Invoke callback under the calling thread's SynchronizationContext,
        /// where Windows keeps the UI thread's; so the reader thread raises events under the
        /// context of the last thread that opened a port with one (the program's UI thread), and
        /// the awaits in the handlers the program invokes onto its form resume there.
        /// </summary>
        private static SynchronizationContext sEventContext;

        public BgApi(string comPort)
        {
            mComPort = comPort;
        }

        public class ble_msg_gap_set_scan_parameters_rsp_t
        {
            public ushort result;
        }

        public class ble_msg_gap_discover_rsp_t
        {
            public ushort result;
        }

        public class ble_msg_gap_end_procedure_rsp_t
        {
            public ushort result;
        }

        public class ble_msg_gap_connect_direct_rsp_t
        {
            public ushort result;
            public byte connection_handle;
        }

        public class ble_msg_attclient_attribute_write_rsp_t
        {
            public byte connection;
            public ushort result;
        }

        public class ble_msg_connection_disconnect_rsp_t
        {
            public byte connection;
            public ushort result;
        }

        /// <summary>
        /// Opens the port at 115200 8N1 and starts the reader thread.
        /// </summary>
        public void Open()
        {
            if (null != mPort) throw new InvalidOperationException("The port is already open.");
            var port = new SerialPort(mComPort, 115200, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.ReadTimeout = ReadPollTimeoutMs;
            port.WriteTimeout = ResponseTimeoutMs;
            port.Open();
            sEventContext = SynchronizationContext.Current ?? sEventContext;
            mPort = port;
            mRunning = true;
            mReaderThread = new Thread(ReaderLoop) { IsBackground = true, Name = "BgApi reader" };
            mReaderThread.Start();
        }

        /// <summary>
        /// Stops the reader thread and closes the port.
        /// </summary>
        public Task CloseAsync()
        {
            return Task.Run(() => Close());
        }

        private void Close()
        {
            mRunning = false;
            var thread = mReaderThread;
            if (null != thread && Thread.CurrentThread != thread)
                thread.Join(ReadPollTimeoutMs * 10);
            mReaderThread = null;
            var port = mPort;
            mPort = null;
            if (null != port)
            {
                try
                {
                    port.Close();
                }
                catch (IOException ex)
                {
                    log("Close: " + ex.Message);
                }
                port.Dispose();
            }
        }

        /// <summary>
        /// Called on the reader thread for every event packet.
        /// </summary>
        protected virtual void HandleEvent(BgApiEvent evt)
        {
            log(string.Format("Event class {0} id {1}, {2} bytes", evt.Class, evt.Id, evt.Data.Length));
        }

        protected virtual void log(string message)
        {
            Debug.Print("BgApi: " + message);
        }

        /// <summary>
        /// system reset (class 0, id 0). The dongle resets without responding.
        /// </summary>
        public void ble_cmd_system_reset(int boot_in_dfu)
        {
            SendCommand(0, 0, new byte[] { (byte)boot_in_dfu }, false);
        }

        /// <summary>
        /// gap set_scan_parameters (class 6, id 7).
        /// </summary>
        public ble_msg_gap_set_scan_parameters_rsp_t ble_cmd_gap_set_scan_parameters(int scan_interval,
            int scan_window, int active)
        {
            var payload = new byte[5];
            PutUInt16(payload, 0, scan_interval);
            PutUInt16(payload, 2, scan_window);
            payload[4] = (byte)active;
            var response = SendCommand(6, 7, payload, true);
            return new ble_msg_gap_set_scan_parameters_rsp_t { result = GetUInt16(response, 0) };
        }

        /// <summary>
        /// gap discover (class 6, id 2).
        /// </summary>
        public ble_msg_gap_discover_rsp_t ble_cmd_gap_discover(int mode)
        {
            var response = SendCommand(6, 2, new byte[] { (byte)mode }, true);
            return new ble_msg_gap_discover_rsp_t { result = GetUInt16(response, 0) };
        }

        /// <summary>
        /// gap end_procedure (class 6, id 4).
        /// </summary>
        public ble_msg_gap_end_procedure_rsp_t ble_cmd_gap_end_procedure()
        {
            var response = SendCommand(6, 4, new byte[0], true);
            return new ble_msg_gap_end_procedure_rsp_t { result = GetUInt16(response, 0) };
        }

        /// <summary>
        /// gap connect_direct (class 6, id 3). The address bytes are sent as given.
        /// </summary>
        public ble_msg_gap_connect_direct_rsp_t ble_cmd_gap_connect_direct(bd_addr address, int addr_type,
            int conn_interval_min, int conn_interval_max, int timeout, int latency)
        {
            if (null == address || null == address.Address || 6 != address.Address.Length)
                throw new ArgumentException("A Bluetooth address has 6 bytes.", nameof(address));
            var payload = new byte[15];
            Array.Copy(address.Address, 0, payload, 0, 6);
            payload[6] = (byte)addr_type;
            PutUInt16(payload, 7, conn_interval_min);
            PutUInt16(payload, 9, conn_interval_max);
            PutUInt16(payload, 11, timeout);
            PutUInt16(payload, 13, latency);
            var response = SendCommand(6, 3, payload, true);
            return new ble_msg_gap_connect_direct_rsp_t
            {
                result = GetUInt16(response, 0),
                connection_handle = GetByte(response, 2)
            };
        }

        /// <summary>
        /// attclient attribute_write (class 4, id 5).
        /// </summary>
        public ble_msg_attclient_attribute_write_rsp_t ble_cmd_attclient_attribute_write(int connection,
            int atthandle, byte[] data)
        {
            if (null == data) throw new ArgumentNullException(nameof(data));
            if (data.Length > 255) throw new ArgumentException("At most 255 bytes can be written.", nameof(data));
            var payload = new byte[4 + data.Length];
            payload[0] = (byte)connection;
            PutUInt16(payload, 1, atthandle);
            payload[3] = (byte)data.Length;
            Array.Copy(data, 0, payload, 4, data.Length);
            var response = SendCommand(4, 5, payload, true);
            return new ble_msg_attclient_attribute_write_rsp_t
            {
                connection = GetByte(response, 0),
                result = GetUInt16(response, 1)
            };
        }

        /// <summary>
        /// connection disconnect (class 3, id 0).
        /// </summary>
        public ble_msg_connection_disconnect_rsp_t ble_cmd_connection_disconnect(int connection)
        {
            var response = SendCommand(3, 0, new byte[] { (byte)connection }, true);
            return new ble_msg_connection_disconnect_rsp_t
            {
                connection = GetByte(response, 0),
                result = GetUInt16(response, 1)
            };
        }

        /// <summary>
        /// Writes one command packet and, when a response is expected, blocks until the response
        /// with the same class and id arrives. Throws TimeoutException after ResponseTimeoutMs.
        /// Returns the response payload, or null when no response is expected.
        /// </summary>
        private byte[] SendCommand(byte classId, byte commandId, byte[] payload, bool expectResponse)
        {
            if (payload.Length > MaxPayloadLength) throw new ArgumentException("Payload too long.", nameof(payload));
            var packet = new byte[HeaderLength + payload.Length];
            packet[0] = (byte)((payload.Length >> 8) & 0x07);
            packet[1] = (byte)(payload.Length & 0xFF);
            packet[2] = classId;
            packet[3] = commandId;
            Array.Copy(payload, 0, packet, HeaderLength, payload.Length);

            lock (mCommandLock)
            {
                var port = mPort;
                if (null == port) throw new InvalidOperationException("The port is not open.");
                lock (mResponseLock)
                {
                    mExpectedClass = expectResponse ? classId : -1;
                    mExpectedId = expectResponse ? commandId : -1;
                    mResponsePayload = null;
                }
                try
                {
                    port.Write(packet, 0, packet.Length);
                    if (!expectResponse) return null;

                    var deadline = Stopwatch.StartNew();
                    lock (mResponseLock)
                    {
                        while (null == mResponsePayload)
                        {
                            int remaining = ResponseTimeoutMs - (int)deadline.ElapsedMilliseconds;
                            if (remaining <= 0)
                                throw new TimeoutException(string.Format(
                                    "No response to BGAPI command class {0} id {1} within {2} ms.",
                                    classId, commandId, ResponseTimeoutMs));
                            Monitor.Wait(mResponseLock, remaining);
                        }
                        return mResponsePayload;
                    }
                }
                finally
                {
                    lock (mResponseLock)
                    {
                        mExpectedClass = -1;
                        mExpectedId = -1;
                        mResponsePayload = null;
                    }
                }
            }
        }

        private void ReaderLoop()
        {
            var header = new byte[HeaderLength];
            try
            {
                if (!ReadExact(header, 0, HeaderLength)) return;
                while (mRunning)
                {
                    // Only BLE packets (technology type 0) are expected; on anything else drop
                    // one byte and look for a header again.
                    if (0 != (header[0] & 0x78))
                    {
                        log(string.Format("Skipping byte 0x{0:X2} while looking for a header", header[0]));
                        Array.Copy(header, 1, header, 0, HeaderLength - 1);
                        if (!ReadExact(header, HeaderLength - 1, 1)) return;
                        continue;
                    }

                    int length = ((header[0] & 0x07) << 8) | header[1];
                    var packet = new byte[HeaderLength + length];
                    Array.Copy(header, packet, HeaderLength);
                    if (!ReadExact(packet, HeaderLength, length)) return;
                    Dispatch(packet);
                    if (!ReadExact(header, 0, HeaderLength)) return;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException ||
                ex is ObjectDisposedException || ex is UnauthorizedAccessException)
            {
                if (mRunning) log("Reader stopped: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads exactly count bytes, riding out read timeouts. Returns false once stopped.
        /// </summary>
        private bool ReadExact(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                if (!mRunning) return false;
                var port = mPort;
                if (null == port) return false;
                int read;
                try
                {
                    read = port.Read(buffer, offset, count);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                if (read <= 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                offset += read;
                count -= read;
            }
            return mRunning;
        }

        private void Dispatch(byte[] packet)
        {
            byte classId = packet[2];
            byte id = packet[3];
            if (0 == (packet[0] & 0x80))
            {
                lock (mResponseLock)
                {
                    if (classId == mExpectedClass && id == mExpectedId && null == mResponsePayload)
                    {
                        var payload = new byte[packet.Length - HeaderLength];
                        Array.Copy(packet, HeaderLength, payload, 0, payload.Length);
                        mResponsePayload = payload;
                        Monitor.PulseAll(mResponseLock);
                        return;
                    }
                }
                log(string.Format("Unexpected response class {0} id {1}", classId, id));
                return;
            }

            SynchronizationContext.SetSynchronizationContext(sEventContext);
            BgApiEvent evt = (6 == classId && 0 == id)
                ? new ble_msg_gap_scan_response_evt_t(packet)
                : new BgApiEvent(packet);
            try
            {
                HandleEvent(evt);
            }
            catch (Exception ex)
            {
                // An exception escaping a background thread would end the process.
                log("HandleEvent threw: " + ex);
            }
        }

        private static void PutUInt16(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value & 0xFF);
            buffer[offset + 1] = (byte)((value >> 8) & 0xFF);
        }

        private static ushort GetUInt16(byte[] payload, int offset)
        {
            if (payload.Length < offset + 2) throw new InvalidDataException("BGAPI response too short.");
            return (ushort)(payload[offset] | (payload[offset + 1] << 8));
        }

        private static byte GetByte(byte[] payload, int offset)
        {
            if (payload.Length < offset + 1) throw new InvalidDataException("BGAPI response too short.");
            return payload[offset];
        }
    }
}
