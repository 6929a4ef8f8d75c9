/*
 * Carries one int value as event data, fixed at construction.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class IntEventArgs : EventArgs
    {
        public IntEventArgs(int value) { Value = value; }
        public int Value { get; private set; }
    }
}
