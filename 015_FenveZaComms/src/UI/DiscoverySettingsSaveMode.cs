namespace FenveZa.Comms.UI
{
    /// <summary>
    /// These values control what is written back to the default settings when
    /// UpdateDefaultDiscoverySettingsMode is applied.
    /// </summary>
    public enum DiscoverySettingsSaveMode
    {
        DontSave,
        SaveEnabledProtocolsOnly,
        SaveAll
    }
}
