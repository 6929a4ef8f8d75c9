using HelperLibrary.EventArg;
using System;

namespace HelperLibrary
{
    /// <summary>
    /// Static events shared by every instance; Control targets are run on their UI thread.
    /// </summary>
    public class SerialPortHelperMessageProvider
    {
        public static event EventHandler<StringEventArgs> NewTxRxData;
        protected virtual void OnNewTxRxData(StringEventArgs e)
        {
            if (NewTxRxData != null)
            {
                if (NewTxRxData.Target is System.Windows.Forms.Control control)
                    control.Invoke(NewTxRxData, new object[] { this, e });
                else
                    NewTxRxData(this, e);
            }
        }
        public static event EventHandler<BoolEventArgs> PortOpened;
        protected virtual void OnPortOpened(BoolEventArgs e)
        {
            if (PortOpened != null)
            {
                // Only the first subscriber's Target decides whether Invoke is used.
                if (PortOpened.Target is System.Windows.Forms.Control control)
                    control.Invoke(PortOpened, new object[] { this, e });
                else
                    PortOpened(this, e);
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
