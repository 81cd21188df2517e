namespace FenveZa.Connection
{
    /// <summary>
    /// The kind of reset ICommsOperations.Reset asks of a device; the value is the device's own
    /// reset code, passed on as it is.
    /// </summary>
    public enum ResetType
    {
        Full = 0,
        // The resets the database plug-ins (FenveZa.Database.*Plugins) ask for; no other code is known.
        Hardware = Full,
        Soft = Full,
        SoftwareReset = Full,
        ResetToPowerOnState = Full,
        // The reset the device-support plug-ins (FenveZa.DeviceSupport.*Plugins) ask for.
        HighLevel = Full,
        Drive = Full,
        FullReset = Full,
        // The reset 015's EthernetAddressUpdater sends after the NV save.
        ProductReset = Full,
    }
}
