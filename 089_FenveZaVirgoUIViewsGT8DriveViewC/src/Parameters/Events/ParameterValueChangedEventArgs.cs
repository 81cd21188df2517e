/*
 * Carries the parameter value that a value-changed notification reports.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events
{
    public class ParameterValueChangedEventArgs : System.EventArgs
    {
        public ParameterValueChangedEventArgs(PValue newValue)
        {
            NewValue = newValue;
        }

        public PValue NewValue { get; private set; }
    }
}
