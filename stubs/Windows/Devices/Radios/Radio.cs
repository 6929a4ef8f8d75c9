// Stand-in for the WinRT Windows.Devices.Radios API that HelperLibrary calls: the radio of the
// Bluetooth adapter (see AdapterLink), off at start when EMTX_BLE_RADIO is "off"; without an
// adapter access to radios is denied by the system.
using System;
using Windows.Devices.Bluetooth;
using Windows.Foundation;

namespace Windows.Devices.Radios
{
    /// <summary>
    /// A radio (here only ever the Bluetooth radio of an adapter).
    /// </summary>
    public sealed class Radio
    {
        internal Radio(RadioState state)
        {
            State = state;
        }

        internal static Radio Bluetooth { get; } = new Radio(Environment.GetEnvironmentVariable("EMTX_BLE_RADIO") == "off" ? RadioState.Off : RadioState.On);

        public RadioState State { get; private set; }

        /// <summary>
        /// Allowed when there is an adapter, else DeniedBySystem.
        /// </summary>
        public static IAsyncOperation<RadioAccessStatus> RequestAccessAsync()
        {
            return AsyncOperation<RadioAccessStatus>.FromResult(AdapterLink.Present ? RadioAccessStatus.Allowed : RadioAccessStatus.DeniedBySystem);
        }

        /// <summary>
        /// Switches the radio to the given state.
        /// </summary>
        public IAsyncOperation<RadioAccessStatus> SetStateAsync(RadioState value)
        {
            State = value;
            return AsyncOperation<RadioAccessStatus>.FromResult(RadioAccessStatus.Allowed);
        }
    }

    public enum RadioState
    {
        Off,
        On
    }

    public enum RadioAccessStatus
    {
        Allowed,
        DeniedBySystem
    }
}
