namespace FenveZa.Telemetry.v2
{
    /// <summary>
    /// Message source for v2; it mirrors the v3 enum member for member.
    /// </summary>
    public enum TelemetrySource
    {
        // Embedded telemetry in Marshal UI
        Marshal,
        // Embedded telemetry in Connect UI
        Connect,
        // Embedded telemetry in Machine Control Studio (MCi) UI
        MachineControlStudio
    }
}
