namespace EMTxConfig
{
    partial class EMTxConfigForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chart_PulseScheme1_ChartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series chart_PulseScheme1_Series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chart_PulseScheme2_ChartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series chart_PulseScheme2_Series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.tableLayoutPanel_MainView = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_AppBanner = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox_AppBanner = new System.Windows.Forms.PictureBox();
            this.label_AppBanner = new System.Windows.Forms.Label();
            this.tableLayoutPanel_MainButtons = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox_ConfigModeButton = new System.Windows.Forms.PictureBox();
            this.label_ConfigModeButton = new System.Windows.Forms.Label();
            this.pictureBox_FirmwareModeButton = new System.Windows.Forms.PictureBox();
            this.label_FirmwareModeButton = new System.Windows.Forms.Label();
            this.pictureBox_ScreenCaptureButton = new System.Windows.Forms.PictureBox();
            this.pictureBox_ScreenCaptureFolderButton = new System.Windows.Forms.PictureBox();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel_ConnectionBanner = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox_ConnectionBannerLeft = new System.Windows.Forms.PictureBox();
            this.label_ConnectionBanner = new System.Windows.Forms.Label();
            this.pictureBox_ConnectionBannerRight = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel_ConfigBanner = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox_ConfigBannerLeft = new System.Windows.Forms.PictureBox();
            this.label_ConfigBanner = new System.Windows.Forms.Label();
            this.pictureBox_ConfigBannerRight = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel_FirmwareBanner = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox_FirmwareBannerLeft = new System.Windows.Forms.PictureBox();
            this.label_FirmwareBanner = new System.Windows.Forms.Label();
            this.pictureBox_FirmwareBannerRight = new System.Windows.Forms.PictureBox();
            this.tabControl_CommsInterface = new System.Windows.Forms.TabControl();
            this.tabPage_WindowsBLE = new System.Windows.Forms.TabPage();
            this.bleWindowsConnectionControl = new EMTxConfig.BleWindowsConnectionControl();
            this.tabPage_DongleBLE = new System.Windows.Forms.TabPage();
            this.bleDongleConnectionControl = new EMTxConfig.BleDongleConnectionControl();
            this.tabPage_UsbEndcap = new System.Windows.Forms.TabPage();
            this.usbConnectionControl = new EMTxConfig.UsbConnectionControl();
            this.tableLayoutPanel_ConfigPanel = new System.Windows.Forms.TableLayoutPanel();
            this.firmwareUploadControl = new EMTxConfig.FirmwareUploadControl();
            this.groupBox_Details = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_Details = new System.Windows.Forms.TableLayoutPanel();
            this.label_1 = new System.Windows.Forms.Label();
            this.label_ModelNo = new System.Windows.Forms.Label();
            this.label_SerialNoLabel = new System.Windows.Forms.Label();
            this.label_SerialNo = new System.Windows.Forms.Label();
            this.label_3 = new System.Windows.Forms.Label();
            this.label_FirmwareVersion = new System.Windows.Forms.Label();
            this.label_ConfigValueLabel = new System.Windows.Forms.Label();
            this.label_ConfigValue = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label_BootloaderVersion = new System.Windows.Forms.Label();
            this.groupBox_PowerSetting = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_PowerSetting = new System.Windows.Forms.TableLayoutPanel();
            this.label17 = new System.Windows.Forms.Label();
            this.comboBox_PowerMode = new System.Windows.Forms.ComboBox();
            this.label_Min = new System.Windows.Forms.Label();
            this.trackBar_OutputPowerSetting = new System.Windows.Forms.TrackBar();
            this.label_Max = new System.Windows.Forms.Label();
            this.label_PowerPercentage = new System.Windows.Forms.Label();
            this.label_BatteryLifeLabel = new System.Windows.Forms.Label();
            this.label_BatteryLifeRate1 = new System.Windows.Forms.Label();
            this.label_BatteryLifeRate2 = new System.Windows.Forms.Label();
            this.label_RangeLabel = new System.Windows.Forms.Label();
            this.label_Range = new System.Windows.Forms.Label();
            this.groupBox_PulseSettings = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_PulseSettings = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBox_Frequency = new System.Windows.Forms.ComboBox();
            this.checkBox_EnableDualRate = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label_Rate1 = new System.Windows.Forms.Label();
            this.label_Rate2 = new System.Windows.Forms.Label();
            this.label_PulseRate1 = new System.Windows.Forms.Label();
            this.comboBox_PulseRate1 = new System.Windows.Forms.ComboBox();
            this.comboBox_PulseRate2 = new System.Windows.Forms.ComboBox();
            this.label_RateUnits = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.comboBox_PulseLength1 = new System.Windows.Forms.ComboBox();
            this.comboBox_PulseLength2 = new System.Windows.Forms.ComboBox();
            this.label_LengthUnits = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label_ChartTime = new System.Windows.Forms.Label();
            this.button_ZoomIn = new System.Windows.Forms.Button();
            this.button_ZoomOut = new System.Windows.Forms.Button();
            this.panel_PulseSchemes = new System.Windows.Forms.Panel();
            this.chart_PulseScheme2 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.chart_PulseScheme1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.groupBox_ActivationMethods = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_ActivationMethods = new System.Windows.Forms.TableLayoutPanel();
            this.label35 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.checkBox_MechanicalPsEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_MechanicalPsLatching = new System.Windows.Forms.CheckBox();
            this.label23 = new System.Windows.Forms.Label();
            this.checkBox_DigitalPsEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_DigitalPsLatching = new System.Windows.Forms.CheckBox();
            this.label25 = new System.Windows.Forms.Label();
            this.checkBox_MagneticEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_MagneticLatching = new System.Windows.Forms.CheckBox();
            this.label29 = new System.Windows.Forms.Label();
            this.checkBox_SaltWaterEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_SaltWaterLatching = new System.Windows.Forms.CheckBox();
            this.label30 = new System.Windows.Forms.Label();
            this.checkBox_BwgpEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_BwgpLatching = new System.Windows.Forms.CheckBox();
            this.label31 = new System.Windows.Forms.Label();
            this.checkBox_DualRateEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_DualRateLatching = new System.Windows.Forms.CheckBox();
            this.label32 = new System.Windows.Forms.Label();
            this.checkBox_ArgfEnabled = new System.Windows.Forms.CheckBox();
            this.checkBox_ArgfLatching = new System.Windows.Forms.CheckBox();
            this.label34 = new System.Windows.Forms.Label();
            this.comboBox_DeviceTypes = new System.Windows.Forms.ComboBox();
            this.label33 = new System.Windows.Forms.Label();
            this.textBox_DpsActivationLevel = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel_ConfigButtons = new System.Windows.Forms.TableLayoutPanel();
            this.button_Sync = new System.Windows.Forms.Button();
            this.button_Disconnect = new System.Windows.Forms.Button();
            this.groupBox_AdvancedSettings = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel_AdvancedSettings = new System.Windows.Forms.TableLayoutPanel();
            this.label37 = new System.Windows.Forms.Label();
            this.comboBox_SwitchOnDelay = new System.Windows.Forms.ComboBox();
            this.label24 = new System.Windows.Forms.Label();
            this.comboBox_BatteryCutoff = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.comboBox_CurrentLimit = new System.Windows.Forms.ComboBox();
            this.label_PHystUpper0 = new System.Windows.Forms.Label();
            this.comboBox_PHystUpper0 = new System.Windows.Forms.ComboBox();
            this.label_PHystLower0 = new System.Windows.Forms.Label();
            this.comboBox_PHystLower0 = new System.Windows.Forms.ComboBox();
            this.label_PHystUpper1 = new System.Windows.Forms.Label();
            this.comboBox_PHystUpper1 = new System.Windows.Forms.ComboBox();
            this.label_PHystLower1 = new System.Windows.Forms.Label();
            this.comboBox_PHystLower1 = new System.Windows.Forms.ComboBox();
            this.label_PHystUpper2 = new System.Windows.Forms.Label();
            this.comboBox_PHystUpper2 = new System.Windows.Forms.ComboBox();
            this.label_PHystLower2 = new System.Windows.Forms.Label();
            this.comboBox_PHystLower2 = new System.Windows.Forms.ComboBox();
            this.label27 = new System.Windows.Forms.Label();
            this.comboBox_OnCycles1 = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.comboBox_OffTime1 = new System.Windows.Forms.ComboBox();
            this.label36 = new System.Windows.Forms.Label();
            this.comboBox_OnCycles2 = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.comboBox_OffTime2 = new System.Windows.Forms.ComboBox();
            this.button_ReadBatteryVoltage = new System.Windows.Forms.Button();
            this.textBox_VBatResult = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tableLayoutPanel_CheckBoxes = new System.Windows.Forms.TableLayoutPanel();
            this.label20 = new System.Windows.Forms.Label();
            this.checkBox_MechanicalPsFitted = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox_DigitalPsFitted = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox_MagneticFitted = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_SaltWaterFitted = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBox_BwgpFitted = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBox_DualRateFitted = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox_ArgfFitted = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox_DebugOutput = new System.Windows.Forms.GroupBox();
            this.textBox_DebugRxData = new System.Windows.Forms.TextBox();
            this.checkBox_EnableHeartbeatData = new System.Windows.Forms.CheckBox();
            this.button_ClearRxData = new System.Windows.Forms.Button();
            this.groupBox_LegacyTxData = new System.Windows.Forms.GroupBox();
            this.textBox_LegacyTxData = new System.Windows.Forms.TextBox();
            this.button_LegacyTxSend = new System.Windows.Forms.Button();
            this.groupBox_ModbusTxData = new System.Windows.Forms.GroupBox();
            this.label59 = new System.Windows.Forms.Label();
            this.textBox_ModbusTxSlaveAddress = new System.Windows.Forms.TextBox();
            this.label58 = new System.Windows.Forms.Label();
            this.label62 = new System.Windows.Forms.Label();
            this.textBox_ModbusTxFunctionCode = new System.Windows.Forms.TextBox();
            this.label55 = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.textBox_ModbusTxAddress = new System.Windows.Forms.TextBox();
            this.label56 = new System.Windows.Forms.Label();
            this.label64 = new System.Windows.Forms.Label();
            this.textBox_ModbusTxQtyValue = new System.Windows.Forms.TextBox();
            this.button_ModbusTxSend = new System.Windows.Forms.Button();
            this.groupBox_AssignCustomValue = new System.Windows.Forms.GroupBox();
            this.comboBox_CustomNewValueProperty = new System.Windows.Forms.ComboBox();
            this.textBox_CustomNewValue = new System.Windows.Forms.TextBox();
            this.button_SetCustomNewValue = new System.Windows.Forms.Button();
            this.tableLayoutPanel_MainView.SuspendLayout();
            this.tableLayoutPanel_AppBanner.SuspendLayout();
            this.tableLayoutPanel_MainButtons.SuspendLayout();
            this.tableLayoutPanel_ConnectionBanner.SuspendLayout();
            this.tableLayoutPanel_ConfigBanner.SuspendLayout();
            this.tableLayoutPanel_FirmwareBanner.SuspendLayout();
            this.tabControl_CommsInterface.SuspendLayout();
            this.tabPage_WindowsBLE.SuspendLayout();
            this.tabPage_DongleBLE.SuspendLayout();
            this.tabPage_UsbEndcap.SuspendLayout();
            this.tableLayoutPanel_ConfigPanel.SuspendLayout();
            this.groupBox_Details.SuspendLayout();
            this.tableLayoutPanel_Details.SuspendLayout();
            this.groupBox_PowerSetting.SuspendLayout();
            this.tableLayoutPanel_PowerSetting.SuspendLayout();
            this.groupBox_PulseSettings.SuspendLayout();
            this.tableLayoutPanel_PulseSettings.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel_PulseSchemes.SuspendLayout();
            this.groupBox_ActivationMethods.SuspendLayout();
            this.tableLayoutPanel_ActivationMethods.SuspendLayout();
            this.tableLayoutPanel_ConfigButtons.SuspendLayout();
            this.groupBox_AdvancedSettings.SuspendLayout();
            this.tableLayoutPanel_AdvancedSettings.SuspendLayout();
            this.tableLayoutPanel_CheckBoxes.SuspendLayout();
            this.groupBox_DebugOutput.SuspendLayout();
            this.groupBox_LegacyTxData.SuspendLayout();
            this.groupBox_ModbusTxData.SuspendLayout();
            this.groupBox_AssignCustomValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_AppBanner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigModeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareModeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScreenCaptureButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScreenCaptureFolderButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConnectionBannerLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConnectionBannerRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigBannerLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigBannerRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareBannerLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareBannerRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_OutputPowerSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart_PulseScheme2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart_PulseScheme1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_MainView
            // 
            this.tableLayoutPanel_MainView.Controls.Add(this.tableLayoutPanel_AppBanner, 0, 0);
            this.tableLayoutPanel_MainView.Controls.Add(this.tableLayoutPanel_ConnectionBanner, 0, 1);
            this.tableLayoutPanel_MainView.Controls.Add(this.tableLayoutPanel_ConfigBanner, 0, 3);
            this.tableLayoutPanel_MainView.Controls.Add(this.tableLayoutPanel_FirmwareBanner, 0, 5);
            this.tableLayoutPanel_MainView.Controls.Add(this.tabControl_CommsInterface, 0, 2);
            this.tableLayoutPanel_MainView.Controls.Add(this.tableLayoutPanel_ConfigPanel, 0, 4);
            this.tableLayoutPanel_MainView.Controls.Add(this.firmwareUploadControl, 0, 6);
            this.tableLayoutPanel_MainView.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_MainView.Name = "tableLayoutPanel_MainView";
            this.tableLayoutPanel_MainView.Size = new System.Drawing.Size(529, 821);
            this.tableLayoutPanel_MainView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel_MainView.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_MainView.ColumnCount = 1;
            this.tableLayoutPanel_MainView.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_MainView.RowCount = 7;
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 691F));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel_MainView.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            // 
            // tableLayoutPanel_AppBanner
            // 
            this.tableLayoutPanel_AppBanner.Controls.Add(this.pictureBox_AppBanner, 0, 0);
            this.tableLayoutPanel_AppBanner.Controls.Add(this.label_AppBanner, 1, 0);
            this.tableLayoutPanel_AppBanner.Controls.Add(this.tableLayoutPanel_MainButtons, 2, 0);
            this.tableLayoutPanel_AppBanner.Controls.Add(this.textBox_Password, 3, 0);
            this.tableLayoutPanel_AppBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_AppBanner.Name = "tableLayoutPanel_AppBanner";
            this.tableLayoutPanel_AppBanner.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_AppBanner.ColumnCount = 4;
            this.tableLayoutPanel_AppBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel_AppBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_AppBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 210F));
            this.tableLayoutPanel_AppBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel_AppBanner.RowCount = 1;
            this.tableLayoutPanel_AppBanner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // pictureBox_AppBanner
            // 
            this.pictureBox_AppBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_AppBanner.Name = "pictureBox_AppBanner";
            this.pictureBox_AppBanner.Image = global::EMTxConfig.Properties.Resources.IK_Logo_White_512x315;
            this.pictureBox_AppBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_AppBanner.TabStop = false;
            // 
            // label_AppBanner
            // 
            this.label_AppBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_AppBanner.Name = "label_AppBanner";
            this.label_AppBanner.Text = "EMTx Config";
            this.label_AppBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_AppBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            // 
            // tableLayoutPanel_MainButtons
            // 
            this.tableLayoutPanel_MainButtons.Controls.Add(this.pictureBox_ConfigModeButton, 0, 0);
            this.tableLayoutPanel_MainButtons.Controls.Add(this.label_ConfigModeButton, 0, 1);
            this.tableLayoutPanel_MainButtons.Controls.Add(this.pictureBox_FirmwareModeButton, 1, 0);
            this.tableLayoutPanel_MainButtons.Controls.Add(this.label_FirmwareModeButton, 1, 1);
            this.tableLayoutPanel_MainButtons.Controls.Add(this.pictureBox_ScreenCaptureButton, 2, 0);
            this.tableLayoutPanel_MainButtons.SetRowSpan(this.pictureBox_ScreenCaptureButton, 2);
            this.tableLayoutPanel_MainButtons.Controls.Add(this.pictureBox_ScreenCaptureFolderButton, 3, 0);
            this.tableLayoutPanel_MainButtons.SetRowSpan(this.pictureBox_ScreenCaptureFolderButton, 2);
            this.tableLayoutPanel_MainButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_MainButtons.Name = "tableLayoutPanel_MainButtons";
            this.tableLayoutPanel_MainButtons.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_MainButtons.ColumnCount = 4;
            this.tableLayoutPanel_MainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_MainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_MainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_MainButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel_MainButtons.RowCount = 2;
            this.tableLayoutPanel_MainButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel_MainButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            // 
            // pictureBox_ConfigModeButton
            // 
            this.pictureBox_ConfigModeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ConfigModeButton.Name = "pictureBox_ConfigModeButton";
            this.pictureBox_ConfigModeButton.Image = global::EMTxConfig.Properties.Resources.ConfigIconWhite_512x512;
            this.pictureBox_ConfigModeButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ConfigModeButton.TabStop = false;
            this.pictureBox_ConfigModeButton.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ConfigModeButton.Click += new System.EventHandler(this.ConfigModeButton_Click);
            this.pictureBox_ConfigModeButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.pictureBox_ConfigModeButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // label_ConfigModeButton
            // 
            this.label_ConfigModeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ConfigModeButton.Name = "label_ConfigModeButton";
            this.label_ConfigModeButton.Text = "Config";
            this.label_ConfigModeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_ConfigModeButton.Margin = new System.Windows.Forms.Padding(0);
            this.label_ConfigModeButton.Click += new System.EventHandler(this.ConfigModeButton_Click);
            this.label_ConfigModeButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.label_ConfigModeButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // pictureBox_FirmwareModeButton
            // 
            this.pictureBox_FirmwareModeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_FirmwareModeButton.Name = "pictureBox_FirmwareModeButton";
            this.pictureBox_FirmwareModeButton.Image = global::EMTxConfig.Properties.Resources.FirmwareIconWhite_512x512;
            this.pictureBox_FirmwareModeButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_FirmwareModeButton.TabStop = false;
            this.pictureBox_FirmwareModeButton.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_FirmwareModeButton.Click += new System.EventHandler(this.FirmwareModeButton_Click);
            this.pictureBox_FirmwareModeButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.pictureBox_FirmwareModeButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // label_FirmwareModeButton
            // 
            this.label_FirmwareModeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_FirmwareModeButton.Name = "label_FirmwareModeButton";
            this.label_FirmwareModeButton.Text = "Firmware";
            this.label_FirmwareModeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_FirmwareModeButton.Margin = new System.Windows.Forms.Padding(0);
            this.label_FirmwareModeButton.Click += new System.EventHandler(this.FirmwareModeButton_Click);
            this.label_FirmwareModeButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.label_FirmwareModeButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // pictureBox_ScreenCaptureButton
            // 
            this.pictureBox_ScreenCaptureButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ScreenCaptureButton.Name = "pictureBox_ScreenCaptureButton";
            this.pictureBox_ScreenCaptureButton.Image = global::EMTxConfig.Properties.Resources.ScreenCaptureIconWhite_512x512;
            this.pictureBox_ScreenCaptureButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ScreenCaptureButton.TabStop = false;
            this.pictureBox_ScreenCaptureButton.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ScreenCaptureButton.Click += new System.EventHandler(this.Button_ScreenCapture_Click);
            this.pictureBox_ScreenCaptureButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.pictureBox_ScreenCaptureButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // pictureBox_ScreenCaptureFolderButton
            // 
            this.pictureBox_ScreenCaptureFolderButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ScreenCaptureFolderButton.Name = "pictureBox_ScreenCaptureFolderButton";
            this.pictureBox_ScreenCaptureFolderButton.Image = global::EMTxConfig.Properties.Resources.FolderIconWhite_512x512;
            this.pictureBox_ScreenCaptureFolderButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ScreenCaptureFolderButton.TabStop = false;
            this.pictureBox_ScreenCaptureFolderButton.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ScreenCaptureFolderButton.Click += new System.EventHandler(this.Button_ScreenCaptureFolderDialog_Click);
            this.pictureBox_ScreenCaptureFolderButton.MouseEnter += new System.EventHandler(this.Button_MouseEnter);
            this.pictureBox_ScreenCaptureFolderButton.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            // 
            // textBox_Password
            // 
            this.textBox_Password.Location = new System.Drawing.Point(3, 28);
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.Size = new System.Drawing.Size(44, 20);
            this.textBox_Password.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.textBox_Password.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_Password.ForeColor = System.Drawing.Color.White;
            this.textBox_Password.MaxLength = 3;
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox_Password.TextChanged += new System.EventHandler(this.TextBox_Password_TextChanged);
            // 
            // tableLayoutPanel_ConnectionBanner
            // 
            this.tableLayoutPanel_ConnectionBanner.Controls.Add(this.pictureBox_ConnectionBannerLeft, 0, 0);
            this.tableLayoutPanel_ConnectionBanner.Controls.Add(this.label_ConnectionBanner, 1, 0);
            this.tableLayoutPanel_ConnectionBanner.Controls.Add(this.pictureBox_ConnectionBannerRight, 2, 0);
            this.tableLayoutPanel_ConnectionBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ConnectionBanner.Name = "tableLayoutPanel_ConnectionBanner";
            this.tableLayoutPanel_ConnectionBanner.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_ConnectionBanner.ColumnCount = 3;
            this.tableLayoutPanel_ConnectionBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_ConnectionBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ConnectionBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_ConnectionBanner.RowCount = 1;
            this.tableLayoutPanel_ConnectionBanner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // pictureBox_ConnectionBannerLeft
            // 
            this.pictureBox_ConnectionBannerLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ConnectionBannerLeft.Name = "pictureBox_ConnectionBannerLeft";
            this.pictureBox_ConnectionBannerLeft.Image = global::EMTxConfig.Properties.Resources.ConnectIconWhite_512x512;
            this.pictureBox_ConnectionBannerLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ConnectionBannerLeft.TabStop = false;
            this.pictureBox_ConnectionBannerLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ConnectionBannerLeft.Click += new System.EventHandler(this.ConnectionBanner_Click);
            // 
            // label_ConnectionBanner
            // 
            this.label_ConnectionBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ConnectionBanner.Name = "label_ConnectionBanner";
            this.label_ConnectionBanner.Text = "Not Connected";
            this.label_ConnectionBanner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_ConnectionBanner.Margin = new System.Windows.Forms.Padding(0);
            this.label_ConnectionBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label_ConnectionBanner.Click += new System.EventHandler(this.ConnectionBanner_Click);
            // 
            // pictureBox_ConnectionBannerRight
            // 
            this.pictureBox_ConnectionBannerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ConnectionBannerRight.Name = "pictureBox_ConnectionBannerRight";
            this.pictureBox_ConnectionBannerRight.Image = global::EMTxConfig.Properties.Resources.ConnectIconWhite_512x512;
            this.pictureBox_ConnectionBannerRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ConnectionBannerRight.TabStop = false;
            this.pictureBox_ConnectionBannerRight.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ConnectionBannerRight.Click += new System.EventHandler(this.ConnectionBanner_Click);
            // 
            // tableLayoutPanel_ConfigBanner
            // 
            this.tableLayoutPanel_ConfigBanner.Controls.Add(this.pictureBox_ConfigBannerLeft, 0, 0);
            this.tableLayoutPanel_ConfigBanner.Controls.Add(this.label_ConfigBanner, 1, 0);
            this.tableLayoutPanel_ConfigBanner.Controls.Add(this.pictureBox_ConfigBannerRight, 2, 0);
            this.tableLayoutPanel_ConfigBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ConfigBanner.Name = "tableLayoutPanel_ConfigBanner";
            this.tableLayoutPanel_ConfigBanner.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_ConfigBanner.ColumnCount = 3;
            this.tableLayoutPanel_ConfigBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_ConfigBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ConfigBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_ConfigBanner.RowCount = 1;
            this.tableLayoutPanel_ConfigBanner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ConfigBanner.Visible = false;
            // 
            // pictureBox_ConfigBannerLeft
            // 
            this.pictureBox_ConfigBannerLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ConfigBannerLeft.Name = "pictureBox_ConfigBannerLeft";
            this.pictureBox_ConfigBannerLeft.Image = global::EMTxConfig.Properties.Resources.ConfigIconWhite_512x512;
            this.pictureBox_ConfigBannerLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ConfigBannerLeft.TabStop = false;
            this.pictureBox_ConfigBannerLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ConfigBannerLeft.Click += new System.EventHandler(this.ConfigBanner_Click);
            // 
            // label_ConfigBanner
            // 
            this.label_ConfigBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ConfigBanner.Name = "label_ConfigBanner";
            this.label_ConfigBanner.Text = "Configuration";
            this.label_ConfigBanner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_ConfigBanner.Margin = new System.Windows.Forms.Padding(0);
            this.label_ConfigBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label_ConfigBanner.Click += new System.EventHandler(this.ConfigBanner_Click);
            // 
            // pictureBox_ConfigBannerRight
            // 
            this.pictureBox_ConfigBannerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_ConfigBannerRight.Name = "pictureBox_ConfigBannerRight";
            this.pictureBox_ConfigBannerRight.Image = global::EMTxConfig.Properties.Resources.ConfigIconWhite_512x512;
            this.pictureBox_ConfigBannerRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_ConfigBannerRight.TabStop = false;
            this.pictureBox_ConfigBannerRight.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_ConfigBannerRight.Click += new System.EventHandler(this.ConfigBanner_Click);
            // 
            // tableLayoutPanel_FirmwareBanner
            // 
            this.tableLayoutPanel_FirmwareBanner.Controls.Add(this.pictureBox_FirmwareBannerLeft, 0, 0);
            this.tableLayoutPanel_FirmwareBanner.Controls.Add(this.label_FirmwareBanner, 1, 0);
            this.tableLayoutPanel_FirmwareBanner.Controls.Add(this.pictureBox_FirmwareBannerRight, 2, 0);
            this.tableLayoutPanel_FirmwareBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_FirmwareBanner.Name = "tableLayoutPanel_FirmwareBanner";
            this.tableLayoutPanel_FirmwareBanner.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_FirmwareBanner.ColumnCount = 3;
            this.tableLayoutPanel_FirmwareBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_FirmwareBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_FirmwareBanner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_FirmwareBanner.RowCount = 1;
            this.tableLayoutPanel_FirmwareBanner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_FirmwareBanner.Visible = false;
            // 
            // pictureBox_FirmwareBannerLeft
            // 
            this.pictureBox_FirmwareBannerLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_FirmwareBannerLeft.Name = "pictureBox_FirmwareBannerLeft";
            this.pictureBox_FirmwareBannerLeft.Image = global::EMTxConfig.Properties.Resources.FirmwareIconWhite_512x512;
            this.pictureBox_FirmwareBannerLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_FirmwareBannerLeft.TabStop = false;
            this.pictureBox_FirmwareBannerLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_FirmwareBannerLeft.Click += new System.EventHandler(this.FirmwareBanner_Click);
            // 
            // label_FirmwareBanner
            // 
            this.label_FirmwareBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_FirmwareBanner.Name = "label_FirmwareBanner";
            this.label_FirmwareBanner.Text = "Firmware Update";
            this.label_FirmwareBanner.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_FirmwareBanner.Margin = new System.Windows.Forms.Padding(0);
            this.label_FirmwareBanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label_FirmwareBanner.Click += new System.EventHandler(this.FirmwareBanner_Click);
            // 
            // pictureBox_FirmwareBannerRight
            // 
            this.pictureBox_FirmwareBannerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox_FirmwareBannerRight.Name = "pictureBox_FirmwareBannerRight";
            this.pictureBox_FirmwareBannerRight.Image = global::EMTxConfig.Properties.Resources.FirmwareIconWhite_512x512;
            this.pictureBox_FirmwareBannerRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_FirmwareBannerRight.TabStop = false;
            this.pictureBox_FirmwareBannerRight.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_FirmwareBannerRight.Click += new System.EventHandler(this.FirmwareBanner_Click);
            // 
            // tabControl_CommsInterface
            // 
            this.tabControl_CommsInterface.Controls.Add(this.tabPage_WindowsBLE);
            this.tabControl_CommsInterface.Controls.Add(this.tabPage_DongleBLE);
            this.tabControl_CommsInterface.Controls.Add(this.tabPage_UsbEndcap);
            this.tabControl_CommsInterface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_CommsInterface.Name = "tabControl_CommsInterface";
            this.tabControl_CommsInterface.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl_CommsInterface.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.TabControl_CommsInterface_Deselecting);
            // 
            // tabPage_WindowsBLE
            // 
            this.tabPage_WindowsBLE.Controls.Add(this.bleWindowsConnectionControl);
            this.tabPage_WindowsBLE.Name = "tabPage_WindowsBLE";
            this.tabPage_WindowsBLE.Text = "Windows BLE";
            this.tabPage_WindowsBLE.UseVisualStyleBackColor = true;
            // 
            // bleWindowsConnectionControl
            // 
            this.bleWindowsConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bleWindowsConnectionControl.Name = "bleWindowsConnectionControl";
            // 
            // tabPage_DongleBLE
            // 
            this.tabPage_DongleBLE.Controls.Add(this.bleDongleConnectionControl);
            this.tabPage_DongleBLE.Name = "tabPage_DongleBLE";
            this.tabPage_DongleBLE.Text = "BLE Dongle";
            this.tabPage_DongleBLE.UseVisualStyleBackColor = true;
            // 
            // bleDongleConnectionControl
            // 
            this.bleDongleConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bleDongleConnectionControl.Name = "bleDongleConnectionControl";
            // 
            // tabPage_UsbEndcap
            // 
            this.tabPage_UsbEndcap.Controls.Add(this.usbConnectionControl);
            this.tabPage_UsbEndcap.Name = "tabPage_UsbEndcap";
            this.tabPage_UsbEndcap.Text = "USB Endcap";
            this.tabPage_UsbEndcap.UseVisualStyleBackColor = true;
            // 
            // usbConnectionControl
            // 
            this.usbConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.usbConnectionControl.Name = "usbConnectionControl";
            // 
            // tableLayoutPanel_ConfigPanel
            // 
            this.tableLayoutPanel_ConfigPanel.Controls.Add(this.groupBox_Details, 0, 0);
            this.tableLayoutPanel_ConfigPanel.Controls.Add(this.groupBox_PowerSetting, 0, 1);
            this.tableLayoutPanel_ConfigPanel.Controls.Add(this.groupBox_PulseSettings, 0, 2);
            this.tableLayoutPanel_ConfigPanel.Controls.Add(this.groupBox_ActivationMethods, 0, 3);
            this.tableLayoutPanel_ConfigPanel.Controls.Add(this.tableLayoutPanel_ConfigButtons, 0, 4);
            this.tableLayoutPanel_ConfigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ConfigPanel.Size = new System.Drawing.Size(529, 661);
            this.tableLayoutPanel_ConfigPanel.Name = "tableLayoutPanel_ConfigPanel";
            this.tableLayoutPanel_ConfigPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_ConfigPanel.Visible = false;
            this.tableLayoutPanel_ConfigPanel.ColumnCount = 1;
            this.tableLayoutPanel_ConfigPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ConfigPanel.RowCount = 5;
            this.tableLayoutPanel_ConfigPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel_ConfigPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableLayoutPanel_ConfigPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ConfigPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel_ConfigPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            // 
            // firmwareUploadControl
            // 
            this.firmwareUploadControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.firmwareUploadControl.Name = "firmwareUploadControl";
            this.firmwareUploadControl.Visible = false;
            // 
            // groupBox_Details
            // 
            this.groupBox_Details.Controls.Add(this.tableLayoutPanel_Details);
            this.groupBox_Details.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_Details.Name = "groupBox_Details";
            this.groupBox_Details.Text = "Details";
            // 
            // tableLayoutPanel_Details
            // 
            this.tableLayoutPanel_Details.Controls.Add(this.label_1, 0, 0);
            this.tableLayoutPanel_Details.Controls.Add(this.label_ModelNo, 1, 0);
            this.tableLayoutPanel_Details.Controls.Add(this.label_SerialNoLabel, 2, 0);
            this.tableLayoutPanel_Details.Controls.Add(this.label_SerialNo, 3, 0);
            this.tableLayoutPanel_Details.Controls.Add(this.label_3, 0, 1);
            this.tableLayoutPanel_Details.Controls.Add(this.label_FirmwareVersion, 1, 1);
            this.tableLayoutPanel_Details.Controls.Add(this.label_ConfigValueLabel, 2, 1);
            this.tableLayoutPanel_Details.Controls.Add(this.label_ConfigValue, 3, 1);
            this.tableLayoutPanel_Details.Controls.Add(this.label26, 0, 2);
            this.tableLayoutPanel_Details.Controls.Add(this.label_BootloaderVersion, 1, 2);
            this.tableLayoutPanel_Details.SetColumnSpan(this.label_BootloaderVersion, 3);
            this.tableLayoutPanel_Details.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Details.Name = "tableLayoutPanel_Details";
            this.tableLayoutPanel_Details.ColumnCount = 4;
            this.tableLayoutPanel_Details.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel_Details.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Details.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel_Details.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_Details.RowCount = 3;
            this.tableLayoutPanel_Details.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel_Details.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel_Details.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            // 
            // label_1
            // 
            this.label_1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_1.Name = "label_1";
            this.label_1.Text = "Model No:";
            this.label_1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_ModelNo
            // 
            this.label_ModelNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ModelNo.Name = "label_ModelNo";
            this.label_ModelNo.Text = "";
            this.label_ModelNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_SerialNoLabel
            // 
            this.label_SerialNoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_SerialNoLabel.Name = "label_SerialNoLabel";
            this.label_SerialNoLabel.Text = "Serial No:";
            this.label_SerialNoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_SerialNo
            // 
            this.label_SerialNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_SerialNo.Name = "label_SerialNo";
            this.label_SerialNo.Text = "";
            this.label_SerialNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_SerialNo.TextChanged += new System.EventHandler(this.Label_SerialNo_TextChanged);
            this.label_SerialNo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Label_SerialNo_MouseDoubleClick);
            // 
            // label_3
            // 
            this.label_3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_3.Name = "label_3";
            this.label_3.Text = "Firmware:";
            this.label_3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_FirmwareVersion
            // 
            this.label_FirmwareVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_FirmwareVersion.Name = "label_FirmwareVersion";
            this.label_FirmwareVersion.Text = "";
            this.label_FirmwareVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_ConfigValueLabel
            // 
            this.label_ConfigValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ConfigValueLabel.Name = "label_ConfigValueLabel";
            this.label_ConfigValueLabel.Text = "Config Value:";
            this.label_ConfigValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_ConfigValue
            // 
            this.label_ConfigValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_ConfigValue.Name = "label_ConfigValue";
            this.label_ConfigValue.Text = "";
            this.label_ConfigValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_ConfigValue.TextChanged += new System.EventHandler(this.Label_ConfigValue_TextChanged);
            this.label_ConfigValue.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Label_ConfigValue_MouseDoubleClick);
            // 
            // label26
            // 
            this.label26.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label26.Name = "label26";
            this.label26.Text = "Bootloader:";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_BootloaderVersion
            // 
            this.label_BootloaderVersion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_BootloaderVersion.Name = "label_BootloaderVersion";
            this.label_BootloaderVersion.Text = "";
            this.label_BootloaderVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox_PowerSetting
            // 
            this.groupBox_PowerSetting.Controls.Add(this.tableLayoutPanel_PowerSetting);
            this.groupBox_PowerSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_PowerSetting.Name = "groupBox_PowerSetting";
            this.groupBox_PowerSetting.Text = "Power Setting";
            // 
            // tableLayoutPanel_PowerSetting
            // 
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label17, 0, 0);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.comboBox_PowerMode, 1, 0);
            this.tableLayoutPanel_PowerSetting.SetColumnSpan(this.comboBox_PowerMode, 3);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_Min, 1, 1);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.trackBar_OutputPowerSetting, 2, 1);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_Max, 3, 1);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_PowerPercentage, 4, 1);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_BatteryLifeLabel, 0, 2);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_BatteryLifeRate1, 1, 2);
            this.tableLayoutPanel_PowerSetting.SetColumnSpan(this.label_BatteryLifeRate1, 2);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_BatteryLifeRate2, 3, 2);
            this.tableLayoutPanel_PowerSetting.SetColumnSpan(this.label_BatteryLifeRate2, 2);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_RangeLabel, 0, 3);
            this.tableLayoutPanel_PowerSetting.Controls.Add(this.label_Range, 1, 3);
            this.tableLayoutPanel_PowerSetting.SetColumnSpan(this.label_Range, 4);
            this.tableLayoutPanel_PowerSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_PowerSetting.Name = "tableLayoutPanel_PowerSetting";
            this.tableLayoutPanel_PowerSetting.ColumnCount = 5;
            this.tableLayoutPanel_PowerSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel_PowerSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel_PowerSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_PowerSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel_PowerSetting.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel_PowerSetting.RowCount = 4;
            this.tableLayoutPanel_PowerSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_PowerSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel_PowerSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel_PowerSetting.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            // 
            // label17
            // 
            this.label17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label17.Name = "label17";
            this.label17.Text = "Power Mode:";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PowerMode
            // 
            this.comboBox_PowerMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PowerMode.Name = "comboBox_PowerMode";
            this.comboBox_PowerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PowerMode.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_Min
            // 
            this.label_Min.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Min.Name = "label_Min";
            this.label_Min.Text = "Min";
            this.label_Min.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // trackBar_OutputPowerSetting
            // 
            this.trackBar_OutputPowerSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBar_OutputPowerSetting.Name = "trackBar_OutputPowerSetting";
            this.trackBar_OutputPowerSetting.AutoSize = false;
            this.trackBar_OutputPowerSetting.Minimum = 1;
            this.trackBar_OutputPowerSetting.Value = 10;
            this.trackBar_OutputPowerSetting.ValueChanged += new System.EventHandler(this.TrackBar_CustomPowerSetting_ValueChanged);
            // 
            // label_Max
            // 
            this.label_Max.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Max.Name = "label_Max";
            this.label_Max.Text = "Max";
            this.label_Max.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_PowerPercentage
            // 
            this.label_PowerPercentage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PowerPercentage.Name = "label_PowerPercentage";
            this.label_PowerPercentage.Text = "";
            this.label_PowerPercentage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_BatteryLifeLabel
            // 
            this.label_BatteryLifeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_BatteryLifeLabel.Name = "label_BatteryLifeLabel";
            this.label_BatteryLifeLabel.Text = "Battery Life:";
            this.label_BatteryLifeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_BatteryLifeRate1
            // 
            this.label_BatteryLifeRate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_BatteryLifeRate1.Name = "label_BatteryLifeRate1";
            this.label_BatteryLifeRate1.Text = "";
            this.label_BatteryLifeRate1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_BatteryLifeRate2
            // 
            this.label_BatteryLifeRate2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_BatteryLifeRate2.Name = "label_BatteryLifeRate2";
            this.label_BatteryLifeRate2.Visible = false;
            this.label_BatteryLifeRate2.Text = "";
            this.label_BatteryLifeRate2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_RangeLabel
            // 
            this.label_RangeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_RangeLabel.Name = "label_RangeLabel";
            this.label_RangeLabel.Text = "Range:";
            this.label_RangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_Range
            // 
            this.label_Range.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Range.Name = "label_Range";
            this.label_Range.Text = "";
            this.label_Range.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox_PulseSettings
            // 
            this.groupBox_PulseSettings.Controls.Add(this.tableLayoutPanel_PulseSettings);
            this.groupBox_PulseSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_PulseSettings.Name = "groupBox_PulseSettings";
            this.groupBox_PulseSettings.Text = "Pulse Settings";
            // 
            // tableLayoutPanel_PulseSettings
            // 
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.comboBox_Frequency, 1, 0);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.checkBox_EnableDualRate, 2, 0);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label13, 3, 0);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label_Rate1, 1, 1);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label_Rate2, 2, 1);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label_PulseRate1, 0, 2);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.comboBox_PulseRate1, 1, 2);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.comboBox_PulseRate2, 2, 2);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label_RateUnits, 3, 2);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label18, 0, 3);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.comboBox_PulseLength1, 1, 3);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.comboBox_PulseLength2, 2, 3);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.label_LengthUnits, 3, 3);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel_PulseSettings.Controls.Add(this.panel_PulseSchemes, 1, 4);
            this.tableLayoutPanel_PulseSettings.SetColumnSpan(this.panel_PulseSchemes, 3);
            this.tableLayoutPanel_PulseSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_PulseSettings.Name = "tableLayoutPanel_PulseSettings";
            this.tableLayoutPanel_PulseSettings.ColumnCount = 4;
            this.tableLayoutPanel_PulseSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel_PulseSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_PulseSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_PulseSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel_PulseSettings.RowCount = 5;
            this.tableLayoutPanel_PulseSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_PulseSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_PulseSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_PulseSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_PulseSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Name = "label4";
            this.label4.Text = "Frequency:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_Frequency
            // 
            this.comboBox_Frequency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_Frequency.Name = "comboBox_Frequency";
            this.comboBox_Frequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Frequency.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // checkBox_EnableDualRate
            // 
            this.checkBox_EnableDualRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_EnableDualRate.Name = "checkBox_EnableDualRate";
            this.checkBox_EnableDualRate.Text = "Dual Rate";
            this.checkBox_EnableDualRate.CheckedChanged += new System.EventHandler(this.CheckBox_EnableDualRate_CheckedChanged);
            // 
            // label13
            // 
            this.label13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label13.Name = "label13";
            this.label13.Text = "Hz";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_Rate1
            // 
            this.label_Rate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Rate1.Name = "label_Rate1";
            this.label_Rate1.Visible = false;
            this.label_Rate1.Text = "Rate 1";
            this.label_Rate1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_Rate2
            // 
            this.label_Rate2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Rate2.Name = "label_Rate2";
            this.label_Rate2.Visible = false;
            this.label_Rate2.Text = "Rate 2";
            this.label_Rate2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_PulseRate1
            // 
            this.label_PulseRate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PulseRate1.Name = "label_PulseRate1";
            this.label_PulseRate1.Text = "Pulse Rate:";
            this.label_PulseRate1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PulseRate1
            // 
            this.comboBox_PulseRate1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PulseRate1.Name = "comboBox_PulseRate1";
            this.comboBox_PulseRate1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PulseRate1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // comboBox_PulseRate2
            // 
            this.comboBox_PulseRate2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PulseRate2.Name = "comboBox_PulseRate2";
            this.comboBox_PulseRate2.Visible = false;
            this.comboBox_PulseRate2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PulseRate2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_RateUnits
            // 
            this.label_RateUnits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_RateUnits.Name = "label_RateUnits";
            this.label_RateUnits.Visible = false;
            this.label_RateUnits.Text = "s";
            this.label_RateUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label18.Name = "label18";
            this.label18.Text = "Pulse Length:";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PulseLength1
            // 
            this.comboBox_PulseLength1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PulseLength1.Name = "comboBox_PulseLength1";
            this.comboBox_PulseLength1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PulseLength1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // comboBox_PulseLength2
            // 
            this.comboBox_PulseLength2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PulseLength2.Name = "comboBox_PulseLength2";
            this.comboBox_PulseLength2.Visible = false;
            this.comboBox_PulseLength2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PulseLength2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_LengthUnits
            // 
            this.label_LengthUnits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_LengthUnits.Name = "label_LengthUnits";
            this.label_LengthUnits.Visible = false;
            this.label_LengthUnits.Text = "ms";
            this.label_LengthUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button_ZoomIn);
            this.panel1.Controls.Add(this.button_ZoomOut);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.label_ChartTime);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(0, 4);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(88, 16);
            this.label12.Text = "Pulse Scheme";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(0, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 16);
            this.label11.Text = "Zoom";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(0, 74);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(40, 16);
            this.label15.Text = "Time:";
            // 
            // label_ChartTime
            // 
            this.label_ChartTime.Location = new System.Drawing.Point(40, 74);
            this.label_ChartTime.Name = "label_ChartTime";
            this.label_ChartTime.Size = new System.Drawing.Size(45, 16);
            this.label_ChartTime.Text = "";
            // 
            // button_ZoomIn
            // 
            this.button_ZoomIn.Location = new System.Drawing.Point(0, 44);
            this.button_ZoomIn.Name = "button_ZoomIn";
            this.button_ZoomIn.Size = new System.Drawing.Size(28, 24);
            this.button_ZoomIn.Text = "+";
            this.button_ZoomIn.UseVisualStyleBackColor = true;
            this.button_ZoomIn.Click += new System.EventHandler(this.Button_ZoomIn_Click);
            // 
            // button_ZoomOut
            // 
            this.button_ZoomOut.Location = new System.Drawing.Point(32, 44);
            this.button_ZoomOut.Name = "button_ZoomOut";
            this.button_ZoomOut.Size = new System.Drawing.Size(28, 24);
            this.button_ZoomOut.Text = "-";
            this.button_ZoomOut.UseVisualStyleBackColor = true;
            this.button_ZoomOut.Click += new System.EventHandler(this.Button_ZoomOut_Click);
            // 
            // panel_PulseSchemes
            // 
            this.panel_PulseSchemes.Controls.Add(this.chart_PulseScheme2);
            this.panel_PulseSchemes.Controls.Add(this.chart_PulseScheme1);
            this.panel_PulseSchemes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_PulseSchemes.Name = "panel_PulseSchemes";
            // 
            // chart_PulseScheme2
            // 
            this.chart_PulseScheme2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart_PulseScheme2.Name = "chart_PulseScheme2";
            this.chart_PulseScheme2.BackColor = System.Drawing.Color.White;
            chart_PulseScheme2_ChartArea1.Name = "ChartArea1";
            this.chart_PulseScheme2.ChartAreas.Add(chart_PulseScheme2_ChartArea1);
            chart_PulseScheme2_Series1.ChartArea = "ChartArea1";
            chart_PulseScheme2_Series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            chart_PulseScheme2_Series1.Name = "Series1";
            this.chart_PulseScheme2.Series.Add(chart_PulseScheme2_Series1);
            this.chart_PulseScheme2.Visible = false;
            // 
            // chart_PulseScheme1
            // 
            this.chart_PulseScheme1.Dock = System.Windows.Forms.DockStyle.Top;
            this.chart_PulseScheme1.Name = "chart_PulseScheme1";
            this.chart_PulseScheme1.BackColor = System.Drawing.Color.White;
            chart_PulseScheme1_ChartArea1.Name = "ChartArea1";
            this.chart_PulseScheme1.ChartAreas.Add(chart_PulseScheme1_ChartArea1);
            chart_PulseScheme1_Series1.ChartArea = "ChartArea1";
            chart_PulseScheme1_Series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            chart_PulseScheme1_Series1.Name = "Series1";
            this.chart_PulseScheme1.Series.Add(chart_PulseScheme1_Series1);
            // 
            // groupBox_ActivationMethods
            // 
            this.groupBox_ActivationMethods.Controls.Add(this.tableLayoutPanel_ActivationMethods);
            this.groupBox_ActivationMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_ActivationMethods.Name = "groupBox_ActivationMethods";
            this.groupBox_ActivationMethods.Text = "Activation Methods";
            // 
            // tableLayoutPanel_ActivationMethods
            // 
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label35, 0, 0);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label16, 1, 0);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label14, 2, 0);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label9, 0, 1);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_MechanicalPsEnabled, 1, 1);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_MechanicalPsLatching, 2, 1);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label23, 0, 2);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_DigitalPsEnabled, 1, 2);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_DigitalPsLatching, 2, 2);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label25, 0, 3);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_MagneticEnabled, 1, 3);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_MagneticLatching, 2, 3);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label29, 0, 4);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_SaltWaterEnabled, 1, 4);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_SaltWaterLatching, 2, 4);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label30, 0, 5);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_BwgpEnabled, 1, 5);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_BwgpLatching, 2, 5);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label31, 0, 6);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_DualRateEnabled, 1, 6);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_DualRateLatching, 2, 6);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label32, 0, 7);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_ArgfEnabled, 1, 7);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.checkBox_ArgfLatching, 2, 7);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label34, 3, 1);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.comboBox_DeviceTypes, 3, 2);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.label33, 3, 4);
            this.tableLayoutPanel_ActivationMethods.Controls.Add(this.textBox_DpsActivationLevel, 3, 5);
            this.tableLayoutPanel_ActivationMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ActivationMethods.Name = "tableLayoutPanel_ActivationMethods";
            this.tableLayoutPanel_ActivationMethods.ColumnCount = 4;
            this.tableLayoutPanel_ActivationMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.tableLayoutPanel_ActivationMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel_ActivationMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel_ActivationMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_ActivationMethods.RowCount = 8;
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_ActivationMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            // 
            // label35
            // 
            this.label35.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label35.Name = "label35";
            this.label35.Text = "Output";
            this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label16
            // 
            this.label16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label16.Name = "label16";
            this.label16.Text = "Enabled";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label14
            // 
            this.label14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label14.Name = "label14";
            this.label14.Text = "Latching";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label9.Name = "label9";
            this.label9.Text = "Mechanical PS";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_MechanicalPsEnabled
            // 
            this.checkBox_MechanicalPsEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MechanicalPsEnabled.Name = "checkBox_MechanicalPsEnabled";
            this.checkBox_MechanicalPsEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MechanicalPsEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_MechanicalPsLatching
            // 
            this.checkBox_MechanicalPsLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MechanicalPsLatching.Name = "checkBox_MechanicalPsLatching";
            this.checkBox_MechanicalPsLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MechanicalPsLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label23
            // 
            this.label23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label23.Name = "label23";
            this.label23.Text = "Digital PS";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_DigitalPsEnabled
            // 
            this.checkBox_DigitalPsEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DigitalPsEnabled.Name = "checkBox_DigitalPsEnabled";
            this.checkBox_DigitalPsEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DigitalPsEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_DigitalPsLatching
            // 
            this.checkBox_DigitalPsLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DigitalPsLatching.Name = "checkBox_DigitalPsLatching";
            this.checkBox_DigitalPsLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DigitalPsLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label25
            // 
            this.label25.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label25.Name = "label25";
            this.label25.Text = "Magnetic";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_MagneticEnabled
            // 
            this.checkBox_MagneticEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MagneticEnabled.Name = "checkBox_MagneticEnabled";
            this.checkBox_MagneticEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MagneticEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_MagneticLatching
            // 
            this.checkBox_MagneticLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MagneticLatching.Name = "checkBox_MagneticLatching";
            this.checkBox_MagneticLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MagneticLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label29
            // 
            this.label29.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label29.Name = "label29";
            this.label29.Text = "Salt Water";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_SaltWaterEnabled
            // 
            this.checkBox_SaltWaterEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_SaltWaterEnabled.Name = "checkBox_SaltWaterEnabled";
            this.checkBox_SaltWaterEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_SaltWaterEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_SaltWaterLatching
            // 
            this.checkBox_SaltWaterLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_SaltWaterLatching.Name = "checkBox_SaltWaterLatching";
            this.checkBox_SaltWaterLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_SaltWaterLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label30
            // 
            this.label30.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label30.Name = "label30";
            this.label30.Text = "BWGP";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_BwgpEnabled
            // 
            this.checkBox_BwgpEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_BwgpEnabled.Name = "checkBox_BwgpEnabled";
            this.checkBox_BwgpEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_BwgpEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_BwgpLatching
            // 
            this.checkBox_BwgpLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_BwgpLatching.Name = "checkBox_BwgpLatching";
            this.checkBox_BwgpLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_BwgpLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label31
            // 
            this.label31.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label31.Name = "label31";
            this.label31.Text = "Dual Rate";
            this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_DualRateEnabled
            // 
            this.checkBox_DualRateEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DualRateEnabled.Name = "checkBox_DualRateEnabled";
            this.checkBox_DualRateEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DualRateEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_DualRateLatching
            // 
            this.checkBox_DualRateLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DualRateLatching.Name = "checkBox_DualRateLatching";
            this.checkBox_DualRateLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DualRateLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label32
            // 
            this.label32.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label32.Name = "label32";
            this.label32.Text = "ARGF";
            this.label32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_ArgfEnabled
            // 
            this.checkBox_ArgfEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_ArgfEnabled.Name = "checkBox_ArgfEnabled";
            this.checkBox_ArgfEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ArgfEnabled.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // checkBox_ArgfLatching
            // 
            this.checkBox_ArgfLatching.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_ArgfLatching.Name = "checkBox_ArgfLatching";
            this.checkBox_ArgfLatching.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ArgfLatching.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label34
            // 
            this.label34.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label34.Name = "label34";
            this.label34.Text = "Device Type:";
            this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_DeviceTypes
            // 
            this.comboBox_DeviceTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_DeviceTypes.Name = "comboBox_DeviceTypes";
            this.comboBox_DeviceTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_DeviceTypes.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label33
            // 
            this.label33.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label33.Name = "label33";
            this.label33.Text = "DPS Activation Level:";
            this.label33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_DpsActivationLevel
            // 
            this.textBox_DpsActivationLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_DpsActivationLevel.Name = "textBox_DpsActivationLevel";
            this.textBox_DpsActivationLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_DpsActivationLevel_KeyDown);
            this.textBox_DpsActivationLevel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_DpsActivationLevel_KeyPress);
            this.textBox_DpsActivationLevel.TextChanged += new System.EventHandler(this.TextBox_DpsActivationLevel_TextChanged);
            // 
            // tableLayoutPanel_ConfigButtons
            // 
            this.tableLayoutPanel_ConfigButtons.Controls.Add(this.button_Sync, 0, 0);
            this.tableLayoutPanel_ConfigButtons.Controls.Add(this.button_Disconnect, 1, 0);
            this.tableLayoutPanel_ConfigButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_ConfigButtons.Name = "tableLayoutPanel_ConfigButtons";
            this.tableLayoutPanel_ConfigButtons.ColumnCount = 2;
            this.tableLayoutPanel_ConfigButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_ConfigButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_ConfigButtons.RowCount = 1;
            this.tableLayoutPanel_ConfigButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // button_Sync
            // 
            this.button_Sync.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_Sync.Name = "button_Sync";
            this.button_Sync.Text = "Sync";
            this.button_Sync.UseVisualStyleBackColor = true;
            this.button_Sync.Click += new System.EventHandler(this.Button_Sync_Click);
            // 
            // button_Disconnect
            // 
            this.button_Disconnect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_Disconnect.Name = "button_Disconnect";
            this.button_Disconnect.Text = "Disconnect";
            this.button_Disconnect.UseVisualStyleBackColor = true;
            this.button_Disconnect.Click += new System.EventHandler(this.Button_Disconnect_Click);
            // 
            // groupBox_AdvancedSettings
            // 
            this.groupBox_AdvancedSettings.Controls.Add(this.tableLayoutPanel_AdvancedSettings);
            this.groupBox_AdvancedSettings.Location = new System.Drawing.Point(545, 4);
            this.groupBox_AdvancedSettings.Name = "groupBox_AdvancedSettings";
            this.groupBox_AdvancedSettings.Size = new System.Drawing.Size(225, 810);
            this.groupBox_AdvancedSettings.Text = "Advanced Settings";
            // 
            // tableLayoutPanel_AdvancedSettings
            // 
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label37, 0, 0);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_SwitchOnDelay, 1, 0);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label24, 0, 1);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_BatteryCutoff, 1, 1);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label19, 0, 2);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_CurrentLimit, 1, 2);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystUpper0, 0, 3);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystUpper0, 1, 3);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystLower0, 0, 4);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystLower0, 1, 4);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystUpper1, 0, 5);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystUpper1, 1, 5);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystLower1, 0, 6);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystLower1, 1, 6);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystUpper2, 0, 7);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystUpper2, 1, 7);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label_PHystLower2, 0, 8);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_PHystLower2, 1, 8);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label27, 0, 9);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_OnCycles1, 1, 9);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label28, 0, 10);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_OffTime1, 1, 10);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label36, 0, 11);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_OnCycles2, 1, 11);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label21, 0, 12);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.comboBox_OffTime2, 1, 12);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.button_ReadBatteryVoltage, 0, 13);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.textBox_VBatResult, 1, 13);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.label5, 2, 13);
            this.tableLayoutPanel_AdvancedSettings.Controls.Add(this.tableLayoutPanel_CheckBoxes, 0, 14);
            this.tableLayoutPanel_AdvancedSettings.SetColumnSpan(this.tableLayoutPanel_CheckBoxes, 3);
            this.tableLayoutPanel_AdvancedSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_AdvancedSettings.Name = "tableLayoutPanel_AdvancedSettings";
            this.tableLayoutPanel_AdvancedSettings.ColumnCount = 3;
            this.tableLayoutPanel_AdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel_AdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_AdvancedSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel_AdvancedSettings.RowCount = 15;
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel_AdvancedSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label37
            // 
            this.label37.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label37.Name = "label37";
            this.label37.Text = "Switch On Delay:";
            this.label37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_SwitchOnDelay
            // 
            this.comboBox_SwitchOnDelay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_SwitchOnDelay.Name = "comboBox_SwitchOnDelay";
            this.comboBox_SwitchOnDelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SwitchOnDelay.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label24
            // 
            this.label24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label24.Name = "label24";
            this.label24.Text = "Battery Cutoff:";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_BatteryCutoff
            // 
            this.comboBox_BatteryCutoff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_BatteryCutoff.Name = "comboBox_BatteryCutoff";
            this.comboBox_BatteryCutoff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_BatteryCutoff.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label19
            // 
            this.label19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label19.Name = "label19";
            this.label19.Text = "Current Limit:";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_CurrentLimit
            // 
            this.comboBox_CurrentLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_CurrentLimit.Name = "comboBox_CurrentLimit";
            this.comboBox_CurrentLimit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_CurrentLimit.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystUpper0
            // 
            this.label_PHystUpper0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystUpper0.Name = "label_PHystUpper0";
            this.label_PHystUpper0.Text = "PHyst Upper 0";
            this.label_PHystUpper0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystUpper0
            // 
            this.comboBox_PHystUpper0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystUpper0.Name = "comboBox_PHystUpper0";
            this.comboBox_PHystUpper0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystUpper0.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystLower0
            // 
            this.label_PHystLower0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystLower0.Name = "label_PHystLower0";
            this.label_PHystLower0.Text = "PHyst Lower 0";
            this.label_PHystLower0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystLower0
            // 
            this.comboBox_PHystLower0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystLower0.Name = "comboBox_PHystLower0";
            this.comboBox_PHystLower0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystLower0.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystUpper1
            // 
            this.label_PHystUpper1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystUpper1.Name = "label_PHystUpper1";
            this.label_PHystUpper1.Text = "PHyst Upper 1";
            this.label_PHystUpper1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystUpper1
            // 
            this.comboBox_PHystUpper1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystUpper1.Name = "comboBox_PHystUpper1";
            this.comboBox_PHystUpper1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystUpper1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystLower1
            // 
            this.label_PHystLower1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystLower1.Name = "label_PHystLower1";
            this.label_PHystLower1.Text = "PHyst Lower 1";
            this.label_PHystLower1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystLower1
            // 
            this.comboBox_PHystLower1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystLower1.Name = "comboBox_PHystLower1";
            this.comboBox_PHystLower1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystLower1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystUpper2
            // 
            this.label_PHystUpper2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystUpper2.Name = "label_PHystUpper2";
            this.label_PHystUpper2.Text = "PHyst Upper 2";
            this.label_PHystUpper2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystUpper2
            // 
            this.comboBox_PHystUpper2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystUpper2.Name = "comboBox_PHystUpper2";
            this.comboBox_PHystUpper2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystUpper2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label_PHystLower2
            // 
            this.label_PHystLower2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_PHystLower2.Name = "label_PHystLower2";
            this.label_PHystLower2.Text = "PHyst Lower 2";
            this.label_PHystLower2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_PHystLower2
            // 
            this.comboBox_PHystLower2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_PHystLower2.Name = "comboBox_PHystLower2";
            this.comboBox_PHystLower2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PHystLower2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label27
            // 
            this.label27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label27.Name = "label27";
            this.label27.Text = "On Cycles 1:";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_OnCycles1
            // 
            this.comboBox_OnCycles1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_OnCycles1.Name = "comboBox_OnCycles1";
            this.comboBox_OnCycles1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_OnCycles1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label28
            // 
            this.label28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label28.Name = "label28";
            this.label28.Text = "Off Time 1:";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_OffTime1
            // 
            this.comboBox_OffTime1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_OffTime1.Name = "comboBox_OffTime1";
            this.comboBox_OffTime1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_OffTime1.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label36
            // 
            this.label36.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label36.Name = "label36";
            this.label36.Text = "On Cycles 2:";
            this.label36.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_OnCycles2
            // 
            this.comboBox_OnCycles2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_OnCycles2.Name = "comboBox_OnCycles2";
            this.comboBox_OnCycles2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_OnCycles2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label21
            // 
            this.label21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label21.Name = "label21";
            this.label21.Text = "Off Time 2:";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_OffTime2
            // 
            this.comboBox_OffTime2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_OffTime2.Name = "comboBox_OffTime2";
            this.comboBox_OffTime2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_OffTime2.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // button_ReadBatteryVoltage
            // 
            this.button_ReadBatteryVoltage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_ReadBatteryVoltage.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.button_ReadBatteryVoltage.Name = "button_ReadBatteryVoltage";
            this.button_ReadBatteryVoltage.Text = "Read VBat";
            this.button_ReadBatteryVoltage.UseVisualStyleBackColor = true;
            this.button_ReadBatteryVoltage.Click += new System.EventHandler(this.Button_ReadBatteryVoltage_Click);
            // 
            // textBox_VBatResult
            // 
            this.textBox_VBatResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_VBatResult.Name = "textBox_VBatResult";
            this.textBox_VBatResult.ReadOnly = true;
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Name = "label5";
            this.label5.Text = "V";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel_CheckBoxes
            // 
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label20, 1, 0);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_MechanicalPsFitted, 1, 1);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_DigitalPsFitted, 1, 2);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_MagneticFitted, 1, 3);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label6, 0, 3);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_SaltWaterFitted, 1, 4);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label7, 0, 4);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_BwgpFitted, 1, 5);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label8, 0, 5);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_DualRateFitted, 1, 6);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label1, 0, 6);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.checkBox_ArgfFitted, 1, 7);
            this.tableLayoutPanel_CheckBoxes.Controls.Add(this.label10, 0, 7);
            this.tableLayoutPanel_CheckBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_CheckBoxes.Name = "tableLayoutPanel_CheckBoxes";
            this.tableLayoutPanel_CheckBoxes.ColumnCount = 2;
            this.tableLayoutPanel_CheckBoxes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableLayoutPanel_CheckBoxes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_CheckBoxes.RowCount = 9;
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanel_CheckBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // label20
            // 
            this.label20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label20.Name = "label20";
            this.label20.Text = "Fitted";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBox_MechanicalPsFitted
            // 
            this.checkBox_MechanicalPsFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MechanicalPsFitted.Name = "checkBox_MechanicalPsFitted";
            this.checkBox_MechanicalPsFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MechanicalPsFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Name = "label2";
            this.label2.Text = "Mechanical PS";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_DigitalPsFitted
            // 
            this.checkBox_DigitalPsFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DigitalPsFitted.Name = "checkBox_DigitalPsFitted";
            this.checkBox_DigitalPsFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DigitalPsFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Name = "label3";
            this.label3.Text = "Digital PS";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_MagneticFitted
            // 
            this.checkBox_MagneticFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_MagneticFitted.Name = "checkBox_MagneticFitted";
            this.checkBox_MagneticFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_MagneticFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label6
            // 
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Name = "label6";
            this.label6.Text = "Magnetic";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_SaltWaterFitted
            // 
            this.checkBox_SaltWaterFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_SaltWaterFitted.Name = "checkBox_SaltWaterFitted";
            this.checkBox_SaltWaterFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_SaltWaterFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label7
            // 
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Name = "label7";
            this.label7.Text = "Salt Water";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_BwgpFitted
            // 
            this.checkBox_BwgpFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_BwgpFitted.Name = "checkBox_BwgpFitted";
            this.checkBox_BwgpFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_BwgpFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Name = "label8";
            this.label8.Text = "BWGP";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_DualRateFitted
            // 
            this.checkBox_DualRateFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_DualRateFitted.Name = "checkBox_DualRateFitted";
            this.checkBox_DualRateFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_DualRateFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Name = "label1";
            this.label1.Text = "Dual Rate";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_ArgfFitted
            // 
            this.checkBox_ArgfFitted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_ArgfFitted.Name = "checkBox_ArgfFitted";
            this.checkBox_ArgfFitted.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_ArgfFitted.CheckedChanged += new System.EventHandler(this.CheckBox_EMTx50ActivationConfig_CheckedChanged);
            // 
            // label10
            // 
            this.label10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label10.Name = "label10";
            this.label10.Text = "ARGF";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox_DebugOutput
            // 
            this.groupBox_DebugOutput.Controls.Add(this.button_ClearRxData);
            this.groupBox_DebugOutput.Controls.Add(this.textBox_DebugRxData);
            this.groupBox_DebugOutput.Controls.Add(this.checkBox_EnableHeartbeatData);
            this.groupBox_DebugOutput.Location = new System.Drawing.Point(790, 4);
            this.groupBox_DebugOutput.Name = "groupBox_DebugOutput";
            this.groupBox_DebugOutput.Size = new System.Drawing.Size(360, 470);
            this.groupBox_DebugOutput.Text = "Debug Output";
            // 
            // textBox_DebugRxData
            // 
            this.textBox_DebugRxData.Location = new System.Drawing.Point(6, 19);
            this.textBox_DebugRxData.Name = "textBox_DebugRxData";
            this.textBox_DebugRxData.Size = new System.Drawing.Size(348, 410);
            this.textBox_DebugRxData.Multiline = true;
            this.textBox_DebugRxData.ReadOnly = true;
            this.textBox_DebugRxData.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // checkBox_EnableHeartbeatData
            // 
            this.checkBox_EnableHeartbeatData.Location = new System.Drawing.Point(6, 437);
            this.checkBox_EnableHeartbeatData.Name = "checkBox_EnableHeartbeatData";
            this.checkBox_EnableHeartbeatData.Size = new System.Drawing.Size(150, 24);
            this.checkBox_EnableHeartbeatData.Text = "Show heartbeat data";
            // 
            // button_ClearRxData
            // 
            this.button_ClearRxData.Location = new System.Drawing.Point(279, 435);
            this.button_ClearRxData.Name = "button_ClearRxData";
            this.button_ClearRxData.Size = new System.Drawing.Size(75, 26);
            this.button_ClearRxData.Text = "Clear";
            this.button_ClearRxData.UseVisualStyleBackColor = true;
            this.button_ClearRxData.Click += new System.EventHandler(this.Button_ClearRxData_Click);
            // 
            // groupBox_LegacyTxData
            // 
            this.groupBox_LegacyTxData.Controls.Add(this.textBox_LegacyTxData);
            this.groupBox_LegacyTxData.Controls.Add(this.button_LegacyTxSend);
            this.groupBox_LegacyTxData.Location = new System.Drawing.Point(790, 480);
            this.groupBox_LegacyTxData.Name = "groupBox_LegacyTxData";
            this.groupBox_LegacyTxData.Size = new System.Drawing.Size(360, 55);
            this.groupBox_LegacyTxData.Text = "Legacy Send";
            // 
            // textBox_LegacyTxData
            // 
            this.textBox_LegacyTxData.Location = new System.Drawing.Point(6, 22);
            this.textBox_LegacyTxData.Name = "textBox_LegacyTxData";
            this.textBox_LegacyTxData.Size = new System.Drawing.Size(267, 20);
            // 
            // button_LegacyTxSend
            // 
            this.button_LegacyTxSend.Location = new System.Drawing.Point(279, 19);
            this.button_LegacyTxSend.Name = "button_LegacyTxSend";
            this.button_LegacyTxSend.Size = new System.Drawing.Size(75, 26);
            this.button_LegacyTxSend.Text = "Send";
            this.button_LegacyTxSend.UseVisualStyleBackColor = true;
            this.button_LegacyTxSend.Click += new System.EventHandler(this.Button_LegacyTxSend_Click);
            // 
            // groupBox_ModbusTxData
            // 
            this.groupBox_ModbusTxData.Controls.Add(this.label59);
            this.groupBox_ModbusTxData.Controls.Add(this.textBox_ModbusTxSlaveAddress);
            this.groupBox_ModbusTxData.Controls.Add(this.label58);
            this.groupBox_ModbusTxData.Controls.Add(this.label62);
            this.groupBox_ModbusTxData.Controls.Add(this.textBox_ModbusTxFunctionCode);
            this.groupBox_ModbusTxData.Controls.Add(this.label55);
            this.groupBox_ModbusTxData.Controls.Add(this.label63);
            this.groupBox_ModbusTxData.Controls.Add(this.textBox_ModbusTxAddress);
            this.groupBox_ModbusTxData.Controls.Add(this.label56);
            this.groupBox_ModbusTxData.Controls.Add(this.label64);
            this.groupBox_ModbusTxData.Controls.Add(this.textBox_ModbusTxQtyValue);
            this.groupBox_ModbusTxData.Controls.Add(this.button_ModbusTxSend);
            this.groupBox_ModbusTxData.Location = new System.Drawing.Point(790, 541);
            this.groupBox_ModbusTxData.Name = "groupBox_ModbusTxData";
            this.groupBox_ModbusTxData.Size = new System.Drawing.Size(360, 95);
            this.groupBox_ModbusTxData.Text = "MODBUS Send";
            // 
            // label59
            // 
            this.label59.Location = new System.Drawing.Point(6, 22);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(64, 16);
            this.label59.Text = "Slave";
            // 
            // textBox_ModbusTxSlaveAddress
            // 
            this.textBox_ModbusTxSlaveAddress.Location = new System.Drawing.Point(6, 41);
            this.textBox_ModbusTxSlaveAddress.Name = "textBox_ModbusTxSlaveAddress";
            this.textBox_ModbusTxSlaveAddress.Size = new System.Drawing.Size(40, 20);
            this.textBox_ModbusTxSlaveAddress.Text = "1";
            this.textBox_ModbusTxSlaveAddress.MaxLength = 3;
            this.textBox_ModbusTxSlaveAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_ModbusTxSlaveAddress_KeyPress);
            this.textBox_ModbusTxSlaveAddress.Enter += new System.EventHandler(this.TextBox_SelectAll);
            // 
            // label58
            // 
            this.label58.Location = new System.Drawing.Point(74, 22);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(64, 16);
            this.label58.Text = "Function";
            // 
            // label62
            // 
            this.label62.Location = new System.Drawing.Point(74, 44);
            this.label62.Name = "label62";
            this.label62.Size = new System.Drawing.Size(20, 16);
            this.label62.Text = "0x";
            // 
            // textBox_ModbusTxFunctionCode
            // 
            this.textBox_ModbusTxFunctionCode.Location = new System.Drawing.Point(94, 41);
            this.textBox_ModbusTxFunctionCode.Name = "textBox_ModbusTxFunctionCode";
            this.textBox_ModbusTxFunctionCode.Size = new System.Drawing.Size(40, 20);
            this.textBox_ModbusTxFunctionCode.Text = "03";
            this.textBox_ModbusTxFunctionCode.MaxLength = 2;
            this.textBox_ModbusTxFunctionCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_ModbusTx_KeyPress);
            this.textBox_ModbusTxFunctionCode.Leave += new System.EventHandler(this.TextBox_ModbusTx_Leave);
            this.textBox_ModbusTxFunctionCode.Enter += new System.EventHandler(this.TextBox_SelectAll);
            // 
            // label55
            // 
            this.label55.Location = new System.Drawing.Point(142, 22);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(64, 16);
            this.label55.Text = "Address";
            // 
            // label63
            // 
            this.label63.Location = new System.Drawing.Point(142, 44);
            this.label63.Name = "label63";
            this.label63.Size = new System.Drawing.Size(20, 16);
            this.label63.Text = "0x";
            // 
            // textBox_ModbusTxAddress
            // 
            this.textBox_ModbusTxAddress.Location = new System.Drawing.Point(162, 41);
            this.textBox_ModbusTxAddress.Name = "textBox_ModbusTxAddress";
            this.textBox_ModbusTxAddress.Size = new System.Drawing.Size(40, 20);
            this.textBox_ModbusTxAddress.Text = "0000";
            this.textBox_ModbusTxAddress.MaxLength = 4;
            this.textBox_ModbusTxAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_ModbusTx_KeyPress);
            this.textBox_ModbusTxAddress.Leave += new System.EventHandler(this.TextBox_ModbusTx_Leave);
            this.textBox_ModbusTxAddress.Enter += new System.EventHandler(this.TextBox_SelectAll);
            // 
            // label56
            // 
            this.label56.Location = new System.Drawing.Point(210, 22);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(64, 16);
            this.label56.Text = "Qty/Value";
            // 
            // label64
            // 
            this.label64.Location = new System.Drawing.Point(210, 44);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(20, 16);
            this.label64.Text = "0x";
            // 
            // textBox_ModbusTxQtyValue
            // 
            this.textBox_ModbusTxQtyValue.Location = new System.Drawing.Point(230, 41);
            this.textBox_ModbusTxQtyValue.Name = "textBox_ModbusTxQtyValue";
            this.textBox_ModbusTxQtyValue.Size = new System.Drawing.Size(40, 20);
            this.textBox_ModbusTxQtyValue.Text = "0001";
            this.textBox_ModbusTxQtyValue.MaxLength = 4;
            this.textBox_ModbusTxQtyValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_ModbusTx_KeyPress);
            this.textBox_ModbusTxQtyValue.Leave += new System.EventHandler(this.TextBox_ModbusTx_Leave);
            this.textBox_ModbusTxQtyValue.Enter += new System.EventHandler(this.TextBox_SelectAll);
            // 
            // button_ModbusTxSend
            // 
            this.button_ModbusTxSend.Location = new System.Drawing.Point(279, 38);
            this.button_ModbusTxSend.Name = "button_ModbusTxSend";
            this.button_ModbusTxSend.Size = new System.Drawing.Size(75, 26);
            this.button_ModbusTxSend.Text = "Send";
            this.button_ModbusTxSend.UseVisualStyleBackColor = true;
            this.button_ModbusTxSend.Click += new System.EventHandler(this.Button_ModbusTxSend_Click);
            // 
            // groupBox_AssignCustomValue
            // 
            this.groupBox_AssignCustomValue.Controls.Add(this.comboBox_CustomNewValueProperty);
            this.groupBox_AssignCustomValue.Controls.Add(this.textBox_CustomNewValue);
            this.groupBox_AssignCustomValue.Controls.Add(this.button_SetCustomNewValue);
            this.groupBox_AssignCustomValue.Location = new System.Drawing.Point(790, 642);
            this.groupBox_AssignCustomValue.Name = "groupBox_AssignCustomValue";
            this.groupBox_AssignCustomValue.Size = new System.Drawing.Size(360, 55);
            this.groupBox_AssignCustomValue.Text = "Custom Value";
            // 
            // comboBox_CustomNewValueProperty
            // 
            this.comboBox_CustomNewValueProperty.Location = new System.Drawing.Point(6, 22);
            this.comboBox_CustomNewValueProperty.Name = "comboBox_CustomNewValueProperty";
            this.comboBox_CustomNewValueProperty.Size = new System.Drawing.Size(180, 21);
            this.comboBox_CustomNewValueProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // textBox_CustomNewValue
            // 
            this.textBox_CustomNewValue.Location = new System.Drawing.Point(192, 22);
            this.textBox_CustomNewValue.Name = "textBox_CustomNewValue";
            this.textBox_CustomNewValue.Size = new System.Drawing.Size(81, 20);
            this.textBox_CustomNewValue.Text = "0";
            this.textBox_CustomNewValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_CustomNewValue_KeyPress);
            this.textBox_CustomNewValue.Leave += new System.EventHandler(this.TextBox_CustomNewValue_Leave);
            this.textBox_CustomNewValue.Enter += new System.EventHandler(this.TextBox_SelectAll);
            // 
            // button_SetCustomNewValue
            // 
            this.button_SetCustomNewValue.Location = new System.Drawing.Point(279, 19);
            this.button_SetCustomNewValue.Name = "button_SetCustomNewValue";
            this.button_SetCustomNewValue.Size = new System.Drawing.Size(75, 26);
            this.button_SetCustomNewValue.Text = "Set";
            this.button_SetCustomNewValue.UseVisualStyleBackColor = true;
            this.button_SetCustomNewValue.Click += new System.EventHandler(this.Button_SetCustomNewValue_Click);
            // 
            // EMTxConfigForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(529, 821);
            this.Controls.Add(this.tableLayoutPanel_MainView);
            this.Controls.Add(this.groupBox_AdvancedSettings);
            this.Controls.Add(this.groupBox_DebugOutput);
            this.Controls.Add(this.groupBox_LegacyTxData);
            this.Controls.Add(this.groupBox_ModbusTxData);
            this.Controls.Add(this.groupBox_AssignCustomValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "EMTxConfigForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EMTxConfigForm_FormClosing);
            this.Load += new System.EventHandler(this.EMTxConfigForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_AppBanner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigModeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareModeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScreenCaptureButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ScreenCaptureFolderButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConnectionBannerLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConnectionBannerRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigBannerLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ConfigBannerRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareBannerLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_FirmwareBannerRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_OutputPowerSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart_PulseScheme2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart_PulseScheme1)).EndInit();
            this.groupBox_AssignCustomValue.ResumeLayout(false);
            this.groupBox_AssignCustomValue.PerformLayout();
            this.groupBox_ModbusTxData.ResumeLayout(false);
            this.groupBox_ModbusTxData.PerformLayout();
            this.groupBox_LegacyTxData.ResumeLayout(false);
            this.groupBox_LegacyTxData.PerformLayout();
            this.groupBox_DebugOutput.ResumeLayout(false);
            this.groupBox_DebugOutput.PerformLayout();
            this.tableLayoutPanel_CheckBoxes.ResumeLayout(false);
            this.tableLayoutPanel_CheckBoxes.PerformLayout();
            this.tableLayoutPanel_AdvancedSettings.ResumeLayout(false);
            this.tableLayoutPanel_AdvancedSettings.PerformLayout();
            this.groupBox_AdvancedSettings.ResumeLayout(false);
            this.groupBox_AdvancedSettings.PerformLayout();
            this.tableLayoutPanel_ConfigButtons.ResumeLayout(false);
            this.tableLayoutPanel_ConfigButtons.PerformLayout();
            this.tableLayoutPanel_ActivationMethods.ResumeLayout(false);
            this.tableLayoutPanel_ActivationMethods.PerformLayout();
            this.groupBox_ActivationMethods.ResumeLayout(false);
            this.groupBox_ActivationMethods.PerformLayout();
            this.panel_PulseSchemes.ResumeLayout(false);
            this.panel_PulseSchemes.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel_PulseSettings.ResumeLayout(false);
            this.tableLayoutPanel_PulseSettings.PerformLayout();
            this.groupBox_PulseSettings.ResumeLayout(false);
            this.groupBox_PulseSettings.PerformLayout();
            this.tableLayoutPanel_PowerSetting.ResumeLayout(false);
            this.tableLayoutPanel_PowerSetting.PerformLayout();
            this.groupBox_PowerSetting.ResumeLayout(false);
            this.groupBox_PowerSetting.PerformLayout();
            this.tableLayoutPanel_Details.ResumeLayout(false);
            this.tableLayoutPanel_Details.PerformLayout();
            this.groupBox_Details.ResumeLayout(false);
            this.groupBox_Details.PerformLayout();
            this.tableLayoutPanel_ConfigPanel.ResumeLayout(false);
            this.tableLayoutPanel_ConfigPanel.PerformLayout();
            this.tabPage_UsbEndcap.ResumeLayout(false);
            this.tabPage_UsbEndcap.PerformLayout();
            this.tabPage_DongleBLE.ResumeLayout(false);
            this.tabPage_DongleBLE.PerformLayout();
            this.tabPage_WindowsBLE.ResumeLayout(false);
            this.tabPage_WindowsBLE.PerformLayout();
            this.tabControl_CommsInterface.ResumeLayout(false);
            this.tableLayoutPanel_FirmwareBanner.ResumeLayout(false);
            this.tableLayoutPanel_FirmwareBanner.PerformLayout();
            this.tableLayoutPanel_ConfigBanner.ResumeLayout(false);
            this.tableLayoutPanel_ConfigBanner.PerformLayout();
            this.tableLayoutPanel_ConnectionBanner.ResumeLayout(false);
            this.tableLayoutPanel_ConnectionBanner.PerformLayout();
            this.tableLayoutPanel_MainButtons.ResumeLayout(false);
            this.tableLayoutPanel_MainButtons.PerformLayout();
            this.tableLayoutPanel_AppBanner.ResumeLayout(false);
            this.tableLayoutPanel_AppBanner.PerformLayout();
            this.tableLayoutPanel_MainView.ResumeLayout(false);
            this.tableLayoutPanel_MainView.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
