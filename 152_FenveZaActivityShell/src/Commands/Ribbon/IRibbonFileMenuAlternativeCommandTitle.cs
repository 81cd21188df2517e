namespace FenveZa.ActivityShell.Commands.Ribbon
{
    /// <summary>
    /// Interface for an implementation of a command title that is used in the file menu instead of <see cref="Command.Label"/>, if not 
    /// set, <see cref="Command.Label"/> will be used.
    /// </summary>
    public interface IRibbonFileMenuAlternativeCommandTitle
    {
        /// <summary>
        /// Text shown in the file menu; when it is not set, Command.Label is shown instead.
        /// </summary>
        string FileMenuText { get; }
    }
}
