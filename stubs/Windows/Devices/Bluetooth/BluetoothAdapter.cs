// Stand-in for the WinRT Windows.Devices.Bluetooth.BluetoothAdapter that HelperLibrary calls;
// this PC has no Bluetooth adapter, so the default adapter is null.
using Windows.Devices.Radios;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth
{
    /// <summary>
    /// A local Bluetooth adapter and its radio.
    /// </summary>
    public sealed class BluetoothAdapter
    {
        private readonly Radio mRadio;

        internal BluetoothAdapter(bool isCentralRoleSupported, Radio radio)
        {
            IsCentralRoleSupported = isCentralRoleSupported;
            mRadio = radio;
        }

        public bool IsCentralRoleSupported { get; }

        /// <summary>
        /// Completes with null: there is no adapter.
        /// </summary>
        public static IAsyncOperation<BluetoothAdapter> GetDefaultAsync()
        {
            return AsyncOperation<BluetoothAdapter>.FromResult(null);
        }

        public IAsyncOperation<Radio> GetRadioAsync()
        {
            return AsyncOperation<Radio>.FromResult(mRadio);
        }
    }
}
