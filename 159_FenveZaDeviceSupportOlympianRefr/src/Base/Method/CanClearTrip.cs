using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    /// <remarks>
    ///     The trip number is passed as the first argument and the optional sub-trip number as the second.
    /// </remarks>
    [DeviceMethodMetadataAttributes("CanClearTrip", 3)]
    public class CanClearTrip : IDeviceMethodExtension
    {
        private List<Tuple<int, int?>> _clearableTrips = new List<Tuple<int, int?>>();

        public object Method(IDevice device, object arg1, object arg2)
        {
            if (arg1 is int tripNo)
            {
                var subTripNo = arg2 as int?;
                // A trip matches only when both numbers are equal; a second argument that is null
                // or not an int matches only entries whose sub-trip is null.
                return _clearableTrips.Any(t => t.Item1 == tripNo && t.Item2 == subTripNo);
            }
            return false;
        }
    }
}
