/*
 * Marks whether a setting's value is held as a string or as an int.
 */
namespace ZenriNix
{
    public enum SettingType
    {
        String,
        Int
    }
}
