// Stand-in transmitter console: plays one EMTx transmitter of the kind given on the command line
// behind a serial port (one end of a pty pair). Enter in its console, or SIGUSR1, presses the
// endcap's RESET button; q quits.
//
//   mono EMTxTransmitter.exe <kind> <port> [--identify <text>]
//
// kind is a ZenriNix.Transmitters class name (LegacyEMTx20, Legacy2EMTx20, MB_EMTx20, MB_EMTx30,
// MB_EMTx50, MB2_EMTx20, MB2_EMTx30, MB2_EMTx40, MB2_EMTx50); its starting values are read from
// Data/<kind>.txt beside the program. --identify replaces the text sent on reset.
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace EMTxTransmitter
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 && !(args.Length == 4 && args[2] == "--identify"))
            {
                Console.Error.WriteLine("usage: EMTxTransmitter <kind> <port> [--identify <text>]");
                return 2;
            }

            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", args[0] + ".txt");
            var device = new TransmitterDevice(args[0], dataFile, args.Length == 4 ? args[3] : null)
            {
                Log = Console.WriteLine
            };

            var port = new SerialPort(args[1], 9600, Parity.None, 8, StopBits.One);
            port.Open();
            new Thread(() => device.Run(port)) { IsBackground = true }.Start();
            new Thread(() =>
            {
                var signal = new UnixSignal(Signum.SIGUSR1);
                while (signal.WaitOne())
                    device.Reset();
            }) { IsBackground = true }.Start();

            Console.WriteLine($"{args[0]} on {args[1]}: Enter = RESET, q = quit");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "q")
                device.Reset();

            // Without a console (input at its end) the transmitter runs until it is killed.
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
