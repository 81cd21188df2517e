using System;

namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// Represents an "Activity", a top-level screen.
    /// </summary>
    public interface IActivity
    {
        /// <summary>
        /// Perform any initialisation activities.
        /// </summary>
        void Initialise();

        /// <summary>
        /// The unique Id for the Activity.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// Activity title, displayed on navigation panel.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Unique identifier for referencing within the application.
        /// </summary>
        string ActivityId { get; }

        /// <summary>
        /// Icon displayed on navigation panel.
        /// </summary>
        Uri ImageUri { get; }

        /// <summary>
        /// Content displayed in the left panel when activity is active.
        /// </summary>
        object NavigationContent { get; }

        /// <summary>
        /// Content to be displayed in the right panel when activity is active.
        /// </summary>
        object ApplicationContent { get; }

        /// <summary>
        /// Get the title displayed on the caption bar when activity is active.
        /// </summary>
        string ApplicationTitle { get; }

        /// <summary>
        /// Occurs when the activity's ApplicationTitle has changed.
        /// </summary>
        event EventHandler TitleChanged;
    }
}
