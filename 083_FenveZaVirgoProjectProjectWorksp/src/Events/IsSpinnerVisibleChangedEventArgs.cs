/*
 * Event data carrying the new spinner visibility flag, fixed at construction because its setter is
 * private.
 */
#region Usings
using System;
#endregion

namespace FenveZa.Virgo.Project.ProjectWorkspace.Events
{
    public class IsSpinnerVisibleChangedEventArgs : EventArgs
    {
        public IsSpinnerVisibleChangedEventArgs(bool isSpinnerVisible)
        {
            IsSpinnerVisible = isSpinnerVisible;
        }

        public bool IsSpinnerVisible { get; private set; }
    }
}
