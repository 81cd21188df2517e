using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Diagnostics.Trips;
using FenveZa.DeviceSupport.Diagnostics.Trips;

namespace FenveZa.Setup.Controls.Devices.DriveDiagnosticsView
{
    internal static class TripHelper
    {
        internal static DateTime UnixEpoch = new DateTime(1970, 1, 1);

        internal static IEnumerable<ITripEvent> EmptyTripLog(int entries)
        {
            // Zero entries gives an empty list, and a negative count makes Enumerable.Repeat
            // throw.
            return Enumerable.Repeat(TripEvent.NewEmptyTripEvent(), entries).ToList();
        }        
    }
}
