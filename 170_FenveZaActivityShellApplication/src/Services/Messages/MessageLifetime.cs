namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// How long a message remains relevant.
    /// </summary>
    public enum MessageLifetime
    {
        /// <summary>
        /// Transient (0) is the value an unset field of this type holds.
        /// </summary>
        Transient = 0,
        Project = 1,
        Application = 2,
    }
}
