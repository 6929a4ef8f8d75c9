namespace EMTxConfig
{
    partial class FirmwareUploadControl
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
            this.button_Program = new System.Windows.Forms.Button();
            this.label_FileName = new System.Windows.Forms.Label();
            this.button_SelectImage = new System.Windows.Forms.Button();
            this.label_Information = new System.Windows.Forms.Label();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.progressBar = new EMTxConfig.CustomProgressBar();
            this.label_BootloaderVersion = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button_Program
            // 
            this.button_Program.Enabled = false;
            this.button_Program.Location = new System.Drawing.Point(261, 143);
            this.button_Program.Name = "button_Program";
            this.button_Program.Size = new System.Drawing.Size(207, 31);
            this.button_Program.TabIndex = 5;
            this.button_Program.Text = "PROGRAM";
            this.button_Program.UseVisualStyleBackColor = true;
            this.button_Program.Click += new System.EventHandler(this.Button_Program_Click);
            // 
            // label_FileName
            // 
            this.label_FileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_FileName.Location = new System.Drawing.Point(48, 69);
            this.label_FileName.Name = "label_FileName";
            this.label_FileName.Size = new System.Drawing.Size(300, 28);
            this.label_FileName.TabIndex = 0;
            this.label_FileName.Text = "Filename";
            this.label_FileName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_SelectImage
            // 
            this.button_SelectImage.Enabled = false;
            this.button_SelectImage.Location = new System.Drawing.Point(354, 68);
            this.button_SelectImage.Name = "button_SelectImage";
            this.button_SelectImage.Size = new System.Drawing.Size(114, 31);
            this.button_SelectImage.TabIndex = 3;
            this.button_SelectImage.Text = "Browse";
            this.button_SelectImage.UseVisualStyleBackColor = true;
            this.button_SelectImage.Click += new System.EventHandler(this.Button_SelectImage_Click);
            // 
            // label_Information
            // 
            this.label_Information.AutoSize = true;
            this.label_Information.Location = new System.Drawing.Point(45, 47);
            this.label_Information.Name = "label_Information";
            this.label_Information.Size = new System.Drawing.Size(59, 13);
            this.label_Information.TabIndex = 6;
            this.label_Information.Text = "Information";
            // 
            // button_Cancel
            // 
            this.button_Cancel.Enabled = false;
            this.button_Cancel.Location = new System.Drawing.Point(48, 143);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(207, 31);
            this.button_Cancel.TabIndex = 7;
            this.button_Cancel.Text = "Disconnect";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(48, 106);
            this.progressBar.Margin = new System.Windows.Forms.Padding(0);
            this.progressBar.Maximum = 1000;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(420, 28);
            this.progressBar.TabIndex = 9;
            // 
            // label_BootloaderVersion
            // 
            this.label_BootloaderVersion.AutoSize = true;
            this.label_BootloaderVersion.Location = new System.Drawing.Point(150, 25);
            this.label_BootloaderVersion.Name = "label_BootloaderVersion";
            this.label_BootloaderVersion.Size = new System.Drawing.Size(42, 13);
            this.label_BootloaderVersion.TabIndex = 10;
            this.label_BootloaderVersion.Text = "Version";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(45, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Bootloader Version:";
            // 
            // FirmwareUploadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label_BootloaderVersion);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.label_Information);
            this.Controls.Add(this.label_FileName);
            this.Controls.Add(this.button_SelectImage);
            this.Controls.Add(this.button_Program);
            this.Name = "FirmwareUploadControl";
            this.Size = new System.Drawing.Size(517, 200);
            this.VisibleChanged += new System.EventHandler(this.FirmwareUploadControl_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button button_Program;
        private System.Windows.Forms.Label label_FileName;
        private System.Windows.Forms.Button button_SelectImage;
        private System.Windows.Forms.Label label_Information;
        private System.Windows.Forms.Button button_Cancel;
        private CustomProgressBar progressBar;
        private System.Windows.Forms.Label label_BootloaderVersion;
        private System.Windows.Forms.Label label1;
    }
}
