namespace FenveZa.Devices
{
    /// <summary>
    /// Slot numbers of a device: the drive itself is slot 0.
    /// </summary>
    public static class DeviceSlot
    {
        public const int Default = 0;
    }
}
