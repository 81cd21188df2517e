/*
 * Event data holding a docking window's state before and after a change. Both values are set once
 * in the constructor, and the private setters keep handlers from changing them.
 */
#region Usings
using System;
using QuaneniaSoftware.Windows.Controls.Docking;
#endregion

namespace FenveZa.Virgo.Project.ProjectWorkspace.Events
{
    public class DockingWindowStateEventArgs : EventArgs
    {
        /// <summary>
        /// The DockingWindowState previous to the value change.
        /// </summary>
        public DockingWindowState OldValue
        {
            get;
            private set;
        }

        /// <summary>
        /// The new DockingWindowState.
        /// </summary>
        public DockingWindowState NewValue
        {
            get;
            private set;
        }

        public DockingWindowStateEventArgs(DockingWindowState oldValue, DockingWindowState newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
