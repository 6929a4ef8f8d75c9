namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx20 on the MB_ Modbus map, with one pulse rate.
    /// </summary>
    public class MB_EMTx20 : Transmitter
    {
        public MB_EMTx20() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB, secondRate: false);
        }
    }
}
