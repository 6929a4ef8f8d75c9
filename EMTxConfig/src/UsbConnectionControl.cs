using HelperLibrary;
using HelperLibrary.EventArg;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EMTxConfig
{
    public class UsbConnectionControl : UserControl
    {
        /// <summary>
        /// Status colours come from the main form so that every connection view looks the same.
        /// </summary>
        private static readonly Color mNegativeColor = EMTxConfigForm.NegativeBackgroundColor;
        private static readonly Color mPositiveColor = EMTxConfigForm.PositiveColor;

        #region Designer variables
        private Label label_Information;
        private Label label_COMPortStatus;
        private Button button_ComPortOpenClose;
        private ComboBox comboBox_ComPortSelect;
        private Label label4;
        private Label label2;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region UsbConnectionControl
        public UsbConnectionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region On Callback Functions
        /// <summary>
        /// Runs when PortOpened reports true. The combo box stays disabled from the button click,
        /// so the port cannot be changed while it is open.
        /// </summary>
        private void OnComPortConnected()
        {
            // Ensure the COM port has opened, give it a moment
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Blocks the calling thread for about 250 ms, polling every 10 ms, before the UI shows
            // the port as open.
            while (stopWatch.ElapsedMilliseconds < 250)
            {
                System.Threading.Thread.Sleep(10);
            }

            // Update the button text to allow the com port to be closed
            button_ComPortOpenClose.Text = "Close COM Port";
            button_ComPortOpenClose.Enabled = true;
            label_Information.Text = "Press RESET button on USB endcap to connect to EMTx";
            label_COMPortStatus.BackColor = mPositiveColor;
            label_COMPortStatus.Text = "COM Port Open";

            // Save the COM port and connection interface in the settings to be used again by the application
            EMTxConfig.Properties.Settings.Default.PreviousComPort = SerialPortHelper.ConnectedPortShortName;
            EMTxConfig.Properties.Settings.Default.PreviousConnectionInterface = "USB Endcap";
            // Saves the settings at once, so the choice survives a crash or a forced exit.
            EMTxConfig.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Runs when PortOpened reports false. It also re-enables the combo box, so a new port can
        /// be chosen.
        /// </summary>
        private void OnComPortDisconnected()
        {
            //Ensure the COM port has closed, give it a moment
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            while (stopWatch.ElapsedMilliseconds < 250)
            {
                System.Threading.Thread.Sleep(10);
            }

            // Reset the text fields
            comboBox_ComPortSelect.Enabled = true;
            button_ComPortOpenClose.Text = "Open COM Port";
            button_ComPortOpenClose.Enabled = true;
            label_Information.Text = "";
            label_COMPortStatus.BackColor = mNegativeColor;
            label_COMPortStatus.Text = "COM Port Closed";
        }

        /// <summary>
        /// Scans the serial ports and populates the combo box
        /// </summary>
        /// <returns></returns>
        public async Task GetComPorts()
        {
            // If there is a serial connection, do nothing
            if (SerialPortHelper.SerialPort.IsOpen)
                return;

            // Clear the combo box items
            comboBox_ComPortSelect.Items.Clear();
            // Clears the selection as well as the items, so no old index points into the new list.
            comboBox_ComPortSelect.SelectedIndex = -1;

            // Try getting the long names of the available ports
            try
            {
                // Asyncronously get the ports
                List<string> portNames = await SerialPortHelper.GetLongPortNames(null);

                // If none are available, throw an exception
                if (portNames.Count == 0)
                    throw new ArgumentNullException();

                label_Information.Text = "";
                // Cleared again, as a scan started meanwhile may have added its ports.
                comboBox_ComPortSelect.Items.Clear();
                comboBox_ComPortSelect.Items.AddRange(portNames.ToArray());
            }
            catch
            {
                label_Information.Text = "No COM Ports Found";
                return;
            }

            // Set previously selected port as default, if there are COM ports available
            if (comboBox_ComPortSelect.Items.Count > 0)
            {
                // Get the previously used port
                String previousPortUsed = EMTxConfig.Properties.Settings.Default.PreviousComPort;

                // Set default index
                Int32 index = 0;

                // Go through the list to find the previous port
                foreach (Object item in comboBox_ComPortSelect.Items)
                {
                    // The port name must match the saved one exactly, so COM1 does not pick COM10.
                    // If nothing matches, index stays 0 and the first port is selected.
                    if (SerialPortHelper.GetShortNameFromLongName(item.ToString()) == previousPortUsed)
                    {
                        index = comboBox_ComPortSelect.Items.IndexOf(item);
                    }
                }

                comboBox_ComPortSelect.SelectedIndex = index;
            }
        }

        #endregion

        /// <summary>
        /// Call this before the control goes away, so the serial port is not left open.
        /// </summary>
        public void TerminateInterface()
        {
            // Close the port if it is open
            if (SerialPortHelper.PortIsOpen)
                SerialPortHelper.ClosePort();
        }

        #region Form Events

        private async void UsbConnectionControl_Load(object sender, System.EventArgs e)
        {
            // Set Com Port Status label appearance
            label_COMPortStatus.BackColor = mNegativeColor;
            label_COMPortStatus.ForeColor = Color.White;

            // Set the first information line
            label_Information.Text = "";

            // Set COM Port Status label as closed
            label_COMPortStatus.Text = "COM Port Closed";

            // Subscribe to serial port events
            SerialPortHelperMessageProvider.PortOpened += new EventHandler<BoolEventArgs>(SerialPortHelper_PortOpened);

            // Populate Com Port drop-down menu
            await GetComPorts();
        }

        /// <summary>
        /// Both controls are disabled first. On a successful open or close they stay disabled until
        /// PortOpened fires and the handlers re-enable the button. They are only re-enabled here
        /// directly on a validation or open failure.
        /// </summary>
        private void Button_ComPortOpenClose_Click(object sender, System.EventArgs e)
        {
            // Disable the combo box and button while refreshing
            comboBox_ComPortSelect.Enabled = false;
            button_ComPortOpenClose.Enabled = false;

            // If the port is closed
            if (!SerialPortHelper.PortIsOpen)
            {
                // Check if its selected
                if (comboBox_ComPortSelect.SelectedIndex == -1)
                {
                    // Give info message
                    label_Information.Text = "Please select a COM Port from the drop-down";

                    // Reset the combo box and exit
                    comboBox_ComPortSelect.Enabled = true;
                    button_ComPortOpenClose.Enabled = true;
                    return;
                }
                else
                {
                    // Get the port name as a string
                    String portName = comboBox_ComPortSelect.Text;

                    // Try to open the port
                    if (!SerialPortHelper.OpenPort(portName))
                    {
                        label_Information.Text = "Please select a valid COM Port";
                        // Reset the combo box and exit
                        comboBox_ComPortSelect.Enabled = true;
                        button_ComPortOpenClose.Enabled = true;
                        return;
                    }
                }
            }
            else    // The port is already open
            {
                // Close the port
                if (!SerialPortHelper.ClosePort())
                {
                    // If the port cannot be closed, its state is unknown, so the application exits
                    // instead of carrying on.
                    MessageBoxHelper.ShowError("COM Port Crashed\n\nPlease restart EMTx Config application.");
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// The port list is scanned again on every click, so adapters plugged in later show up.
        /// GetComPorts does nothing while a port is open.
        /// </summary>
        private async void ComboBox_ComPortSelect_Click(object sender, EventArgs e)
        {
            await GetComPorts();
        }

        #endregion

        #region Serial Port Events

        /// <summary>
        /// Controls notification of serial port being opend/closed.
        /// </summary>
        /// <param name="e"></param>
        private void SerialPortHelper_PortOpened(object sender, BoolEventArgs e)
        {
            // A true value means the port opened and a false value means it closed. Both branches
            // update the UI.
            if (e.Value)
            {
                OnComPortConnected();
            }
            else
            {
                OnComPortDisconnected();
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The event is static, so a disposed control would otherwise stay subscribed.
            SerialPortHelperMessageProvider.PortOpened -= SerialPortHelper_PortOpened;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Information = new System.Windows.Forms.Label();
            this.label_COMPortStatus = new System.Windows.Forms.Label();
            this.button_ComPortOpenClose = new System.Windows.Forms.Button();
            this.comboBox_ComPortSelect = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_Information
            // 
            this.label_Information.AutoSize = true;
            this.label_Information.Location = new System.Drawing.Point(60, 149);
            this.label_Information.Margin = new System.Windows.Forms.Padding(1);
            this.label_Information.Name = "label_Information";
            this.label_Information.Size = new System.Drawing.Size(59, 13);
            this.label_Information.TabIndex = 15;
            this.label_Information.Text = "Information";
            this.label_Information.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_COMPortStatus
            // 
            this.label_COMPortStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_COMPortStatus.Location = new System.Drawing.Point(259, 109);
            this.label_COMPortStatus.Margin = new System.Windows.Forms.Padding(0);
            this.label_COMPortStatus.Name = "label_COMPortStatus";
            this.label_COMPortStatus.Size = new System.Drawing.Size(170, 25);
            this.label_COMPortStatus.TabIndex = 16;
            this.label_COMPortStatus.Text = "COM Port Status Ind";
            this.label_COMPortStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_ComPortOpenClose
            // 
            this.button_ComPortOpenClose.Location = new System.Drawing.Point(63, 108);
            this.button_ComPortOpenClose.Margin = new System.Windows.Forms.Padding(0);
            this.button_ComPortOpenClose.Name = "button_ComPortOpenClose";
            this.button_ComPortOpenClose.Size = new System.Drawing.Size(170, 27);
            this.button_ComPortOpenClose.TabIndex = 2;
            this.button_ComPortOpenClose.TabStop = false;
            this.button_ComPortOpenClose.Text = "Open COM Port";
            this.button_ComPortOpenClose.UseVisualStyleBackColor = true;
            this.button_ComPortOpenClose.Click += new System.EventHandler(this.Button_ComPortOpenClose_Click);
            // 
            // comboBox_ComPortSelect
            // 
            this.comboBox_ComPortSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ComPortSelect.FormattingEnabled = true;
            this.comboBox_ComPortSelect.Location = new System.Drawing.Point(63, 73);
            this.comboBox_ComPortSelect.Margin = new System.Windows.Forms.Padding(0);
            this.comboBox_ComPortSelect.Name = "comboBox_ComPortSelect";
            this.comboBox_ComPortSelect.Size = new System.Drawing.Size(366, 21);
            this.comboBox_ComPortSelect.TabIndex = 5;
            this.comboBox_ComPortSelect.TabStop = false;
            this.comboBox_ComPortSelect.Click += new System.EventHandler(this.ComboBox_ComPortSelect_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(60, 51);
            this.label4.Margin = new System.Windows.Forms.Padding(1);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Select COM Port:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(60, 25);
            this.label2.Margin = new System.Windows.Forms.Padding(1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(319, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Ensure USB endcap fitted to EMTx and connected via USB cable";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UsbConnectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_COMPortStatus);
            this.Controls.Add(this.label_Information);
            this.Controls.Add(this.comboBox_ComPortSelect);
            this.Controls.Add(this.button_ComPortOpenClose);
            this.Controls.Add(this.label4);
            this.Name = "UsbConnectionControl";
            this.Size = new System.Drawing.Size(497, 200);
            this.Load += new System.EventHandler(this.UsbConnectionControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
