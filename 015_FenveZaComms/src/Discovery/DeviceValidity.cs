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
    }
}
