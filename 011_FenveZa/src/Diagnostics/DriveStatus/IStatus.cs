namespace FenveZa.Diagnostics.DriveStatus
{
    /// <summary>
    /// The status a drive reports, with its severity.
    /// </summary>
    public interface IStatus : IHealthElement
    {
        int Id { get; }

        StatusSeverity Severity { get; }
    }
}
