namespace FenveZa.ActivityShell.Application.Settings
{
    /// <summary>
    /// A settings status indicator - if the setting has a default and the value is the default value, the value
    /// can be reset by deleting from the settings store. If a setting has a default but the value is different to the default,
    /// it is always stored, but if it is reset, it will revert 
    /// to the provided default, NOT TO ITS INITIAL VALUE.
    /// If the setting has not been registered with a default, it will always be stored, and if reset, it will revert to its initial value
    /// </summary>
    public enum SettingStatus
    {
        /// <summary>
        /// The setting is persistently stored and the value has been changed from its initial (serialized) value
        /// </summary>
        Default,
        /// <summary>
        /// The setting has a default and the current value is not the same as the default and so must be explicitly stored and will almost certainly have comes from serialised settings
        /// </summary>
        UserSet,
        /// <summary>
        /// The setting has no default and so will always be stored and cannot be reverted to its initial value but only to its last save
        /// </summary>
        Other

    }
}
