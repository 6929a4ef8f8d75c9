using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EMTxTransmitter;
using HelperLibrary;
using HelperLibrary.EventArg;
using Windows.Devices.Bluetooth.Advertisement;
using Xunit;
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// A stand-in transmitter of the kind given whose radio plays a BLED112 dongle on the device end
    /// of a pty pair; the program's end is Port. Its address is 00:07:80:5A:gg:ss, gg the Modbus
    /// generation and ss the series.
    /// </summary>
    public sealed class BleRadio : IDisposable
    {
        private readonly PtyPair mPair;
        private readonly SerialPort mSimPort;
        private readonly Thread mThread;

        public TransmitterDevice Device { get; }
        public DongleRadio Radio { get; }
        public string Port => mPair.ProgramEnd;

        public BleRadio(string kind, string name, byte generation, byte series, string programName = "COM96")
        {
            mPair = new PtyPair(programName, "SIM96");
            mSimPort = new SerialPort(mPair.DeviceEnd, 115200, Parity.None, 8, StopBits.One);
            mSimPort.Open();
            Device = new TransmitterDevice(kind, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", kind + ".txt"));
            Radio = new DongleRadio(Device, name, new byte[] { series, generation, 0x5A, 0x80, 0x07, 0x00 });
            mThread = new Thread(() => Radio.Run(mSimPort)) { IsBackground = true };
            mThread.Start();
        }

        public void Dispose()
        {
            mPair.Dispose();
            mSimPort.Close();
            mThread.Join(5000);
        }
    }

    /// <summary>
    /// The Bluetooth adapter of this test run: one for the process, as the WinRT stand-in opens it
    /// once. Tests that want it set EMTX_BLE_ADAPTER to Port while they run.
    /// </summary>
    public sealed class BleAdapterFixture : IDisposable
    {
        public const string Variable = "EMTX_BLE_ADAPTER";
        public const ulong Address = 0x0007805A0240;
        private readonly BleRadio mRadio = new BleRadio("MB2_EMTx40", "EMTx40-0240", 2, 0x40, "BLE");

        public string Port => mRadio.Port;
        public TransmitterDevice Device => mRadio.Device;

        public void Dispose()
        {
            mRadio.Dispose();
        }
    }

    /// <summary>
    /// BleDongleHelper and BluetoothInterface over the pty to a stand-in dongle radio.
    /// </summary>
    public class BleDongleTests : IDisposable
    {
        private readonly BleDongleHelper mHelper = new BleDongleHelper();

        public void Dispose()
        {
            mHelper.TerminateDongleConnectionAsync().Wait();
            BleDongleHelper.NameFilter = null;
            BleDongleHelper.Timeout = 10;
        }

        /// <summary>
        /// A BLE link's GetResponseAsync: a reply of another length than asked is dropped, one of
        /// that length kept, and a read past the table comes back as the 5-byte exception frame.
        /// </summary>
        public static async Task AssertResponseRules(IModbusHardwareIO link)
        {
            byte[] readVBat = { 0x01, 0x04, 0x00, 0x18, 0x00, 0x01, 0xB1, 0xCD };
            Assert.True(await link.SendMessageAsync(readVBat.ToList()));
            Assert.Null(await link.GetResponseAsync(8, 500));
            Assert.True(await link.SendMessageAsync(readVBat.ToList()));
            Assert.Equal(new byte[] { 0x01, 0x04, 0x02, 0x0E, 0x38, 0xBC, 0x82 }, await link.GetResponseAsync(7, 500));
            ModbusApi.HardwareIO = link;
            Assert.Null(await ModbusApi.ReadMultipleHoldingRegistersAsync(1, 0, 32));
            Assert.Equal(ModbusApi.ErrorNums.ILLEGAL_DATA_ADDRESS, ModbusApi.ModbusStatus);
        }

        private async Task<DongleBleDevice> ScanForAsync(BleRadio radio, string name)
        {
            mHelper.InitialiseDongleConnection(radio.Port);
            await mHelper.StartScanningAsync();
            DongleBleDevice device = null;
            // A copy, as the dongle's thread changes the list under its own lock.
            Assert.True(UsbEndcap.WaitFor(() => (device = BleDongleHelper.FoundDeviceList.ToArray().FirstOrDefault(x => x.Name == name)) != null));
            return device;
        }

        [Fact]
        public async Task Scan_ListsAndAnnouncesNamesThatPassTheFilterAndDropsDevicesGoneQuiet()
        {
            // An address no other test's radio has, as the found list keeps the devices of earlier
            // scans and a device already in it is not new.
            using (var radio = new BleRadio("MB2_EMTx30", "EMTx30-Scan", 2, 0x31))
            {
                var timedOut = new List<string>();
                var newDevices = new List<string>();
                EventHandler<DongleBleDeviceEventArgs> onTimeout = (s, e) => { lock (timedOut) timedOut.Add(e.Value.Name); };
                BleDongleHelper.DeviceTimeout += onTimeout;
                try
                {
                    BleDongleHelper.Timeout = 1;
                    BleDongleHelper.NameFilter = new List<string> { "emtx" };
                    mHelper.InitialiseDongleConnection(radio.Port);
                    BleDongleHelper.BLED112Dongle.NewDeviceDiscovered += (s, e) => { lock (newDevices) newDevices.Add(e.Value.Name); };
                    DongleBleDevice device = await ScanForAsync(radio, "EMTx30-Scan");
                    Assert.Equal("00:07:80:5A:02:31", device.MacAddress);
                    Assert.InRange(device.RSSI, -100, -1);
                    Assert.True(UsbEndcap.WaitFor(() => { lock (newDevices) return newDevices.Contains("EMTx30-Scan"); }));

                    // A filter the name does not pass: the device is no longer heard and times out.
                    BleDongleHelper.NameFilter = new List<string> { "rn4871" };
                    Assert.True(UsbEndcap.WaitFor(() => { lock (timedOut) return timedOut.Contains("EMTx30-Scan"); }));
                    Thread.Sleep(1500);
                    Assert.DoesNotContain(BleDongleHelper.FoundDeviceList.ToArray(), x => x.Name == "EMTx30-Scan");
                    await mHelper.StopScanningAsync();
                }
                finally
                {
                    BleDongleHelper.DeviceTimeout -= onTimeout;
                }
            }
        }

        [Fact]
        public async Task Connect_IdentifiesAndCarriesModbusSplitIntoAttributeValues()
        {
            using (var radio = new BleRadio("MB2_EMTx30", "EMTx30-Link", 2, 0x30))
            {
                DongleBleDevice device = await ScanForAsync(radio, "EMTx30-Link");
                await mHelper.StopScanningAsync();
                await mHelper.ConnectAsync(device);
                await mHelper.StartReadStreamAsync();

                await BleDongleHelper.WriteDataAsync(new byte[] { 0x3F });
                Assert.Equal("\r\n@MB2_EMTx30_1", await BleDongleHelper.GetBleDongleReceivedDataAsync(15, 2000));

                // As bytes, values above 127 stay as they came: the battery reply ends BC 82.
                await BleDongleHelper.WriteDataAsync(new byte[] { 0x01, 0x04, 0x00, 0x18, 0x00, 0x01, 0xB1, 0xCD });
                Assert.Equal(new byte[] { 0x01, 0x04, 0x02, 0x0E, 0x38, 0xBC, 0x82 }, await BleDongleHelper.GetBytesAsync(7, 2000));

                await AssertResponseRules(mHelper);

                // 31 holding registers come back as 67 bytes in four attribute values.
                GlobalConfig.ConnectedTx = new MB2_EMTx30();
                GlobalConfig.SerialProtocol = new ModbusProtocol(1, 16, 26, 31);
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                Assert.Equal("EX300388", Setting.SerialNo.GetSetting().StringValue);
                Setting.PowerMode.SetIntValue(2);
                Assert.True(await GlobalConfig.SerialProtocol.SaveTxSettingsAsync());
                Setting.PowerMode.SetIntValue(1);
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                Assert.Equal(2, Setting.PowerMode.GetIntValue());
                await mHelper.DisconnectAsync();
            }
        }
    }

    /// <summary>
    /// The program's own BLE connect on its main form: the BLE Dongle tab with a dongle declared,
    /// the Windows BLE tab with the adapter; each finds the transmitter, connects, and reads it
    /// once its identify answer is accepted.
    /// </summary>
    [Collection(MainFormCollection.Name)]
    public class BleConnectTests
    {
        private const string _Devices = "EMTX_SERIAL_DEVICES";
        private readonly MainFormFixture mApp;
        private readonly BleAdapterFixture mAdapter;
        private readonly TabControl mTabs;

        public BleConnectTests(MainFormFixture app, BleAdapterFixture adapter)
        {
            mApp = app;
            mAdapter = adapter;
            mTabs = mApp.Field<TabControl>("tabControl_CommsInterface");
            GlobalConfig.Connecting = false;
            GlobalConfig.TxIsConnected = false;
            GlobalConfig.AppMode = AppMode.Config;
        }

        [Theory]
        [InlineData("MB2_EMTx30", "EMTx30-0230", null)]
        [InlineData("MB2_EMTx30", "EMTx60-0230", "1. Transmitter not supported")]
        [InlineData("MB2_EMTx30", "EMTx3", "1. Transmitter not supported")]
        [InlineData("MB_EMTx30", "EMTx40-0130", "2. Transmitter not supported")]
        public void DongleTab_ConnectsATransmitterItAccepts(string kind, string name, string refusal)
        {
            using (var radio = new BleRadio(kind, name, 2, 0x30))
            {
                OnDongleTab(mApp, radio, control => Connect(control, 1, refusal, "EX300388"));
            }
        }

        /// <summary>
        /// A transmitter that does not answer the connect: the tab resets the dongle and scans
        /// again, unconnected, and a retry once it answers connects.
        /// </summary>
        [Fact]
        public void DongleTab_ScansAgainAfterAFailedConnect()
        {
            using (var radio = new BleRadio("MB2_EMTx30", "EMTx30-0230", 2, 0x30))
            {
                OnDongleTab(mApp, radio, control =>
                {
                    var information = MainFormFixture.Field<Label>(control, "label_Information");
                    var devices = MainFormFixture.Field<ListBox>(control, "listBox_Devices");
                    mApp.Ui(() => mTabs.SelectedIndex = 1);
                    Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => devices.Items.Count) == 1));
                    radio.Radio.AnswersConnect = false;
                    mApp.Click(MainFormFixture.Field<Button>(control, "button_Connect"));
                    Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => information.Text).StartsWith("Failed to connect")));
                    radio.Radio.AnswersConnect = true;
                    // The dongle's reset takes 3 s before the scan starts again and hears it.
                    Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => control.ScanningForBleDevices && devices.Items.Count == 1), 20000));
                    Assert.StartsWith("Bluegiga BLE dongle connected", mApp.Ui(() => information.Text));
                    Assert.False(control.ConnectedToBleDevice);
                    Assert.False(MainFormFixture.Field<System.Timers.Timer>(control, "mTimer").Enabled);
                    Connect(control, 1, null, "EX300388");
                });
            }
        }

        [Fact]
        public void WindowsBleTab_ConnectsThroughTheAdapter()
        {
            OnWindowsBleTab(mApp, mAdapter, control => Connect(control, 0, null, "EX400054"));
        }

        [Fact]
        public async Task WindowsBleConnector_KeepsOnlyExceptionFramesOrExactLengths()
        {
            var connector = new WindowsBleConnector();
            Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, mAdapter.Port);
            try
            {
                Assert.Equal("00:07:80:5A:02:40", (await HearTheAdapterTransmitterAsync()).MacAddress);

                Assert.True(await connector.ConnectToDeviceAsync(BleAdapterFixture.Address));
                await BleDongleTests.AssertResponseRules(connector);
            }
            finally
            {
                await connector.DisconnectFromDeviceAsync();
                Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, null);
            }
        }

        [Fact]
        public async Task WindowsBleConnector_PairsADeviceTheAdapterHasHeardOnly()
        {
            var connector = new WindowsBleConnector();
            Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, mAdapter.Port);
            try
            {
                await HearTheAdapterTransmitterAsync();
                Assert.True(await connector.PairWithDeviceAsync(BleAdapterFixture.Address));

                Exception refusal = await Assert.ThrowsAnyAsync<Exception>(() => connector.PairWithDeviceAsync(BleAdapterFixture.Address + 1));
                Assert.StartsWith("Unable to pair with BLE device", refusal.Message);
            }
            finally
            {
                Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, null);
            }
        }

        /// <summary>
        /// A control that reads the watcher's list when a device times out, as a form may.
        /// </summary>
        private class TimeoutProbe : Control
        {
            public WindowsBleWatcher Watcher { get; set; }
            public int Remaining { get; private set; } = -1;

            public void ReadList(object sender, WindowsBleDeviceEventArgs e)
            {
                Remaining = Watcher.DiscoveredDevices.Count;
            }
        }

        [Fact]
        public async Task WindowsBleWatcher_TimesOutADeviceGoneQuietToAControlThatReadsTheList()
        {
            var watcher = new WindowsBleWatcher(BluetoothLEScanningMode.Active) { Timeout = 1 };
            TimeoutProbe probe = mApp.Ui(() => { var control = new TimeoutProbe { Watcher = watcher }; _ = control.Handle; return control; });
            watcher.DeviceTimeout += probe.ReadList;
            Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, mAdapter.Port);
            try
            {
                Assert.True(await watcher.StartListeningAsync());
                Assert.True(UsbEndcap.WaitFor(() => watcher.DiscoveredDevices.Count == 1));
                // A filter the name does not pass: the transmitter is no longer heard.
                WindowsBleWatcher.NameFilter = new List<string> { "rn4871" };
                Assert.True(UsbEndcap.WaitFor(() => probe.Remaining == 0));
                watcher.StopListening();
            }
            finally
            {
                WindowsBleWatcher.NameFilter = null;
                Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, null);
                mApp.Form.BeginInvoke(new Action(() => probe.Dispose()));
            }
        }

        /// <summary>
        /// Listens through the adapter until it has heard the fixture's transmitter.
        /// </summary>
        private static async Task<WindowsBleDevice> HearTheAdapterTransmitterAsync()
        {
            var watcher = new WindowsBleWatcher(BluetoothLEScanningMode.Active);
            var heard = new List<WindowsBleDevice>();
            watcher.DeviceDiscovered += (s, e) => { lock (heard) heard.Add(e.Value); };
            Assert.True(await watcher.StartListeningAsync());
            WindowsBleDevice device = null;
            Assert.True(UsbEndcap.WaitFor(() => { lock (heard) return (device = heard.FirstOrDefault(x => x.Address == BleAdapterFixture.Address)) != null; }));
            watcher.StopListening();
            return device;
        }

        /// <summary>
        /// Selects the tab and connects to the one transmitter it lists. Either its serial number
        /// shows, and Disconnect has the tab scan again, or the refusal's message box opens.
        /// </summary>
        private void Connect(UserControl control, int tab, string refusal, string serialNo)
        {
            mApp.Ui(() => mTabs.SelectedIndex = tab);
            Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => MainFormFixture.Field<ListBox>(control, "listBox_Devices").Items.Count) == 1));
            mApp.Click(MainFormFixture.Field<Button>(control, "button_Connect"));
            if (refusal == null)
            {
                // The label may still show the serial number of an earlier test's transmitter.
                Assert.True(UsbEndcap.WaitFor(() => GlobalConfig.TxIsConnected && mApp.Ui(() => mApp.Field<Label>("label_SerialNo").Text) == serialNo));
                mApp.Click("button_Disconnect");
                PropertyInfo scanning = control.GetType().GetProperty("ScanningForBleDevices");
                Assert.True(UsbEndcap.WaitFor(() => !GlobalConfig.TxIsConnected && (bool)scanning.GetValue(control)));
            }
            else
            {
                Assert.Contains(refusal, mApp.MessageBoxText());
                Assert.False(GlobalConfig.TxIsConnected);
            }
        }

        /// <summary>
        /// Runs a test of the BLE Dongle tab with the radio's port declared as the Bluegiga dongle
        /// COM96, then leaves the tab.
        /// </summary>
        internal static void OnDongleTab(MainFormFixture app, BleRadio radio, Action<BleDongleConnectionControl> test)
        {
            string savedDevices = Environment.GetEnvironmentVariable(_Devices);
            string directory = Environment.CurrentDirectory;
            var control = app.Field<BleDongleConnectionControl>("bleDongleConnectionControl");
            try
            {
                string folder = Path.GetDirectoryName(radio.Port);
                File.WriteAllText(Path.Combine(folder, "devices"), "COM96 Bluegiga Bluetooth Low Energy (COM96)\n");
                Environment.SetEnvironmentVariable(_Devices, Path.Combine(folder, "devices"));
                // The dongle opens COM96 in the current directory, again when it scans anew.
                Environment.CurrentDirectory = folder;
                test(control);
            }
            finally
            {
                Leave(app, control);
                Environment.CurrentDirectory = directory;
                Environment.SetEnvironmentVariable(_Devices, savedDevices);
            }
        }

        /// <summary>
        /// Runs a test of the Windows BLE tab with the adapter, then leaves the tab.
        /// </summary>
        internal static void OnWindowsBleTab(MainFormFixture app, BleAdapterFixture adapter, Action<BleWindowsConnectionControl> test)
        {
            var control = app.Field<BleWindowsConnectionControl>("bleWindowsConnectionControl");
            Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, adapter.Port);
            try
            {
                test(control);
            }
            finally
            {
                Leave(app, control);
                Environment.SetEnvironmentVariable(BleAdapterFixture.Variable, null);
            }
        }

        /// <summary>
        /// Back to the USB Endcap tab, which closes the BLE link; the connect's 15 s watchdog is
        /// stopped, and the program's next start opens the USB tab again.
        /// </summary>
        private static void Leave(MainFormFixture app, UserControl control)
        {
            app.Settle();
            MainFormFixture.Field<System.Timers.Timer>(control, "mTimer").Stop();
            GlobalConfig.Connecting = false;
            app.Ui(() => app.Field<TabControl>("tabControl_CommsInterface").SelectedIndex = 2);
            Assert.True(UsbEndcap.WaitFor(() => BleDongleHelper.BLED112Dongle == null));
            app.Settle();
            MainFormFixture.Setting("PreviousConnectionInterface", "USB Endcap");
            MainFormFixture.SaveSettings();
        }
    }
}
