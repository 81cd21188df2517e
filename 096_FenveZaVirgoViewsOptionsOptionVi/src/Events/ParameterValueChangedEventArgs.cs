/*
 * Event data that carries a parameter's new PValue, set once in the constructor; the private
 * setter stops handlers from replacing it.
 */
namespace FenveZa.Virgo.Views.Options.OptionViewCommon.Events
{
    using System;
    using FenveZa.Parameters.Values;

    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(PValue newValue)
        {
            this.NewValue = newValue;
        }

        public PValue NewValue { get; private set; }
    }
}
