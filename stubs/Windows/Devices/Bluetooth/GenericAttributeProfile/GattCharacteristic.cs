// Stand-in for the WinRT GATT characteristic types that HelperLibrary calls; a characteristic
// hands written values and its CCCD to the writer it was created with, and its device passes on
// the notifications.
using System;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    /// <summary>
    /// A GATT characteristic of a service.
    /// </summary>
    public sealed class GattCharacteristic
    {
        private readonly Func<bool, byte[], bool> mWriter;

        /// <summary>
        /// The writer takes (true, CCCD bytes) or (false, value) and says whether the device got
        /// them; a write it refuses reports Unreachable.
        /// </summary>
        internal GattCharacteristic(Guid uuid, GattCharacteristicProperties properties, Func<bool, byte[], bool> writer)
        {
            Uuid = uuid;
            CharacteristicProperties = properties;
            mWriter = writer;
        }

        public Guid Uuid { get; }

        public GattCharacteristicProperties CharacteristicProperties { get; }

        /// <summary>
        /// Raised on the adapter's reader thread for each notification.
        /// </summary>
        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        internal void Notify(byte[] value)
        {
            ValueChanged?.Invoke(this, new GattValueChangedEventArgs(new ByteBuffer(value)));
        }

        /// <summary>
        /// The descriptor is written as its two little-endian bytes.
        /// </summary>
        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            return Write(true, new[] { (byte)clientCharacteristicConfigurationDescriptorValue, (byte)0 });
        }

        public IAsyncOperation<GattCommunicationStatus> WriteValueAsync(IBuffer value, GattWriteOption writeOption)
        {
            return Write(false, ByteBuffer.ToArray(value));
        }

        private IAsyncOperation<GattCommunicationStatus> Write(bool cccd, byte[] bytes)
        {
            return AsyncOperation<GattCommunicationStatus>.Run(() =>
                mWriter(cccd, bytes) ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable);
        }
    }

    /// <summary>
    /// Property bits of a characteristic, as the Bluetooth specification numbers them.
    /// </summary>
    [Flags]
    public enum GattCharacteristicProperties
    {
        None = 0,
        Read = 0x02,
        WriteWithoutResponse = 0x04,
        Write = 0x08,
        Notify = 0x10,
        Indicate = 0x20
    }

    /// <summary>
    /// Values of the Client Characteristic Configuration Descriptor.
    /// </summary>
    public enum GattClientCharacteristicConfigurationDescriptorValue
    {
        None = 0,
        Notify = 1,
        Indicate = 2
    }

    public enum GattWriteOption
    {
        WriteWithResponse,
        WriteWithoutResponse
    }

    public sealed class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer characteristicValue)
        {
            CharacteristicValue = characteristicValue;
        }

        /// <summary>
        /// The notified value.
        /// </summary>
        public IBuffer CharacteristicValue { get; }
    }
}
