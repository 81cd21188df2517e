namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    using System;
    using FenveZa.ActivityShell.Commands;

    /// <summary>
    /// Provides a Command base to allow a Command to interact with a ProjectOverview.
    /// </summary>
    public abstract class BaseProjectOverviewCommand : Command
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="BaseProjectOverviewCommand"/> class.
        /// </summary>
        /// <param name="text">The text to display for the command.</param>
        /// <param name="name">The name of the command.</param>
        /// <param name="ownerType">The type of the command.</param>
        /// <param name="tooltip">The tooltip to display for the command.</param>
        protected BaseProjectOverviewCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }
    }
}
