using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZenriNix.Helpers.TxConfigHelp;

namespace ZenriNix.Helpers.HelpForms
{
    /// <summary>
    /// Builds the 32-bit configuration word from one drop-down list per field. The lists and bit
    /// positions come from TxConfigValueHelper. Bits that belong to no listed field are kept as
    /// they were in the word passed in.
    /// </summary>
    public class ConfigValueGeneratorForm : Form
    {
        #region Constants
        private static readonly ConfigParam[] _Params =
        {
            ConfigParam.TxSeries, ConfigParam.Atex, ConfigParam.CellCount,
            ConfigParam.CellChemistry, ConfigParam.HousingMaterial, ConfigParam.Version
        };
        private static readonly int _RowHeight = 27;
        #endregion

        #region Designer variables
        private Button button_OK;
        private Button button_Cancel;
        #endregion

        #region Private variables
        private readonly Dictionary<ConfigParam, ComboBox> mComboBoxes = new Dictionary<ConfigParam, ComboBox>();
        private int mConfigValue;
        #endregion

        #region ConfigValueGeneratorForm
        public ConfigValueGeneratorForm(int configValue)
        {
            mConfigValue = configValue;
            InitializeComponent();

            foreach (ConfigParam param in _Params)
            {
                // A field value with no option text gives "", and the list is left without a
                // selection. For example an all-zero word has Version 0, but V00 is stored as 4095.
                string key = param.GetParamKey(GetFieldValue(configValue, param));
                if (key != "")
                {
                    mComboBoxes[param].SelectedItem = key;
                }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The word passed in until OK is clicked, then the rebuilt word.
        /// </summary>
        public int ConfigValue
        {
            get { return mConfigValue; }
        }
        #endregion

        #region Form Events
        /// <summary>
        /// Clears each field's bits and puts in the value of the selected option. A field whose
        /// list has no selection keeps its bits.
        /// </summary>
        private void Button_OK_Click(object sender, EventArgs e)
        {
            uint word = (uint)mConfigValue;
            foreach (ConfigParam param in _Params)
            {
                string key = mComboBoxes[param].SelectedItem as string;
                if (key == null) continue;

                // GetBitMask is already shifted to the field's position.
                uint mask = (uint)param.GetBitMask();
                word &= ~mask;
                word |= ((uint)param.GetParamValue(key) << param.GetBitOffset()) & mask;
            }
            mConfigValue = (int)word;
        }
        #endregion

        #region Private Helper functions
        /// <summary>
        /// The shift is done unsigned: with an int, a TxSeries field of 8 or more would come out
        /// negative because the sign bit is copied in.
        /// </summary>
        private static int GetFieldValue(int configValue, ConfigParam param)
        {
            return (int)(((uint)configValue & (uint)param.GetBitMask()) >> param.GetBitOffset());
        }
        #endregion

        #region Form Designer code
        private void InitializeComponent()
        {
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // one label and combo box per field
            // 
            int y = 12;
            int tabIndex = 0;
            foreach (ConfigParam param in _Params)
            {
                Label label = new System.Windows.Forms.Label();
                label.AutoSize = true;
                label.Location = new System.Drawing.Point(12, y + 3);
                label.Name = "label_" + param;
                label.TabIndex = tabIndex++;
                label.Text = param + ":";

                ComboBox comboBox = new System.Windows.Forms.ComboBox();
                comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                comboBox.Location = new System.Drawing.Point(120, y);
                comboBox.Name = "comboBox_" + param;
                comboBox.Size = new System.Drawing.Size(150, 21);
                comboBox.TabIndex = tabIndex++;
                comboBox.Items.AddRange(param.GetConfigOptions());

                this.Controls.Add(label);
                this.Controls.Add(comboBox);
                mComboBoxes[param] = comboBox;
                y += _RowHeight;
            }
            y += 8;
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(114, y);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = tabIndex++;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(195, y);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = tabIndex++;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // ConfigValueGeneratorForm
            // 
            this.AcceptButton = this.button_OK;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(282, y + 35);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigValueGeneratorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Config Value";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
