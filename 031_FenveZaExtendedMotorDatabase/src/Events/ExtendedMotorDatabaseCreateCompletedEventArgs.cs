using System;

namespace FenveZa.ExtendedMotorDatabase.Events
{
    /// <summary>
    /// EventArgs called when the Create command has completed.
    /// </summary>
    public class ExtendedMotorDatabaseCreateCompletedEventArgs : EventArgs
    {
    }
}
