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
        Disconnected,
        // Name 091's compare commands use for a drive that is online and ready to upload from.
        Ready = Online,
        // The name the scope view (FenveZa.Virgo.UI.Views.Scope) uses for a drive that is online.
        Normal = Online
    }
}
