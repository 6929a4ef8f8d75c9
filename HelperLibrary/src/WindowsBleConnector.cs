/*
 * Connects to one BLE peripheral through the Windows GATT APIs and exposes it as a byte channel
 * for Modbus hardware IO. ConnectToDeviceAsync clears any previous link and runs ConnectAsync,
 * which resolves the device by address, finds the service and characteristic by UUID, enables
 * notifications, and subscribes to value-change and connection-status events. Each notification is
 * appended to the static buffer mDataReceived and raised as DataReceived. SendDataAsync clears
 * that buffer before writing, so a later GetBleReceivedDataAsync or GetResponseAsync sees only
 * bytes that arrived after the last send. Device, service, characteristic and buffer are static,
 * so every instance shares one link.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;
using HelperLibrary.EventArg;

namespace HelperLibrary
{
    public partial class WindowsBleConnector : IModbusHardwareIO
    {
        /// <summary>
        /// Compared with Guid.ToString() output, which is lowercase with hyphens, so this text must
        /// keep that exact form or the service lookup finds nothing.
        /// </summary>
        const string TRANSPARENT_UART_SERVICE = "49535343-fe7d-4ae5-8fa9-9fafd205e455";
        /// <summary>
        /// One characteristic serves both directions: SendDataAsync writes to it and its
        /// notifications feed mDataReceived.
        /// </summary>
        const string TRANSPARENT_UART_TX = "49535343-1e4d-4bd9-ba61-23c647249616";

        /// <summary>
        /// Shared by all instances; the notification handler appends to it and SendDataAsync clears
        /// it, each under a lock on the list itself.
        /// </summary>
        static List<byte> mDataReceived = new List<byte>(); // List to store received data

        /// <summary>
        /// Set by ConnectAsync and nulled by DisposeBleDevice; SendDataAsync treats a null
        /// characteristic as having no connected device.
        /// </summary>
        static GattDeviceService mUartService = null;
        static GattCharacteristic mUartTxCharacteristic = null;

        /// <summary>
        /// Receives every Log message; while it is null, logging does nothing.
        /// </summary>
        public static Action<string> DebugLogger { get; set; }

        /// <summary>
        /// False when no device is held, because the null-conditional gives null, which never
        /// equals Connected.
        /// </summary>
        public static bool Connected => ConnectedDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected;
        public static BluetoothLEDevice ConnectedDevice { get; private set; }

		// Events
		public static event EventHandler<ByteArrayEventArgs> DataReceived;
		/// <summary>
		/// Raises the static DataReceived with this instance as sender; when the delegate target is
		/// a WinForms control, Control.Invoke runs it on that control's thread and blocks the
		/// caller until it returns.
		/// </summary>
		protected virtual void OnDataReceived(ByteArrayEventArgs e)
		{
			var handler = DataReceived;
			if (handler != null)
			{
				// Check if the event handler's target is a UI control
				if (DataReceived.Target is System.Windows.Forms.Control control)
				{
					control.Invoke(DataReceived, new object[] { this, e });
				}
				else
				{
					handler(this, e);
				}
			}
		}

		public event EventHandler<EventArgs> ConnectionLost;
		/// <summary>
		/// Same thread marshalling as the data event, but for the per-instance ConnectionLost
		/// event.
		/// </summary>
		protected virtual void OnConnectionLost(EventArgs e)
		{
			var handler = ConnectionLost;
			if (handler != null)
			{
				// Check if the event handler's target is a UI control
				if (ConnectionLost.Target is System.Windows.Forms.Control control)
				{
					control.Invoke(ConnectionLost, new object[] { this, e });
				}
				else
				{
					handler(this, e);
				}
			}

		}

        /// <summary>
        /// Returns true when the device is already paired or pairing completes; throws when the
        /// device cannot be resolved or the pairing is refused. The device object is always
        /// disposed on exit.
        /// </summary>
        private async Task<bool> PairAsync(ulong address)
        {
            Log("**********************************************");
            Log("Pairing...");
            Log("Attempting to get device info...");
            // Resolves its own device object, independent of ConnectedDevice, so pairing works
            // whether or not a connection is open.
            var bleDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(address).AsTask();

            try
            {
                if (bleDevice == null)
                {
                    Log("Failed to get device info");
                    throw new Exception("Failed to get BLE device info");
                }
                else
                {
                    // The early return still passes through the finally, so the device is disposed
                    // here too.
                    if (bleDevice.DeviceInformation.Pairing.IsPaired) { Log("Device already paired"); return true; }

                    // Prompt Pairing 
                    bleDevice.DeviceInformation.Pairing.Custom.PairingRequested += (sender, args) =>
                    {
                        // Every pairing request is accepted without user interaction; with
                        // ConfirmOnly there is no PIN to supply.
                        args.Accept();
                        Log("Successfully paired");
                    };

                    Log("Sending pairing request...");
                    var pairingResult = await bleDevice.DeviceInformation.Pairing.Custom.PairAsync(DevicePairingKinds.ConfirmOnly).AsTask();
                    // A result that is neither paired nor already paired is a refusal.
                    if (pairingResult == null || (pairingResult.Status != DevicePairingResultStatus.Paired &&
                        pairingResult.Status != DevicePairingResultStatus.AlreadyPaired))
                    {
                        Log("Failed to pair");
                        throw new Exception("Failed to pair");
                    }
                    return true;
                }
            }
            finally
            {
                // Runs on success and on exceptions, so the temporary device object never outlives
                // the call.
                bleDevice?.Dispose();
            }
        }

        /// <summary>
        /// Every failing step calls DisposeBleDevice before throwing, so a half-built attempt
        /// leaves no device, service or characteristic behind.
        /// </summary>
        private async Task<bool> ConnectAsync(ulong address)
        {
            // Stopwatch for connection time measurement
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // If already connected, return true
            if (Connected) return true;

            Log("**********************************************");
            Log("Connecting...");

            // Get device info
            Log("Attempting to get device info...");
            var bleDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(address).AsTask();
            // Stored before the null check so that DisposeBleDevice and later steps all work
            // through the static property.
            ConnectedDevice = bleDevice;

            if (ConnectedDevice == null)
            {
                Log("Failed to get device info");
                DisposeBleDevice();
                throw new Exception("Failed to get device info");
            }
            Log($"Device ID: {ConnectedDevice.DeviceInformation.Id}");

            // Get GATT services
            Log("Attempting to get GATT Services...");
            // Uncached makes Windows query the device instead of answering from its GATT cache.
            var servicesResult = await ConnectedDevice.GetGattServicesAsync(BluetoothCacheMode.Uncached).AsTask();
            if (servicesResult.Status != GattCommunicationStatus.Success)
            {
                Log($"Getting GATT Services failed: {servicesResult.Status}");
                DisposeBleDevice();
                throw new Exception("No GATT Services found");
            }
            Log($"Found GATT Services:");

            foreach (var serv in servicesResult.Services)
            {
                Log($"Service UUID: [{serv.Uuid}]");
            }

            // Find the Transparent UART service
            mUartService = servicesResult.Services.FirstOrDefault(x => x.Uuid.ToString() == TRANSPARENT_UART_SERVICE);
            // Null when no service UUID string matched TRANSPARENT_UART_SERVICE exactly.
            if (mUartService == null)
            {
                Log($"Transparent UART Service ({TRANSPARENT_UART_SERVICE}) not found");
                DisposeBleDevice();
                throw new Exception("Transparent UART service not found");
            }
            Log($"Transparent UART Service ({TRANSPARENT_UART_SERVICE}) found");

            // Get TX characteristic
            Log("Attempting to get Transparent UART Service Characteristics...");
            var uartCharResult = await mUartService.GetCharacteristicsAsync(BluetoothCacheMode.Uncached).AsTask();
            if (uartCharResult.Status != GattCommunicationStatus.Success)
            {
                Log($"Getting Transparent UART Service Characteristics failed: {uartCharResult.Status}");
                DisposeBleDevice();
                throw new Exception("Transparent UART Service Characteristics not found");
            }
            Log($"Found Transparent UART Service Characteristics:");
            foreach (var characteristic in uartCharResult.Characteristics)
            {
                Log($"Characteristic UUID: [{characteristic.Uuid}] Properties: {characteristic.CharacteristicProperties}");
            }

            // Double check if the Transparent UART TX characteristic is available
            mUartTxCharacteristic = uartCharResult.Characteristics.FirstOrDefault(x => x.Uuid.ToString() == TRANSPARENT_UART_TX);
            if (mUartTxCharacteristic == null)
            {
                Log($"Transparent UART TX Characteristic ({TRANSPARENT_UART_TX}) not found");
                DisposeBleDevice();
                throw new Exception("Transparent UART TX Characteristic not found");
            }
            Log($"Transparent UART TX Characteristic ({TRANSPARENT_UART_TX}) found");

            // Enable Notifications
            Log("Attempting to write to Transparent UART TX Characteristic CCCD...");
            // Writing Notify to the CCCD makes the peripheral push value changes; without it
            // ValueChanged never fires and reads only run out their timeout.
            var writeCccResult = await mUartTxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify).AsTask();

            if (writeCccResult != GattCommunicationStatus.Success)
            {
                Log($"Writing to Transparent UART TX Characteristic CCCD failed: {writeCccResult}");
                DisposeBleDevice();
                throw new Exception("Writing to Transparent UART TX Characteristic CCCD failed");
            }
            Log($"Writing to Transparent UART TX Characteristic CCCD succeeded");

            Log($"Device connected in {stopwatch.ElapsedMilliseconds}ms");
            Log("**********************************************");

            // TX Notify/Indicate Events
            mUartTxCharacteristic.ValueChanged += OnDataReceived;

            // Setup connection terminated event
            ConnectedDevice.ConnectionStatusChanged += OnConnectionStatusChanged;

            // The handlers are attached only after every step succeeds, so a failed attempt leaves
            // no subscriptions.
            return true;
        }

        /// <summary>
        /// Copies the whole notification payload into a new array, appends it to the shared buffer
        /// and passes the same array to DataReceived subscribers.
        /// </summary>
        private void OnDataReceived(GattCharacteristic characteristic, GattValueChangedEventArgs args)
        {
            // Get the data from the characteristic
            var reader = DataReader.FromBuffer(args.CharacteristicValue);
            byte[] data = new byte[reader.UnconsumedBufferLength];
            reader.ReadBytes(data);

            // Store the received data; callers clear and copy the list from other threads
            lock (mDataReceived)
                mDataReceived.AddRange(data);
            // Raised after the lock is released, so a slow subscriber does not hold up
            // SendDataAsync clearing the buffer.
            OnDataReceived(new ByteArrayEventArgs(data));
        }

        /// <summary>
        /// Releases the link state but leaves mDataReceived as it is. The characteristic is nulled
        /// first, so SendDataAsync reports no device from then on.
        /// </summary>
        private void DisposeBleDevice()
        {
            // Reset UART characteristics
            mUartTxCharacteristic = null;
            mUartService?.Dispose();
            mUartService = null;
            // Reset connected device
            ConnectedDevice?.Dispose();
            ConnectedDevice = null;
        }

        /// <summary>
        /// A link that drops is torn down as DisposeBleDevice does, then ConnectionLost is raised.
        /// </summary>
        private void OnConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            // Only a change to Disconnected tears the link down; any other status change is
            // ignored.
            if (sender.ConnectionStatus != BluetoothConnectionStatus.Disconnected)
                return;

            Log("Connection lost");
            DisposeBleDevice();
            // Raised after disposal, so ConnectionLost handlers already see Connected as false.
            OnConnectionLost(new EventArgs());
        }

        private void OnPairingRequested(DeviceInformationCustomPairing sender, DevicePairingRequestedEventArgs args)
        {
            args.Accept();
            Log("Successfully paired");
        }

        private void Log(string message)
        {
            DebugLogger?.Invoke(message);
        }

        /// <summary>
        /// Wraps any PairAsync failure in one exception whose message is prefixed to the inner
        /// message; the elapsed time is logged only on success.
        /// </summary>
        public async Task<bool> PairWithDeviceAsync(ulong address)
        {
            // Measure connection time
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                await PairAsync(address);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to pair with BLE device\n" + ex.Message);
            }
            Log($"Elapsed Time: {stopwatch.ElapsedMilliseconds}ms");
            return true;
        }

        /// <summary>
        /// Disposing first means a second call replaces the current link instead of keeping it, and
        /// ConnectAsync's already-connected check is false on this path.
        /// </summary>
        public async Task<bool> ConnectToDeviceAsync(ulong address)
        {
            // Reset connected device
            DisposeBleDevice();

            try
            {
                // Connect to device
                await ConnectAsync(address);
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception that carries only the inner message.
                throw new Exception(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Clears the buffer before the argument checks, so received bytes are dropped even when
        /// the call then throws.
        /// </summary>
        public static async Task<bool> SendDataAsync(byte[] data)
        {
            lock (mDataReceived)
                mDataReceived.Clear();// Clear the received data buffer

            if (data == null)
                throw new Exception("No data provided");

            if (mUartTxCharacteristic == null)
                throw new Exception("No BLE device connected");

            var writer = new DataWriter();
            writer.WriteBytes(data);
            // WriteWithoutResponse gets no acknowledgement from the peripheral, so Success reports
            // only that Windows issued the write.
            var writeResult = await mUartTxCharacteristic.WriteValueAsync(writer.DetachBuffer(), GattWriteOption.WriteWithoutResponse).AsTask();

            if (writeResult == GattCommunicationStatus.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The teardown itself is DisposeBleDevice; this path always returns true and does not
        /// raise ConnectionLost itself.
        /// </summary>
        public async Task<bool> DisconnectFromDeviceAsync()
        {
            Log("**********************************************");
            Log("Disconnecting...");

            // Disconnect from device
            await Task.Run(() =>
            {
            });

            DisposeBleDevice();

            return true;
        }

        /// <summary>
        /// Returns null when nothing arrived; otherwise an array copied under the buffer lock, so
        /// later notifications do not change it.
        /// </summary>
        public static async Task<byte[]> GetBytesAsync(int numBytes = 0, int timeoutMs = 0)
        {
            var data = await GetBleReceivedDataAsync(numBytes, timeoutMs);
            if (data.Count == 0)
                return null;
            lock (data)
                return data.ToArray();
        }

        /// <summary>
        /// Returns the shared buffer itself, not a copy. With numBytes above zero it polls every 20
        /// ms until that many bytes arrive or the timeout ends. With numBytes 8 and timeout 0, it
        /// waits up to 5000 ms and returns as soon as 8 bytes are present. With numBytes 0 it
        /// always sleeps the whole timeout. Either way the result may hold fewer bytes than
        /// requested.
        /// </summary>
        public static async Task<List<byte>> GetBleReceivedDataAsync(int numBytes = 0, int timeoutMs = 0)
        {
            // Default timeout if not provided
            if (timeoutMs == 0)
                timeoutMs = 5000;

            if (numBytes > 0)
            {
                await Task.Run(() =>
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    while (mDataReceived.Count < numBytes && sw.ElapsedMilliseconds < timeoutMs)
                    {
                        System.Threading.Thread.Sleep(20);
                    }
                });
            }
            else
            {
                await Task.Run(() =>
                {
                    // Delay to let the characteristics receive the message
                    System.Threading.Thread.Sleep(timeoutMs);
                });
            }
            return mDataReceived;
        }

        /// <summary>
        /// Any exception from the send, including a null message or no connected device, becomes
        /// false.
        /// </summary>
        public async Task<bool> SendMessageAsync(List<byte> message)
        {
            try
            {
                if (!await SendDataAsync(message.ToArray()))
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts two reply shapes. One is exactly 5 bytes whose second byte has the high bit set,
        /// the Modbus exception-response form. The other is exactly responseLength bytes. With
        /// responseLength 8, an 8-byte reply is returned, a 5-byte reply with byte 1 = 0x83 is
        /// returned, and a 9-byte reply gives null.
        /// </summary>
        public async Task<List<byte>> GetResponseAsync(int responseLength, int timeout_ms = 0)
        {
            var response = await GetBleReceivedDataAsync(responseLength, timeout_ms);

            // Fewer than five bytes, including a timeout with nothing received, gives null; the
            // check also keeps response[1] in range.
            if (response.Count < 5) return null;

            if (((response[1] & 0x80) == 0x80) && (response.Count == 5))
            {
                // If all good, it will be interpreted by the modbus interface
                return response;
            }
            else if (response.Count == responseLength)
            {
                // If all good, it will be interpreted by the modbus interface
                return response;
            }

            return null;
        }
    }
}
