using HelperLibrary;
using HelperLibrary.EventArg;
using System;
using System.Windows.Forms;

namespace EMTxConfig
{
    // ReSharper disable once InconsistentNaming
    public partial class EMTxConfigForm : Form
    {
        /// <summary>
        /// Static events reach every form instance, and subscribers must unsubscribe or they stay
        /// referenced for the life of the process.
        /// </summary>
        public static event EventHandler<EMTxTypeEventArgs> NewBleTxConnectedForFirmwareUpdate;
        protected virtual void OnNewBleTxConnectedForFirmwareUpdate(EMTxTypeEventArgs e)
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // subscriber detaches in between.
            var handler = NewBleTxConnectedForFirmwareUpdate;
            if (handler == null) return;
            // Each subscriber that is a Control runs on its UI thread through a blocking Invoke;
            // the others run on the raising thread.
            handler.InvokeThreadSafe(this, e);
        }

        public static event EventHandler NewTransmitterConnected;
        protected virtual void OnNewTransmitterConnected(EventArgs e)
        {
            var handler = NewTransmitterConnected;
            if (handler == null) return;
            handler.InvokeThreadSafe(this, e);
        }

        public static event EventHandler<IntEventArgs> PulseSchemeChanged;
        protected virtual void OnPulseSchemeChanged(IntEventArgs e)
        {
            var handler = PulseSchemeChanged;
            if (handler == null) return;
            handler.InvokeThreadSafe(this, e);
        }
    }
}
