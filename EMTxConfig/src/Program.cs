/*
 * Starts the application: enables visual styles, then opens the main form only on 64-bit Windows,
 * otherwise shows a stop message and returns, ending the process.
 */
using System;
using System.Windows.Forms;

namespace EMTxConfig
{
    static class Program
    {
        private static readonly String AppName = "EMTx Config";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or WinForms throws.
            Application.SetCompatibleTextRenderingDefault(false);
            if(!Environment.Is64BitOperatingSystem)
            {
                MessageBox.Show( "32-bit operating system detected.\n\nPlease uninstall the 64-bit (x64) version, then,\ninstall 32-bit (x86) version of " + AppName + " application.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Stop );
            }
            else
            {
                Application.Run(new EMTxConfigForm());
            }
        }
    }
}
