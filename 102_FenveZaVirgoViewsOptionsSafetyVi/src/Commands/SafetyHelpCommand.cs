namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Base class for the safety help commands
    /// </summary>
    public abstract class SafetyHelpCommand : SafetyCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Display text of the command</param>
        /// <param name="name">Name of the command</param>
        /// <param name="tooltip">Tooltip of the command</param>
        protected SafetyHelpCommand(string text, string name, string tooltip)
            : base(text, name, typeof(SafetyHelpCommand), tooltip)
        {
        }
    }
}
