namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// An enumeration of the possible device types
    /// </summary>
    internal enum DeviceType
    {
        /// <summary>
        /// An unknown device type
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// A drive device
        /// </summary>
        Drive = 0,

        /// <summary>
        /// An option module device
        /// </summary>
        OptionModule = 1,
    }
}
