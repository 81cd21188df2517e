namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// Valid is zero, so a default or uninitialised value counts as valid.
    /// </summary>
    public enum DeviceValidity
    {
        Valid = 0,
        Unsupported,
        Discard,
        // Names the discovery filter (FenveZa.Virgo.Project.Drives) uses.
        Invalid = Discard,
        NotSupported = Unsupported
    }
}
