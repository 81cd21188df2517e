namespace FenveZa.Common.Devices
{
    /// <summary>
    /// Whether a device is working from a live connection.
    /// </summary>
    public enum OnlineState
    {
        Unknown,
        Offline,
        Connecting,
        Connected,
        AtComms,
        Online,
        Disconnected
    }
}
