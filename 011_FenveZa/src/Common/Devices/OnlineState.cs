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
        Online,
        Disconnected,
        // Names the transfer commands, the drive setup tools, views and the advanced transfer job (058) use for a
        // device that is online, which devices report as Online.
        Connected = Online,
        AtComms = Online,
        // Name 091's compare commands use for a drive that is online and ready to upload from.
        Ready = Online,
        // The name the scope view (FenveZa.Virgo.UI.Views.Scope) uses for a drive that is online.
        Normal = Online,
        // Names the drive commands (FenveZa.Virgo.Project.Drives) use; Online_Reference is a change of the online
        // reference drive only, which the drive's tree item ignores.
        IsOnline = Online,
        Logged = Online,
        Online_Reference = 7,
        // The name the option properties panel (FenveZa.Virgo.Panels.PropertiesPanel) uses for a device that is online
        // and running its application.
        Application = Online,
        // An option module being installed while its drive is online; its offline copy stands for it (the safety views, value chosen).
        Installing = 8
    }
}
