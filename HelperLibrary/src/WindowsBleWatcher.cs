/*
 * Scans for Bluetooth LE advertisements and keeps one entry per Bluetooth address for devices
 * whose advertised name passes NameFilter, reporting them through events. The first advertisement
 * from an address opens the device once to read its id and name; later ones reuse those stored
 * values with the new timestamp and RSSI. StartListeningAsync checks the radio, clears the
 * entries, then starts the watcher and a timer whose callback drops entries older than Timeout
 * seconds and raises DeviceTimeout. mThreadLock guards the dictionary across the advertisement
 * handler, the timer thread, DiscoveredDevices and start/stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using HelperLibrary.EventArg;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Radios;
using Timer = System.Timers.Timer;

namespace HelperLibrary
{
    public class WindowsBleWatcher
    {
        /// <summary>
        /// Created once in the constructor; its Received and Stopped events drive device tracking
        /// and StoppedListening.
        /// </summary>
        private readonly BluetoothLEAdvertisementWatcher mWatcher;
        /// <summary>
        /// Latest snapshot per 64-bit Bluetooth address, replaced on each accepted advertisement
        /// and read or written only under mThreadLock.
        /// </summary>
        private readonly Dictionary<ulong, WindowsBleDevice> mDiscoveredDevices = new Dictionary<ulong, WindowsBleDevice>();
        private readonly object mThreadLock = new object();

        /// <summary>
        /// Static, so one logger serves every watcher; setting it to null silences Log.
        /// </summary>
        public static Action<string> DebugLogger { get; set; } = s => System.Diagnostics.Debug.Print(s);

        /// <summary>
        /// Seconds since a device's last accepted advertisement before CleanupTimeouts removes it;
        /// read on each tick, so a change applies at the next tick.
        /// </summary>
        public int Timeout { get; set; } = 10; //seconds

        /// <summary>
        /// Never given an Interval, so it ticks at the System.Timers default of 100 ms, and
        /// AutoReset set in the constructor keeps it repeating until StopListening.
        /// </summary>
        private Timer mTimer = new Timer();

        public bool Listening => mWatcher.Status == BluetoothLEAdvertisementWatcherStatus.Started;

        public IReadOnlyCollection<WindowsBleDevice> DiscoveredDevices
        {
            get
            {
                lock (mThreadLock)
                {
                    // Values are copied while locked, so callers enumerate a snapshot that later
                    // advertisements or timeouts do not change.
                    return mDiscoveredDevices.Values.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Static and shared by every watcher. Null or an empty list accepts every named device;
        /// otherwise the lowercased advertised name must contain one entry as written, e.g. entry
        /// "sens" matches "MySensor".
        /// </summary>
        public static List<string> NameFilter { get; set; }

        public event EventHandler<EventArgs> StoppedListening;

        /// <summary>
        /// Each raiser copies the delegate; when its Target (the last subscriber's) is a Windows
        /// Forms control, Control.Invoke runs the whole invocation list synchronously on that
        /// control's thread, otherwise handlers run on the calling thread, which may be a watcher
        /// or timer thread.
        /// </summary>
        protected virtual void OnStoppedListening(EventArgs e)
        {
            EventHandler<EventArgs> handler = StoppedListening;
            if (handler != null)
            {
                if (StoppedListening.Target is System.Windows.Forms.Control)
                {
                    var control = StoppedListening.Target as System.Windows.Forms.Control;
                    control.Invoke(StoppedListening, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        public event EventHandler<EventArgs> StartedListening;

        /// <summary>
        /// Raised from StartListeningAsync after the watcher starts and before the timer starts.
        /// </summary>
        protected virtual void OnStartedListening(EventArgs e)
        {
            EventHandler<EventArgs> handler = StartedListening;
            if (handler != null)
            {
                if (StartedListening.Target is System.Windows.Forms.Control)
                {
                    var control = StartedListening.Target as System.Windows.Forms.Control;
                    control.Invoke(StartedListening, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        public event EventHandler<WindowsBleDeviceEventArgs> DeviceDiscovered;

        /// <summary>
        /// Raised for every accepted advertisement, new or known, after the dictionary is updated.
        /// </summary>
        protected virtual void OnDeviceDiscovered(WindowsBleDeviceEventArgs e)
        {
            EventHandler<WindowsBleDeviceEventArgs> handler = DeviceDiscovered;
            if (handler != null)
            {
                if (DeviceDiscovered.Target is System.Windows.Forms.Control)
                {
                    var control = DeviceDiscovered.Target as System.Windows.Forms.Control;
                    control.Invoke(DeviceDiscovered, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        public event EventHandler<WindowsBleDeviceEventArgs> NewDeviceDiscovered;

        /// <summary>
        /// Raised only when the address had no entry, right after DeviceDiscovered for the same
        /// device.
        /// </summary>
        protected virtual void OnNewDeviceDiscovered(WindowsBleDeviceEventArgs e)
        {
            EventHandler<WindowsBleDeviceEventArgs> handler = NewDeviceDiscovered;
            if (handler != null)
            {
                if (NewDeviceDiscovered.Target is System.Windows.Forms.Control)
                {
                    var control = NewDeviceDiscovered.Target as System.Windows.Forms.Control;
                    control.Invoke(NewDeviceDiscovered, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        public event EventHandler<WindowsBleDeviceEventArgs> DeviceTimeout;

        /// <summary>
        /// Raised from CleanupTimeouts on the timer thread, once per removed entry.
        /// </summary>
        protected virtual void OnDeviceTimeout(WindowsBleDeviceEventArgs e)
        {
            EventHandler<WindowsBleDeviceEventArgs> handler = DeviceTimeout;
            if (handler != null)
            {
                if (DeviceTimeout.Target is System.Windows.Forms.Control)
                {
                    var control = DeviceTimeout.Target as System.Windows.Forms.Control;
                    control.Invoke(DeviceTimeout, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Wires the watcher and timer but starts neither; StartListeningAsync does that.
        /// </summary>
        public WindowsBleWatcher(BluetoothLEScanningMode mode)
        {
            mWatcher = new BluetoothLEAdvertisementWatcher
            {
                ScanningMode = mode
            };

            mWatcher.Received += WatcherAdvertisementReceivedAsync;
            // StoppedListening follows the watcher's own Stopped event, so it fires whenever the
            // watcher stops, not only through StopListening.
            mWatcher.Stopped += (watcher, e) =>
            {
                OnStoppedListening(new EventArgs());
            };

            mTimer.AutoReset = true;
            mTimer.Elapsed += MTimer_Elapsed;
        }

        /// <summary>
        /// Runs for each advertisement; the lock is not held across the await, so the slow device
        /// lookup does not block other advertisements, the timer or the public members.
        /// </summary>
        private async void WatcherAdvertisementReceivedAsync(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            //Get values from args
            var name = args.Advertisement.LocalName;
            var address = args.BluetoothAddress;
            var timestamp = args.Timestamp;
            var rssi = args.RawSignalStrengthInDBm;

            // Advertisements without a LocalName are dropped, so devices that never advertise a
            // name are never tracked.
            if (string.IsNullOrEmpty(name))
                return;

            if (NameFilter != null)
            {
                var proceed = NameFilter.Count == 0 || NameFilter.Any(name.ToLower().Contains);

                if (!proceed)
                    return;
            }

            /****
             * In order to get the BluetoothLEDevice object, we have to call 
             * the FromBluetoothAddressAsync methd, that is a lot slow compared 
             * to use the args.Advertisement different properties.
             * So, we will try to get the BluetoothLEDevice object only if this advertisement
             * is from a new device
             */
            var newDeviceDiscovered = false;

            // Only this membership check is locked; the entry can change before the second lock
            // below.
            lock (mThreadLock)
            {
                //Check if the device is new, in order to call the FromBluetoothAddressAsync method
                newDeviceDiscovered = !mDiscoveredDevices.ContainsKey(address);
            }

            WindowsBleDevice device = null;

            //If the device is new
            if (newDeviceDiscovered)
            {
                //Get the BluetoothLEDevice
                device = await GetBluetoothLEDeviceAsync(address, timestamp, rssi);

                //If for Windows Runtime constraints the device could not be open
                if (device == null)
                    return;

                //Some device advertise the name as RN4871 and we are changing it to EMTx30
                if (device.Name.ToLower().Contains("rn4871"))
                    device.Name = "EMTx30";
            }

            // The dictionary write happens under the lock, while the events below are raised after
            // it is released.
            lock (mThreadLock)
            {
                //If the device is already known, get the list values from the dictionary(last version of the values for this device)
                if (!newDeviceDiscovered)
                {
                    // The entry may have timed out or been cleared since the check above; the
                    // device's next advertisement then finds it anew.
                    if (!mDiscoveredDevices.ContainsKey(address))
                        return;

                    // A fresh snapshot keeps the stored address, id and name, including a name
                    // changed on first discovery, but takes this advertisement's timestamp and
                    // RSSI so BroadcastTime moves forward for the timeout check.
                    var bleAddress = mDiscoveredDevices[address].Address;
                    var deviceId = mDiscoveredDevices[address].Id;
                    var deviceName = mDiscoveredDevices[address].Name;

                    device = new WindowsBleDevice(timestamp, bleAddress, deviceId, deviceName, rssi);
                }

                //Update the device inside the list
                mDiscoveredDevices[address] = device;
            }

            //Raise the DeviceDiscovered event
            OnDeviceDiscovered(new WindowsBleDeviceEventArgs(device));

            //Raise the event again if it is a new device discovered
            if (newDeviceDiscovered)
                OnNewDeviceDiscovered(new WindowsBleDeviceEventArgs(device));
        }

        /// <summary>
        /// Opens the device only to copy its address, id and name, disposing it before returning;
        /// returns null when Windows gives no device for the address.
        /// </summary>
        private async Task<WindowsBleDevice> GetBluetoothLEDeviceAsync(ulong address, DateTimeOffset broadcastTime, short rssi)
        {
            using (var device = await BluetoothLEDevice.FromBluetoothAddressAsync(address).AsTask())
            {
                if (device == null)
                    return null;

                var bleAddress = device.BluetoothAddress;
                var deviceId = device.DeviceId;
                var name = device.Name;

                return new WindowsBleDevice(broadcastTime, bleAddress, deviceId, name, rssi);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread at each timer tick.
        /// </summary>
        private void MTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CleanupTimeouts();
        }

        /// <summary>
        /// Devices are removed while mThreadLock is held and DeviceTimeout is raised after it is
        /// released, so a handler marshalled through Control.Invoke may take the lock itself.
        /// </summary>
        private void CleanupTimeouts()
        {
            List<KeyValuePair<ulong, WindowsBleDevice>> devicesTimeout;
            // With Timeout 10, an entry last heard 15 seconds ago lies before the threshold and is
            // removed, while one heard 5 seconds ago stays.
            lock (mThreadLock)
            {
                //Get the datetime of the Timeout
                var threshold = DateTime.UtcNow - TimeSpan.FromSeconds(Timeout);

                //Get the devices that goes beyond the timeout
                devicesTimeout = mDiscoveredDevices.Where(x => x.Value.BroadcastTime < threshold).ToList();

                //Remove them from the list
                devicesTimeout.ForEach(device => mDiscoveredDevices.Remove(device.Key));
            }

            //Invoke the OnDeviceTimeout event for each of them
            devicesTimeout.ForEach(device => OnDeviceTimeout(new WindowsBleDeviceEventArgs(device.Value)));
        }

        /// <summary>
        /// Returns null when there is no adapter, it cannot act as central, or it has no radio;
        /// otherwise true or false for whether the radio is on.
        /// </summary>
        private async Task<bool?> IsBleEnabledAsync()
        {
            Log("**********************************************");
            Log("Checking if Bluetooth is enabled...");

            Log("Getting the Bluetooth adapter...");
            var btAdapter = await BluetoothAdapter.GetDefaultAsync().AsTask();

            if (btAdapter == null)
            {
                Log("Failed - Adapter returned null");
                return null;
            }

            // Scanning for advertisements needs the central role.
            if (!btAdapter.IsCentralRoleSupported)
            {
                Log("Failed - Central role not supported");
                return null;
            }

            Log("Bluetooth adapter OK.");

            Log("Getting the Bluetooth radio...");
            var btRadio = await btAdapter.GetRadioAsync().AsTask();

            if (btRadio == null)
            {
                Log("Failed - Radio returned null");
                return null;
            }

            Log($"Radio state: {btRadio.State}");
            return btRadio.State == RadioState.On;
        }

        private void Log(string message)
        {
            if (DebugLogger != null)
                DebugLogger(message);
        }

        /// <summary>
        /// Returns the radio check unchanged when it is not true: null for no usable adapter or
        /// radio, false for a radio that is off, which EnableBluetooth tries to switch on.
        /// </summary>
        public async Task<bool?> StartListeningAsync()
        {
            bool? bleIsEnabled = await IsBleEnabledAsync();

            if (bleIsEnabled != true)
                return bleIsEnabled;

            // Checking Listening and starting under the lock keeps this atomic against
            // StopListening; when already listening it returns true without clearing entries or
            // raising StartedListening again.
            lock (mThreadLock)
            {
                if (Listening)
                    return true;

                // Clearing first means every device in this session is reported again through
                // NewDeviceDiscovered.
                mDiscoveredDevices.Clear();
                mWatcher.Start();
            }

            Log("**********************************************");
            Log("Started listening");

            //Raise the started listening event
            OnStartedListening(new EventArgs());

            //Enable the timer to check timeouts
            mTimer.Start();

            return true;
        }

        /// <summary>
        /// Stops the watcher and timer under the lock; StoppedListening arrives through the
        /// watcher's Stopped event. Entries stay in DiscoveredDevices until the next start clears
        /// them, and no timeouts are raised meanwhile.
        /// </summary>
        public void StopListening()
        {
            lock (mThreadLock)
            {
                if (!Listening)
                    return;

                mWatcher.Stop();
                mTimer.Stop();
                Log("**********************************************");
                Log("Stopped listening");
            }
        }

        /// <summary>
        /// Asks for radio access, then switches the radio on; returns true only if the radio reads
        /// On afterwards, and false on denied access, a missing adapter or radio, or any exception.
        /// It does not start listening.
        /// </summary>
        public async Task<bool> EnableBluetooth()
        {
            try
            {
                Log("**********************************************");
                Log("Attempt to enable Bluetooth");

                Log("Requesting access to Bluetooth radio...");
                var result = await Radio.RequestAccessAsync().AsTask();

                if (result != RadioAccessStatus.Allowed)
                {
                    Log("Failed - Access denied");
                    return false;
                }

                Log("Getting the Bluetooth adapter...");
                var adapter = await BluetoothAdapter.GetDefaultAsync().AsTask();

                if (adapter == null)
                {
                    Log("Failed - Adapter returned null");
                    return false;
                }

                Log("Getting the Bluetooth radio...");
                var radio = await adapter.GetRadioAsync().AsTask();

                if (radio == null)
                {
                    Log("Failed - Radio returned null");
                    return false;
                }

                Log("Setting Bluetooth state to ON...");
                await radio.SetStateAsync(RadioState.On).AsTask();

                Log($"Radio state: {radio.State}");

                return radio.State == RadioState.On;
            }
            catch
            {
                Log("Failed - Something went wrong");
                return false;
            }
        }
    }
}
