/*
 * Drives firmware upload to an EMTx transmitter's bootloader over a USB serial port, a BLE dongle
 * or Windows BLE. A data handler for the chosen link waits for an '@' from the device, sends the
 * run-bootloader command and, when it is acknowledged, marks the transmitter connected, which
 * starts a version query. Selecting a TI-TXT file parses it into up to two application byte lists
 * and a padded interrupt-vector list. PROGRAM then erases the application area and streams these
 * lists as CRC-framed blocks, each acknowledged by one byte, while reporting progress per mille.
 * Disconnecting sends the run-application command and, on USB, listens again for the next '@'. All
 * transfer state lives in static fields, so every instance of the control shares it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using HelperLibrary;
using HelperLibrary.EventArg;
using ZenriNix;
using System.IO.Ports;

namespace EMTxConfig
{
    public partial class FirmwareUploadControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Start address of the interrupt block on EMTx20/EMTx30 when the bootloader version label
        /// does not contain "emtx".
        /// </summary>
        private static readonly ushort INTERRUPT_TABLE_START_ADDR_EMTx20_EMTx30 = 0xFBC0;
        /// <summary>
        /// Used instead of the address above when the version label contains "emtx" in any case,
        /// that is, when the version reply was readable text.
        /// </summary>
        private static readonly ushort INTERRUPT_TABLE_START_ADDR_EMTx20_EMTx30_NEW = 0xF9C0;
        /// <summary>
        /// Start address of the 128-entry interrupt block that ParseTextFile builds for EMTx50 and
        /// EMTx51.
        /// </summary>
        private static readonly ushort INTERRUPT_TABLE_START_ADDR_EMTx50 = 0xF780;

        /// <summary>
        /// Two byte strings written before most vector entries when ParseTextFile builds
        /// mInterruptData. Like all parsed data they are kept as hex text and become bytes only
        /// when framed.
        /// </summary>
        private static readonly string BRANCH_INSTRUCTION_LOW = "30";
        private static readonly string BRANCH_INSTRUCTION_HIGH = "40";

        /// <summary>
        /// First payload byte of each data-block frame. It is followed by a little-endian address,
        /// a zero byte and the data bytes.
        /// </summary>
        private static readonly byte RX_DATA_BLOCK_COMMAND = 0x10;
        /// <summary>
        /// Single-byte command payloads. The version query reads up to 16 reply bytes, erase and
        /// run-bootloader expect one zero byte, and run-application reads no reply.
        /// </summary>
        private static readonly byte TX_VERSION_COMMAND = 0x19;
        private static readonly byte ERASE_APP_COMMAND = 0x15;
        private static readonly byte RUN_APP_COMMAND = 0x1c;
        private static readonly byte RUN_BOOTLOADER_COMMAND = 0x1d;

        #endregion

        #region Static Variables

        #region EventHandlers

        /// <summary>
        /// Raised for every frame sent, every reply or timeout and each summary line, carrying text
        /// for a traffic log. The event is static, so subscribers hear every instance.
        /// </summary>
        public static event EventHandler<StringEventArgs> DataTxdOrRxd;
        protected virtual void OnDataTxdOrRxd(StringEventArgs e)
        {
            // The delegate is copied first, so a subscriber removed on another thread between the
            // check and the call cannot leave it null.
            EventHandler<StringEventArgs> handler = DataTxdOrRxd;
            if (handler != null)
            {
                // Target belongs to the last subscriber in the list. When that is a Control, the
                // whole list runs through Invoke on that control's UI thread, and this call blocks
                // until the subscribers finish.
                if (DataTxdOrRxd.Target is Control target)
                {
                    target.Invoke(DataTxdOrRxd, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Raised once the bootloader has acknowledged run-bootloader. Each instance's constructor
        /// subscribes its own FirmwareUploadControl_TxConnected to it.
        /// </summary>
        public static event EventHandler<EventArgs> TxConnected;
        protected virtual void OnTxConnected(EventArgs e)
        {
            EventHandler<EventArgs> handler = TxConnected;
            if (handler != null)
            {
                // Same marshalling rule as OnDataTxdOrRxd.
                if (TxConnected.Target is Control target)
                {
                    target.Invoke(TxConnected, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Raised by DisconnectFromBootloaderAsync after the run-application command and a
        /// one-second wait.
        /// </summary>
        public static event EventHandler<EventArgs> TxDisconnected;
        protected virtual void OnTxDisconnected(EventArgs e)
        {
            EventHandler<EventArgs> handler = TxDisconnected;
            if (handler != null)
            {
                if (TxDisconnected.Target is Control target)
                {
                    target.Invoke(TxDisconnected, this, e);
                }
                else
                {
                    handler(this, e);
                }
            }
        }
        #endregion

        /// <summary>
        /// True from the PROGRAM click until its upload, and on success the disconnect, have
        /// finished. Button_Cancel_Click and CancelUpload use it to choose between cancelling and
        /// disconnecting.
        /// </summary>
        public bool UploadInProgress
        {
            get { return mUploading; }
        }

        /// <summary>
        /// Transmitter model. It is set from the BLE connect event, set to EMTx20 on a USB connect,
        /// and cleared on timeout, failure and disconnect. ParseTextFile and
        /// UploadFirmwareImageAsync both branch on it, so an image is split for the model that was
        /// current when it was selected.
        /// </summary>
        private static EMTxType TxType;

        /// <summary>
        /// Parsed image: the first segment's address and bytes, then the second application
        /// segment, filled only for EMTx50/EMTx51 files with more than two segments. Bytes are held
        /// as two-digit hex strings.
        /// </summary>
        private static ushort mApplicationStartAddress1 = 0;
        private static ushort mApplicationStartAddress2 = 0;
        private static readonly List<string> mApplicationData1 = new List<string>();
        private static readonly List<string> mApplicationData2 = new List<string>();
        /// <summary>
        /// Built interrupt block: branch bytes, vectors and FF padding in the order they are sent.
        /// </summary>
        private static readonly List<string> mInterruptData = new List<string>();

        private static bool mTxConnected = false;
        private static bool mValidImageSelected = false;
        private static bool mSubscribedToUsbEndcapAsyncDataReceived = false;
        private static bool mSubscribedToBleDongleAsyncDataReceived = false;
        private static bool mSubscribedToWindowsBleAsyncDataReceived = false;

        /// <summary>
        /// mPerMilleComplete holds the last progress value reported. It starts at -1, so the first
        /// computed value is always reported.
        /// </summary>
        private static bool mUploading = false;
        /// <summary>
        /// Number of '@' segments in the last parsed file. With EMTx50/EMTx51, a count above 2
        /// means segment 1 is a second application block.
        /// </summary>
        private static int mNumberOfDataSegments = 0;
        private static int mPerMilleComplete = -1;

        /// <summary>
        /// Bytes placed into frames so far in this upload, across all three lists.
        /// Button_Program_Click resets it.
        /// </summary>
        private static int mBytesSent = 0;

        /// <summary>
        /// Last image path, seeded from settings. The value "default" makes the file dialog open on
        /// the desktop.
        /// </summary>
        private static string _filePath = Properties.Settings.Default.FirmwareFilePath;
        /// <summary>
        /// Raw text of the last file read. ParseTextFile rewrites it in place while normalising it.
        /// </summary>
        private static string _fileData = "";

        /// <summary>
        /// Replaced with a fresh source on each PROGRAM click, so a cancel stops only the upload in
        /// progress.
        /// </summary>
        private static CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Serial port for the USB endcap link. Its reads and writes run on whichever thread calls
        /// them.
        /// </summary>
        private static readonly SerialPort _serialPort = SerialPortHelper.SerialPort;

        /// <summary>
        /// Vector table for EMTx20/EMTx30: 15 two-byte slots keyed by address, each holding two hex
        /// strings, low byte first as read from the file. ParseTextFile resets every slot to FF FF,
        /// fills the slots named in the file and rejects any other address.
        /// </summary>
        private static readonly Dictionary<ushort, string[]> _interruptVectors_EMTx20_EMTx30 = new Dictionary<ushort, string[]>
        {
            { 0xFFDE, new string[] {"FF","FF" } },
            { 0xFFE0, new string[] {"FF","FF" } },
            { 0xFFE4, new string[] {"FF","FF" } },
            { 0xFFE6, new string[] {"FF","FF" } },
            { 0xFFEA, new string[] {"FF","FF" } },
            { 0xFFEC, new string[] {"FF","FF" } },
            { 0xFFEE, new string[] {"FF","FF" } },
            { 0xFFF0, new string[] {"FF","FF" } },
            { 0xFFF2, new string[] {"FF","FF" } },
            { 0xFFF4, new string[] {"FF","FF" } },
            { 0xFFF6, new string[] {"FF","FF" } },
            { 0xFFF8, new string[] {"FF","FF" } },
            { 0xFFFA, new string[] {"FF","FF" } },
            { 0xFFFC, new string[] {"FF","FF" } },
            { 0xFFFE, new string[] {"FF","FF" } }
        };

        /// <summary>
        /// Vector table for EMTx50/EMTx51: 27 slots from 0xFFCA to 0xFFFE, kept by the same rules
        /// as the table above.
        /// </summary>
        private static readonly Dictionary<ushort, string[]> _interruptVectors_EMTx50 = new Dictionary<ushort, string[]>
        {
            { 0xFFCA, new string[] {"FF","FF" } },
            { 0xFFCC, new string[] {"FF","FF" } },
            { 0xFFCE, new string[] {"FF","FF" } },
            { 0xFFD0, new string[] {"FF","FF" } },
            { 0xFFD2, new string[] {"FF","FF" } },
            { 0xFFD4, new string[] {"FF","FF" } },
            { 0xFFD6, new string[] {"FF","FF" } },
            { 0xFFD8, new string[] {"FF","FF" } },
            { 0xFFDA, new string[] {"FF","FF" } },
            { 0xFFDC, new string[] {"FF","FF" } },
            { 0xFFDE, new string[] {"FF","FF" } },
            { 0xFFE0, new string[] {"FF","FF" } },
            { 0xFFE2, new string[] {"FF","FF" } },
            { 0xFFE4, new string[] {"FF","FF" } },
            { 0xFFE6, new string[] {"FF","FF" } },
            { 0xFFE8, new string[] {"FF","FF" } },
            { 0xFFEA, new string[] {"FF","FF" } },
            { 0xFFEC, new string[] {"FF","FF" } },
            { 0xFFEE, new string[] {"FF","FF" } },
            { 0xFFF0, new string[] {"FF","FF" } },
            { 0xFFF2, new string[] {"FF","FF" } },
            { 0xFFF4, new string[] {"FF","FF" } },
            { 0xFFF6, new string[] {"FF","FF" } },
            { 0xFFF8, new string[] {"FF","FF" } },
            { 0xFFFA, new string[] {"FF","FF" } },
            { 0xFFFC, new string[] {"FF","FF" } },
            { 0xFFFE, new string[] {"FF","FF" } }
        };

        /// <summary>
        /// Round-trip times per reply in milliseconds, and attempts per frame. Both are cleared at
        /// upload start and again after the erase, so the summary after an upload covers the data
        /// blocks only.
        /// </summary>
        private static List<long> mResponseTimes = new List<long>();
        private static List<int> mResponseAttempts = new List<int>();
        #endregion

        #region Static Properties

        /// <summary>
        /// The setter updates the UI through thread-safe helpers, because it runs from serial and
        /// BLE event handlers as well as from the UI thread. Connecting enables Browse and
        /// Disconnect, and enables PROGRAM only when an image is already parsed. Disconnecting
        /// clears the version text and disables PROGRAM and Disconnect, but leaves Browse
        /// unchanged.
        /// </summary>
        public bool TxIsConnected
        {
            set
            {
                mTxConnected = value;

                if (mTxConnected)
                {
                    if (mValidImageSelected)
                    {
                        button_Program.EnableThreadSafe(this);
                    }
                    else
                    {
                        button_Program.EnableThreadSafe(this, false);
                    }

                    button_Cancel.EnableThreadSafe(this);
                    button_SelectImage.EnableThreadSafe(this);

                    if (ValidImageSelected)
                    {
                        label_Information.UpdateTextThreadSafe(this, "Click PROGRAM to upload firmware image");
                    }
                    else
                    {
                        label_Information.UpdateTextThreadSafe(this, "Select a firmware image");
                        // With no image selected, the filename box is blanked, replacing the
                        // designer's placeholder text.
                        label_FileName.UpdateTextThreadSafe(this, "");
                    }
                }
                else
                {
                    label_BootloaderVersion.UpdateTextThreadSafe(this, "");

                    button_Cancel.EnableThreadSafe(this, false);
                    button_Program.EnableThreadSafe(this, false);
                }
            }
            get { return mTxConnected; }
        }

        /// <summary>
        /// The setter changes button_Program directly; in this code it is set only from
        /// Button_SelectImage_Click on the UI thread. PROGRAM is enabled only when a valid image
        /// and a connection are both present.
        /// </summary>
        public bool ValidImageSelected
        {
            set
            {
                mValidImageSelected = value;

                if (mValidImageSelected)
                {
                    if (mTxConnected)
                        button_Program.Enabled = true;
                    else
                        button_Program.Enabled = false;
                }
                else
                {
                    button_Program.Enabled = false;
                }
            }
            get { return mValidImageSelected; }
        }

        /// <summary>
        /// The three Subscribed... properties keep at most one link listening, because turning one
        /// on first turns the other two off. The flag guard prevents a second += of the same
        /// handler, which would make it run twice per event. Turning off an idle link does nothing,
        /// so the nested calls cannot loop.
        /// </summary>
        public bool SubscribedToUsbEndcapAsyncDataReceived
        {
            get
            {
                return mSubscribedToUsbEndcapAsyncDataReceived;
            }
            set
            {
                if (value && !mSubscribedToUsbEndcapAsyncDataReceived)
                {
                    mSubscribedToUsbEndcapAsyncDataReceived = true;

                    SubscribedToWindowsBleAsyncDataReceived = false;
                    SubscribedToBleDongleAsyncDataReceived = false;

                    SerialPortHelper.SerialPort.DataReceived += UsbEndcap_DataReceived;
                }
                else if (!value && mSubscribedToUsbEndcapAsyncDataReceived)
                {
                    mSubscribedToUsbEndcapAsyncDataReceived = false;

                    SerialPortHelper.SerialPort.DataReceived -= UsbEndcap_DataReceived;
                }
            }
        }

        public bool SubscribedToBleDongleAsyncDataReceived
        {
            get
            {
                return mSubscribedToBleDongleAsyncDataReceived;
            }
            set
            {
                if (value && !mSubscribedToBleDongleAsyncDataReceived)
                {
                    mSubscribedToBleDongleAsyncDataReceived = true;

                    SubscribedToUsbEndcapAsyncDataReceived = false;
                    SubscribedToWindowsBleAsyncDataReceived = false;

                    // Both BLE links feed the same handler, which checks ConnectionInterface to
                    // decide how to read the data.
                    BluetoothInterface.DataReceived += OnAsyncBleDataReceived;
                }
                else if (!value && mSubscribedToBleDongleAsyncDataReceived)
                {
                    mSubscribedToBleDongleAsyncDataReceived = false;

                    BluetoothInterface.DataReceived -= OnAsyncBleDataReceived;
                }
            }
        }

        public bool SubscribedToWindowsBleAsyncDataReceived
        {
            get
            {
                return mSubscribedToWindowsBleAsyncDataReceived;
            }
            set
            {
                if (value && !mSubscribedToWindowsBleAsyncDataReceived)
                {
                    mSubscribedToWindowsBleAsyncDataReceived = true;

                    SubscribedToUsbEndcapAsyncDataReceived = false;
                    SubscribedToBleDongleAsyncDataReceived = false;

                    WindowsBleConnector.DataReceived += OnAsyncBleDataReceived;
                }
                else if (!value && mSubscribedToWindowsBleAsyncDataReceived)
                {
                    mSubscribedToWindowsBleAsyncDataReceived = false;

                    WindowsBleConnector.DataReceived -= OnAsyncBleDataReceived;
                }
            }
        }

        /// <summary>
        /// Count of hex-string entries in all three lists, used as the progress denominator. For
        /// example, 3000 + 0 + 64 entries gives 3064.
        /// </summary>
        public int TotalBytesToSend
        {
            get
            {
                return mApplicationData1.Count + mApplicationData2.Count + mInterruptData.Count;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Hooks the app-wide mode, interface and BLE-connect events, which decide when a link
        /// handler is subscribed. It also hooks the static TxConnected event, which starts the
        /// version query.
        /// </summary>
        public FirmwareUploadControl()
        {
            InitializeComponent();

            GlobalConfig.AppModeChanged += AppModeChanged;
            GlobalConfig.ConnectionInterfaceChanged += ConnectionInterfaceChanged;
            EMTxConfigForm.NewBleTxConnectedForFirmwareUpdate += NewBleTxConnected;
            BleDongleConnectionControl.ConnectionTimedOut += BleDongleConnectionControl_ConnectionTimedOut;
            TxConnected += FirmwareUploadControl_TxConnected;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A BLE dongle connect timeout forgets the model and stops listening on every link.
        /// </summary>
        private void BleDongleConnectionControl_ConnectionTimedOut(object sender, EventArgs e)
        {
            TxType = EMTxType.None;
            UnsubscribeFromDataEvent();
        }

        /// <summary>
        /// Switching interface always drops the old handler. Only USB resubscribes here, because
        /// the BLE links subscribe in NewBleTxConnected once a transmitter is known.
        /// </summary>
        private void ConnectionInterfaceChanged(object sender, EventArgs e)
        {
            UnsubscribeFromDataEvent();

            if (GlobalConfig.AppMode == AppMode.FirmwareUpdate)
            {
                if (GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap)
                {
                    SubscribeToDataEvent();
                }
            }
        }

        /// <summary>
        /// Config mode stops listening. Firmware mode starts listening for '@' at once only on USB.
        /// </summary>
        private void AppModeChanged(object sender, EventArgs e)
        {
            switch (GlobalConfig.AppMode)
            {
                case AppMode.Config:
                    {
                        UnsubscribeFromDataEvent();
                        break;
                    }
                case AppMode.FirmwareUpdate:
                    {
                        if (GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap)
                        {
                            SubscribeToDataEvent();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Records the model reported by the BLE connection and starts listening on the current BLE
        /// link for the '@' prompt.
        /// </summary>
        private void NewBleTxConnected(object sender, EMTxTypeEventArgs e)
        {
            TxType = e.Value;
            SubscribeToDataEvent();
        }

        /// <summary>
        /// Handles both BLE links. The dongle path fetches pending data from BleDongleHelper. The
        /// Windows path expects the event args to be ByteArrayEventArgs and decodes them as ASCII.
        /// </summary>
        private async void OnAsyncBleDataReceived(object sender, EventArgs e)
        {
            string data;

            if (GlobalConfig.ConnectionInterface == ConnectionType.DongleBle)
            {
                data = await BleDongleHelper.GetBleDongleReceivedDataAsync();
            }
            else
            {
                ByteArrayEventArgs args = e as ByteArrayEventArgs;
                data = Encoding.ASCII.GetString(args.Value);
            }

            // Received text is logged, with a newline added, before it is tested.
            StringEventArgs evArg = new StringEventArgs(data + "\n");
            OnDataTxdOrRxd(evArg);

            // Only the last character counts. For "xyz@", data becomes "@", so a prompt at the end
            // of a longer notification still starts the bootloader.
            if (data.Length > 1)
                data = data[data.Length - 1].ToString();

            if (data == "@")
            {
                // Stops listening before sending run-bootloader, so the reply is not handled here
                // as another prompt.
                UnsubscribeFromDataEvent();

                // On failure nothing resubscribes. The link stays silent until
                // SubscribeToDataEvent runs again, for example on the next BLE connect.
                if (await RunBootloaderAsync())
                {
                    TxIsConnected = true;
                    OnTxConnected(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. The handler unsubscribes itself first, so the
        /// bootloader replies read below and in SendFrameViaUsb do not raise it again.
        /// </summary>
        private async void UsbEndcap_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SubscribedToUsbEndcapAsyncDataReceived = false;

            // A short timeout for the single prompt byte. BytesToRead is checked first, so the
            // read normally returns at once.
            _serialPort.ReadTimeout = 50;

            string data = "";

            // Only one byte is taken per event. If it is not '@', the rest of the buffer is
            // discarded below.
            if (_serialPort.BytesToRead > 0)
                data = ((char)_serialPort.ReadByte()).ToString();

            if(data == "@")
            {
                if (await RunBootloaderAsync())
                {
                    try
                    {
                        _serialPort.ReadTimeout = 500;
                        // After a good acknowledgement, any further byte arriving within 500 ms
                        // counts as failure: the read succeeds and execution falls through to the
                        // failure path below. The link is taken as an EMTx20 bootloader only when
                        // this read throws, normally by timing out.
                        data += ((char)_serialPort.ReadByte()).ToString();
                    }
                    catch
                    {
                        TxType = EMTxType.EMTx20;

                        // The handler stays unsubscribed while connected, so the bootloader's
                        // replies are read by SendFrameAsync rather than by this handler.
                        TxIsConnected = true;
                        OnTxConnected(new EventArgs());
                        return;
                    }
                }           
            }
            else
            {
                // Any other first byte: buffered input is dropped so stale bytes do not reach the
                // next event, then the handler listens again.
                _serialPort.DiscardInBuffer();
                SubscribedToUsbEndcapAsyncDataReceived = true;
                return;
            }

            // This is reached when the bootloader did not start; the success path and other bytes
            // return early. The handler listens again for the next '@'.
            TxType = EMTxType.None;

            TxIsConnected = false;
            label_Information.UpdateTextThreadSafe(this, "Connection failed.\n\nPlease try to connect to EMTx again");
            SubscribedToUsbEndcapAsyncDataReceived = true;
        }
        /// <summary>
        /// Queries the bootloader version, allowing up to 16 reply bytes and a 500 ms timeout. Over
        /// USB, a short reply returns whatever bytes arrived before the timeout.
        /// </summary>
        private async void FirmwareUploadControl_TxConnected(object sender, EventArgs e)
        {
            byte[] response = await GetBootloaderVersionAsync();

            if(response == null)
            {
                label_BootloaderVersion.Text = "Unknown (null)";
            }
            else if(response.Length == 1 && response[0] == 0xa1)
            {
                // A reply of exactly one 0xA1 byte is shown as A00.
                label_BootloaderVersion.Text = "A00";
            }
            else
            {
                // Other replies are shown as text if they contain "emtx" in any case, and
                // otherwise as hex bytes in parentheses, for example "Unknown (01 02)". This label
                // text later picks the EMTx20/EMTx30 interrupt address in
                // UploadFirmwareImageAsync.
                string versionString = System.Text.Encoding.ASCII.GetString(response);

                if(!versionString.ToLower().Contains("emtx"))
                {
                    versionString = "Unknown (";

                    foreach (byte b in response)
                    {
                        versionString += string.Format("{0:X2} ", b);
                    }

                    versionString = versionString.ReplaceLast(" ", ")");
                }

                label_BootloaderVersion.Text = versionString;
            }
        }

        /// <summary>
        /// During an upload this only signals cancellation, and the upload stops before its next
        /// block. Otherwise it disables all three buttons, disconnects, and clears TxType
        /// afterwards.
        /// </summary>
        private async void Button_Cancel_Click(object sender, EventArgs e)
        {
            if (mUploading)
            {
                cts.Cancel();
            }
            else
            {
                label_Information.Text = "Disconnecting...";
                button_SelectImage.Enabled = button_Program.Enabled = button_Cancel.Enabled = false;

                await DisconnectFromBootloaderAsync();

                TxType = EMTxType.None;
            }
        }

        /// <summary>
        /// Reads the chosen file, saves its path in settings and parses it. If reading fails, the
        /// error is shown and ParseTextFile still runs on the text held before; an empty string
        /// ends in a parse error.
        /// </summary>
        private void Button_SelectImage_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileToOpen = new OpenFileDialog();

            if (_filePath == "default")
                fileToOpen.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            else
                fileToOpen.InitialDirectory = _filePath;

            // Only .txt files are offered. ParseTextFile then requires the text to start with '@'.
            fileToOpen.Filter = "Text Files (*.txt)|*.txt";
            if (fileToOpen.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(fileToOpen.FileName))
                    {
                        _fileData = reader.ReadToEnd();
                    }

                    _filePath = fileToOpen.FileName;

                    Properties.Settings.Default.FirmwareFilePath = _filePath;
                    Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    MessageBoxHelper.ShowError("The file could not be read:\n\n" + ex.Message);
                }

                label_Information.Text = "";
                label_FileName.Text = "";

                // Parsing happens here against the current TxType, not when PROGRAM is clicked.
                ValidImageSelected = ParseTextFile();
            }
        }

        /// <summary>
        /// Locks the UI, relabels Disconnect as Cancel and runs the upload off the UI thread. The
        /// upload returns true for a user cancel and also when the erase or any block is not
        /// acknowledged, so both cases show the cancelled message and re-enable the buttons. On
        /// success it disconnects, which sends the run-application command.
        /// </summary>
        private async void Button_Program_Click(object sender, EventArgs e)
        {
            button_SelectImage.Enabled = false;
            button_Program.Enabled = false;

            progressBar.Value = 0;
            mBytesSent = 0;
            label_Information.Text = "Uploading...";
            button_Cancel.Text = "Cancel";
            mUploading = true;

            cts = new CancellationTokenSource();
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Created on the UI thread, so its ProgressChanged callbacks are posted back to that
            // thread and can set the progress bar directly.
            Progress<int> progress = new Progress<int>();
            progress.ProgressChanged += ProgressChanged;
            bool cancelled = await UploadFirmwareImageAsync(progress, cts.Token);

            sw.Stop();

            if(cancelled)
            {
                label_Information.Text = "Firmware upload cancelled";
                button_SelectImage.Enabled = button_Program.Enabled = button_Cancel.Enabled = true;

                ReportMessageToUI("\nUpload Cancelled: " + String.Format("{0}m {1}s", sw.Elapsed.Minutes, sw.Elapsed.Seconds));
            }
            else
            {
                label_Information.Text = "Firmware upload complete";
                DisplayNotification("Firmware upload complete");

                label_Information.Text = "Disconnecting...";

                await DisconnectFromBootloaderAsync();

                ReportMessageToUI("\nUpload Time: " + String.Format("{0}m {1}s", sw.Elapsed.Minutes, sw.Elapsed.Seconds));
            }

            // On the BLE links, timed-out waits are included in these figures; on USB they are
            // not.
            if (mResponseTimes.Count > 0)
                ReportMessageToUI("\nMax: " + mResponseTimes.Max() + "ms Min: " + mResponseTimes.Min() + "ms Ave: " + (long)mResponseTimes.Average() + "ms" + "\n");

            mUploading = false;
            button_Cancel.Text = "Disconnect";
        }

        /// <summary>
        /// Hiding the control resets the bar; all other state persists.
        /// </summary>
        private void FirmwareUploadControl_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                progressBar.Value = 0;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Cancel entry point for callers outside this control. It does nothing unless an upload is
        /// running.
        /// </summary>
        public void CancelUpload()
        {
            if (mUploading)
            {
                cts.Cancel();
            }
        }

        /// <summary>
        /// The steps run in this order. Listening stops before run-application, so nothing is
        /// handled as a prompt. The UI is marked disconnected, a one-second pause runs off the UI
        /// thread, then TxDisconnected is raised. On USB, stale input is discarded before listening
        /// again for the next '@'.
        /// </summary>
        public async Task DisconnectFromBootloaderAsync()
        {
            UnsubscribeFromDataEvent();

            await RunApplicationAsync();

            TxIsConnected = false;

            // Give EMTx some time to reboot
            await Task.Run(() =>
            {
                Thread.Sleep(1000);
            });

            OnTxDisconnected(new EventArgs());

            if (GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap)
            {
                _serialPort.DiscardInBuffer();
                SubscribeToDataEvent();
            }
        }

        #endregion

        #region Private Bootloader Functions

        /// <summary>
        /// Compares element by element. Two nulls match, but one null does not. The send paths
        /// return null when nothing arrived, so a missing reply fails against any expected array.
        /// </summary>
        private bool ByteMatch(byte[] a, byte[] b)
        {
            if (a == null && b == null)
                return true;
            else if (a == null || b == null)
                return false;
            else if (a.Length != b.Length)
                return false;
            else
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                        return false;
                }

            return true;
        }

        private void DisplayNotification(string message)
        {
            EMTxConfigForm.DisplayNotification(message);
        }

        /// <summary>
        /// Runs the whole sequence on the thread pool and returns true for anything that did not
        /// finish: a failed erase, an unacknowledged block or a cancellation. The order is erase,
        /// first application segment, then the second segment (EMTx50/EMTx51 only, when the file
        /// had more than two segments), then the interrupt block.
        /// </summary>
        private async Task<bool> UploadFirmwareImageAsync(IProgress<int> progress, CancellationToken cancellationToken)
        {
            bool cancelled = await Task.Run(async () =>
            {
                try
                {
                    mResponseTimes.Clear();
                    mResponseAttempts.Clear();

                    if (!await EraseCodeSpaceAsync())
                    {
                        return true;
                    }

                    // Cleared again so the erase wait of up to 5 seconds does not skew the
                    // statistics.
                    mResponseTimes.Clear();
                    mResponseAttempts.Clear();

                    if (!await SendFirmwareDataAsync(mApplicationStartAddress1, mApplicationData1, progress, cancellationToken))
                        return true;

                    if (TxType == EMTxType.EMTx50 || TxType == EMTxType.EMTx51)
                    {
                        // Only EMTx50 & EMTx51 uses two application segments
                        if (mNumberOfDataSegments > 2)
                        {
                            if (!await SendFirmwareDataAsync(mApplicationStartAddress2, mApplicationData2, progress, cancellationToken))
                                return true;
                        }

                        ushort interruptTableStartAddress = INTERRUPT_TABLE_START_ADDR_EMTx50;

                        if (!await SendFirmwareDataAsync(interruptTableStartAddress, mInterruptData, progress, cancellationToken))
                            return true;
                    }
                    else
                    {
                        // The EMTx20/EMTx30 interrupt address depends on the version text shown.
                        // Text containing "emtx" selects 0xF9C0; anything else, such as A00 or
                        // Unknown, selects 0xFBC0.
                        ushort interruptTableStartAddress = label_BootloaderVersion.Text.ToLower().Contains("emtx") ? INTERRUPT_TABLE_START_ADDR_EMTx20_EMTx30_NEW : INTERRUPT_TABLE_START_ADDR_EMTx20_EMTx30;

                        if (!await SendFirmwareDataAsync(interruptTableStartAddress, mInterruptData, progress, cancellationToken))
                            return true;
                    }

                    return false;
                }
                catch(OperationCanceledException) // Thread cancelled
                {
                    // Thrown by ThrowIfCancellationRequested in SendFirmwareDataAsync.
                    return true;
                }
            });

            return cancelled;
        }

        #endregion

        #region Private Helper functions

        /// <summary>
        /// Turns on the handler for the current interface; the property setters turn the other two
        /// off.
        /// </summary>
        private void SubscribeToDataEvent()
        {
            switch (GlobalConfig.ConnectionInterface)
            {
                case ConnectionType.WindowsBle:
                    {
                        SubscribedToWindowsBleAsyncDataReceived = true;
                        break;
                    }
                case ConnectionType.DongleBle:
                    {
                        SubscribedToBleDongleAsyncDataReceived = true;
                        break;
                    }
                case ConnectionType.UsbEndcap:
                    {
                        SubscribedToUsbEndcapAsyncDataReceived = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Turning a link off is harmless when it was not on.
        /// </summary>
        private void UnsubscribeFromDataEvent()
        {
            SubscribedToWindowsBleAsyncDataReceived = false;
            SubscribedToBleDongleAsyncDataReceived = false;
            SubscribedToUsbEndcapAsyncDataReceived = false;
        }

        /// <summary>
        /// Formats a frame as space-separated two-digit hex on its own line, prefixed with "Tx: ".
        /// </summary>
        private void ReportSentDataToUI(byte[] sentFrame)
        {
            StringBuilder sentData = new StringBuilder("\nTx: ");
          
            foreach (byte data in sentFrame)
            {
                sentData.Append(string.Format("{0:X2} ", data));
            }

            sentData.Append("\n");

            StringEventArgs evArg = new StringEventArgs(sentData.ToString());
            OnDataTxdOrRxd(evArg);
        }

        /// <summary>
        /// A null reply logs only the elapsed time.
        /// </summary>
        private void ReportReceivedDataToUI(byte[] response, long responseTime)
        {
            StringBuilder receivedData = new StringBuilder("Rx: ");

            if (response != null)
            {
                foreach (byte data in response)
                {
                    receivedData.Append(string.Format("{0:X2} ", data));
                }
            }

            receivedData.Append(string.Format("[{0}ms]\n", responseTime));

            StringEventArgs evArg = new StringEventArgs(receivedData.ToString());
            OnDataTxdOrRxd(evArg);
        }

        private void ReportMessageToUI(string message)
        {
            StringEventArgs evArg = new StringEventArgs(message);
            OnDataTxdOrRxd(evArg);
        }

        /// <summary>
        /// Runs on the UI thread through Progress&lt;int&gt;. The bar's Maximum is 1000, which
        /// matches per-mille values.
        /// </summary>
        private void ProgressChanged(object sender, int permille)
        {
            progressBar.Value = permille;
        }

        /// <summary>
        /// Erase waits up to 5000 ms for its acknowledgement. The other acknowledged commands use
        /// the default timeout, which is 100 ms on USB.
        /// </summary>
        private async Task<bool> EraseCodeSpaceAsync()
        {
            byte[] command = new byte[] { ERASE_APP_COMMAND };
            byte[] frame = BuildFrame(command);
            // new byte[1] holds one 0x00, so the expected acknowledgement is a single zero byte.
            byte[] expectedResponse = new byte[1];

            byte[] response = await SendFrameAsync(frame, expectedResponse.Length, expectedResponse, 5000);

            return ByteMatch(response, expectedResponse);
        }

        private async Task<bool> RunBootloaderAsync()
        {
            byte[] command = new byte[] { RUN_BOOTLOADER_COMMAND };
            byte[] frame = BuildFrame(command);
            byte[] expectedResponse = new byte[1];

            byte[] response = await SendFrameAsync(frame, expectedResponse.Length, expectedResponse);

            return ByteMatch(response, expectedResponse);
        }

        /// <summary>
        /// Reads no reply (length 0) and always returns true.
        /// </summary>
        private async Task<bool> RunApplicationAsync()
        {
            byte[] command = new byte[] { RUN_APP_COMMAND };
            byte[] frame = BuildFrame(command);

            await SendFrameAsync(frame, 0);
            
            return true;
        }

        /// <summary>
        /// No expected reply is passed, so SendFrameAsync shows no error box, and a short or null
        /// reply is returned unchanged.
        /// </summary>
        private async Task<byte[]> GetBootloaderVersionAsync()
        {
            byte[] command = new byte[] { TX_VERSION_COMMAND };
            byte[] frame = BuildFrame(command);

            byte[] response = await SendFrameAsync(frame, 16, null, 500);

            return response;
        }

        /// <summary>
        /// Parses TI-TXT text into the static lists and vector tables. Segment 0 is always
        /// application data and the remaining segments are vectors. For EMTx50/EMTx51 with more
        /// than two segments, segment 1 is instead a second application block, only the last
        /// segment is read as vectors, and any segments between are ignored. Success updates both
        /// labels; each failure shows an error box and returns false.
        /// </summary>
        private bool ParseTextFile()
        {
            // Counts application bytes plus one per vector pair, for the result label.
            int dataBytes = 0;

            mApplicationData1.Clear();
            mApplicationData2.Clear();
            mInterruptData.Clear();

            // The vector tables start from erased flash again, so no vector of an earlier image
            // is programmed with this one.
            foreach (ushort vectorAddress in _interruptVectors_EMTx20_EMTx30.Keys.ToList())
                _interruptVectors_EMTx20_EMTx30[vectorAddress] = new string[] { "FF", "FF" };
            foreach (ushort vectorAddress in _interruptVectors_EMTx50.Keys.ToList())
                _interruptVectors_EMTx50[vectorAddress] = new string[] { "FF", "FF" };

            try
            {
                // An empty file throws here, and the catch below reports it.
                if (_fileData[0] == '@')
                {
                    // Upper-casing first lets lowercase hex survive the filter. Whitespace runs
                    // become single spaces, then every character other than hex digits, '@' and
                    // space is removed, which drops the trailing 'q'. For example, "@c000\naa
                    // bb\n@fffe\n00 c0\nq" becomes "@C000 AA BB @FFFE 00 C0 ".
                    _fileData = _fileData.ToUpper();
                    _fileData = Regex.Replace(_fileData, @"\s+", " ");
                    _fileData = Regex.Replace(_fileData, @"[^0123456789ABCDEF@ ]", "");

                    // The leading '@' is removed before the split, so the example gives "C000 AA
                    // BB " and "FFFE 00 C0 ".
                    string[] segments = _fileData.TrimStart(new char[] { '@' }).Split('@');

                    mNumberOfDataSegments = segments.Length;

                    // The first four characters are the hex address. Remove(0, 5) drops them and
                    // the following space, and TrimEnd stops a trailing space from adding an empty
                    // last entry. For example, "C000 AA BB " gives 0xC000 and {"AA","BB"}.
                    mApplicationStartAddress1 = Convert.ToUInt16(segments[0].Substring(0, 4), 16);

                    mApplicationData1.AddRange(segments[0].Remove(0, 5).TrimEnd(new char[] { ' ' }).Split(' '));

                    dataBytes += mApplicationData1.Count;

                    if (TxType == EMTxType.EMTx50 || TxType == EMTxType.EMTx51)
                    {
                        if (mNumberOfDataSegments > 2)
                        {
                            mApplicationStartAddress2 = Convert.ToUInt16(segments[1].Substring(0, 4), 16);

                            mApplicationData2.AddRange(segments[1].Remove(0, 5).TrimEnd(new char[] { ' ' }).Split(' '));

                            dataBytes += mApplicationData2.Count;
                        }

                        // This loop runs once, for the last segment only. With a single segment,
                        // that is segment 0 again.
                        for (int i = mNumberOfDataSegments - 1; i < mNumberOfDataSegments; i++)
                        {
                            ushort startAddress = Convert.ToUInt16(segments[i].Remove(4), 16);
                            string[] interruptTable = segments[i].Remove(0, 5).TrimEnd(new char[] { ' ' }).Split(' ');

                            // Each pass consumes two entries, because ++j in the body and j++ in
                            // the header both advance j. The pair is stored low byte first under
                            // the current address, which then moves on by 2. For example, "FFFC 00
                            // C0 34 12" sets 0xFFFC to {00,C0} and 0xFFFE to {34,12}. An odd count
                            // makes ++j run past the end, and the outer catch reports it.
                            for (int j = 0; j < interruptTable.Length; j++)
                            {
                                // A vector address missing from the fixed table rejects the whole
                                // image. Vectors not named in the file stay erased (FF FF).
                                if(_interruptVectors_EMTx50.ContainsKey(startAddress))
                                {
                                    _interruptVectors_EMTx50[startAddress] = new string[] { interruptTable[j], interruptTable[++j] };
                                    dataBytes++;
                                }
                                else
                                {
                                    MessageBoxHelper.ShowError("Unknown interrupt vector address.");
                                    return false;
                                }
                                startAddress += 2;
                            }
                        }

                        // Builds the EMTx50 block in the table's enumeration order. Each of the
                        // first 26 slots becomes branch bytes plus its vector (4 entries). The
                        // 27th becomes 22 FF followed by its vector, giving 26*4 + 22 + 2 = 128
                        // entries.
                        int iVecC = 0;

                        foreach (KeyValuePair<ushort, string[]> iVecTabEntry in _interruptVectors_EMTx50)
                        {
                            if (iVecC < 26)
                            {
                                mInterruptData.Add(BRANCH_INSTRUCTION_LOW);
                                mInterruptData.Add(BRANCH_INSTRUCTION_HIGH);
                            }
                            else
                            {
                                for (int i = 0; i < 22; i++)
                                {
                                    mInterruptData.Add("FF");
                                }
                            }

                            mInterruptData.Add(iVecTabEntry.Value[0]);
                            mInterruptData.Add(iVecTabEntry.Value[1]);

                            iVecC++;
                        }
                    }
                    else
                    {
                        // For EMTx20/EMTx30, every segment after the first is a vector segment. A
                        // file with one segment leaves all vectors as FF FF.
                        for (int i = 1; i < segments.Length; i++)
                        {
                            ushort startAddress = Convert.ToUInt16(segments[i].Remove(4), 16);
                            string[] interruptTable = segments[i].Remove(0, 5).TrimEnd(new char[] { ' ' }).Split(' ');

                            for (int j = 0; j < interruptTable.Length; j++)
                            {
                                if(_interruptVectors_EMTx20_EMTx30.ContainsKey(startAddress))
                                {
                                    _interruptVectors_EMTx20_EMTx30[startAddress] = new string[] { interruptTable[j], interruptTable[++j] };
                                    dataBytes++;
                                }
                                else
                                {
                                    MessageBoxHelper.ShowError("Unknown interrupt vector address.");
                                    return false;
                                }
                                startAddress += 2;
                            }
                        }

                        // EMTx20/EMTx30 block: slot 0 is the vector alone, slots 1 to 13 each get
                        // branch bytes before the vector, eight FF follow slot 13, and slot 14 is
                        // the vector alone. That gives 2 + 13*4 + 8 + 2 = 64 entries.
                        int iVecC = 0;

                        foreach (KeyValuePair<ushort, string[]> iVecTabEntry in _interruptVectors_EMTx20_EMTx30)
                        {
                            if (iVecC > 0 && iVecC < 14)
                            {
                                mInterruptData.Add(BRANCH_INSTRUCTION_LOW);
                                mInterruptData.Add(BRANCH_INSTRUCTION_HIGH);
                            }

                            mInterruptData.Add(iVecTabEntry.Value[0]);
                            mInterruptData.Add(iVecTabEntry.Value[1]);

                            if (iVecC == 13)
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    mInterruptData.Add("FF");
                                }
                            }
                            iVecC++;
                        }
                    }

                    // For example, 3000 application bytes and 15 vector pairs give "3015 bytes
                    // parsed".
                    label_Information.Text = string.Format("{0} bytes parsed. Click PROGRAM to upload firmware image", dataBytes);
                    // Keeps the text after the last backslash, so C:\fw\app.txt shows app.txt. A
                    // path without a backslash is shown whole, because LastIndexOf returns -1 and
                    // nothing is removed.
                    label_FileName.Text = _filePath.Remove(0, _filePath.LastIndexOf('\\') + 1);
                    return true;
                }
                else
                {
                    MessageBoxHelper.ShowError("The file could not be parsed:\n\nIncorrect file format, must be ti- txt");
                }
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError("The file could not be parsed:\n\n" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// CRC-16 with polynomial 0x1021 and initial value 0xFFFF, processed MSB first with no
        /// reflection and no final XOR, which are the CCITT-FALSE parameters. It covers only the
        /// payload, bytes 2 to length-3, so the start and length bytes are excluded. The result is
        /// written little-endian into the last two bytes.
        /// </summary>
        private void CRCCalc(ref byte[] frame)
        {
            UInt16 genPoly = 0x1021;
            UInt16 crcWord = 0xFFFF;

            for (int i = 2; i < frame.Length - 2; i++)
            {
                // Each byte is XORed into the high half and then shifted out one bit at a time;
                // the polynomial is applied whenever the bit shifted out of the top is 1.
                crcWord = (ushort)(crcWord ^ (frame[i] << 8));

                for (int j = 0; j < 8; j++)
                {
                    if ((crcWord & 0x8000) != 0)
                        crcWord = (UInt16)((crcWord << 1) ^ genPoly);
                    else
                        crcWord = (UInt16)(crcWord << 1);
                }
            }

            frame[frame.Length - 2] = (byte)crcWord;
            frame[frame.Length - 1] = (byte)(crcWord >> 8);
        }

        /// <summary>
        /// Streams one list as data-block frames, each needing a zero-byte acknowledgement; the
        /// first missing or wrong reply returns false. Cancellation is checked before each block,
        /// so a block already sent always finishes.
        /// </summary>
        private async Task<bool> SendFirmwareDataAsync(ushort startAddress, List<string> data, IProgress<int> progress, CancellationToken cancellationToken)
        {
            ushort address = startAddress;

            int maxDataLength = GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap ? 16 : 8;

            // Convert data list to queue
            Queue<string> dataQueue = new Queue<string>();
            foreach (string dataByte in data)
                dataQueue.Enqueue(dataByte);

            while (dataQueue.Count > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // For example, 20 bytes from 0xC000 over USB go as 16 bytes at 0xC000, then 4 at
                // 0xC010. Over BLE they go as 8, 8 and 4 bytes at 0xC000, 0xC008 and 0xC010.
                int dataLength = dataQueue.Count > maxDataLength ? maxDataLength : dataQueue.Count;

                byte[] payload = new byte[4 + dataLength];

                payload[0] = RX_DATA_BLOCK_COMMAND;
                // The address is little-endian, and the fourth payload byte is always 0.
                payload[1] = (byte)address;
                payload[2] = (byte)(address >> 8);
                payload[3] = 0;

                for (int i = 0; i < dataLength; i++)
                {
                    // Entries were already filtered to hex digits by ParseTextFile.
                    payload[i + 4] = Convert.ToByte(dataQueue.Dequeue(), 16);

                    // Progress is per mille of TotalBytesToSend and is reported only when the
                    // value changes. For example, with 3064 entries, byte 3 gives 0 and byte 4
                    // gives 4000/3064 = 1.
                    int permilleComplete = (++mBytesSent * 1000) / TotalBytesToSend;
                    if (permilleComplete != mPerMilleComplete)
                    {
                        mPerMilleComplete = permilleComplete;
                        progress.Report(permilleComplete); // This uses a SynchronizationContext to post changes to the UI thread
                    }
                }

                byte[] frame = BuildFrame(payload);
                // The address advances by the data length and wraps as a ushort.
                address += (ushort)dataLength;

                byte[] expectedResponse = new byte[1];

                byte[] response = await SendFrameAsync(frame, expectedResponse.Length, expectedResponse);
                if (!ByteMatch(response, expectedResponse))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Frame layout: 0x80, payload length, payload, CRC low, CRC high. For example, the erase
        /// payload {0x15} gives a 5-byte frame 80 01 15 followed by the two CRC bytes. The (byte)
        /// length cast keeps only 8 bits; the largest payload used here is 4 + 16 = 20.
        /// </summary>
        private byte[] BuildFrame(byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 4];

            frame[0] = 0x80;    // Start byte
            frame[1] = (byte)payload.Length; // Length

            payload.CopyTo(frame, 2); // Payload

            CRCCalc(ref frame);

            return frame;            
        }

        /// <summary>
        /// Dispatches by the current interface. For any interface not listed, nothing is sent and
        /// null is returned. When an expected reply is given but not matched, the error box is
        /// shown here, so callers only return false.
        /// </summary>
        private async Task<byte[]> SendFrameAsync(byte[] frame, int responseLength, byte[] expectedResponse = null, int timeoutMs = 0)
        {
            byte[] response = null;
            // Send/Receive Async
            switch (GlobalConfig.ConnectionInterface)
            {
                case ConnectionType.WindowsBle:
                    {
                        response = await SendFrameViaWindowsBleAsync(frame, responseLength, timeoutMs, expectedResponse);
                        break;
                    }
                case ConnectionType.DongleBle:
                    {
                        response = await SendFrameViaBleDongleAsync(frame, responseLength, timeoutMs, expectedResponse);
                        break;
                    }
                case ConnectionType.UsbEndcap:
                    {
                        response = SendFrameViaUsb(frame, responseLength, timeoutMs, expectedResponse);
                        break;
                    }
            }

            if (expectedResponse != null && !ByteMatch(response, expectedResponse))
                MessageBoxHelper.ShowError("Connection Lost.\n\nPlease try again.");
            return response;
        }

        /// <summary>
        /// Sends once, since numberOfAttempts is 1, and waits for responseLength bytes. Any
        /// exception is printed to debug output and ends the attempt with whatever reply was held.
        /// The wait time is recorded even when the reply is null.
        /// </summary>
        private async Task<byte[]> SendFrameViaWindowsBleAsync(byte[] frame, int responseLength, int timeoutMs = 0, byte[] expectedResponse = null)
        {
            int numberOfAttempts = 1;
            int attemptNbr = 0;
            Stopwatch sw = new Stopwatch();
            byte[] response = null;

            while (numberOfAttempts-- > 0)
            {
                try
                {
                    attemptNbr++;

                    await WindowsBleConnector.SendDataAsync(frame);
                    ReportSentDataToUI(frame);

                    if (responseLength == 0)
                    {
                        break;
                    }

                    sw.Restart();

                    response = await WindowsBleConnector.GetBytesAsync(responseLength, timeoutMs);

                    sw.Stop();

                    mResponseTimes.Add(sw.ElapsedMilliseconds);

                    if (response == null)
                    {
                        ReportMessageToUI(string.Format("Timeout: {0}ms\n", sw.ElapsedMilliseconds));
                    }
                    else
                    {
                        ReportReceivedDataToUI(response, sw.ElapsedMilliseconds);

                        // With no expected reply, a reply of the requested length is accepted as
                        // it is.
                        if (response.Length == responseLength && expectedResponse == null)
                        {
                            break;
                        }

                        if (ByteMatch(response, expectedResponse))
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.Message);

                    break;
                }
            }

            mResponseAttempts.Add(attemptNbr);

            return response;
        }

        /// <summary>
        /// Same flow as SendFrameViaWindowsBleAsync, but through BleDongleHelper.
        /// </summary>
        private async Task<byte[]> SendFrameViaBleDongleAsync(byte[] frame, int responseLength, int timeoutMs = 0, byte[] expectedResponse = null)
        {
            int numberOfAttempts = 1;
            int attemptNbr = 0;
            Stopwatch sw = new Stopwatch();
            byte[] response = null;

            while (numberOfAttempts-- > 0)
            {
                try
                {
                    attemptNbr++;

                    await BleDongleHelper.WriteDataAsync(frame);
                    ReportSentDataToUI(frame);

                    if (responseLength == 0)
                    {
                        break;
                    }

                    sw.Restart();

                    response = await BleDongleHelper.GetBytesAsync(responseLength, timeoutMs);

                    sw.Stop();

                    mResponseTimes.Add(sw.ElapsedMilliseconds);

                    if (response == null)
                    {
                        ReportMessageToUI(string.Format("Timeout: {0}ms\n", sw.ElapsedMilliseconds));
                    }
                    else
                    {
                        ReportReceivedDataToUI(response, sw.ElapsedMilliseconds);

                        if (response.Length == responseLength && expectedResponse == null)
                        {
                            break;
                        }

                        if (ByteMatch(response, expectedResponse))
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.Message);

                    break;
                }
            }

            mResponseAttempts.Add(attemptNbr);

            return response;
        }

        /// <summary>
        /// Synchronous, so it runs on the calling thread, which during an upload is the thread-pool
        /// thread from UploadFirmwareImageAsync. A timeout of 0 becomes 100 ms, and ReadTimeout
        /// applies to each byte read rather than to the whole reply.
        /// </summary>
        private byte[] SendFrameViaUsb(byte[] frame, int responseLength, int timeoutMs = 0, byte[] expectedResponse = null)
        {
            if (timeoutMs == 0)
                timeoutMs = 100;

            _serialPort.ReadTimeout = timeoutMs;

            List<byte> response = new List<byte>();
            int numberOfAttempts = 1;
            int attemptNbr = 0;
            Stopwatch sw = new Stopwatch();
            while (numberOfAttempts-- > 0)
            {
                try
                {
                    attemptNbr++;

                    // Input is discarded before writing, so only bytes arriving after this frame
                    // are taken as its reply.
                    _serialPort.DiscardInBuffer();
                    _serialPort.Write(frame, 0, frame.Length);

                    ReportSentDataToUI(frame);

                    if (responseLength == 0)
                    {
                        break;
                    }

                    sw.Restart();

                    // Reads byte by byte, and a timeout keeps the bytes already read, so a partial
                    // reply is returned rather than null. For example, if 3 of 16 version bytes
                    // arrive and then nothing comes for 500 ms, the 3 bytes are returned.
                    for (int i = 0; i < responseLength; i++)
                    {
                        response.Add((byte)_serialPort.ReadByte());
                    }

                    sw.Stop();
                    mResponseTimes.Add(sw.ElapsedMilliseconds);

                    ReportReceivedDataToUI(response.ToArray(), sw.ElapsedMilliseconds);

                    if (response.Count == responseLength && expectedResponse == null)
                    {
                        break;
                    }

                    if (ByteMatch(response.ToArray(), expectedResponse))
                    {
                        break;
                    }
                }
                catch (TimeoutException) 
                {
                    // Timeouts are logged but, unlike on the BLE paths, not added to
                    // mResponseTimes.
                    ReportMessageToUI(string.Format("Timeout: {0}ms\n", sw.ElapsedMilliseconds));
                }
                catch (Exception ex)
                {
                    Debug.Print(ex.Message);

                    break;
                }
            }

            mResponseAttempts.Add(attemptNbr);

            // An empty list becomes null, so callers treat a missing reply the same way on every
            // link.
            return response.Count > 0 ? response.ToArray() : null;
        }

        #endregion
    }
}
