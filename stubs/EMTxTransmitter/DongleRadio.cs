// Stand-in for the transmitter's BLE radio as seen through a Bluegiga BLED112 dongle: plays the
// dongle on a serial port, answering the BGAPI commands that BleDongleHelper, BluetoothInterface
// and the WinRT stand-in send. While a scan runs it advertises the transmitter's name; once
// connected it hands the bytes written to handle 0x55 to the transmitter and sends its replies
// back as attribute values, split as a BLE link splits them.
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace EMTxTransmitter
{
    public class DongleRadio
    {
        #region Constants
        private const byte _StreamHandle = 0x53;
        private const byte _DataHandle = 0x55;
        /// <summary>
        /// The handle the transmitter's notifications come from.
        /// </summary>
        private const byte _NotifyHandle = 0x52;
        private const byte _Connection = 0;
        /// <summary>
        /// Bytes in one notification (a 23-byte ATT MTU).
        /// </summary>
        private const int _LinkChunk = 20;
        private const int _AdvertInterval_ms = 250;
        // BGAPI results: device in wrong state, not connected; disconnect reason: local host.
        private const int _WrongState = 0x0181;
        private const int _NotConnected = 0x0186;
        private const int _LocalHostEnded = 0x0216;
        #endregion

        private readonly TransmitterDevice mDevice;
        private readonly string mName;
        private readonly byte[] mAddress;
        private readonly object mWriteLock = new object();
        private readonly Random mRandom = new Random();
        private SerialPort mPort;
        private volatile bool mScanning;
        private volatile bool mConnected;
        private volatile bool mStreaming;

        public Action<string> Log { get; set; } = message => { };

        /// <summary>
        /// False while the transmitter does not answer a connect, as when it has gone out of range
        /// since it was heard; the host's wait for it then times out.
        /// </summary>
        public bool AnswersConnect { get; set; } = true;

        /// <summary>
        /// address is the transmitter's, least significant byte first, as BGAPI carries it.
        /// </summary>
        public DongleRadio(TransmitterDevice device, string name, byte[] address)
        {
            mDevice = device;
            mName = name;
            mAddress = address;
            device.AddRadio(Notify);
        }

        /// <summary>
        /// Answers the port until it closes or fails.
        /// </summary>
        public void Run(SerialPort port)
        {
            mPort = port;
            new Thread(Advertise) { IsBackground = true }.Start();
            var header = new byte[4];
            try
            {
                while (port.IsOpen)
                {
                    Read(header);
                    var payload = new byte[((header[0] & 0x07) << 8) | header[1]];
                    Read(payload);
                    Answer(header[2], header[3], payload);
                }
            }
            catch (Exception)
            {
                mPort = null;
            }
        }

        private void Answer(byte classId, byte commandId, byte[] payload)
        {
            switch ((classId << 8) | commandId)
            {
                case 0x0000:                                    // system reset: no response
                    Log("dongle reset");
                    mScanning = mConnected = mStreaming = false;
                    break;
                case 0x0607:                                    // gap set scan parameters
                    Send(false, 6, 7, Result(0));
                    break;
                case 0x0602:                                    // gap discover
                    Log("dongle scanning");
                    mScanning = true;
                    Send(false, 6, 2, Result(0));
                    break;
                case 0x0604:                                    // gap end procedure
                    Send(false, 6, 4, Result(mScanning ? 0 : _WrongState));
                    mScanning = false;
                    break;
                case 0x0603:                                    // gap connect direct
                    mScanning = false;
                    Send(false, 6, 3, Result(0).Concat(new[] { _Connection }).ToArray());
                    // Another address is never answered, so the host's wait for it times out.
                    if (AnswersConnect && payload.Take(6).SequenceEqual(mAddress))
                    {
                        Log("dongle connected");
                        mConnected = true;
                        SendStatus();
                    }
                    break;
                case 0x0405:                                    // attclient attribute write
                    int handle = payload[1] | (payload[2] << 8);
                    byte[] data = payload.Skip(4).Take(payload[3]).ToArray();
                    Send(false, 4, 5, new[] { _Connection }.Concat(Result(mConnected ? 0 : _NotConnected)).ToArray());
                    if (!mConnected)
                        break;
                    if (handle == _StreamHandle)
                    {
                        // The link's parameters are updated once the stream starts.
                        mStreaming = data.Length > 0 && data[0] != 0;
                        SendStatus();
                    }
                    else if (handle == _DataHandle)
                    {
                        mDevice.Receive(data, Notify);
                    }
                    break;
                case 0x0300:                                    // connection disconnect
                    Send(false, 3, 0, new[] { _Connection }.Concat(Result(mConnected ? 0 : _NotConnected)).ToArray());
                    if (mConnected)
                    {
                        Log("dongle disconnected");
                        mConnected = mStreaming = false;
                        Send(true, 3, 4, new[] { _Connection }.Concat(Result(_LocalHostEnded)).ToArray());
                    }
                    break;
                default:
                    Log($"dongle command class {classId} id {commandId} not known");
                    break;
            }
        }

        /// <summary>
        /// While a scan runs and nothing is connected, a scan response event with the name about
        /// four times a second, at an RSSI near -60 dBm.
        /// </summary>
        private void Advertise()
        {
            byte[] name = Encoding.ASCII.GetBytes(mName);
            // Flags (LE general discoverable, no BR/EDR), then the complete local name.
            byte[] advert = new byte[] { 2, 0x01, 0x06, (byte)(name.Length + 1), 0x09 }.Concat(name).ToArray();
            while (mPort != null)
            {
                Thread.Sleep(_AdvertInterval_ms);
                if (!mScanning || mConnected)
                    continue;
                sbyte rssi = (sbyte)(-57 - mRandom.Next(7));
                Send(true, 6, 0, new[] { (byte)rssi, (byte)0 }.Concat(mAddress)
                    .Concat(new byte[] { 0, 0xFF, (byte)advert.Length }).Concat(advert).ToArray());
            }
        }

        private void Notify(byte[] reply)
        {
            if (!mStreaming)
                return;
            for (int i = 0; i < reply.Length; i += _LinkChunk)
            {
                byte[] chunk = reply.Skip(i).Take(_LinkChunk).ToArray();
                Send(true, 4, 5, new byte[] { _Connection, _NotifyHandle, 0, 1, (byte)chunk.Length }.Concat(chunk).ToArray());
            }
        }

        /// <summary>
        /// Connected and completed, at the interval and timeout the host asked for.
        /// </summary>
        private void SendStatus()
        {
            Send(true, 3, 0, new byte[] { _Connection, 0x05 }.Concat(mAddress)
                .Concat(new byte[] { 0, 60, 0, 100, 0, 0, 0, 0xFF }).ToArray());
        }

        private static byte[] Result(int result)
        {
            return new[] { (byte)(result & 0xFF), (byte)(result >> 8) };
        }

        private void Send(bool isEvent, byte classId, byte id, byte[] payload)
        {
            byte[] packet = new byte[] { (byte)((isEvent ? 0x80 : 0) | (payload.Length >> 8)), (byte)payload.Length, classId, id }
                .Concat(payload).ToArray();
            lock (mWriteLock)
            {
                SerialPort port = mPort;
                if (port != null && port.IsOpen)
                    port.Write(packet, 0, packet.Length);
            }
        }

        private void Read(byte[] buffer)
        {
            for (int read = 0; read < buffer.Length; )
                read += mPort.Read(buffer, read, buffer.Length - read);
        }
    }
}
