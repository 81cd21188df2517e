namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// Holds the parameter references needed for an individual trip log
    /// </summary>
    public class TripEventParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TripEventParameters"/> class.
        /// </summary>
        /// <param name="trip">The trip reference parameter.</param>
        internal TripEventParameters(ParameterReference trip)
        {
            // Date, SubTrip and Time are left null until set, so callers must handle a missing
            // reference.
            this.Trip = trip;
        }

        /// <summary>
        /// Gets the reference to the date parameter.
        /// </summary>
        /// <value>The date.</value>
        public ParameterReference Date { get; internal set; }

        /// <summary>
        /// Gets the reference for the subtrip parameter.
        /// </summary>
        public ParameterReference SubTrip { get; internal set; }

        /// <summary>
        /// Gets the reference to the time parameter.
        /// </summary>
        /// <value>The time.</value>
        public ParameterReference Time { get; internal set; }

        /// <summary>
        /// Gets the reference to the trip parameter.
        /// </summary>
        /// <value>The trip.</value>
        public ParameterReference Trip { get; internal set; }
    }
}
