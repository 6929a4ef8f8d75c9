/*
 * A modal prompt for one line of text: the constructor sets the prompt, the length limit and OK's
 * starting state, the TextChanged handler keeps OK in step with the typed text, and the caller
 * reads UserInput once ShowDialog returns.
 */
using System;
using System.Windows.Forms;

namespace EMTxConfig.Popups
{
    /// <summary>
    /// Asks for one line of text. The text box takes at most maxLength characters. OK is
    /// disabled while the box is blank unless allowEmpty is true, so an empty value can't be
    /// returned by mistake.
    /// </summary>
    public class InputForm : Form
    {
        #region Designer variables
        private Label label_Prompt;
        private TextBox textBox_Input;
        private Button button_OK;
        private Button button_Cancel;
        #endregion

        #region Private variables
        /// <summary>
        /// Set once in the constructor and read on each keystroke.
        /// </summary>
        private readonly bool mAllowEmpty;
        #endregion

        #region InputForm
        /// <summary>
        /// The serial number uses allowEmpty false: a blank label would be written to the
        /// transmitter as eight '\0' characters and wipe the stored serial number.
        /// </summary>
        public InputForm(string prompt, int maxLength, bool allowEmpty)
        {
            InitializeComponent();

            mAllowEmpty = allowEmpty;
            label_Prompt.Text = prompt;
            textBox_Input.MaxLength = maxLength;
            // The box is still empty here and TextChanged has not fired, so OK has to be set by
            // hand.
            button_OK.Enabled = mAllowEmpty;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The text as typed. Only meaningful after ShowDialog returned DialogResult.OK.
        /// </summary>
        public string UserInput
        {
            get { return textBox_Input.Text; }
        }
        #endregion

        #region Form Events
        private void TextBox_Input_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only text counts as blank, so "   " keeps OK disabled.
            button_OK.Enabled = mAllowEmpty || !string.IsNullOrWhiteSpace(textBox_Input.Text);
        }
        #endregion

        #region Form Designer code
        /// <summary>
        /// OK and Cancel close the dialog through their DialogResult, and Enter and Esc map to
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Prompt = new System.Windows.Forms.Label();
            this.textBox_Input = new System.Windows.Forms.TextBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Prompt
            // 
            this.label_Prompt.AutoSize = true;
            this.label_Prompt.Location = new System.Drawing.Point(12, 12);
            this.label_Prompt.Name = "label_Prompt";
            this.label_Prompt.TabIndex = 0;
            // 
            // textBox_Input
            // 
            this.textBox_Input.Location = new System.Drawing.Point(12, 32);
            this.textBox_Input.Name = "textBox_Input";
            this.textBox_Input.Size = new System.Drawing.Size(236, 20);
            this.textBox_Input.TabIndex = 1;
            this.textBox_Input.TextChanged += new System.EventHandler(this.TextBox_Input_TextChanged);
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(92, 64);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 2;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(173, 64);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 3;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // InputForm
            // 
            this.AcceptButton = this.button_OK;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(260, 99);
            this.Controls.Add(this.label_Prompt);
            this.Controls.Add(this.textBox_Input);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.button_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
