namespace FenveZa.Devices
{
    /// <summary>
    /// What a generated device file covers: the device alone, the menus of its slots, both, or
    /// the whole drive stack.
    /// </summary>
    public enum DeviceScope
    {
        All,
        DeviceOnly,
        MenuSlots,
        DriveStack
    }
}
