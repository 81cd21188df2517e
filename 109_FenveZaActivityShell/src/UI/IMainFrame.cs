using System;


namespace FenveZa.ActivityShell.UI
{
    /// <summary>
    /// The main frame of the application
    /// </summary>
    public interface IMainFrame
    {
        /// <summary>
        /// Occurs when the frame is loaded
        /// </summary>
        event EventHandler Loaded;

        /// <summary>
        /// Initialises this instance.
        /// Called during the application bootstrap. Allows the Main Frame to get references to any other bootstrapped components.
        /// </summary>
        void Initialise();

        /// <summary>
        /// Updates the main ribbon title
        /// </summary>
        void UpdateMainTitle();
    }
}
