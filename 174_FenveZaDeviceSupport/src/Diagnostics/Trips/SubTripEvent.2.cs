using System.Diagnostics;
using FenveZa.Diagnostics.Trips;
using ParameterValueSource = FenveZa.Parameters.Values.ParameterValueSource;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// A sub trip event.
    /// </summary>
    /// <seealso cref="FenveZa.DeviceSupport.Diagnostics.Trips.TripBase" />
    /// <seealso cref="FenveZa.Diagnostics.Trips.ISubTripEvent" />
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class SubTripEvent : TripBase, ISubTripEvent
    {
        /// <summary>
        /// Produces a human-readable light-weight description of this instance.
        /// </summary>
        /// <returns>
        /// A human-readable light-weight description of this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns an empty string rather than null so display code can use the result
            // directly.
            return Caption ?? string.Empty;
        }
    }
}
