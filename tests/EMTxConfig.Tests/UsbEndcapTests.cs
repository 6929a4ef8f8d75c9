/*
 * Runs the serial protocols and the program's own connect logic against a simulated transmitter
 * over a socat pseudo-terminal pair. PtyPair starts socat with two named links in a fresh temp
 * folder. UsbEndcap builds on one pair: it runs a TransmitterDevice on the SIM97 end in a
 * background thread, lists COM97 in a devices file named by EMTX_SERIAL_DEVICES, and opens COM97
 * through SerialPortHelper. Tests then set GlobalConfig's transmitter and protocol and drive
 * protocol calls, or reset the device so the main form's connect path meets its identify text.
 * Disposal closes the program's port before socat stops, then restores the environment variable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EMTxTransmitter;
using HelperLibrary;
using HelperLibrary.EventArg;
using Xunit;
using ZenriNix;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Interfaces;
using ZenriNix.Protocols;
using ZenriNix.Transmitters;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// A socat pty pair in a temp folder: the program's end and the device's end, by name. Dispose
    /// stops socat and deletes the folder.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        /// <summary>
        /// The socat process holds both ptys, so the two links are usable only while it runs.
        /// </summary>
        private readonly Process mSocat;

        /// <summary>
        /// Each pair gets its folder name from a new GUID, so links from different pairs never
        /// share a path.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "emtx-pty-" + Guid.NewGuid().ToString("N"));
        public string ProgramEnd { get; }
        public string DeviceEnd { get; }

        public PtyPair(string programName, string deviceName)
        {
            Directory.CreateDirectory(Folder);
            ProgramEnd = Path.Combine(Folder, programName);
            DeviceEnd = Path.Combine(Folder, deviceName);
            // raw,echo=0 turns off line processing and echo on each pty, so bytes pass through
            // unchanged. link= gives each pty the fixed path the tests open instead of its system
            // name.
            mSocat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={ProgramEnd} pty,raw,echo=0,link={DeviceEnd}") { UseShellExecute = false });
            // socat creates the links after it starts, so this waits up to the default 10 s for
            // both to exist before any test opens them.
            if (!UsbEndcap.WaitFor(() => File.Exists(ProgramEnd) && File.Exists(DeviceEnd)))
            {
                // A constructor that throws leaves no object for the caller to dispose, so socat
                // and the folder are cleaned up here first.
                Dispose();
                throw new InvalidOperationException("socat made no pty pair.");
            }
        }

        public void Dispose()
        {
            // Kill is called only while socat is still running. WaitForExit then ensures it has
            // exited before the folder and its links are deleted recursively.
            if (!mSocat.HasExited)
                mSocat.Kill();
            mSocat.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A USB endcap for one test: a pty pair, COM97 opened by SerialPortHelper and a stand-in
    /// transmitter of the kind given on SIM97 (none: a silent port). Dispose closes both ends.
    /// </summary>
    public sealed class UsbEndcap : IDisposable
    {
        /// <summary>
        /// Names the variable that points at the serial devices file. The constructor sets it to a
        /// file in the pair's folder, and Dispose puts back the value saved below.
        /// </summary>
        private const string _Devices = "EMTX_SERIAL_DEVICES";
        /// <summary>
        /// Created as a field, so socat is already running when the constructor body starts; if
        /// this throws, no UsbEndcap is built.
        /// </summary>
        private readonly PtyPair mPair = new PtyPair("COM97", "SIM97");
        private readonly string mSavedDevices = Environment.GetEnvironmentVariable(_Devices);
        /// <summary>
        /// The SIM97 port and the device thread stay null when kind is null.
        /// </summary>
        private readonly SerialPort mSimPort;
        private readonly Thread mDeviceThread;
        /// <summary>
        /// Shared with the device thread, so every read and write of it locks on the list.
        /// </summary>
        private readonly List<string> mLog = new List<string>();

        public TransmitterDevice Device { get; }

        public UsbEndcap(string kind, string identify = null)
        {
            string folder = mPair.Folder;
            try
            {
                // A null kind leaves SIM97 unopened, so nothing answers on COM97.
                if (kind != null)
                {
                    mSimPort = new SerialPort(mPair.DeviceEnd, 9600, Parity.None, 8, StopBits.One);
                    mSimPort.Open();
                    // The device's data file is found by kind in the Data folder beside the test
                    // binaries, and identify is handed on as given, null included.
                    string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", kind + ".txt");
                    Device = new TransmitterDevice(kind, data, identify) { Log = line => { lock (mLog) mLog.Add(line); } };
                    // Marked as background so a device still blocked in Run cannot keep the test
                    // process alive.
                    mDeviceThread = new Thread(() => Device.Run(mSimPort)) { IsBackground = true };
                    mDeviceThread.Start();
                }

                // One line, port name then description, in the form GetLongPortNames later lists.
                File.WriteAllText(Path.Combine(folder, "devices"), "COM97 USB Serial Port (COM97)\n");
                Environment.SetEnvironmentVariable(_Devices, Path.Combine(folder, "devices"));
                // Mono opens COM97 in the current directory.
                string directory = Environment.CurrentDirectory;
                Environment.CurrentDirectory = folder;
                bool opened = SerialPortHelper.OpenPort("COM97");
                // The directory is put back before the assertion, so a failed open does not leave
                // the process in the temp folder.
                Environment.CurrentDirectory = directory;
                Assert.True(opened, "COM97 did not open.");
            }
            catch
            {
                // Disposes whatever was set up so far, then rethrows the original exception. The
                // ?. calls in Dispose cope with the null port and thread of a silent endcap.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// What the transmitter has logged so far; its thread adds to the log under its lock.
        /// </summary>
        public string[] LogLines()
        {
            // Returns a copy, so the caller can enumerate it while the device thread keeps adding
            // lines.
            lock (mLog)
                return mLog.ToArray();
        }

        /// <summary>
        /// Writes text on the transmitter's end of the line, past the stand-in transmitter.
        /// </summary>
        public void Send(string text)
        {
            // Needs a kind to have been given; for a silent endcap mSimPort is null.
            mSimPort.Write(text);
        }

        /// <summary>
        /// Polls condition every 20 ms and returns true as soon as it holds, or false once the
        /// sleeps add up to timeoutMs. The condition is checked before the first sleep, so one that
        /// already holds returns at once. Time is counted from the sleeps, so slow conditions
        /// stretch the real wait. With the default 10000 ms the condition is evaluated up to 501
        /// times, at 0, 20, ..., 10000.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            for (int waited = 0; !condition(); waited += 20)
            {
                if (waited >= timeoutMs) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The program's end closes first; stopping socat then wakes the transmitter's reader.
        /// </summary>
        public void Dispose()
        {
            SerialPortHelper.ClosePort();
            mPair.Dispose();
            // Null for a silent endcap.
            mSimPort?.Close();
            // Bounded at 5 s, so a reader that never wakes cannot hang the test; the thread is a
            // background thread in any case.
            mDeviceThread?.Join(5000);
            // Restores the value saved at construction; a null saved value removes the variable.
            Environment.SetEnvironmentVariable(_Devices, mSavedDevices);
        }
    }

    /// <summary>
    /// The protocols over a real serial link, SerialPortHelper's COM97, to a stand-in transmitter.
    /// </summary>
    public class UsbEndcapTests
    {
        /// <summary>
        /// Every protocol call below reads the transmitter and the protocol from these statics, so
        /// both are set before the first call.
        /// </summary>
        private static void Join(ITransmitter transmitter, IProtocol protocol)
        {
            GlobalConfig.ConnectedTx = transmitter;
            GlobalConfig.SerialProtocol = protocol;
        }

        [Fact]
        public async Task LegacyRead_FillsTheMenuValuesAndDerivesPulse1()
        {
            // The asserts come after the endcap is disposed, showing the read values stay in the
            // static settings once the port is closed.
            using (new UsbEndcap("LegacyEMTx20"))
            {
                Join(new LegacyEMTx20(), new LegacyProtocol());
                Assert.True(await GlobalConfig.SerialProtocol.HandshakeWithTxAsync());
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
            }

            Assert.Equal("EMTx20X-AA3S", Setting.ModelNo.GetSetting().StringValue);
            Assert.Equal("1.07", Setting.FirmwareVersion.GetSetting().StringValue);
            Assert.Equal(130, Setting.Frequency.GetIntValue());
            Assert.Equal(620, Setting.IHystUpper1.GetIntValue());
            Assert.Equal(1, Setting.LogEnable.GetIntValue());
            // 14 cycles at 28.0 Hz last 0.5 s, and with 3.5 s off a pulse comes every 4 s.
            Assert.Equal(5, Setting.PulseLength1.GetIntValue());
            Assert.Equal(4, Setting.PulseRate1.GetIntValue());
        }

        [Fact]
        public async Task LegacySave_SendsOnlyChangesThenBatteryAndDisconnectEndTheSession()
        {
            using (var endcap = new UsbEndcap("LegacyEMTx20"))
            {
                Join(new LegacyEMTx20(), new LegacyProtocol());
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                // 30.0 Hz keeps the 0.5 s pulse with 15 cycles: items 1 and 4 change.
                Assert.True(Setting.Frequency.UpdateFrequency("30.0"));
                // Lines logged during the earlier read are counted first, so only the lines the
                // save produces are compared.
                int logged = endcap.LogLines().Length;
                Assert.True(await GlobalConfig.SerialProtocol.SaveTxSettingsAsync());
                // The "menu " prefix is stripped from each logged line before the comparison with
                // the expected sequence.
                Assert.Equal(new[] { "1", "1", "150", "1", "4", "15" }, endcap.LogLines().Skip(logged).Select(line => line.Replace("menu ", "")));

                // Reading back shows the device kept the saved frequency and on-cycles.
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                Assert.Equal(150, Setting.Frequency.GetIntValue());
                Assert.Equal(15, Setting.OnCycles1.GetIntValue());

                Assert.Equal("3.64", await GlobalConfig.SerialProtocol.ReadVBatAsync());
                Assert.True(await GlobalConfig.SerialProtocol.DisconnectTxAsync());
                // After the disconnect, the battery read is expected to give an empty string.
                Assert.Equal("", await GlobalConfig.SerialProtocol.ReadVBatAsync());
            }
        }

        [Fact]
        public async Task LegacyFailures_WrongVariantOrSilentPort_FailWithGettingSettingsFailed()
        {
            var errors = new List<string>();
            // SerialError is static, so the handler is removed in finally, keeping it from
            // collecting errors raised by other tests.
            EventHandler<StringEventArgs> onError = (s, e) => errors.Add(e.Value);
            Protocol.SerialError += onError;
            try
            {
                // A Legacy2 program finds neither "Firmware Version" nor the rate 2 items.
                using (new UsbEndcap("LegacyEMTx20"))
                {
                    Join(new Legacy2EMTx20(), new Legacy2Protocol());
                    Assert.False(await GlobalConfig.SerialProtocol.HandshakeWithTxAsync());
                    Assert.False(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                }
                // A null kind gives a port with no device behind it, so the read gets no answer.
                using (new UsbEndcap(null))
                {
                    Join(new LegacyEMTx20(), new LegacyProtocol());
                    Assert.False(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                }
            }
            finally
            {
                Protocol.SerialError -= onError;
            }
            // Three calls fail, two with the wrong variant and one on the silent port, and the
            // same message is expected for each.
            Assert.Equal(Enumerable.Repeat("Getting Settings Failed", 3), errors);
        }

        [Fact]
        public async Task ModbusSave_OverTheEndcap_IsFlashedSoItSurvivesAReset()
        {
            using (var endcap = new UsbEndcap("MB2_EMTx20"))
            {
                // ModbusApi sends through HardwareIO, here a SerialPortHelper over the COM97 port
                // the endcap opened.
                ModbusApi.HardwareIO = new SerialPortHelper();
                Join(new MB2_EMTx20(), new ModbusProtocol(1, 16, 26, 31));
                Assert.True(await GlobalConfig.SerialProtocol.HandshakeWithTxAsync());
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                Assert.Equal(130, Setting.Frequency.GetIntValue());

                // 150 is the stored form of 30.0 Hz; the save is then expected to write it to the
                // device.
                Setting.Frequency.SetIntValue(150);
                Assert.True(await GlobalConfig.SerialProtocol.SaveTxSettingsAsync());
                // The reset's identify text waits in the buffer; the next request discards it.
                endcap.Device.Reset();
                // Waits until exactly the 15 bytes of the identify text are queued, so the next
                // request meets that leftover text.
                Assert.True(UsbEndcap.WaitFor(() => SerialPortHelper.SerialPort.BytesToRead == "\r\n@MB2_EMTx20_1".Length));
                Assert.True(await GlobalConfig.SerialProtocol.GetTxSettingsAsync());
                // Reading 150 back after the reset shows the saved value outlived the reset.
                Assert.Equal(150, Setting.Frequency.GetIntValue());
            }
        }

        [Fact]
        public async Task ModbusReplies_OverTheEndcap_ExceptionIsReadAndSilenceTimesOut()
        {
            using (new UsbEndcap("MB2_EMTx20"))
            {
                ModbusApi.HardwareIO = new SerialPortHelper();
                // Asking slave 1 for 32 registers from address 0 is answered with an exception, so
                // the call gives null and ModbusStatus records the exception code.
                Assert.Null(await ModbusApi.ReadMultipleHoldingRegistersAsync(1, 0, 32));
                Assert.Equal(ModbusApi.ErrorNums.ILLEGAL_DATA_ADDRESS, ModbusApi.ModbusStatus);

                // One attempt with a 100 ms timeout keeps the no-reply case short. Both settings
                // are static, so finally restores the defaults for later tests.
                ModbusApi.NbrAttempts = 1;
                ModbusApi.Timeout_ms = 100;
                try
                {
                    // Slave 2 gets no answer, so the call times out.
                    Assert.Null(await ModbusApi.ReadMultipleHoldingRegistersAsync(2, 0, 1));
                    Assert.Equal(ModbusApi.ErrorNums.TIMEOUT, ModbusApi.ModbusStatus);
                }
                finally
                {
                    ModbusApi.NbrAttempts = ModbusApi.Default_NbrAttempts;
                    ModbusApi.Timeout_ms = ModbusApi.Default_Timeout_ms;
                }
            }
        }

        [Fact]
        public async Task LongPortNames_ListComPortsByNumberAndOtherPortsAfterThem()
        {
            using (new UsbEndcap(null))
            {
                // Rewrites the devices file the endcap created, found through the environment
                // variable it set.
                File.WriteAllText(Environment.GetEnvironmentVariable("EMTX_SERIAL_DEVICES"),
                    "COM97 USB Serial Port (COM97)\nCNCA0 Virtual serial port\nCOM5 Communications Port (COM5)\n");
                // COM5 is expected before COM97, and CNCA0, not a COM name, comes last even though
                // it is listed second.
                Assert.Equal(new[] { "COM5 Communications Port (COM5)", "COM97 USB Serial Port (COM97)", "CNCA0 Virtual serial port" },
                    await SerialPortHelper.GetLongPortNames());
            }
        }
    }

    /// <summary>
    /// The program's own connect: the main form on its USB Endcap tab in Config mode, with the
    /// launcher raising DataReceived, meets the identify text a reset sends.
    /// </summary>
    [Collection(MainFormCollection.Name)]
    public class UsbEndcapConnectTests
    {
        /// <summary>
        /// Static so the launcher's thread is started once and kept across test instances, since
        /// xUnit builds a new instance for each test.
        /// </summary>
        private static Thread mDataReceived;
        private readonly MainFormFixture mApp;

        /// <summary>
        /// Runs before each test. It clears the connection flags, enters Config mode and selects
        /// the tab at index 2 on the UI thread. It waits for the form to settle before checking
        /// that the form subscribed to the endcap's DataReceived.
        /// </summary>
        public UsbEndcapConnectTests(MainFormFixture app)
        {
            mApp = app;
            GlobalConfig.Connecting = false;
            GlobalConfig.TxIsConnected = false;
            GlobalConfig.AppMode = AppMode.Config;
            mApp.Ui(() => mApp.Field<TabControl>("tabControl_CommsInterface").SelectedIndex = 2);
            mApp.Settle();
            Assert.True(mApp.Form.SubscribedToUsbEndcapAsyncDataReceived);
            StartDataReceived();
        }

        /// <summary>
        /// The launcher's DataReceived thread, one for the test run.
        /// </summary>
        internal static void StartDataReceived()
        {
            // Only the first call starts the thread; later calls find the field already set.
            if (mDataReceived == null)
            {
                mDataReceived = new Thread(EMTxLauncher.Program.RaiseDataReceived) { IsBackground = true };
                mDataReceived.Start();
            }
        }

        [Fact]
        public void Reset_ConnectsTheModbusTransmitterAndShowsItsSerialNumber()
        {
            using (var endcap = new UsbEndcap("MB2_EMTx20"))
            {
                try
                {
                    endcap.Device.Reset();
                    // The label is read on the UI thread through mApp.Ui, and the wait ends once
                    // it shows the serial number.
                    Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => mApp.Field<Label>("label_SerialNo").Text) == "EX200532"));
                    Assert.True(GlobalConfig.TxIsConnected);
                    Assert.IsType<MB2_EMTx20>(GlobalConfig.ConnectedTx);
                }
                finally
                {
                    // As the Disconnect button does: the heartbeat finishes before the port closes.
                    if (GlobalConfig.TxIsConnected)
                        mApp.Click("button_Disconnect");
                    // Waits for the disconnect to finish and lets the form settle, so the next
                    // test starts disconnected and the port is closed before the endcap is
                    // disposed.
                    Assert.True(UsbEndcap.WaitFor(() => !GlobalConfig.TxIsConnected));
                    mApp.Settle();
                }
            }
        }

        /// <summary>
        /// Each row pairs an identify text with the message the form is expected to show for it.
        /// </summary>
        [Theory]
        [InlineData("@MB2_EMTx40_1", "Transmitter not supported")]
        [InlineData("@EMTx20X-AA3Z", "Failed to parse MODBUS address")]
        public void Reset_WithAnIdentifyNotAccepted_SaysSoAndStaysDisconnected(string identify, string message)
        {
            using (var endcap = new UsbEndcap("MB2_EMTx20", identify))
            {
                endcap.Device.Reset();
                // The message box is expected to contain the refusal, and the connection flag
                // stays false.
                Assert.Contains(message, mApp.MessageBoxText());
                Assert.False(GlobalConfig.TxIsConnected);
            }
        }
    }
}
