/*
 * Turns serial port notifications into events: NotifyNewData raises NewTxRxData with a string, and
 * NotifyPortOpened raises PortOpened with a bool.
 */
using HelperLibrary.EventArg;
using System;

namespace HelperLibrary
{
    /// <summary>
    /// Static events shared by every instance; each Control target is run on its UI thread.
    /// </summary>
    public class SerialPortHelperMessageProvider
    {
        public static event EventHandler<StringEventArgs> NewTxRxData;
        protected virtual void OnNewTxRxData(StringEventArgs e)
        {
            // Copies the event to a local so that a handler removed after the null check cannot
            // leave a null delegate to call.
            var handler = NewTxRxData;
            if (handler != null)
            {
                // Control handlers run through a blocking Invoke, so the notifying thread waits
                // until they finish.
                handler.InvokeThreadSafe(this, e);
            }
        }
        public static event EventHandler<BoolEventArgs> PortOpened;
        protected virtual void OnPortOpened(BoolEventArgs e)
        {
            var handler = PortOpened;
            if (handler != null)
            {
                handler.InvokeThreadSafe(this, e);
            }
        }

        public void NotifyNewData(string data)
        {
            OnNewTxRxData(new StringEventArgs(data));
        }
        public void NotifyPortOpened(bool isOpened)
        {
            OnPortOpened(new BoolEventArgs(isOpened));
        }
    }
}
