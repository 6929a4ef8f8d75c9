/*
 * Holds the static settings and shared state of the main configuration form: title and icon path,
 * window sizes for each view, access passwords, a device name filter, a palette drawn from the
 * NorleRo brand colors, and single instances of a timer, serial helper, tool-tip and folder
 * dialog. Every field is static, so all instances of the form share one copy for the life of the
 * process. UsbConnectionControl reads PositiveColor and NegativeBackgroundColor from here to color
 * its port status label.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using ZenriNix;
using static System.IO.Path;
using EMTxConfig.Branding;
using HelperLibrary;


namespace EMTxConfig
{
    public partial class EMTxConfigForm : Form
    {
        #region Private Members
        private static readonly String AppTitle = "EMTx CONFIG_3001_D03";
        /// <summary>
        /// Resolves against the executable's folder, not the working directory, so the icon is
        /// found wherever the app is launched from.
        /// </summary>
        public static readonly String AppIconFile = Combine(Application.StartupPath, @"Resources\IK_Rallato_Logo.ico");

        /// <summary>
        /// Height is fixed while width widens by view: 545 standard, 790 advanced, 1157 debug.
        /// </summary>
        private static readonly int _FormHeight = 860;
        private static readonly int _StandardFormWidth = 545;
        private static readonly int _AdvancedSettingFormWidth = 790;
        private static readonly int _DebugModeFormWidth = 1157;

        private static readonly String _AdvancedPassword = "ADV";
        private static readonly String _ManufacturePassword = "MNF";
        private static readonly String _DebugPassword = "DBG";

        private static readonly List<String> _BleDeviceFilter = new List<String>(new String[] {"emtx", "rn4871"});

        /// <summary>
        /// Tick interval in milliseconds for the heartbeat timer; System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, so handlers that touch controls must marshal to the UI
        /// thread.
        /// </summary>
        private static readonly int _HeartbeatTimerInterval = 250;
        #endregion

        #region Public Colors
        private static readonly Color BrandDarkBackground = NorleRo.Main.GreyDark;
        private static readonly Color BrandSecondary = NorleRo.Secondary.GreyMedium;
        private static readonly Color BrandLightBackground = NorleRo.Secondary.Background;
        public static readonly Color PositiveColor = Color.Green;
        public static readonly Color NegativeBackgroundColor = Color.Red;
        public static readonly Color NegativeForegroundColor = NorleRo.Accent.Blue;
        public static readonly Color InfoColor = BrandLightBackground;
        public static readonly Color ColorRate1 = Color.Blue; // Set-Point 1
        public static readonly Color ColorRate2 = Color.Red; // Set-Point 2
        #endregion

        #region Private variables
        private static bool mSubscribedToUsbEndcapAsyncDataReceived = false;
        private static bool mSubscribedToBleDongleAsyncDataReceived = false;
        private static bool mSubscribedToWindowsBleAsyncDataReceived = false;
        /// <summary>
        /// Created signaled, so a WaitOne on it returns at once until Reset is called.
        /// </summary>
        private static readonly EventWaitHandle mWaitHandle = new ManualResetEvent(true);
        private static string mLatestDebugMessage = "";
        private static bool mFormClosing = false;
        private static bool mFormReadyToClose = false;
        private static readonly NotifyIcon mNotification = new NotifyIcon();
        private static AccessLevel mCurrentAccessLevel = AccessLevel.Customer;

        // Timer for the heartbeat function
        private static readonly System.Timers.Timer mHeartbeatTimer = new System.Timers.Timer(_HeartbeatTimerInterval);

        // Instance of the folder browser dialog box
        private static readonly FolderBrowserDialog mFolderBrowserDialog = new FolderBrowserDialog();

        // Instance of the serial port helper
        private static readonly SerialPortHelper mSerialPortHelper = new SerialPortHelper();

        // Instance of the tool-tip object
        private static readonly ToolTip mToolTip = new ToolTip();

        private static readonly List<ComboBox> mComboBoxList = new List<ComboBox>();
        private static readonly List<CheckBox> mCheckBoxList = new List<CheckBox>();
        private static readonly List<Label> mLabelList = new List<Label>();
        #endregion

        /// <summary>
        /// Win32 WM_SETREDRAW message id, sent to a window to suspend or resume its repainting.
        /// </summary>
        private static readonly int WM_SETREDRAW = 11;
    }
}
