/*
 * Maps a received signal strength in dBm to one of five SignalStrength levels.
 */
namespace HelperLibrary
{
    public class BleGenericHelper
    {
        public static SignalStrength GetSignalStrengthFromRssi(int rssi)
        {
            //Max 127 means that the device is out of range.
            if (rssi < -27 && rssi > -100)
            {
                // Bands are tested from strongest down, so -70 skips Excellent and returns Good;
                // -95 to -99, -100 and below, and -27 and above all fall through to NoSignal.
                if (rssi > -65) return SignalStrength.Excellent;
                if (rssi > -75) return SignalStrength.Good;
                if (rssi > -85) return SignalStrength.Fair;
                if (rssi > -95) return SignalStrength.Poor;
            }

            return SignalStrength.NoSignal;
        }
    }
}
