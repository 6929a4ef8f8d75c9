// Stand-in for the WinRT Windows.Devices.Bluetooth.BluetoothLEDevice API that HelperLibrary
// calls; with no adapter no device can be reached, so FromBluetoothAddressAsync gives null.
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
        private readonly IReadOnlyList<GattDeviceService> mServices;

        internal BluetoothLEDevice(ulong bluetoothAddress, string name, DeviceInformation deviceInformation, IReadOnlyList<GattDeviceService> services)
        {
            BluetoothAddress = bluetoothAddress;
            Name = name;
            DeviceInformation = deviceInformation;
            mServices = services;
        }

        public ulong BluetoothAddress { get; }

        public string Name { get; }

        public DeviceInformation DeviceInformation { get; }

        public string DeviceId => DeviceInformation.Id;

        public BluetoothConnectionStatus ConnectionStatus { get; private set; } = BluetoothConnectionStatus.Connected;

        /// <summary>
        /// Never raised: with no adapter no link can drop.
        /// </summary>
        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged { add { } remove { } }

        /// <summary>
        /// Completes with null: without an adapter no device can be opened.
        /// </summary>
        public static IAsyncOperation<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            return AsyncOperation<BluetoothLEDevice>.FromResult(null);
        }

        public IAsyncOperation<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode)
        {
            var result = ConnectionStatus == BluetoothConnectionStatus.Connected
                ? new GattDeviceServicesResult(GattCommunicationStatus.Success, mServices)
                : new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new GattDeviceService[0]);
            return AsyncOperation<GattDeviceServicesResult>.FromResult(result);
        }

        /// <summary>
        /// Drops the connection without raising ConnectionStatusChanged.
        /// </summary>
        public void Dispose()
        {
            ConnectionStatus = BluetoothConnectionStatus.Disconnected;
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
