// Stand-in for the WinRT Windows.Devices.Radios API that HelperLibrary calls; this PC has no
// Bluetooth adapter, so access to radios is denied by the system.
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

        public RadioState State { get; private set; }

        /// <summary>
        /// Completes with DeniedBySystem: there is no radio to control.
        /// </summary>
        public static IAsyncOperation<RadioAccessStatus> RequestAccessAsync()
        {
            return AsyncOperation<RadioAccessStatus>.FromResult(RadioAccessStatus.DeniedBySystem);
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
