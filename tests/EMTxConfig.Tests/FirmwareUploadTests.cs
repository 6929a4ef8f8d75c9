using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EMTxTransmitter;
using Xunit;
using ZenriNix;

namespace EMTxConfig.Tests
{
    /// <summary>
    /// The program's firmware upload: FirmwareUploadControl in Firmware Update mode meets the
    /// stand-in transmitter's bootloader over the USB endcap and both BLE links, with the image
    /// files that ship beside the stand-in.
    /// </summary>
    [Collection(MainFormCollection.Name)]
    public class FirmwareUploadTests
    {
        private const BindingFlags _Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private const string _Version = "EMTxBoot v1.2.0";
        /// <summary>
        /// A wait with a margin above the dongle's 5 s read (GetBleDongleReceivedDataAsync) and
        /// the version's 500 ms on a slow machine.
        /// </summary>
        private const int _BleReadMargin_ms = 20000;
        private static readonly string mEMTx20Image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware", "EMTx20_EMTx30.txt");
        private static readonly string mEMTx50Image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware", "EMTx50.txt");
        private readonly MainFormFixture mApp;
        private readonly BleAdapterFixture mAdapter;
        private readonly FirmwareUploadControl mControl;

        public FirmwareUploadTests(MainFormFixture app, BleAdapterFixture adapter)
        {
            GlobalConfig.Connecting = false;
            GlobalConfig.TxIsConnected = false;
            GlobalConfig.AppMode = AppMode.Config;
            mApp = app;
            mAdapter = adapter;
            mControl = mApp.Field<FirmwareUploadControl>("firmwareUploadControl");
            mApp.Ui(() => mApp.Field<TabControl>("tabControl_CommsInterface").SelectedIndex = 2);
            mApp.Settle();
            UsbEndcapConnectTests.StartDataReceived();
        }

        [Fact]
        public void UsbEndcap_ShowsTheVersionAndUploadsTheImageToItsAddresses()
        {
            using (var endcap = new UsbEndcap("MB2_EMTx30"))
            {
                EnterBootloader(endcap.Device);
                Select(mEMTx20Image);
                Assert.StartsWith("1026 bytes parsed", Text("label_Information"));

                Program(endcap.Device);
                AssertHolds(endcap.Device, mEMTx20Image, 1, 0xF9C0, "00 C0");
            }
        }

        [Fact]
        public void UsbEndcap_CancelKeepsTheBootloaderAndDisconnectRunsTheApplication()
        {
            using (var endcap = new UsbEndcap("MB2_EMTx30"))
            {
                EnterBootloader(endcap.Device);
                Select(mEMTx20Image);

                // Cancel comes before the upload's first data block, once the code space is erased.
                mApp.Ui(() =>
                {
                    MainFormFixture.Press(MainFormFixture.Field<Button>(mControl, "button_Program"));
                    MainFormFixture.Press(MainFormFixture.Field<Button>(mControl, "button_Cancel"));
                });
                Assert.True(UsbEndcap.WaitFor(() => Text("label_Information") == "Firmware upload cancelled"));
                Assert.Empty(endcap.Device.Bootloader.Memory);
                Assert.True(mControl.TxIsConnected);

                mApp.Click(MainFormFixture.Field<Button>(mControl, "button_Cancel"));
                Assert.True(UsbEndcap.WaitFor(() => endcap.LogLines().Any(line => line.StartsWith("reset, identify"))));
                // Once the transmitter has rebooted the control listens for "@" again.
                Assert.True(UsbEndcap.WaitFor(() => !mControl.TxIsConnected && mControl.SubscribedToUsbEndcapAsyncDataReceived));
            }
        }

        [Fact]
        public void UsbEndcap_AnUnacknowledgedPromptFailsAndTheNextConnectsWhileOtherBytesAreDropped()
        {
            using (var endcap = new UsbEndcap("MB2_EMTx30"))
            {
                mApp.Ui(() => GlobalConfig.AppMode = AppMode.FirmwareUpdate);
                mApp.Settle();
                // An "@" while the transmitter runs its application, which ignores the frame.
                endcap.Send("@");
                Assert.Contains("Connection Lost", mApp.MessageBoxText());
                Assert.True(UsbEndcap.WaitFor(() => Text("label_Information").StartsWith("Connection failed") && mControl.SubscribedToUsbEndcapAsyncDataReceived));

                EnterBootloader(endcap.Device);
                // While connected the bootloader's replies are the upload's to read.
                Assert.False(mControl.SubscribedToUsbEndcapAsyncDataReceived);
                mApp.Click(MainFormFixture.Field<Button>(mControl, "button_Cancel"));
                Assert.True(UsbEndcap.WaitFor(() => !mControl.TxIsConnected && mControl.SubscribedToUsbEndcapAsyncDataReceived));

                // A byte other than "@" is dropped with no failure.
                endcap.Send("E");
                Assert.False(UsbEndcap.WaitFor(() => Text("label_Information") != "Disconnecting...", 2000));
            }
        }

        [Fact]
        public void DongleTab_UploadsAnEMTx50ImageWithBothSegmentsAndItsTable()
        {
            using (var radio = new BleRadio("MB2_EMTx50", "EMTx50-0250", 2, 0x50))
            {
                BleConnectTests.OnDongleTab(mApp, radio, control => UploadOverBle(control, 1, radio.Device, mEMTx50Image, 2, 0xF780, "00 80"));
            }
        }

        [Fact]
        public void WindowsBleTab_UploadsTheImage()
        {
            BleConnectTests.OnWindowsBleTab(mApp, mAdapter, control => UploadOverBle(control, 0, mAdapter.Device, mEMTx20Image, 1, 0xF9C0, "00 C0"));
        }

        [Theory]
        [InlineData("EMTx50.txt", "Unknown interrupt vector address")]
        [InlineData(null, "Incorrect file format, must be ti- txt")]
        public void SelectImage_RefusesAFileItCannotParse(string image, string message)
        {
            typeof(FirmwareUploadControl).GetField("TxType", _Any).SetValue(null, EMTxType.EMTx20);
            string text = image == null ? "EMTx20 firmware\n@C000\n00 01\nq\n" : File.ReadAllText(Path.Combine(Path.GetDirectoryName(mEMTx50Image), image));
            typeof(FirmwareUploadControl).GetField("_fileData", _Any).SetValue(null, text);

            mApp.Form.BeginInvoke(new Action(() => mControl.ValidImageSelected = Parse()));
            Assert.Contains(message, mApp.MessageBoxText());
            mApp.Settle();
            Assert.False(mControl.ValidImageSelected);
        }

        [Fact]
        public void SelectImage_ASecondImageKeepsNoVectorOfTheFirst()
        {
            typeof(FirmwareUploadControl).GetField("TxType", _Any).SetValue(null, EMTxType.EMTx20);
            var vectors = MainFormFixture.Field<Dictionary<ushort, string[]>>(mControl, "_interruptVectors_EMTx20_EMTx30");
            Select(mEMTx20Image);
            Assert.Equal(new[] { "2A", "C0" }, vectors[0xFFEA]);

            // An image whose table names the reset vector only.
            typeof(FirmwareUploadControl).GetField("_fileData", _Any).SetValue(null, "@C000\n00 01\n@FFFE\n00 C0\nq\n");
            Assert.True(mApp.Ui(() => Parse()));
            Assert.Equal(new[] { "FF", "FF" }, vectors[0xFFEA]);
        }

        [Fact]
        public void BuildFrame_PutsStartByteAndLengthBeforeThePayloadAndItsCrcLowByteFirst()
        {
            byte[] payload = Encoding.ASCII.GetBytes("123456789");
            var frame = (byte[])typeof(FirmwareUploadControl).GetMethod("BuildFrame", _Any).Invoke(mControl, new object[] { payload });

            // CRC-16 0x1021 from 0xFFFF over "123456789" is 0x29B1.
            Assert.Equal(new byte[] { 0x80, 0x09 }.Concat(payload).Concat(new byte[] { 0xB1, 0x29 }), frame);
        }

        /// <summary>
        /// In Firmware Update mode the transmitter's bootloader sends "@"; the control connects and
        /// shows the bootloader's version.
        /// </summary>
        private void EnterBootloader(TransmitterDevice device)
        {
            mApp.Ui(() => GlobalConfig.AppMode = AppMode.FirmwareUpdate);
            mApp.Settle();
            device.EnterBootloader();
            // On the dongle the "@" is read after 5 s, the version after 500 ms.
            Assert.True(UsbEndcap.WaitFor(() => mControl.TxIsConnected && Text("label_BootloaderVersion") == _Version, _BleReadMargin_ms));
        }

        /// <summary>
        /// Connects the one transmitter the tab lists; once the control listens for the bootloader
        /// and has taken the transmitter's answer to the program's "?", the transmitter enters it,
        /// and the image is selected, uploaded and held as AssertHolds says.
        /// </summary>
        private void UploadOverBle(UserControl control, int tab, TransmitterDevice device, string image, int applicationSegments, int tableAddress, string resetVector)
        {
            TextBox output = mApp.Field<TextBox>("textBox_DebugRxData");
            mApp.Ui(() => GlobalConfig.AppMode = AppMode.FirmwareUpdate);
            mApp.Ui(() => mApp.Field<TabControl>("tabControl_CommsInterface").SelectedIndex = tab);
            Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => MainFormFixture.Field<ListBox>(control, "listBox_Devices").Items.Count) == 1));
            mApp.Ui(() => output.Clear());
            mApp.Click(MainFormFixture.Field<Button>(control, "button_Connect"));
            // Only the control's handler logs the answer in Firmware Update mode. On the dongle it
            // reads 5 s after each notification: an "@" that came while the read of the identify
            // answer still waits would start the bootloader there, and its own read would then
            // take the bootloader's replies.
            Assert.True(UsbEndcap.WaitFor(() => mApp.Ui(() => output.Text).Contains("@MB2_EMTx"), _BleReadMargin_ms));
            EnterBootloader(device);

            Select(image);
            Program(device, control);
            AssertHolds(device, image, applicationSegments, tableAddress, resetVector);
        }

        /// <summary>
        /// As Select Image does once its dialog gives the file.
        /// </summary>
        private void Select(string file)
        {
            typeof(FirmwareUploadControl).GetField("_fileData", _Any).SetValue(null, File.ReadAllText(file));
            typeof(FirmwareUploadControl).GetField("_filePath", _Any).SetValue(null, file);
            mApp.Ui(() => mControl.ValidImageSelected = Parse());
            Assert.True(mControl.ValidImageSelected);
        }

        /// <summary>
        /// Program; the upload completes ("Firmware upload complete", then "Disconnecting...",
        /// which only a complete upload shows unasked) and the bootloader runs the application.
        /// A BLE tab then scans again.
        /// </summary>
        private void Program(TransmitterDevice device, UserControl bleControl = null)
        {
            mApp.Click(MainFormFixture.Field<Button>(mControl, "button_Program"));
            Assert.True(UsbEndcap.WaitFor(() => !mControl.TxIsConnected && !mControl.UploadInProgress, 30000));
            Assert.Equal("Disconnecting...", Text("label_Information"));
            PropertyInfo scanning = bleControl?.GetType().GetProperty("ScanningForBleDevices");
            Assert.True(UsbEndcap.WaitFor(() => scanning == null || (bool)scanning.GetValue(bleControl)));
        }

        /// <summary>
        /// The bootloader holds the image's application segments at their addresses and the
        /// control's interrupt table, which ends with the image's reset vector, at tableAddress.
        /// </summary>
        private void AssertHolds(TransmitterDevice device, string file, int applicationSegments, int tableAddress, string resetVector)
        {
            var expected = new SortedDictionary<int, byte>();
            foreach (string segment in File.ReadAllText(file).Split('@').Skip(1).Take(applicationSegments))
            {
                string[] words = segment.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                int address = Convert.ToInt32(words[0], 16);
                foreach (string word in words.Skip(1))
                    expected[address++] = Convert.ToByte(word, 16);
            }
            List<string> table = MainFormFixture.Field<List<string>>(mControl, "mInterruptData");
            Assert.Equal(resetVector, string.Join(" ", table.Skip(table.Count - 2)));
            for (int i = 0; i < table.Count; i++)
                expected[tableAddress + i] = Convert.ToByte(table[i], 16);

            Assert.Equal(expected, device.Bootloader.Memory);
        }

        private bool Parse()
        {
            return (bool)typeof(FirmwareUploadControl).GetMethod("ParseTextFile", _Any).Invoke(mControl, null);
        }

        private string Text(string label)
        {
            return mApp.Ui(() => MainFormFixture.Field<Label>(mControl, label).Text);
        }
    }
}
