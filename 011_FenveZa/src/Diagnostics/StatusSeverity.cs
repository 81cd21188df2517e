namespace FenveZa.Diagnostics
{
    /// <summary>
    /// How serious a drive status is.
    /// </summary>
    public enum StatusSeverity
    {
        None,
        Unknown,
        Normal,
        Warning,
        Error,
        Trip
    }
}
