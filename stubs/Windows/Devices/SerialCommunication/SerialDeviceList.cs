// Stand-in support code: the list of serial devices the WinRT and Visual Basic stand-ins report,
// read from the text file named by the EMTX_SERIAL_DEVICES environment variable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Windows.Devices.SerialCommunication
{
    /// <summary>
    /// One declared serial device: its COM name, friendly name and device id.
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
    /// on the next enumeration. Each non-blank line is "COMn Friendly name"; lines whose first
    /// word is not COM followed by digits are skipped. No variable, no file or an unreadable file
    /// gives an empty list.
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

                if (!IsComName(portName))
                    continue;

                entries.Add(new SerialDeviceEntry(portName, friendlyName));
            }
            return entries;
        }

        private static bool IsComName(string name)
        {
            return name.Length > 3 && name.StartsWith("COM", StringComparison.Ordinal) && name.Skip(3).All(c => c >= '0' && c <= '9');
        }
    }
}
