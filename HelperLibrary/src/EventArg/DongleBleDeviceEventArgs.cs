/*
 * Carries one DongleBleDevice as event data, set once in the constructor.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class DongleBleDeviceEventArgs : EventArgs
    {
        public DongleBleDeviceEventArgs(DongleBleDevice value) { Value = value; }
        public DongleBleDevice Value { get; private set; }
    }
}
