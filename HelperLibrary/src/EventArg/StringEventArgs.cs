/*
 * Carries one string as event data, such as the Modbus traffic text.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs(string value) { Value = value; }
        public string Value { get; private set; }
    }
}
