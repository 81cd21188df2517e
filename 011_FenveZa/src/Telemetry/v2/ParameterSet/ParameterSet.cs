namespace FenveZa.Telemetry.v2.ParameterSet
{
    /// <summary>
    /// The allowable states of the device.
    /// </summary>
    public enum DevicePowerState
    {
        /// <summary>
        /// Copy of the v1 DeviceState for the v2 schema.
        /// </summary>
        PoweredOn,
        PoweredOff
    }
    
    /// <summary>
    /// Values match the v1 ParameterSetTrigger; ProjectSave is int.MaxValue.
    /// </summary>
    public enum Trigger
    {
        ReadFull,
        WriteFull,
        /// <summary>
        /// Used by Connect only, to represent an open offline file.
        /// </summary>
        ReadGetConnected,
        /// <summary>
        /// Only used from 1.1
        /// </summary>
        ProjectOpen = int.MaxValue - 1,
        /// <summary>
        /// Only used from 1.1
        /// </summary>
        ProjectSave = int.MaxValue
    }
}
