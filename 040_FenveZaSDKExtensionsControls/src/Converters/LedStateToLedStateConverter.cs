using FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators;
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.SDK.Extensions.Controls.Converters
{
    public class LedStateToLedStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a LedState, including null, is treated as (LedState)0 instead of
            // failing the cast.
            var state = value is LedState ledState ? ledState : 0;
            // Maps the SDK state to the Quanenia Gauge LED state with the same name.
            switch (state)
            {
                case LedState.Blinking:
                    return QuaneniaSoftware.Windows.Controls.Gauge.LedState.Blinking;

                case LedState.Off:
                    return QuaneniaSoftware.Windows.Controls.Gauge.LedState.Off;

                case LedState.On:
                    return QuaneniaSoftware.Windows.Controls.Gauge.LedState.On;
                default:
                    // Any state with no Quanenia counterpart throws instead of showing a guessed
                    // state.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: bindings must not write the LED state back.
            throw new NotSupportedException();
        }
    }
}
