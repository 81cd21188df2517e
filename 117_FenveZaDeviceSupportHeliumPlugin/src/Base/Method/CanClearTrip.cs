/*
 * Reports whether a trip number, with an optional sub-trip number, is in a list of clearable trip
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("CanClearTrip", 2)]
    public class CanClearTrip : IDeviceMethodExtension
    {
        List<Tuple<int, int?>> _clearableTrips = new List<Tuple<int, int?>>();

        public object Method(IDevice device, object arg1, object arg2)
        {
            if (arg1 is int tripNo)
            {
                // If arg2 is not a boxed int, this is null, so it matches only pairs whose second
                // item is null.
                int? subTripNo = arg2 as int?;
                return _clearableTrips.Any(t => t.Item1 == tripNo && t.Item2 == subTripNo);
            }
            // A first argument that is not an int, including null, always gives false.
            return false;
        }
    }
}
