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
    }
}
