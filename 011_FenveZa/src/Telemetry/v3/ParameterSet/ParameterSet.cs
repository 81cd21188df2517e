namespace FenveZa.Telemetry.v3.ParameterSet
{
    /// <summary>
    /// The allowable states of the device.
    /// </summary>
    public enum DevicePowerState
    {
        /// <summary>
        /// Copy for the v3 schema; order fixes the serialised values.
        /// </summary>
        PoweredOn,
        PoweredOff
    }
    
    /// <summary>
    /// Keep the values identical to earlier versions so they stay comparable across schemas.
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
