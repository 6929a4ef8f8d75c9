/*
 * Enumerates the kinds of device check: none, fitted, enabled and latching.
 */
namespace ZenriNix
{
    public enum CheckType
    {
        None,
        Fitted,
        Enabled,
        Latching
    }
}
