/*
 * Names the application's working modes: none, configuration, or firmware update.
 */
namespace ZenriNix
{
    public enum AppMode
    {
        None,
        Config,
        FirmwareUpdate
    }
}
