namespace FenveZa.Setup.Settings {

    /// <summary>
    /// Scope in which a setting is stored and looked up.
    /// </summary>
    public enum SettingContext {
        Application,
        Project,
        Device
    }
}
