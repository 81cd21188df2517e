using System;

namespace FenveZa.Setup.Services.Help
{
    /// <summary>
    /// Event arguments used to notify that the contextual help is being requested.
    /// </summary>
    public class ShowHelpEventArgs : EventArgs
    {
        /// <summary>
        /// Initialises a new instance of the event arguments
        /// </summary>
        /// <param name="helpObject">The context object that the help is requested on.</param>
        public ShowHelpEventArgs(object helpObject)
        {
            this.HelpObject = helpObject;
            // Starts false. A handler sets it to true, and whoever raised the event can read it
            // once the handlers have returned.
            Handled = false;
        }

        /// <summary>
        /// Gets the help object information.
        /// </summary>
        public object HelpObject { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the help request has been handled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the request has been handled; otherwise, <c>false</c>.
        /// </value>
        public bool Handled { get; set; }
    }
}
