/*
 * Smooths RSSI readings for one MAC address with a moving average over the latest 20 values,
 * seeded by the constructor's reading.
 */
using System.Collections.Generic;

namespace HelperLibrary
{
    public class RssiFilter
    {
        private const int mMaxValuesToAverage = 20;

        public string MacAddress { get; }

        private List<int> mRssiList = new List<int>();

        public RssiFilter(string macAddress, int rssi)
        {
            this.MacAddress = macAddress;
            this.mRssiList.Add(rssi);
        }

        public int GetFilteredRssi(int rssi)
        {
            mRssiList.Add(rssi);

            while (mRssiList.Count > mMaxValuesToAverage)
            {
                mRssiList.RemoveAt(0);
            }

            int sum = 0;

            foreach (var item in mRssiList)
            {
                sum += item;
            }

            // Integer division truncates toward zero, so -60 and -61 average to -60; the list is
            // never empty, since the constructor and each call add a value.
            sum = sum / mRssiList.Count;

            return sum;
        }
    }
}
