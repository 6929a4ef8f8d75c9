// Stand-in for the WinRT Windows.Devices.Bluetooth.Advertisement API that HelperLibrary and
// EMTxConfig call: while started the watcher has the adapter (see AdapterLink) scan and passes on
// each named advertisement; with no adapter it starts and stops but never receives anything.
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
        private AdapterLink mLink;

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

        /// <summary>
        /// Raised on the adapter's reader thread.
        /// </summary>
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        /// <summary>
        /// Raised on a thread-pool thread after the watcher has stopped.
        /// </summary>
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementWatcherStoppedEventArgs> Stopped;

        /// <summary>
        /// Opens the adapter on the calling thread and starts its scan on another, so a caller
        /// that holds a lock is not kept waiting; a scan the adapter refuses aborts the watcher.
        /// </summary>
        public void Start()
        {
            lock (mLock)
            {
                mStatus = BluetoothLEAdvertisementWatcherStatus.Started;
            }
            if (!AdapterLink.Present)
                return;

            AdapterLink link = mLink = AdapterLink.Default;
            link.AdvertisementReceived += OnAdvertisementReceived;
            Task.Run(() =>
            {
                try
                {
                    link.StartScan();
                }
                catch (Exception)
                {
                    link.AdvertisementReceived -= OnAdvertisementReceived;
                    lock (mLock)
                    {
                        mStatus = BluetoothLEAdvertisementWatcherStatus.Aborted;
                    }
                    Stopped?.Invoke(this, new BluetoothLEAdvertisementWatcherStoppedEventArgs());
                }
            });
        }

        private void OnAdvertisementReceived(ulong address, string name, short rssi)
        {
            if (Status == BluetoothLEAdvertisementWatcherStatus.Started)
                Received?.Invoke(this, new BluetoothLEAdvertisementReceivedEventArgs(new BluetoothLEAdvertisement(name), address, DateTimeOffset.Now, rssi));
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

            AdapterLink link = mLink;
            Task.Run(() =>
            {
                if (link != null)
                {
                    link.AdvertisementReceived -= OnAdvertisementReceived;
                    try
                    {
                        link.StopScan();
                    }
                    catch (Exception)
                    {
                        // The adapter stopped answering; there is no scan left to end.
                    }
                }
                Stopped?.Invoke(this, new BluetoothLEAdvertisementWatcherStoppedEventArgs());
            });
        }
    }

    public enum BluetoothLEAdvertisementWatcherStatus
    {
        Created,
        Started,
        Stopped,
        Aborted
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
