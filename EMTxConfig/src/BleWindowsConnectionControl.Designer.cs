namespace EMTxConfig
{
    partial class BleWindowsConnectionControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listBox_Devices = new System.Windows.Forms.ListBox();
            this.progressBar_SearchingForDevices = new System.Windows.Forms.ProgressBar();
            this.button_Connect = new System.Windows.Forms.Button();
            this.label_Information = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(70, 93);
            this.label1.Margin = new System.Windows.Forms.Padding(1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(243, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Power on the transmitter then select it from the list:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // listBox_Devices
            // 
            this.listBox_Devices.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox_Devices.ItemHeight = 20;
            this.listBox_Devices.Location = new System.Drawing.Point(73, 110);
            this.listBox_Devices.Name = "listBox_Devices";
            this.listBox_Devices.ScrollAlwaysVisible = true;
            this.listBox_Devices.Size = new System.Drawing.Size(354, 104);
            this.listBox_Devices.TabIndex = 20;
            this.listBox_Devices.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_Devices_DrawItem);
            // 
            // progressBar_SearchingForDevices
            // 
            this.progressBar_SearchingForDevices.Location = new System.Drawing.Point(73, 220);
            this.progressBar_SearchingForDevices.MarqueeAnimationSpeed = 10;
            this.progressBar_SearchingForDevices.Name = "progressBar_SearchingForDevices";
            this.progressBar_SearchingForDevices.Size = new System.Drawing.Size(354, 4);
            this.progressBar_SearchingForDevices.TabIndex = 21;
            this.progressBar_SearchingForDevices.Visible = false;
            // 
            // button_Connect
            // 
            this.button_Connect.Enabled = false;
            this.button_Connect.Location = new System.Drawing.Point(257, 230);
            this.button_Connect.Name = "button_Connect";
            this.button_Connect.Size = new System.Drawing.Size(170, 27);
            this.button_Connect.TabIndex = 22;
            this.button_Connect.Text = "Connect";
            this.button_Connect.UseVisualStyleBackColor = true;
            this.button_Connect.Click += new System.EventHandler(this.Button_Connect_Click);
            // 
            // label_Information
            // 
            this.label_Information.AutoSize = true;
            this.label_Information.Location = new System.Drawing.Point(70, 40);
            this.label_Information.Margin = new System.Windows.Forms.Padding(1);
            this.label_Information.Name = "label_Information";
            this.label_Information.Size = new System.Drawing.Size(59, 13);
            this.label_Information.TabIndex = 24;
            this.label_Information.Text = "Information";
            this.label_Information.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BleWindowsConnectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label_Information);
            this.Controls.Add(this.button_Connect);
            this.Controls.Add(this.progressBar_SearchingForDevices);
            this.Controls.Add(this.listBox_Devices);
            this.Controls.Add(this.label1);
            this.Name = "BleWindowsConnectionControl";
            this.Size = new System.Drawing.Size(497, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox_Devices;
        private System.Windows.Forms.ProgressBar progressBar_SearchingForDevices;
        private System.Windows.Forms.Button button_Connect;
        private System.Windows.Forms.Label label_Information;
    }
}
