/*
 * Lists the access tiers a setting can carry, from Customer up to Debug, plus ReadOnly.
 */
namespace ZenriNix
{
    public enum AccessLevel
    {
        Customer,
        Advanced,
        Manufacture,
        Debug,
        ReadOnly
    }
}
