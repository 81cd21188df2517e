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
        // The resets the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer) sends after an image
        // (option modules, the Olympian and 503 bootloaders, an RTU network); their codes are not known
        // here, so values distinct from the others are chosen.
        PowerFixedOptionsValue = 1,
        PowerOlympianValue = 2,
        Power503Value = 3,
        PowerOptionsValue = 4,
        NetworkRtuValue = 5,
    }
}
