// Stand-in for the WinRT Windows.Devices.Enumeration API that HelperLibrary calls; only serial
// devices (from the EMTX_SERIAL_DEVICES file) are enumerated, and pairing is kept in memory.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Devices.SerialCommunication;
using Windows.Foundation;

namespace Windows.Devices.Enumeration
{
    /// <summary>
    /// Describes one device: its id, display name, properties and pairing state.
    /// </summary>
    public sealed class DeviceInformation
    {
        internal DeviceInformation(string id, string name, IReadOnlyDictionary<string, object> properties, bool isPaired)
        {
            Id = id;
            Name = name;
            Properties = properties;
            Pairing = new DeviceInformationPairing(isPaired);
        }

        public string Id { get; }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Properties { get; }

        public DeviceInformationPairing Pairing { get; }

        /// <summary>
        /// Lists the devices that match a selector. The serial selector lists the declared serial
        /// devices; any other selector lists nothing.
        /// </summary>
        public static IAsyncOperation<DeviceInformationCollection> FindAllAsync(string aqsFilter)
        {
            var devices = new List<DeviceInformation>();
            if (aqsFilter == SerialDevice.GetDeviceSelector())
            {
                devices.AddRange(SerialDeviceList.Read().Select(x => new DeviceInformation(
                    x.Id,
                    x.FriendlyName,
                    new Dictionary<string, object> { { "PortName", x.PortName } },
                    false)));
            }
            return AsyncOperation<DeviceInformationCollection>.FromResult(new DeviceInformationCollection(devices));
        }
    }

    /// <summary>
    /// Read-only result list of DeviceInformation.FindAllAsync.
    /// </summary>
    public sealed class DeviceInformationCollection : ReadOnlyCollection<DeviceInformation>
    {
        internal DeviceInformationCollection(IList<DeviceInformation> devices)
            : base(devices)
        {
        }
    }

    /// <summary>
    /// Pairing state of a device.
    /// </summary>
    public sealed class DeviceInformationPairing
    {
        internal DeviceInformationPairing(bool isPaired)
        {
            IsPaired = isPaired;
            Custom = new DeviceInformationCustomPairing(this);
        }

        public bool IsPaired { get; internal set; }

        public DeviceInformationCustomPairing Custom { get; }
    }

    /// <summary>
    /// Pairing driven by the application through the PairingRequested event.
    /// </summary>
    public sealed class DeviceInformationCustomPairing
    {
        private readonly DeviceInformationPairing mPairing;

        internal DeviceInformationCustomPairing(DeviceInformationPairing pairing)
        {
            mPairing = pairing;
        }

        public event TypedEventHandler<DeviceInformationCustomPairing, DevicePairingRequestedEventArgs> PairingRequested;

        /// <summary>
        /// Raises PairingRequested; the device becomes paired when a handler calls Accept. Completes
        /// with a Paired result when accepted and a RejectedByHandler one when no handler accepted.
        /// </summary>
        public IAsyncOperation<DevicePairingResult> PairAsync(DevicePairingKinds pairingKindsSupported)
        {
            var args = new DevicePairingRequestedEventArgs();
            PairingRequested?.Invoke(this, args);
            if (args.Accepted)
                mPairing.IsPaired = true;
            var status = args.Accepted ? DevicePairingResultStatus.Paired : DevicePairingResultStatus.RejectedByHandler;
            return AsyncOperation<DevicePairingResult>.FromResult(new DevicePairingResult(status));
        }
    }

    /// <summary>
    /// Ways of confirming a pairing request.
    /// </summary>
    [System.Flags]
    public enum DevicePairingKinds
    {
        None = 0,
        ConfirmOnly = 1
    }

    public sealed class DevicePairingRequestedEventArgs
    {
        internal DevicePairingRequestedEventArgs()
        {
        }

        internal bool Accepted { get; private set; }

        /// <summary>
        /// Agrees to the pairing request.
        /// </summary>
        public void Accept()
        {
            Accepted = true;
        }
    }

    /// <summary>
    /// Outcome of a pairing request.
    /// </summary>
    public sealed class DevicePairingResult
    {
        internal DevicePairingResult(DevicePairingResultStatus status)
        {
            Status = status;
        }

        public DevicePairingResultStatus Status { get; }
    }

    public enum DevicePairingResultStatus
    {
        Paired,
        AlreadyPaired,
        RejectedByHandler
    }
}
