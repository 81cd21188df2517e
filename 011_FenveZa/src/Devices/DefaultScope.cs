namespace FenveZa.Devices
{
    /// <summary>
    /// What a default or mode change applies to.
    /// </summary>
    public enum DefaultScope
    {
        /// <summary>
        /// The drive and its options.
        /// </summary>
        Drive,
        /// <summary>
        /// This device only.
        /// </summary>
        Instance,
        All,
        AllMenus,
        ExceptOptions,
        /// <summary>
        /// Only parameters that are not saved in the device.
        /// </summary>
        NonPersistentOnly,
        /// <summary>
        /// No default (nothing pending).
        /// </summary>
        None
    }
}
