namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx30 on the MB2_ Modbus map, with two pulse rates.
    /// </summary>
    public class MB2_EMTx30 : Transmitter
    {
        public MB2_EMTx30() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB2, secondRate: true);
        }
    }
}
