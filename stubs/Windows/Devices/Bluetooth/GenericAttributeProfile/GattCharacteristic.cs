// Stand-in for the WinRT GATT characteristic types that HelperLibrary calls; a characteristic
// hands written values to the writer it was created with. With no adapter no device notifies.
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
        private readonly Func<byte[], GattWriteOption, GattCommunicationStatus> mWriter;

        /// <summary>
        /// The writer receives each written value; without one, writes report Unreachable.
        /// </summary>
        internal GattCharacteristic(Guid uuid, GattCharacteristicProperties properties, Func<byte[], GattWriteOption, GattCommunicationStatus> writer)
        {
            Uuid = uuid;
            CharacteristicProperties = properties;
            mWriter = writer;
        }

        public Guid Uuid { get; }

        public GattCharacteristicProperties CharacteristicProperties { get; }

        /// <summary>
        /// Never raised: with no adapter no device notifies.
        /// </summary>
        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged { add { } remove { } }

        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            return AsyncOperation<GattCommunicationStatus>.FromResult(GattCommunicationStatus.Success);
        }

        public IAsyncOperation<GattCommunicationStatus> WriteValueAsync(IBuffer value, GattWriteOption writeOption)
        {
            var status = mWriter == null
                ? GattCommunicationStatus.Unreachable
                : mWriter(ByteBuffer.ToArray(value), writeOption);
            return AsyncOperation<GattCommunicationStatus>.FromResult(status);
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
