// Stand-in for the WinRT GATT service types that HelperLibrary calls; a BluetoothLEDevice holds
// its services.
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    /// <summary>
    /// A GATT service on a remote device and its characteristics.
    /// </summary>
    public sealed class GattDeviceService : IDisposable
    {
        private readonly IReadOnlyList<GattCharacteristic> mCharacteristics;

        internal GattDeviceService(Guid uuid, IReadOnlyList<GattCharacteristic> characteristics)
        {
            Uuid = uuid;
            mCharacteristics = characteristics;
        }

        public Guid Uuid { get; }

        public IAsyncOperation<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode)
        {
            var result = new GattCharacteristicsResult(GattCommunicationStatus.Success, mCharacteristics);
            return AsyncOperation<GattCharacteristicsResult>.FromResult(result);
        }

        public void Dispose()
        {
            // Nothing is held open.
        }
    }

    /// <summary>
    /// Result of BluetoothLEDevice.GetGattServicesAsync.
    /// </summary>
    public sealed class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services)
        {
            Status = status;
            Services = services;
        }

        public GattCommunicationStatus Status { get; }

        public IReadOnlyList<GattDeviceService> Services { get; }
    }

    /// <summary>
    /// Result of GattDeviceService.GetCharacteristicsAsync.
    /// </summary>
    public sealed class GattCharacteristicsResult
    {
        internal GattCharacteristicsResult(GattCommunicationStatus status, IReadOnlyList<GattCharacteristic> characteristics)
        {
            Status = status;
            Characteristics = characteristics;
        }

        public GattCommunicationStatus Status { get; }

        public IReadOnlyList<GattCharacteristic> Characteristics { get; }
    }

    public enum GattCommunicationStatus
    {
        Success,
        Unreachable
    }
}
