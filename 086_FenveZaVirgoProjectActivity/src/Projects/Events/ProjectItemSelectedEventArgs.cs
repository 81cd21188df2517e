using System;

namespace FenveZa.Virgo.ProjectActivity.Projects.Events
{
    /// <summary>
    /// Event arguments for when an item of a project is selected.
    /// </summary>
    public class ProjectItemSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectItemSelectedEventArgs"/> class.
        /// </summary>
        /// <param name="item">The selected item.</param>
        public ProjectItemSelectedEventArgs(object item)
        {
            SelectedItem = item;
        }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public object SelectedItem { get; private set; }
    }
}
