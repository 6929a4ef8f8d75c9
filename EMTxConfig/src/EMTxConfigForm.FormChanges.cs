/*
 * Switches the main table layout between the connection tab, the configuration area and the
 * firmware area by changing each row's visibility and size type. A shown area gets an Absolute 40
 * banner row and a Percent 100 content row that fills the remaining height. A hidden row is set to
 * AutoSize so that, with its control invisible, it collapses. Each Show method hides the other two
 * areas. HandleButtonMouseOver applies hover colours, but it leaves the mode buttons alone while a
 * mode switch would not be allowed.
 */
using System.Drawing;
using ZenriNix;

namespace EMTxConfig
{
    public partial class EMTxConfigForm
    {
        private void HideConnectionPanel()
        {
            // The chained assignment sets all three banner parts to one colour.
            pictureBox_ConnectionBannerRight.BackColor = pictureBox_ConnectionBannerLeft.BackColor = label_ConnectionBanner.BackColor = BrandDarkBackground;
            // The row index is looked up from the control rather than fixed, so the method still
            // works if the layout's row order changes.
            var connectionRow = tableLayoutPanel_MainView.GetRow(tabControl_CommsInterface);
            tabControl_CommsInterface.Visible = false;
            tableLayoutPanel_MainView.RowStyles[connectionRow].SizeType = System.Windows.Forms.SizeType.AutoSize;
        }

        private void ShowConfigPanel()
        {
            pictureBox_ConfigBannerRight.BackColor = pictureBox_ConfigBannerLeft.BackColor = label_ConfigBanner.BackColor = BrandDarkBackground;
            var configBannerRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_ConfigBanner);
            tableLayoutPanel_ConfigBanner.Visible = true;
            tableLayoutPanel_MainView.RowStyles[configBannerRow].SizeType = System.Windows.Forms.SizeType.Absolute;
            // A fixed 40-pixel banner keeps its height while the content row below takes all the
            // remaining space.
            tableLayoutPanel_MainView.RowStyles[configBannerRow].Height = 40;

            var configPanelRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_ConfigPanel);
            tableLayoutPanel_ConfigPanel.Visible = true;
            tableLayoutPanel_MainView.RowStyles[configPanelRow].SizeType = System.Windows.Forms.SizeType.Percent;
            tableLayoutPanel_MainView.RowStyles[configPanelRow].Height = 100;

            // The connection row is hidden after the config rows are sized, so no two content rows
            // are ever left at Percent 100 together.
            HideConnectionPanel();
            HideFirmwarePanel();
        }

        private void HideConfigPanel()
        {
            // Resetting the banner text and colour here means the next ShowConfigPanel starts from
            // "Configuration" in the negative colour until other code changes it.
            pictureBox_ConfigBannerRight.BackColor = pictureBox_ConfigBannerLeft.BackColor = label_ConfigBanner.BackColor = BrandDarkBackground;
            label_ConfigBanner.ForeColor = NegativeForegroundColor;
            label_ConfigBanner.Text = "Configuration";
            var configBannerRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_ConfigBanner);
            tableLayoutPanel_ConfigBanner.Visible = false;
            tableLayoutPanel_MainView.RowStyles[configBannerRow].SizeType = System.Windows.Forms.SizeType.AutoSize;

            var configPanelRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_ConfigPanel);
            tableLayoutPanel_ConfigPanel.Visible = false;
            tableLayoutPanel_MainView.RowStyles[configPanelRow].SizeType = System.Windows.Forms.SizeType.AutoSize;
        }

        // firmware panel
        private void ShowFirmwarePanel()
        {
            pictureBox_FirmwareBannerRight.BackColor = pictureBox_FirmwareBannerLeft.BackColor = label_FirmwareBanner.BackColor = BrandDarkBackground;
            var firmwareBannerRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_FirmwareBanner);
            tableLayoutPanel_FirmwareBanner.Visible = true;
            tableLayoutPanel_MainView.RowStyles[firmwareBannerRow].SizeType = System.Windows.Forms.SizeType.Absolute;
            tableLayoutPanel_MainView.RowStyles[firmwareBannerRow].Height = 40;

            var firmwarePanelRow = tableLayoutPanel_MainView.GetRow(firmwareUploadControl);
            firmwareUploadControl.Visible = true;
            tableLayoutPanel_MainView.RowStyles[firmwarePanelRow].SizeType = System.Windows.Forms.SizeType.Percent;
            tableLayoutPanel_MainView.RowStyles[firmwarePanelRow].Height = 100;

            HideConnectionPanel();
            HideConfigPanel();
        }

        private void HideFirmwarePanel()
        {
            pictureBox_FirmwareBannerRight.BackColor = pictureBox_FirmwareBannerLeft.BackColor = label_FirmwareBanner.BackColor = BrandDarkBackground;
            // The firmware banner resets to InfoColor, whereas the config banner resets to
            // NegativeForegroundColor.
            label_FirmwareBanner.ForeColor = InfoColor;
            label_FirmwareBanner.Text = "Firmware Update";
            var firmwareBannerRow = tableLayoutPanel_MainView.GetRow(tableLayoutPanel_FirmwareBanner);
            tableLayoutPanel_FirmwareBanner.Visible = false;
            tableLayoutPanel_MainView.RowStyles[firmwareBannerRow].SizeType = System.Windows.Forms.SizeType.AutoSize;

            var firmwarePanelRow = tableLayoutPanel_MainView.GetRow(firmwareUploadControl);
            firmwareUploadControl.Visible = false;
            tableLayoutPanel_MainView.RowStyles[firmwarePanelRow].SizeType = System.Windows.Forms.SizeType.AutoSize;
        }

        /// <summary>
        /// A mode button highlights only when its mode is not active and nothing is connecting or
        /// connected. This covers both GlobalConfig and the firmware upload control. The picture
        /// and its label are coloured as a pair, so hovering over either highlights both. Any other
        /// control simply takes the colour.
        /// </summary>
        private void HandleButtonMouseOver(System.Windows.Forms.Control control, Color color)
        {
            switch (control.Name)
            {
                case "pictureBox_ConfigModeButton":
                    if (GlobalConfig.AppMode != AppMode.Config && !GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                    {
                        label_ConfigModeButton.BackColor = color;
                        pictureBox_ConfigModeButton.BackColor = color;
                    }
                    break;

                case "label_ConfigModeButton":
                    if (GlobalConfig.AppMode != AppMode.Config && !GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                    {
                        label_ConfigModeButton.BackColor = color;
                        pictureBox_ConfigModeButton.BackColor = color;
                    }
                    break;

                case "pictureBox_FirmwareModeButton":
                    if (GlobalConfig.AppMode != AppMode.FirmwareUpdate && !GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                    {
                        label_FirmwareModeButton.BackColor = color;
                        pictureBox_FirmwareModeButton.BackColor = color;
                    }
                    break;

                case "label_FirmwareModeButton":
                    if (GlobalConfig.AppMode != AppMode.FirmwareUpdate && !GlobalConfig.Connecting && !GlobalConfig.TxIsConnected && !firmwareUploadControl.TxIsConnected)
                    {
                        label_FirmwareModeButton.BackColor = color;
                        pictureBox_FirmwareModeButton.BackColor = color;
                    }
                    break;

                default:
                    control.BackColor = color;
                    break;
            }
        }
    }
}
