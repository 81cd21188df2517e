/*
 * Event data carrying a drive classifier name as a string, set once at construction and read-only
 * afterwards.
 */
using System;

namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    internal class DriveSelectionChangedEventArgs : EventArgs
    {
        public DriveSelectionChangedEventArgs(string driveClassifierName)
        {
            this.DriveClassifierName = driveClassifierName;
        }

        public string DriveClassifierName { get; }
    }
}
