// Stand-in for the Windows serial driver's event thread: runs EMTxConfig.exe's own entry point in
// this process and, as Windows does and Mono does not, raises SerialPort.DataReceived on
// SerialPortHelper.SerialPort whenever new bytes arrive on it.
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

        [STAThread]
        public static void Main()
        {
            new Thread(RaiseDataReceived) { IsBackground = true, Name = "DataReceived" }.Start();
            typeof(EMTxConfig.EMTxConfigForm).Assembly.EntryPoint.Invoke(null, null);
        }

        /// <summary>
        /// Raises the event once for each arrival of bytes, whether or not a handler reads them,
        /// as Windows does for the default ReceivedBytesThreshold of 1.
        /// </summary>
        /// <remarks>
        /// Mono runs a Control.Invoke callback under the calling thread's SynchronizationContext,
        /// where Windows keeps the UI thread's; with none, the awaits in a handler the program
        /// invokes onto its form resume on pool threads and the window stops painting. So this
        /// thread takes a context of the form's thread (made there, as Current is Mono's own
        /// inside an Invoke too) before it raises anything.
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
                    onDataReceived.Invoke(port, new[] { args });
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
