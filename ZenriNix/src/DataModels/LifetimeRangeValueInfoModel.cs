/*
 * Pairs a raw config value with standard and high capacity in mAh and average current in mA.
 */
namespace ZenriNix.DataModels
{
    public class LifetimeRangeValueInfoModel
    {
        public uint ConfigValue { get; set; }
        public double StdCapacity_mAh { get; set; }
        public double HighCapacity_mAh { get; set; }
        public double StdIAve_mA { get; set; }
        public double HighIAve_mA { get; set; }
    }
}
