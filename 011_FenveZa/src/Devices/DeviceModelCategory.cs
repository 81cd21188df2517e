namespace FenveZa.Devices
{
    /// <summary>
    /// The category of device model a command is exported for, in the older ExportCommand form
    /// (FenveZa.Virgo.Drive.ShellToCTScope). Variable: any model, not one fixed model.
    /// </summary>
    public enum DeviceModelCategory
    {
        Variable
    }
}
