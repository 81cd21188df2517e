namespace FenveZa.GuidedSetup.Shared.Enums
{
    /// <summary>
    /// Determines if the link mode is to be set by automatically or manually
    /// </summary>
    public enum LinkNumberConfigurationType
    {
        /// <summary>
        /// If the drive is a master, link number configuration is set automatically. Otherwise, it is set manually. This is the default behaviour until we want to configure it differently.
        /// </summary>
        Automatic,

        /// <summary>
        /// Manual configuration; Automatic is 0 and so is the default.
        /// </summary>
        Manual
    }
}
