/*
 * Event data carrying the mechanical device entries that a database remove operation removed, for
 * handlers of its completion event.
 */
using System;
using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
    public class DatabaseRemoveCompletedEventArgs : EventArgs
    {
        public DatabaseRemoveCompletedEventArgs(IEnumerable<IMechanicalDevice> removed)
        {
            EntriesRemoved = removed;
        }

        public IEnumerable<IMechanicalDevice> EntriesRemoved { get; }
    }
}
