/*
 * Shows message boxes titled with ApplicationTitle from any thread by moving the call onto the UI
 * thread. Initialize, run on the UI thread, stores a control to Invoke through. Show falls back to
 * the first open form when that control is missing, disposed or has no handle, and with no usable
 * invoker runs on the calling thread. ShowCore makes the first open form the owner when it is
 * usable. The wrappers only fix the buttons, icon and default button.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace HelperLibrary
{
    public static class MessageBoxHelper
    {
        public const string ApplicationTitle = "EMTx Config";
        private static Control uiInvoker;

        public static void Initialize(Control uiThreadInvoker)
        {
            if (uiThreadInvoker == null)
            {
                throw new ArgumentNullException("uiThreadInvoker");
            }

            if (uiThreadInvoker.IsDisposed)
            {
                throw new ObjectDisposedException("uiThreadInvoker");
            }

            if (uiThreadInvoker.InvokeRequired)
            {
                throw new InvalidOperationException("MessageBoxHelper.Initialize must be called on the UI thread.");
            }

            if (!uiThreadInvoker.IsHandleCreated)
            {
                // Creating the handle now lets InvokeRequired and Invoke work when Show is later
                // called from other threads.
                uiThreadInvoker.CreateControl();
            }

            uiInvoker = uiThreadInvoker;
        }

        public static void Shutdown()
        {
            // After this, Show falls back to the first open form.
            uiInvoker = null;
        }

        public static DialogResult Show(string message, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            var mainForm = Application.OpenForms.Cast<Form>().FirstOrDefault();
            var invoker = uiInvoker;
            if (invoker == null || invoker.IsDisposed || !invoker.IsHandleCreated)
            {
                invoker = mainForm;
            }
            if (invoker != null && !invoker.IsDisposed && invoker.IsHandleCreated)
            {
                if (invoker.InvokeRequired)
                {
                    // Invoke blocks the caller until the dialog closes, then returns its result.
                    return (DialogResult)invoker.Invoke(new Func<DialogResult>(() => ShowCore(mainForm, message, buttons, icon, defaultButton)));
                }
            }

            // Reached on the UI thread or when no usable invoker exists.
            return ShowCore(mainForm, message, buttons, icon, defaultButton);
        }

        private static DialogResult ShowCore(Form owner, string message, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            if (owner != null && !owner.IsDisposed && owner.IsHandleCreated)
            {
                return MessageBox.Show(owner, message, ApplicationTitle, buttons, icon, defaultButton);
            }

            return MessageBox.Show(message, ApplicationTitle, buttons, icon, defaultButton);
        }

        public static void ShowError(string message)
        {
            Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowWarning(string message)
        {
            // Button2 makes No the default, so pressing Enter declines.
            return Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
        }

        public static void ShowInfo(string message)
        {
            Show(message, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowQuestion(string message)
        {
            return Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }
    }
}
