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
        SaveAll,
        // The name the scan-and-add command (FenveZa.Virgo.Project.Drives) uses: the protocol choices, not the ports.
        SaveNonPortSettings = SaveEnabledProtocolsOnly
    }
}
