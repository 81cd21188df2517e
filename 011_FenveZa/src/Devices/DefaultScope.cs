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
        None,
        // The names the device-support plug-ins (FenveZa.DeviceSupport.*Plugins) use for the same scopes.
        PreserveJobProperties = ExceptOptions,
        Ddsm = None,
        // Local: without the option menus; Everything: with them (GT8 Elevator and Pump mode plug-ins).
        Local = ExceptOptions,
        Everything = All,
        // OlympianRefresh plug-ins: Default loads without the option menus; Current is the cleared pending scope.
        Default = ExceptOptions,
        Current = None,
        // The media card manager (FenveZa.Connect.Views.MediaCard): the whole drive, before loading a full file.
        System = All,
        // The AOI guided setup (145) keeps the drive's own parameters when it changes the drive mode.
        SaveFixedParameters = Drive,
        // The UniM restore-defaults dialog (120): everything, or everything but the option boards' values.
        AllSet = All,
        KeepOptionBoardSet = ExceptOptions,
        // The GT8 Pump plug-ins (142): this drive's own settings, without the option menus.
        Instance = ExceptOptions
    }
}
