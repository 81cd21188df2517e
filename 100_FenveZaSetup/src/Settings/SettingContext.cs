namespace FenveZa.Setup.Settings {

    /// <summary>
    /// Scope in which a setting is stored and looked up.
    /// </summary>
    public enum SettingContext {
        Application,
        Project,
        Device,
        // The contexts motor and feedback setup (064) keeps its settings in.
        User,
        Group,
        Persistent,
        Feature,
        // The names the drive setup view's settings provider (018) uses: the application's
        // "UserSettings" store and the drive's property collection.
        Local = Application,
        Drive = Device
    }
}
