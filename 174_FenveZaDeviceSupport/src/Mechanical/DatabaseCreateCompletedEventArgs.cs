/*
 * Event data for a completed database create; it carries no values beyond EventArgs.
 */
using System;

namespace FenveZa.DeviceSupport.Mechanical
{
    public class DatabaseCreateCompletedEventArgs : EventArgs
    {
    }
}
