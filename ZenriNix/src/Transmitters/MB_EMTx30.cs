namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx30 on the MB_ Modbus map, with one pulse rate.
    /// </summary>
    public class MB_EMTx30 : Transmitter
    {
        public MB_EMTx30() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB, secondRate: false);
        }
    }
}
