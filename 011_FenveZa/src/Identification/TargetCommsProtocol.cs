namespace FenveZa.Identification
{
    /// <summary>
    /// The protocol used to talk to an identified device.
    /// </summary>
    public enum TargetCommsProtocol
    {
        Unknown,
        Undefined,
        NotChecked,
        CMP,
        eCMP,
        ASCII,
        Option,
        // The drive's own port (not an option module's), as the connected-drive finder (FenveZa.Virgo.Project.Drives) asks for; the link works out its protocol.
        Onboard = Unknown,
        // The drive's own port, as the project overview (FenveZa.Connect.Views.ProjectOverview) asks for on its own connection
        // to each drive; the link works out its protocol.
        ServiceNetwork = Unknown,
        // The keypad tool (FenveZa.Connect.Views.KeypadTool) talks to a keypad behind the drive with it (value chosen).
        ModbusRtu = 9
    }
}
