/*
 * Publishes text through the static NewTxRxData event, which all instances share, for ModbusApi's
 * Tx and Rx log lines.
 */
using HelperLibrary.EventArg;
using System;
using System.Windows.Forms;

namespace HelperLibrary
{
    public class ModbusMessageProvider
    {
        public static event EventHandler<StringEventArgs> NewTxRxData;
        protected virtual void OnNewTxRxData(StringEventArgs e)
        {
            if (NewTxRxData != null)
            {
                // A multicast delegate's Target is its last handler's, so that control's Invoke
                // runs every handler on its UI thread.
                if (NewTxRxData.Target is Control control)
                    control.Invoke(NewTxRxData, new object[] { this, e });
                else
                    NewTxRxData(this, e);
            }
        }

        public void NotifyNewMessage(string message)
        {
            OnNewTxRxData(new StringEventArgs(message));
        }
    }
}
