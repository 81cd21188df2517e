namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// A description of the <see cref="MessageSeverity"/> of a <see cref="Message"/> "none", "information", "warning", 
    /// "error" or "critical".
    /// </summary>
    public enum MessageSeverity { None, Information, Warning, Error, Critical,
        /// <summary>The message service's names: Trace for a message box without an icon, Info for information.</summary>
        Trace = None, Info = Information }
}
