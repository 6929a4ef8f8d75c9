/*
 * Base type for transmitter protocols, giving serial I/O and parsing of text replies. Its three
 * events are static, so every subscriber hears every instance. Each raise helper uses
 * Control.Invoke when the delegate's Target is a Control and otherwise calls the delegate
 * directly. Send methods write to the shared SerialPortHelper.SerialPort and report write failures
 * through SerialError instead of throwing. The legacy text senders then wait delayCapture
 * milliseconds and return whatever SerialPortHelper.CaptureAsyncSerialData gives back; the Modbus
 * sender only writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HelperLibrary;
using HelperLibrary.EventArg;
using System.Threading;

namespace ZenriNix.Protocols
{
    public abstract class Protocol
    {
        #region SerialEvents
        public static event EventHandler<StringEventArgs> NewSerialDataReceived;
        protected virtual void OnNewSerialDataReceived(StringEventArgs e)
        {
            // Every received message also raises SerialDataTxRx, before NewSerialDataReceived
            // handlers run.
            OnSerialDataTxRx(new EventArgs());
            EventHandler<StringEventArgs> newSerialDataReceived = NewSerialDataReceived;
            if (newSerialDataReceived != null)
            {
                //check if the event has any targets (i.e exist)
                if (newSerialDataReceived.Target is System.Windows.Forms.Control)
                {
                    // For several subscribers Target is that of the last one added, and Invoke
                    // runs all of them on that control's thread.
                    System.Windows.Forms.Control target = newSerialDataReceived.Target as System.Windows.Forms.Control;
                    target.Invoke(newSerialDataReceived, this, e);
                }
                else
                {
                    newSerialDataReceived(this, e);
                }
            }
        }
        public static event EventHandler<StringEventArgs> SerialError;
        protected virtual void OnSerialError(StringEventArgs e)
        {
            EventHandler<StringEventArgs> serialError = SerialError;
            if (serialError != null)
            {
                //check if the event has any targets (i.e exist)
                if (serialError.Target is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control target = serialError.Target as System.Windows.Forms.Control;
                    target.Invoke(serialError, this, e);
                }
                else
                {
                    serialError(this, e);
                }
            }
        }
        public static event EventHandler SerialDataTxRx;
        protected virtual void OnSerialDataTxRx(EventArgs e)
        {
            EventHandler serialDataTxRx = SerialDataTxRx;
            if (serialDataTxRx != null)
            {
                //check if the event has any targets (i.e exist)
                if (serialDataTxRx.Target is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control target = serialDataTxRx.Target as System.Windows.Forms.Control;
                    target.Invoke(serialDataTxRx, this, e);
                }
                else
                {
                    serialDataTxRx(this, e);
                }
            }
        }
        #endregion
        #region Helper Methods
        public Dictionary<string, string> GetValueLines(string data)
        {
            Dictionary<string, string> valueLines = new Dictionary<string, string>();

            // Repeated because one Replace turns "\n\n\n" into "\n\n"; after the loop, blank lines
            // are gone.
            while (data.Contains("\n\n"))
            {
                data = data.Replace("\n\n", "\n");
            }

            // Only '\n' splits lines, so text with "\r\n" line ends keeps a trailing '\r' in each
            // value.
            string[] lines = data.Split('\n');
            foreach (string line in lines)
            {
                string temp = line;
                if (temp.Contains(":") || temp.Contains("="))
                {
                    if (temp.Contains("=") && !temp.Contains(":"))
                    {
                        // Only the last " =" (or "=" where no space comes before it) becomes
                        // ':', so an '=' earlier in the key is kept.
                        temp = temp.ReplaceLast(temp.Contains(" =") ? " =" : "=", ":");
                    }

                    // Removes the space after the separator: "Freq = 100" becomes "Freq: 100"
                    // above and "Freq:100" here, giving key "Freq" and value "100".
                    temp = temp.Replace(": ", ":");
                    string[] keyAndValue = temp.Split(':');
                    // Only the text between the first and second ':' becomes the value, and a
                    // repeated key makes Dictionary.Add throw ArgumentException.
                    valueLines.Add(keyAndValue[0], keyAndValue[1]);
                }
            }
            return valueLines;
        }
        #endregion
        #region Serial
        public string SendLegacySerialData(string data, int delayCapture = 0)
        {
            try
            {
                if (SerialPortHelper.SerialPort.IsOpen)
                {
                    SerialPortHelper.SerialPort.WriteLine(data);
                }
                else
                {
                    // Thrown only to reach the catch below, so a closed port is reported through
                    // SerialError like any other write failure.
                    throw new Exception("Serial port is closed");
                }
            }
            catch (Exception ex)
            {
                OnSerialError(new StringEventArgs("Serial Write Failed: " + ex.Message));
            }

            // The wait and the capture happen even after a failed write, so the caller still
            // receives whatever data was captured.
            Thread.Sleep(delayCapture);
            return SerialPortHelper.CaptureAsyncSerialData();
        }
        public string SendLegacySerialData(int data, int delayCapture = 0)
        {
            // No IsOpen check here; a closed port makes WriteLine throw, which is reported through
            // SerialError without the exception text.
            try { SerialPortHelper.SerialPort.WriteLine(data.ToString()); }
            catch (Exception) { OnSerialError(new StringEventArgs("Serial Write Failed")); }

            Thread.Sleep(delayCapture);
            return SerialPortHelper.CaptureAsyncSerialData();
        }
        /// <summary>
        /// Writes the raw frame with no delay and no capture; any reply must be read elsewhere.
        /// </summary>
        public void SendModbusSerialData(byte[] data)
        {
            try { SerialPortHelper.SerialPort.Write(data, 0, data.Length); }
            catch (Exception) { OnSerialError(new StringEventArgs("Serial Write Failed")); }
        }
        #endregion
    }
}
