/*
 * Drives one shared serial port at 9600 baud, 8 data bits, no parity and one stop bit, and lists
 * the system's ports. OpenPort and ClosePort change the static port and the PortIsOpen flag, whose
 * setter reports each change. GetLongPortNames builds sorted "COMn name" strings, which OpenPort
 * also accepts. The instance methods implement IModbusHardwareIO on the same static port, so every
 * instance talks to one device, and a request must be sent before its reply is read.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic.Devices;
using Windows.Devices.SerialCommunication;
using Windows.Devices.Enumeration;
using System.Diagnostics;

namespace HelperLibrary
{
    public class SerialPortHelper : IModbusHardwareIO
    {
        /// <summary>
        /// Optional sink for diagnostic text; when null, Log does nothing and GetLongPortNames
        /// skips listing device properties.
        /// </summary>
        public static Action<string> DebugLogger { get; set; }

        private static bool mPortIsOpen = false;
        public static bool PortIsOpen
        {
            get { return mPortIsOpen; }
            // Every set, even to an unchanged value, calls NotifyPortOpened with the new state.
            set
            {
                mPortIsOpen = value;
                messageProvider.NotifyPortOpened(mPortIsOpen);
            }
        }

        private static readonly int mBaudRate = 9600;
        private static readonly int mDataBits = 8;
        private static readonly System.IO.Ports.Parity mParity = System.IO.Ports.Parity.None;
        private static readonly System.IO.Ports.StopBits mStopBits = System.IO.Ports.StopBits.One;
        private static readonly Ports mPorts = new Ports();
        /// <summary>
        /// Single port object shared by all callers; OpenPort reconfigures it rather than creating
        /// a new one.
        /// </summary>
        public static SerialPort SerialPort { get; } = new SerialPort();
        private static readonly SerialPortHelperMessageProvider messageProvider = new SerialPortHelperMessageProvider();

        private static string mConnectedPortShortName = "";
        public static string ConnectedPortShortName
        {
            // Reads as empty while the port is closed, though the stored name stays until the next
            // successful open.
            get
            {
                if (PortIsOpen)
                    return mConnectedPortShortName;
                return "";
            }
            private set { mConnectedPortShortName = value; }
        }

        private static string mConnectedPortLongName = "";
        /// <summary>
        /// Holds the name given to OpenPort only when it contained a space; a short name clears it.
        /// </summary>
        public static string ConnectedPortLongName
        {
            get
            {
                if (PortIsOpen)
                    return mConnectedPortLongName;
                return "";
            }
            private set { mConnectedPortLongName = value; }
        }

        private static void SortComPortList(List<string> comPortList)
        {
            // Sorts "COMn name" entries by n, so COM10 comes after COM2; a port named otherwise,
            // such as a virtual port's CNCA0, follows them in name order.
            comPortList.Sort((a, b) =>
            {
                // "COM2 USB" and "COM10 USB" compare as 2 against 10; equal numbers, or two
                // non-COM names both at int.MaxValue, fall back to ordinal text order.
                int order = PortNumber(a).CompareTo(PortNumber(b));
                return order != 0 ? order : string.CompareOrdinal(a, b);
            });
        }

        private static int PortNumber(string longPortName)
        {
            string portName = GetShortNameFromLongName(longPortName);
            // "COM10 Arduino" yields 10, while "CNCA0 com0com" yields int.MaxValue and sorts last;
            // the name must contain a space, since GetShortNameFromLongName cuts at the first one.
            return portName.StartsWith("COM") && int.TryParse(portName.Substring(3), out int number) ? number : int.MaxValue;
        }

        private static void Log(string message)
        {
            DebugLogger?.Invoke(message);
        }

        /// <summary>
        /// Collects bytes until ReadByte throws, which happens once no byte arrives within 50 ms or
        /// the port fails, then drops NUL, 0x01 and carriage returns and publishes the text. The 50
        /// ms timeout stays set until GetResponseAsync sets its own.
        /// </summary>
        public static string CaptureAsyncSerialData()
        {
            // continuously read from serial bluegiga hardware and log any ascii data
            // can use this for debugging bge functions
            SerialPort.ReadTimeout = 50;
            string rxString = "";
            try
            {
                while (true)
                {
                    rxString += (char)SerialPort.ReadByte();
                }
            }
            catch
            {
                rxString = rxString.Replace("\x00", "");
                rxString = rxString.Replace("\x01", "");
                rxString = rxString.Replace("\r", "");
            }

            messageProvider.NotifyNewData(rxString + "\n");
            return rxString;
        }

        public static bool OpenPort(string portName)
        {
            bool valid = false;
            // A name with a space is taken as a long name such as "COM3 USB Serial", kept, and cut
            // to "COM3" before lookup.
            if (portName.Contains(' '))
            {
                ConnectedPortLongName = portName;
                portName = GetShortNameFromLongName(portName);
            }
            else
            {
                ConnectedPortLongName = "";
            }

            // Only a name in the system's current port list is opened; an unknown name returns
            // false without touching the port.
            foreach (var port in mPorts.SerialPortNames)
            {
                if (portName == port)
                    valid = true;
            }

            if (valid)
            {
                try
                {
                    // The name of a port that is still open cannot change; that fails as the open
                    // does.
                    SerialPort.PortName = portName;
                    SerialPort.BaudRate = mBaudRate;
                    SerialPort.DataBits = mDataBits;
                    SerialPort.Parity = mParity;
                    SerialPort.StopBits = mStopBits;
                    SerialPort.Open();
                }
                catch (Exception)
                {
                    // access denied etc
                    return false;
                }

                // Buffers are cleared after a successful open so that bytes left from before it
                // are not read as a reply.
                if (SerialPort.IsOpen)
                {
                    ConnectedPortShortName = portName;
                    SerialPort.DiscardInBuffer();
                    SerialPort.DiscardOutBuffer();
                    PortIsOpen = true;
                    return true;
                }
            }
            return false;
        } // Open Serial Port

        public static bool ClosePort()
        {
            // Waits 100 ms first; the flag and its notification change only if the port was open,
            // and any exception from discarding or closing yields false.
            Thread.Sleep(100); // allow all messages to process before closing
            try
            {
                if (SerialPort.IsOpen)
                {
                    SerialPort.DiscardInBuffer();
                    SerialPort.DiscardOutBuffer();
                    SerialPort.Close();
                    PortIsOpen = false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        } // Close Serial Port

        public static List<string> GetShortPortNames()
        {
            // retrives list of active windows ports
            return mPorts.SerialPortNames.ToList();
        }

        public static async Task<List<string>> GetLongPortNames(IProgress<List<string>> progress = null)
        {
            // retrieves Brand, Product and COM number from windows operating system (doesn't see unpowered, pwm ports ie readers)
            var output = new List<string>();

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            Log("**********************************************");
            Log("Getting serial device info...");
            // Asks Windows for every serial device, then drops ids containing BTHENUM so Bluetooth
            // serial entries are not listed.
            var serialDeviceInfoCollection = await AsyncOperationExtensions.AsTask(DeviceInformation.FindAllAsync(SerialDevice.GetDeviceSelector()));
            var serialDeviceInfoList = serialDeviceInfoCollection.ToList();
            serialDeviceInfoList.RemoveAll(x => x.Id.Contains("BTHENUM")); // remove bluetooth device info
            if (DebugLogger != null)
            {
                foreach (var serialDeviceInfo in serialDeviceInfoList)
                {
                    Log("----------------------------------------------");
                    Log(serialDeviceInfo.Id ?? "");
                    // Logs at most two properties of each device: i starts at 1 and the loop stops
                    // when it reaches 3.
                    var i = 1;
                    foreach (var item in serialDeviceInfo.Properties)
                    {
                        Log($"{item.Key} {item.Value}");
                        if (++i == 3)
                            break;
                    }
                }
            }
            Log("----------------------------------------------");

            foreach (var serialDeviceInfo in serialDeviceInfoList)
            {
                try
                {
                    // Opening each device is what yields its COM name; a null result or any
                    // exception skips that device after logging its id.
                    using (var serialDevice = await AsyncOperationExtensions.AsTask(SerialDevice.FromIdAsync(serialDeviceInfo.Id)))
                    {
                        if (serialDevice == null)
                            throw new ArgumentNullException();

                        var deviceName = serialDeviceInfo.Id.Contains("com0com") ? "com0com" : serialDeviceInfo.Name;
                        var comPortName = serialDevice.PortName + " " + deviceName;
                        output.Add(comPortName);
                        // report after new com port information is found
                        if (progress != null)
                        {
                            // The same list object is sorted and reported after each device, so
                            // the receiver sees a growing list reordered in place.
                            SortComPortList(output);
                            progress.Report(output);
                        }
                        Log(serialDevice.PortName + " " + deviceName);
                    }
                }
                catch (Exception) 
                {
                    // failed to instantiate serial device
                    Log("Failed to instantiate: " + serialDeviceInfo.Id);
                }
            }

            SortComPortList(output);
            Log($"Elapsed Time: {stopwatch.ElapsedMilliseconds}ms");
            return output;
        }

        public static string GetShortNameFromLongName(string longPortName)
        {
            // Returns the text before the first space, so "COM3 USB Serial" gives "COM3"; a name
            // without a space makes Substring throw.
            return longPortName.Substring(0, longPortName.IndexOf(' '));
        }

        public async Task<bool> SendMessageAsync(List<byte> message)
        {
            try
            {
                await Task.Run(() =>
                {
                    if (SerialPort.IsOpen)
                    {
                        // Input is discarded before writing so that leftover bytes from an earlier
                        // exchange are not read as this request's reply.
                        SerialPort.DiscardInBuffer();
                        SerialPort.DiscardOutBuffer();

                        SerialPort.Write(message.ToArray(), 0, message.Count);
                    }
                    else
                    {
                        // A closed port throws inside the task; the catch logs the message and
                        // returns false, as for a failed write.
                        throw new Exception("Serial port is closed");
                    }
                });
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                return false;
            }

            return true;
        }

        public async Task<List<byte>> GetResponseAsync(int responseLength, int timeout_ms)
        {
            // ReadTimeout bounds each single byte read, so a reply that trickles in can take
            // longer than timeout_ms overall.
            SerialPort.ReadTimeout = timeout_ms;
            var response = new List<byte>();
            await Task.Run(() =>
            {
                try
                {
                    // The function byte decides how many bytes to expect, so the address and
                    // function code are read first.
                    for (int i = 0; i < 2; i++) // read address and function code first
                    {
                        response.Add((byte)SerialPort.ReadByte());
                    }

                    if ((response[1] & 0x80) == 0x80) // indicates Modbus exception
                    {
                        // A Modbus exception reply is five bytes: address, function code with bit
                        // 7 set, exception code and two CRC bytes.
                        for (int i = 2; i < 5; i++) // complete exception code
                        {
                            response.Add((byte)SerialPort.ReadByte());
                        }
                    }
                    else 
                    {
                        // read overall response - any processing on read response objects must be done in Modbus API
                        for (int i = 2; i < responseLength; i++) // rest of response
                        {
                            // For a normal reply the caller's length is used as given; reading 2
                            // holding registers asks for 5 + 2*2 = 9 bytes: address, function,
                            // byte count, four data bytes and two CRC bytes.
                            response.Add((byte)SerialPort.ReadByte());
                        }
                    }
                }
                catch (Exception) 
                {
                    // Any read timeout or port error gives null, which ModbusApi counts as a
                    // timeout and retries up to NbrAttempts.
                    response = null;
                }
            });
            return response;
        }
    }
}
