/*
 * Trip log entry variant that, on initialisation, sets only the trip parameter from the error
 * parameter at the entry's zero-based index, leaving sub-trip, date and time unassigned here.
 */
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewModels
{
    public class TripItemHelium : TripItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal TripItemHelium(int number)
            : base(number)
        {
        }

        internal override void Initialise(ParameterFactory parameterFactory)
        {
            // Trip 3 gives index 2, so the parameter requested is Error2.
            var internalNumber = Number - 1;
            Logger.Debug("Initialising trip {0}", Number);

            // For Helium we use the parameters for the error codes.
            TripParameter = parameterFactory.CreateParameter(string.Format("Error{0}", internalNumber));
        }
    }
}
