namespace FenveZa.Devices
{
    /// <summary>
    /// What a generated device file covers: the device alone, the menus of its slots, or both, the
    /// whole drive stack.
    /// </summary>
    public enum DeviceScope
    {
        All,
        DeviceOnly,
        MenuSlots,
        // The keypad tool's name (FenveZa.Connect.Views.KeypadTool): the drive with its slots' menus.
        DriveStack = All
    }
}
