// Stand-in for the WinRT Windows.Devices.Bluetooth.BluetoothAdapter that HelperLibrary calls; the
// default adapter exists when EMTX_BLE_ADAPTER names its port (see AdapterLink), else it is null.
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
        /// Completes with null when there is no adapter.
        /// </summary>
        public static IAsyncOperation<BluetoothAdapter> GetDefaultAsync()
        {
            return AsyncOperation<BluetoothAdapter>.FromResult(AdapterLink.Present ? new BluetoothAdapter(true, Radio.Bluetooth) : null);
        }

        public IAsyncOperation<Radio> GetRadioAsync()
        {
            return AsyncOperation<Radio>.FromResult(mRadio);
        }
    }
}
