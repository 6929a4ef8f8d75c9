// Stand-in for Microsoft.VisualBasic.Devices.Ports, which SerialPortHelper uses to list serial
// port names; the names come from the EMTX_SERIAL_DEVICES file, like the WinRT stand-in's.
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Devices.SerialCommunication;

namespace Microsoft.VisualBasic.Devices
{
    public class Ports
    {
        /// <summary>
        /// The declared COM names, e.g. "COM7"; the file is read again on each access.
        /// </summary>
        public ReadOnlyCollection<string> SerialPortNames
        {
            get { return new ReadOnlyCollection<string>(SerialDeviceList.Read().Select(x => x.PortName).ToList()); }
        }
    }
}
