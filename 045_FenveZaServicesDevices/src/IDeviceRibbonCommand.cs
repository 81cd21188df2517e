namespace FenveZa.Services.Devices
{
    /// <summary>
    /// A specialization of <see cref="FenveZa.ActivityShell.Commands.Ribbon.IRibbonCommand"/>
    /// for device commands.
    /// </summary>
    public interface IDeviceRibbonCommand : ActivityShell.Commands.Ribbon.IRibbonCommand
    {
        /// <summary>
        /// Gets the drive group with which this command should be associated.
        /// </summary>
        DriveGroups Group { get; }

        /// <summary>
        /// Gets the device index (typically a drive address) to which this command applies.
        /// </summary>
        int DeviceIndex { get; }
    }
}
