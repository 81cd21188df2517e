namespace FenveZa.Services.Devices
{
    /// <summary>
    /// An enumeration of <see cref="FenveZa.ActivityShell.Commands.Ribbon.IRibbonCommand"/>
    /// groups.
    /// </summary>
    public enum DriveGroups
    {
        /// <summary>
        /// A control group.
        /// </summary>
        Control,

        /// <summary>
        /// A transfer group.
        /// </summary>
        Transfer,

        /// <summary>
        /// A backup group.
        /// </summary>
        Backup
    }
}
