namespace ZenriNix
{
    /// <summary>
    /// Wire protocol of a connected transmitter.
    /// </summary>
    public enum ProtocolType
    {
        None,
        Modbus,
        Legaycy2,
        Legacy
    }
}
