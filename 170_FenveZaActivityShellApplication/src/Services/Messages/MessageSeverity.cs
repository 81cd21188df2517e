namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Severity of a message.
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// Values rise with severity, so a test like Severity &gt;= Warning works. None (0) is the
        /// unset value.
        /// </summary>
        None = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
        Critical = 4,
    }
}
