namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Defines the types of devices that can be used for a certain view.
    /// </summary>
    public enum ViewDeviceType
    {
        /// <summary>
        /// The tool is linked to the drive of the working tree.
        /// </summary>
        Drive = 0,

        /// <summary>
        /// The tool is linked to the selected option card of the working tree.
        /// </summary>
        Option = 1,

        /// <summary>
        /// The tool can be used with both the drive and the option of the working tree.
        /// </summary>
        DriveAndOption = 2,

        /// <summary>
        /// The tool can be used independently from the working tree.
        /// </summary>
        None = 3,
    }
}
