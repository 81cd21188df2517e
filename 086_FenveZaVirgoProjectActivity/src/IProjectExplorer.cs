namespace FenveZa.Virgo.ProjectActivity
{
    using System;

    using FenveZa.Virgo.ProjectActivity.Projects.Events;

    /// <summary>
    /// Interface that must be implemented by the Project Explorer UI.
    /// </summary>
    public interface IProjectExplorer
    {
        /// <summary>
        /// An event that occurs when the user chooses a confirmation button.
        /// </summary>
        event EventHandler<ProjectItemSelectedEventArgs> ClickOK;

        /// <summary>
        /// An event that occurs when the user chooses a cancellation button.
        /// </summary>
        event EventHandler ClickCancel;

        /// <summary>
        /// The title of the dialog.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// The text of the dialog.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns>The user's choice in the dialog.</returns>
        bool? ShowDialog();
    }
}
