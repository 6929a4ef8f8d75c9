namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx20 on the MB2_ Modbus map, with two pulse rates.
    /// </summary>
    public class MB2_EMTx20 : Transmitter
    {
        public MB2_EMTx20() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB2, secondRate: true);
        }
    }
}
