namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    using System;

    /// <summary>
    /// Describes the progress of a command.
    /// </summary>
    public class CommandProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the amount of progress, from 0 to 100 inclusive, indicating the progress of the command.
        /// </summary>
        public int Progress { get; } = -1;

        /// <summary>
        /// Gets a value indicating whether we've initiated the command, true if progress is zero or greater.
        /// </summary>
        public bool Initiated { get; }

        /// <summary>
        /// Gets a value indicating whether the command has completed, true if progress is 100.
        /// </summary>
        public bool Completed { get; }

        /// <summary>
        /// Initializes a new instance of the <seealso cref="CommandProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The amount of progress, from 0 to 100 inclusive, indicating the progress of the command.</param>
        public CommandProgressEventArgs(int progress)
        {
            // Values above 100 are clamped for Progress, but Completed tests the raw value. So 150
            // gives Progress 100 with Completed false. Negative values are kept: -1 gives Progress
            // -1 and Initiated false.
            this.Progress = Math.Min(progress, 100);
            this.Initiated = progress >= 0;
            this.Completed = progress == 100;
        }
    }
}
