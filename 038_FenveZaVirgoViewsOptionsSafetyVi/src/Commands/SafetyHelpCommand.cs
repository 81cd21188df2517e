namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides the base class for the safety help and utility commands.
    /// </summary>
    public abstract class SafetyHelpCommand : SafetyCommand
    {
        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyHelpCommand"/> class.
        /// </summary>
        /// <param name="text">The command text.</param>
        /// <param name="name">The command name.</param>
        /// <param name="tooltip">The command tooltip.</param>
        protected SafetyHelpCommand(string text, string name, string tooltip)
            : base(text, name, typeof(SafetyHelpCommand), tooltip)
        {
        }

        #endregion Protected Constructors
    }
}
