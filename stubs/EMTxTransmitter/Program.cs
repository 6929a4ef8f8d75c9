// Stand-in transmitter console: plays one EMTx transmitter of the kind given on the command line
// behind a serial port (one end of a pty pair), and its BLE radio behind each BLED112 dongle port
// given. Enter in its console, or SIGUSR1, presses the endcap's RESET button; b starts its
// bootloader, s [file] prints the image the bootloader received and saves it (received-image.txt
// by default); q quits.
//
//   mono EMTxTransmitter.exe <kind> <port> [--identify <text>] [--name <text>] [--radio <port>]...
//
// kind is a ZenriNix.Transmitters class name (LegacyEMTx20, Legacy2EMTx20, MB_EMTx20, MB_EMTx30,
// MB_EMTx50, MB2_EMTx20, MB2_EMTx30, MB2_EMTx40, MB2_EMTx50); its starting values are read from
// Data/<kind>.txt beside the program. --identify replaces the text sent on reset and over the
// radio, --name the advertised name (by default the series and the end of the address, such as
// EMTx30-0230).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace EMTxTransmitter
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, List<string>> { { "--identify", new List<string>() }, { "--name", new List<string>() }, { "--radio", new List<string>() } };
            for (int i = 2; i + 1 < args.Length && options.ContainsKey(args[i]); i += 2)
                options[args[i]].Add(args[i + 1]);
            if (args.Length < 2 || args.Length % 2 != 0 || options.Sum(option => option.Value.Count) != args.Length / 2 - 1)
            {
                Console.Error.WriteLine("usage: EMTxTransmitter <kind> <port> [--identify <text>] [--name <text>] [--radio <port>]...");
                return 2;
            }

            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", args[0] + ".txt");
            var device = new TransmitterDevice(args[0], dataFile, options["--identify"].LastOrDefault())
            {
                Log = Console.WriteLine
            };

            var port = new SerialPort(args[1], 9600, Parity.None, 8, StopBits.One);
            port.Open();
            new Thread(() => device.Run(port)) { IsBackground = true }.Start();

            // A Bluegiga address (00:07:80:5A:...) ending in the generation and the series.
            string series = args[0].Substring(args[0].IndexOf("EMTx"));
            byte[] address = { Convert.ToByte(series.Substring(4), 16), (byte)(args[0].StartsWith("MB2_") ? 2 : args[0].StartsWith("MB_") ? 1 : 0), 0x5A, 0x80, 0x07, 0x00 };
            string name = options["--name"].LastOrDefault() ?? $"{series}-{address[1]:X2}{address[0]:X2}";
            foreach (string radioPort in options["--radio"])
            {
                var dongle = new SerialPort(radioPort, 115200, Parity.None, 8, StopBits.One);
                dongle.Open();
                var radio = new DongleRadio(device, name, address) { Log = line => Console.WriteLine(radioPort + ": " + line) };
                new Thread(() => radio.Run(dongle)) { IsBackground = true }.Start();
            }
            new Thread(() =>
            {
                var signal = new UnixSignal(Signum.SIGUSR1);
                while (signal.WaitOne())
                    device.Reset();
            }) { IsBackground = true }.Start();

            Console.WriteLine($"{args[0]} on {args[1]}, radio {name}: Enter = RESET, b = bootloader, s [file] = save image, q = quit");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "q")
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && words[0] == "b")
                {
                    device.EnterBootloader();
                }
                else if (words.Length > 0 && words[0] == "s")
                {
                    string image = device.Bootloader.ToText();
                    string file = Path.GetFullPath(words.Length > 1 ? words[1] : "received-image.txt");
                    File.WriteAllText(file, image);
                    Console.Write(image);
                    Console.WriteLine("saved to " + file);
                }
                else
                {
                    device.Reset();
                }
            }

            // Without a console (input at its end) the transmitter runs until it is killed.
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
