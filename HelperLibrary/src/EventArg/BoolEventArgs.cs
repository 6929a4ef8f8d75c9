/*
 * Carries one bool value, read-only to subscribers, as event data.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value) { Value = value; }
        public bool Value { get; private set; }
    }
}
