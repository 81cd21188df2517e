using System;

namespace FenveZa.Virgo.ProjectActivity.Tasks
{
    /// <summary>
    /// Class containt the progress event arguments.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ProgressEventArgs(string message)
        {
            // The message is stored as given; null is accepted.
            _message = message;
        }

        private readonly string _message;

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get { return _message; } }
    }
}
