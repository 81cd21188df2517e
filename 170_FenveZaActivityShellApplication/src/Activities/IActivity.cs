using System;

namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// Exported under this contract by ExportActivityAttribute. Initialise runs before the content
    /// is first displayed, so NavigationContent and ApplicationContent need not exist until then.
    /// </summary>
    public interface IActivity
    {
        /// <summary>
        /// Activity is required to provide a method that initialises the content of the 
        /// activity when required to show activity content.  This allows activities being
        /// loaded up first time to construct any views prior to display.
        /// </summary>
        void Initialise();

        /// <summary>
        /// Unique id for the activity provided internally as a read only property.
        /// </summary>
        Guid UniqueId { get; }

        /// <summary>
        /// Title of the acitvity suitable to be displayed on navigation bar etc.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// A unique string id for the activity (typically a GUID serialized to string)
        /// </summary>
        string ActivityId { get; }

        /// <summary>
        /// Uri to image to display on navigation bar (typically 20px x 20px image).
        /// </summary>
        Uri ImageUri { get; }

        /// <summary>
        /// Object that defines an owner checked ContentControl.
        /// </summary>
        object NavigationContent { get; }

        /// <summary>
        /// Object that defines an owner checked ContentControl.
        /// </summary>
        object ApplicationContent { get; }

        /// <summary>
        /// Application title associated with activity.
        /// </summary>
        string ApplicationTitle { get; }
        
        /// <summary>
        /// Carries no arguments, so listeners must read Title from the activity again when it
        /// fires.
        /// </summary>
        event EventHandler TitleChanged;
    }

}
