namespace FenveZa.Telemetry.v1
{
    /// <summary>
    /// The allowable states of the device.
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// Telemetry enums are serialised values, so keep member order fixed.
        /// </summary>
        PoweredOn,
        PoweredOff
    }
}
