// Stand-in support code: the list of serial devices the WinRT and Visual Basic stand-ins report,
// read from the text file named by the EMTX_SERIAL_DEVICES environment variable.
using System;
using System.Collections.Generic;
using System.IO;

namespace Windows.Devices.SerialCommunication
{
    /// <summary>
    /// One declared serial device: its port name, friendly name and device id.
    /// </summary>
    internal sealed class SerialDeviceEntry
    {
        internal SerialDeviceEntry(string portName, string friendlyName)
        {
            PortName = portName;
            FriendlyName = friendlyName;
            Id = @"\\?\STUB#SERIAL#" + portName;
        }

        internal string PortName { get; }

        internal string FriendlyName { get; }

        internal string Id { get; }
    }

    /// <summary>
    /// Reads the declared serial devices. The file is read again on every call, so edits show up
    /// on the next enumeration. Each non-blank line is "COMn Friendly name", or another port name
    /// (such as a virtual port's CNCA0) and its friendly name. No variable, no file or an
    /// unreadable file gives an empty list.
    /// </summary>
    internal static class SerialDeviceList
    {
        internal const string EnvironmentVariable = "EMTX_SERIAL_DEVICES";

        internal static IReadOnlyList<SerialDeviceEntry> Read()
        {
            var entries = new List<SerialDeviceEntry>();
            var path = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrWhiteSpace(path))
                return entries;

            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception)
            {
                // Missing or unreadable file: no devices.
                return entries;
            }

            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();
                if (line.Length == 0)
                    continue;

                var space = line.IndexOfAny(new[] { ' ', '\t' });
                var portName = space < 0 ? line : line.Substring(0, space);
                var friendlyName = space < 0 ? "" : line.Substring(space + 1).Trim();

                entries.Add(new SerialDeviceEntry(portName, friendlyName));
            }
            return entries;
        }
    }
}
