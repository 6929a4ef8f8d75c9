using System;
using System.Windows.Forms;

namespace HelperLibrary
{
    public static class ThreadSafeHelper
    {
        public static void EnableThreadSafe(this Control control, Control context, bool enable = true)
        {
            // Marshals through context with a non-blocking BeginInvoke, so the change is applied
            // later.
            if (control.InvokeRequired)
            {
                context.BeginInvoke((MethodInvoker)(() =>
                {
                    control.Enabled = enable;
                }));
            }
            else
            {
                control.Enabled = enable;
            }
        }

        /// <summary>
        /// Same pattern as EnableThreadSafe; context must already have a window handle.
        /// </summary>
        public static void UpdateTextThreadSafe(this Control control, Control context, string text)
        {
            if (control.InvokeRequired)
            {
                context.BeginInvoke((MethodInvoker)( () =>
                {
                    control.Text = text;
                }));
            }
            else
            {
                control.Text = text;
            }
        }

        /// <summary>
        /// Runs each handler of an event on its own control's UI thread through a blocking Invoke
        /// when it belongs to a control, and on the calling thread otherwise, so no subscriber
        /// decides the thread of another.
        /// </summary>
        public static void InvokeThreadSafe(this Delegate handler, object sender, EventArgs e)
        {
            foreach (Delegate single in handler.GetInvocationList())
            {
                if (single.Target is Control control)
                    control.Invoke(single, sender, e);
                else
                    single.DynamicInvoke(sender, e);
            }
        }
    }
}
