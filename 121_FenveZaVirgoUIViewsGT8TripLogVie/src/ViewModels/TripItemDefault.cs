/*
 * Trip log entry that, when initialised, asks the parameter factory for four parameters built from
 * the entry's zero-based index: trip, sub-trip, date and time.
 */
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels
{
    public class TripItemDefault : TripItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal TripItemDefault(int number)
            : base(number)
        {
        }

        internal override void Initialise(ParameterFactory parameterFactory)
        {
            // The log message uses the one-based Number, but parameter names use Number minus one,
            // so trip 1 maps to Trip0, Trip0SubTrip, Trip0Date and Trip0Time.
            var internalNumber = Number - 1;
            Logger.Debug("Initialising trip {0}", Number);

            TripParameter = parameterFactory.CreateParameter(string.Format("Trip{0}", internalNumber));
            SubTripParameter = parameterFactory.CreateParameter(string.Format("Trip{0}SubTrip", internalNumber));
            DateParameter = parameterFactory.CreateParameter(string.Format("Trip{0}Date", internalNumber));
            TimeParameter = parameterFactory.CreateParameter(string.Format("Trip{0}Time", internalNumber));
        }
    }
}
