// Stand-in for the WinRT Windows.Devices.Bluetooth.Advertisement API that HelperLibrary and
// EMTxConfig call; with no adapter the watcher starts and stops but never receives anything.
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Listens for BLE advertisements while started.
    /// </summary>
    public sealed class BluetoothLEAdvertisementWatcher
    {
        private readonly object mLock = new object();
        private BluetoothLEAdvertisementWatcherStatus mStatus = BluetoothLEAdvertisementWatcherStatus.Created;

        public BluetoothLEScanningMode ScanningMode { get; set; }

        public BluetoothLEAdvertisementWatcherStatus Status
        {
            get
            {
                lock (mLock)
                {
                    return mStatus;
                }
            }
        }

        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received { add { } remove { } }

        /// <summary>
        /// Raised on a thread-pool thread after the watcher has stopped.
        /// </summary>
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementWatcherStoppedEventArgs> Stopped;

        public void Start()
        {
            lock (mLock)
            {
                mStatus = BluetoothLEAdvertisementWatcherStatus.Started;
            }
        }

        /// <summary>
        /// Stops a started watcher. Stopped is raised from another thread, so a caller that holds
        /// a lock while stopping is not re-entered.
        /// </summary>
        public void Stop()
        {
            lock (mLock)
            {
                if (mStatus != BluetoothLEAdvertisementWatcherStatus.Started)
                    return;
                mStatus = BluetoothLEAdvertisementWatcherStatus.Stopped;
            }

            Task.Run(() => Stopped?.Invoke(this, new BluetoothLEAdvertisementWatcherStoppedEventArgs()));
        }
    }

    public enum BluetoothLEAdvertisementWatcherStatus
    {
        Created,
        Started,
        Stopped
    }

    /// <summary>
    /// Passive scanning only listens; active scanning also asks for scan responses.
    /// </summary>
    public enum BluetoothLEScanningMode
    {
        Passive,
        Active
    }

    /// <summary>
    /// The advertised data of a device.
    /// </summary>
    public sealed class BluetoothLEAdvertisement
    {
        internal BluetoothLEAdvertisement(string localName)
        {
            LocalName = localName;
        }

        public string LocalName { get; }
    }

    public sealed class BluetoothLEAdvertisementReceivedEventArgs
    {
        internal BluetoothLEAdvertisementReceivedEventArgs(BluetoothLEAdvertisement advertisement, ulong bluetoothAddress, DateTimeOffset timestamp, short rawSignalStrengthInDBm)
        {
            Advertisement = advertisement;
            BluetoothAddress = bluetoothAddress;
            Timestamp = timestamp;
            RawSignalStrengthInDBm = rawSignalStrengthInDBm;
        }

        public BluetoothLEAdvertisement Advertisement { get; }

        public ulong BluetoothAddress { get; }

        public DateTimeOffset Timestamp { get; }

        public short RawSignalStrengthInDBm { get; }
    }

    public sealed class BluetoothLEAdvertisementWatcherStoppedEventArgs
    {
        internal BluetoothLEAdvertisementWatcherStoppedEventArgs()
        {
        }
    }
}
