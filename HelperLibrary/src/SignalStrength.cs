/*
 * Ranks signal quality from NoSignal (0) up to Excellent (4).
 */
namespace HelperLibrary
{
    public enum SignalStrength
    {
        NoSignal = 0,
        Poor = 1,
        Fair = 2,
        Good = 3,
        Excellent = 4
    };
}
