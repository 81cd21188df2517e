namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    using System;

    /// <summary>
    /// Describes whether a command should be enabled.
    /// </summary>
    public class CommandEnabledEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether the command should be enabled.
        /// </summary>
        public bool Enabled { get; }

        /// <summary>
        /// Initializes a new instance of the CommandEnabledEventArgs class.
        /// </summary>
        /// <param name="enabled">If true, the command is enabled.</param>
        public CommandEnabledEventArgs(bool enabled)
        {
            // The flag is fixed at construction. A change of state needs a new instance.
            this.Enabled = enabled;
        }
    }
}
