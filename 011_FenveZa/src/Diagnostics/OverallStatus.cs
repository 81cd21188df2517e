namespace FenveZa.Diagnostics
{
    /// <summary>
    /// The overall health of a drive (Healthy, Alarm, Tripped) or of a slot device (Ok, Warning,
    /// Error); each slot name stands for the drive state of the same rank.
    /// </summary>
    public enum OverallStatus
    {
        Healthy,
        Alarm,
        Tripped,
        Ok = Healthy,
        Warning = Alarm,
        Error = Tripped
    }
}
