// Stand-in for the Windows serial driver's event thread: runs EMTxConfig.exe's own entry point in
// this process and, as Windows does and Mono does not, raises SerialPort.DataReceived on
// SerialPortHelper.SerialPort whenever new bytes arrive on it and are still unread.
using System;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HelperLibrary;

namespace EMTxLauncher
{
    public static class Program
    {
        private const int _Poll_ms = 10;
        /// <summary>
        /// The time new bytes have to stay unread, once the form's thread is free, before the event
        /// is raised for them: a reader that waits for them takes some within it.
        /// </summary>
        private const int _Unread_ms = 50;
        private const int _Check_ms = 1;

        [STAThread]
        public static void Main()
        {
            new Thread(RaiseDataReceived) { IsBackground = true, Name = "DataReceived" }.Start();
            typeof(EMTxConfig.EMTxConfigForm).Assembly.EntryPoint.Invoke(null, null);
        }

        /// <summary>
        /// Raises the event once for each arrival of bytes, whether or not a handler reads them,
        /// as Windows does for the default ReceivedBytesThreshold of 1, and, as Windows does, only
        /// if the bytes are still unread when the event is dispatched: on Windows a reader that
        /// waits for a reply takes it first, while the event thread still waits out the USB
        /// bridge's latency. Here the reply comes at once, and such a reader may still wait for
        /// the form's thread (to show what it sent), which Mono's TextBox makes slow; so the event
        /// waits for that thread, then for the bytes to stay unread a while.
        /// </summary>
        /// <remarks>
        /// Mono runs a Control.Invoke callback under the calling thread's SynchronizationContext,
        /// where Windows keeps the UI thread's; with none, the awaits in a handler the program
        /// invokes onto its form resume on pool threads and the window stops painting. So this
        /// thread takes a context of the form's thread (made there, as Current is Mono's own
        /// inside an Invoke too) before it raises anything. And where Windows gives a static
        /// event's Target as its last handler's, which the program checks to invoke its handlers
        /// onto the form, Mono gives null for more than one handler, so the program would run
        /// them on this thread and build the form's controls here, where nothing paints them:
        /// the event is raised on the form's thread instead.
        /// </remarks>
        public static void RaiseDataReceived()
        {
            MethodInfo onDataReceived = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.Instance | BindingFlags.NonPublic,
                                                                  null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
            object args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic,
                                                   null, new object[] { SerialData.Chars }, null);
            SerialPort port = SerialPortHelper.SerialPort;
            Form form = null;
            int seen = 0;
            while (true)
            {
                Thread.Sleep(_Poll_ms);
                // The form's context is taken again when another form replaces it.
                if (form == null || form.IsDisposed)
                {
                    form = TakeFormContext();
                    continue;
                }
                // A handler's exception ends the program, as it does on Windows.
                if (Waiting(port) > seen)
                {
                    Dispatch(form, () => { });
                    if (StayUnread(port))
                    {
                        Dispatch(form, () =>
                        {
                            if (Waiting(port) > 0)
                                onDataReceived.Invoke(port, new[] { args });
                        });
                    }
                }
                seen = Waiting(port);
            }
        }

        private static Form TakeFormContext()
        {
            try
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated);
                if (form != null)
                    SynchronizationContext.SetSynchronizationContext(
                        (SynchronizationContext)form.Invoke(new Func<SynchronizationContext>(() => new WindowsFormsSynchronizationContext())));
                return form;
            }
            catch (Exception)
            {
                // The form closed while it was asked.
                return null;
            }
        }

        /// <summary>
        /// True when the bytes waiting stay there, none of them taken, for _Unread_ms.
        /// </summary>
        private static bool StayUnread(SerialPort port)
        {
            int waiting = Waiting(port);
            for (int waited = 0; waited < _Unread_ms; waited += _Check_ms)
            {
                Thread.Sleep(_Check_ms);
                int now = Waiting(port);
                if (now == 0 || now < waiting)
                    return false;
                waiting = now;
            }
            return true;
        }

        private static void Dispatch(Form form, Action action)
        {
            try
            {
                form.Invoke(action);
            }
            catch (ObjectDisposedException)
            {
                // The form closed meanwhile.
            }
        }

        private static int Waiting(SerialPort port)
        {
            try
            {
                return port.IsOpen ? port.BytesToRead : 0;
            }
            catch (Exception)
            {
                // Closed between the two checks.
                return 0;
            }
        }
    }
}
