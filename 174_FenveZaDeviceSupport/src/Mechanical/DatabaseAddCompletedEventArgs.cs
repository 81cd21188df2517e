/*
 * Event data carrying the mechanical device entries that a database add operation added, for
 * handlers of its completion event.
 */
using System;
using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
    public class DatabaseAddCompletedEventArgs : EventArgs
    {
        public DatabaseAddCompletedEventArgs(IEnumerable<IMechanicalDevice> added)
        {
            EntriesAdded = added;
        }

        public IEnumerable<IMechanicalDevice> EntriesAdded { get; }
    }
}
