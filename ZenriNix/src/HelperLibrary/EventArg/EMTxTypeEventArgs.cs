/*
 * Event arguments that carry a single transmitter model value, set only at construction.
 */
using System;
using ZenriNix;


namespace HelperLibrary.EventArg
{
    public class EMTxTypeEventArgs : EventArgs
    {
        public EMTxType Value { get; private set; }
        public EMTxTypeEventArgs(EMTxType value)
        {
            Value = value;
        }
    }
}
