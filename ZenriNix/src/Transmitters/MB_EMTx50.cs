namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx50 on the MB_ Modbus map. The second pulse rate serves the dual rate activation device.
    /// </summary>
    public class MB_EMTx50 : Transmitter
    {
        public MB_EMTx50() : base(ProtocolType.Modbus)
        {
            AddModbusSettings(ModbusFamily.MB, secondRate: true);
            AddEMTx50Settings(ModbusFamily.MB);
        }
    }
}
