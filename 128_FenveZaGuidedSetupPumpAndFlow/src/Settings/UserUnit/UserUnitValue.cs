namespace FenveZa.GuidedSetup.PumpAndFlow.Settings.UserUnit
{
    /// <summary>
    /// Values of the PID unit select parameter that the PID default unit initializer writes. The codes are those
    /// that the AOI setup's matching initializer writes in the same two cases.
    /// </summary>
    public enum UserUnitValue
    {
        /// <summary>
        /// Percent output, for fan defaults.
        /// </summary>
        PercentOut = 71,

        /// <summary>
        /// Percent, for every other default.
        /// </summary>
        Percent = 74
    }
}
