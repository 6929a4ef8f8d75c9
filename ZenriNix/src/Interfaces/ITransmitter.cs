using ZenriNix.DataModels;
using System.Collections.Generic;

namespace ZenriNix.Interfaces
{
    /// <summary>
    /// A connected device, with its settings keyed by name.
    /// </summary>
    public interface ITransmitter
    {
        ProtocolType SerialProtocolType { get; }
        Dictionary<string, TxSettingModel> TxSettings { get; }
        /// <summary>
        /// Added to the stored Frequency before converting to hertz.
        /// </summary>
        int FrequencyOffset { get; }
    }
}
