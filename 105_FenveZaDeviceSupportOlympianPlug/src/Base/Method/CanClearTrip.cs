/*
 * Reports whether a trip can be cleared by checking a trip number and an optional sub-trip number
 * against a list of clearable trip pairs; the answer comes back as a boxed bool.
 */
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// =============================================================================
    /// Check whether a trip can be cleared
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Method.CanClearTrip</c>
    /// </summary>
    [DeviceMethodMetadataAttributes("CanClearTrip", 1)]
    public class CanClearTrip : IDeviceMethodExtension
    {
        /// <summary>
        /// Each entry pairs a trip number with an optional sub-trip number, and a null sub-trip
        /// number forms part of the key.
        /// </summary>
        private readonly List<Tuple<int, int?>>
            _clearableTrips = new List<Tuple<int, int?>>();

        public object Method(IDevice device, object arg1, object arg2)
        {
            if (arg1 is int tripNo)
            {
                // A null arg2, or any value that is not a boxed int, becomes null, so arg1 = 5
                // with arg2 = null matches (5, null) but not (5, 2).
                var subTripNo = arg2 as int?;
                return _clearableTrips.Any(t => t.Item1 == tripNo && t.Item2 == subTripNo);
            }

            // Any arg1 that is not a boxed int, null included, is never clearable.
            return false;
        }
    }
}
