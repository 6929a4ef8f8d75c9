// Stand-in for the WinRT Windows.Devices.Bluetooth.BluetoothLEDevice API that HelperLibrary
// calls: a device the adapter (see AdapterLink) has heard advertise, connected through it on the
// first GATT request, with the transparent UART service of the EMTx radio. A device not heard, or
// no adapter, gives null.
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth
{
    /// <summary>
    /// A remote Bluetooth LE device with its GATT services.
    /// </summary>
    public sealed class BluetoothLEDevice : IDisposable
    {
        private const string _AdapterAddress = "02:00:00:00:00:01";
        private static readonly Guid _UartService = new Guid("49535343-fe7d-4ae5-8fa9-9fafd205e455");
        private static readonly Guid _UartTx = new Guid("49535343-1e4d-4bd9-ba61-23c647249616");
        /// <summary>
        /// The handles the radio takes the TX characteristic's CCCD and value at.
        /// </summary>
        private const int _CccdHandle = 0x53;
        private const int _ValueHandle = 0x55;

        private readonly object mLock = new object();
        private readonly GattCharacteristic mUartTx;
        private readonly IReadOnlyList<GattDeviceService> mServices;
        private AdapterLink mLink;

        internal BluetoothLEDevice(ulong bluetoothAddress, string name)
        {
            BluetoothAddress = bluetoothAddress;
            Name = name;
            var bytes = BitConverter.GetBytes(bluetoothAddress);
            Array.Reverse(bytes, 0, 6);
            string address = BitConverter.ToString(bytes, 0, 6).Replace('-', ':').ToLowerInvariant();
            DeviceInformation = new DeviceInformation("BluetoothLE#BluetoothLE" + _AdapterAddress + "-" + address, name, new Dictionary<string, object>(), false);
            mUartTx = new GattCharacteristic(_UartTx, GattCharacteristicProperties.Notify | GattCharacteristicProperties.Write | GattCharacteristicProperties.WriteWithoutResponse,
                (cccd, value) => mLink != null && mLink.Write(cccd ? _CccdHandle : _ValueHandle, value));
            mServices = new[] { new GattDeviceService(_UartService, new[] { mUartTx }) };
        }

        public ulong BluetoothAddress { get; }

        public string Name { get; }

        public DeviceInformation DeviceInformation { get; }

        public string DeviceId => DeviceInformation.Id;

        public BluetoothConnectionStatus ConnectionStatus => mLink == null ? BluetoothConnectionStatus.Disconnected : BluetoothConnectionStatus.Connected;

        /// <summary>
        /// Raised on the adapter's reader thread when the link drops.
        /// </summary>
        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged;

        public static IAsyncOperation<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            string name = AdapterLink.Present ? AdapterLink.NameOf(bluetoothAddress) : null;
            return AsyncOperation<BluetoothLEDevice>.FromResult(name == null ? null : new BluetoothLEDevice(bluetoothAddress, name));
        }

        /// <summary>
        /// Connects first when not connected; a device that does not answer is Unreachable.
        /// </summary>
        public IAsyncOperation<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode)
        {
            return AsyncOperation<GattDeviceServicesResult>.Run(() => Connect()
                ? new GattDeviceServicesResult(GattCommunicationStatus.Success, mServices)
                : new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new GattDeviceService[0]));
        }

        private bool Connect()
        {
            lock (mLock)
            {
                if (mLink != null)
                    return true;
                AdapterLink link = AdapterLink.Default;
                if (!link.Connect(BluetoothAddress))
                    return false;
                link.ValueReceived += mUartTx.Notify;
                link.Disconnected += OnDisconnected;
                mLink = link;
                return true;
            }
        }

        private AdapterLink Release()
        {
            lock (mLock)
            {
                AdapterLink link = mLink;
                if (link != null)
                {
                    link.ValueReceived -= mUartTx.Notify;
                    link.Disconnected -= OnDisconnected;
                    mLink = null;
                }
                return link;
            }
        }

        private void OnDisconnected()
        {
            if (Release() != null)
                ConnectionStatusChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Drops the connection, on another thread, without raising ConnectionStatusChanged.
        /// </summary>
        public void Dispose()
        {
            AdapterLink link = Release();
            if (link != null)
                System.Threading.Tasks.Task.Run(() => link.Disconnect());
        }
    }

    public enum BluetoothConnectionStatus
    {
        Disconnected,
        Connected
    }

    /// <summary>
    /// Whether a query may be answered from cached values or must read the device.
    /// </summary>
    public enum BluetoothCacheMode
    {
        Cached,
        Uncached
    }
}
