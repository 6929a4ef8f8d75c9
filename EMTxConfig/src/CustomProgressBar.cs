using System.Windows.Forms;

namespace EMTxConfig
{
    /// <summary>
    /// The firmware upload progress bar. FirmwareUploadControl sets Maximum to 1000 and Value in
    /// permille.
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
    }
}
