namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// Drive status values (the status the drive health passes to IsDriveActive) that count as
    /// active. The codes are the six the Olympian and OlympianRefresh plug-ins count as active;
    /// which name goes with which code is not known here, only IsDriveActive uses them, as a set.
    /// </summary>
    public enum GT8DriveState
    {
        Active = 4,
        ActiveHalt = 5,
        ActiveLimit = 6,
        ActiveShort = 7,
        ExtBrake = 10,
        SelfTest = 15,
    }
}
