namespace FenveZa.Telemetry.v3
{
    /// <summary>
    /// Message source for v3; keep it in step with the v2 enum.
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
