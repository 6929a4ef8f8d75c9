// Stand-in for the WinRT Windows.Devices.SerialCommunication API that HelperLibrary calls; the
// devices are the ones declared in the EMTX_SERIAL_DEVICES file (see SerialDeviceList).
using System;
using System.Linq;
using Windows.Foundation;

namespace Windows.Devices.SerialCommunication
{
    /// <summary>
    /// A serial device opened from a device id. Only the port name is available.
    /// </summary>
    public sealed class SerialDevice : IDisposable
    {
        /// <summary>
        /// The selector string that DeviceInformation.FindAllAsync recognises as "all serial
        /// devices".
        /// </summary>
        internal const string Selector = "Stub.SerialDevice";

        private SerialDevice(string portName)
        {
            PortName = portName;
        }

        /// <summary>
        /// The COM name, e.g. "COM7".
        /// </summary>
        public string PortName { get; }

        public static string GetDeviceSelector()
        {
            return Selector;
        }

        /// <summary>
        /// Completes with the device for a currently declared id, or with null for an unknown id.
        /// </summary>
        public static IAsyncOperation<SerialDevice> FromIdAsync(string deviceId)
        {
            var entry = SerialDeviceList.Read().FirstOrDefault(x => x.Id == deviceId);
            var device = entry == null ? null : new SerialDevice(entry.PortName);
            return AsyncOperation<SerialDevice>.FromResult(device);
        }

        public void Dispose()
        {
            // Nothing is held open.
        }
    }
}
