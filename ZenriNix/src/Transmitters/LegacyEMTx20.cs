namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx20 on the legacy text menu, with one pulse rate. Also the default ConnectedTx.
    /// </summary>
    public class LegacyEMTx20 : Transmitter
    {
        public LegacyEMTx20() : base(ProtocolType.Legacy)
        {
            AddLegacySettings(secondRate: false);
        }
    }
}
