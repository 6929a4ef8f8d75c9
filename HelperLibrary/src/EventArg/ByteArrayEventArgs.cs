/*
 * Carries one byte array as event data; the constructor stores the reference, not a copy.
 */
using System;

namespace HelperLibrary.EventArg
{
    public class ByteArrayEventArgs : EventArgs
    {
        public ByteArrayEventArgs(byte[] value) { Value = value; }
        public byte[] Value { get; private set; }
    }
}
