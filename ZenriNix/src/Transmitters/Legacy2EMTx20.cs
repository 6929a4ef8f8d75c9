namespace ZenriNix.Transmitters
{
    /// <summary>
    /// EMTx20 on the legacy text menu with a second pulse rate (Legacy2Protocol).
    /// </summary>
    public class Legacy2EMTx20 : Transmitter
    {
        public Legacy2EMTx20() : base(ProtocolType.Legacy2)
        {
            AddLegacySettings(secondRate: true);
        }
    }
}
