/*
 * Carries one WindowsBleDevice as event data, set once in the constructor.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class WindowsBleDeviceEventArgs : EventArgs
    {
        public WindowsBleDeviceEventArgs(WindowsBleDevice value) { Value = value; }
        public WindowsBleDevice Value { get; private set; }
    }
}
