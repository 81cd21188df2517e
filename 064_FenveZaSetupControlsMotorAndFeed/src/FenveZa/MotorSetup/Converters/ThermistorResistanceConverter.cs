/*
 * Converts between a thermistor resistance in ohms and a displayed temperature in degrees Celsius
 * for WPF bindings. The choice of lookup table comes from a (device type, sensor type) pair
 * carried in a BindingProxy converter parameter. Convert and ConvertBack both read that pair and
 * dispatch through ConvertResistanceToDisplayValue or ConvertDisplayValueToResistance. Those feed
 * a shared clamp-and-interpolate routine over fixed eight-point tables spaced 50 °C apart, from
 * -50 to 300. For unrecognised sensor types the number passes through unchanged, so the display
 * then shows the raw resistance.
 */
using FenveZa.Setup.Controls.MotorAndFeedback.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;  
using System.Linq;
using System.Windows.Data;

namespace FenveZa.MotorSetup.Converters
{
    public class ThermistorResistanceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var thermistorTypeTuple = ThermistorTypeParamToTuple(parameter);
            // The bound value may be a plain decimal or a PValue read through AsDecimal; any other
            // type fails the PValue cast and throws.
            var resistance = value.GetType() == typeof(decimal) ? (decimal)value : ((FenveZa.Parameters.Values.PValue)value).AsDecimal;

            return ConvertResistanceToDisplayValue(resistance, thermistorTypeTuple);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var thermistorTypeTuple = ThermistorTypeParamToTuple(parameter);

            // The display value must arrive as a boxed int, because unboxing with (int) accepts no
            // other type; it is then widened to decimal for the table lookup.
            return ConvertDisplayValueToResistance((int)value, thermistorTypeTuple);
        }

        /// <summary>
        /// Item1 is the device type and Item2 the sensor type. The sensor codes overlap between
        /// branches: 3 means AnalogPt1000 when the device is 2 but Encoder otherwise, so the device
        /// check must come first. The fallback pair (1, 1) takes the else branch with Kty and uses
        /// the KTY table.
        /// </summary>
        protected decimal ConvertResistanceToDisplayValue(decimal resistanceOhms, Tuple<int, int> thermistorType)
        {
            var deviceType = thermistorType.Item1;
            var sensorType = thermistorType.Item2;

            if (deviceType == AnalogPt100)
            {
                switch (sensorType)
                {
                    case Kty:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, KtyTemperatureResistancePairs);
                    case AnalogPt100:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, Pt100TemperatureResistancePairs);
                    case AnalogPt1000:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, Pt1000TemperatureResistancePairs);
                    case AnalogPt2000:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, Pt2000TemperatureResistancePairs);
                    default:
                        // An unknown sensor type returns the resistance itself, so the display
                        // shows ohms rather than degrees.
                        return resistanceOhms;
                }
            }
            else
            {
                switch (sensorType)
                {
                    case Kty:
                    // Encoder shares the KTY curve with Kty.
                    case Encoder:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, KtyTemperatureResistancePairs);
                    case Pt1000:
                        return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, Pt1000TemperatureResistancePairs);
                    default:
                        return resistanceOhms;
                }
            }
        }

        /// <summary>
        /// Mirrors ConvertResistanceToDisplayValue branch for branch, so a value converted one way
        /// maps back through the same table.
        /// </summary>
        protected decimal ConvertDisplayValueToResistance(decimal displayValue, Tuple<int, int> thermistorType)
        {
            var deviceType = thermistorType.Item1;
            var sensorType = thermistorType.Item2;

            if (deviceType == AnalogPt100)
            {
                switch (sensorType)
                {
                    case Kty:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, KtyTemperatureResistancePairs);
                    case AnalogPt100:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, Pt100TemperatureResistancePairs);
                    case AnalogPt1000:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, Pt1000TemperatureResistancePairs);
                    case AnalogPt2000:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, Pt2000TemperatureResistancePairs);
                    default:
                        return displayValue;
                }
            }
            else
            {
                switch (sensorType)
                {
                    case Kty:
                    case Encoder:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, KtyTemperatureResistancePairs);
                    case Pt1000:
                        return ConvertTemperatureCelsiusToResistanceOhms(displayValue, Pt1000TemperatureResistancePairs);
                    default:
                        return displayValue;
                }
            }
        }

        /// <summary>
        /// Clamps the input into the table's resistance range so both lookups below always find an
        /// entry. For example, 100 Ω on the KTY table becomes 322 Ω and returns -50. The lookups
        /// assume the table is sorted ascending by resistance.
        /// </summary>
        private decimal ConvertResistanceOhmsToTemperatureCelsius(decimal resistanceOhms, IList<TemperatureResistancePair> conversionMap)
        {
            resistanceOhms = Math.Max(resistanceOhms, conversionMap.Min(point => point.ResistanceOhms));
            resistanceOhms = Math.Min(resistanceOhms, conversionMap.Max(point => point.ResistanceOhms));

            // Picks the highest table point at or below the input, which is the lower end of the
            // bracketing segment.
            var interpolationRangeLow = conversionMap.Last(map => map.ResistanceOhms <= resistanceOhms);

            // An exact hit, including either clamped end, returns the table value directly. That
            // is also what keeps the First call below from running past the top entry.
            if (interpolationRangeLow.ResistanceOhms == resistanceOhms)
            {
                return interpolationRangeLow.TemperatureCelsius;
            }

            // Takes the next point with a strictly greater resistance, so the interpolation never
            // divides by zero. For KTY at 608 Ω the segment is 496 Ω/0 °C to 720 Ω/50 °C, the
            // fraction is 112/224 = 0.5, and the result is 25 °C.
            var interpolationRangeHigh = conversionMap.First(map => map.ResistanceOhms > interpolationRangeLow.ResistanceOhms);
            // Math.Round on a decimal rounds to a whole number, with midpoints going to the even
            // neighbour, so results are always integral.
            return Math.Round(LinearInterpolation(
                interpolationRangeLow.ResistanceOhms,
                interpolationRangeHigh.ResistanceOhms,
                interpolationRangeLow.TemperatureCelsius,
                interpolationRangeHigh.TemperatureCelsius,
                resistanceOhms));
        }

        /// <summary>
        /// Same clamp, bracket and interpolate steps as the resistance direction, with the columns
        /// swapped; it relies on temperatures also ascending. For example, KTY at 25 °C lies
        /// between 0 °C/496 Ω and 50 °C/720 Ω, and gives 496 + 224 × 0.5 = 608 Ω.
        /// </summary>
        private decimal ConvertTemperatureCelsiusToResistanceOhms(decimal temperatureCelsius, IList<TemperatureResistancePair> conversionMap)
        {
            temperatureCelsius = Math.Max(temperatureCelsius, conversionMap.Min(point => point.TemperatureCelsius));
            temperatureCelsius = Math.Min(temperatureCelsius, conversionMap.Max(point => point.TemperatureCelsius));

            var interpolationRangeLow = conversionMap.Last(map => map.TemperatureCelsius <= temperatureCelsius);

            if (interpolationRangeLow.TemperatureCelsius == temperatureCelsius)
            {
                return interpolationRangeLow.ResistanceOhms;
            }

            var interpolationRangeHigh = conversionMap.First(map => map.TemperatureCelsius > interpolationRangeLow.TemperatureCelsius);
            return Math.Round(LinearInterpolation(
                interpolationRangeLow.TemperatureCelsius,
                interpolationRangeHigh.TemperatureCelsius,
                interpolationRangeLow.ResistanceOhms,
                interpolationRangeHigh.ResistanceOhms,
                temperatureCelsius));
        }

        /// <summary>
        /// Straight-line interpolation through (x1, y1) and (x2, y2) evaluated at x. Callers
        /// guarantee x2 differs from x1 and that x lies between them.
        /// </summary>
        private decimal LinearInterpolation(decimal x1, decimal x2, decimal y1, decimal y2, decimal x)
        {
            var fraction = (x - x1) / (x2 - x1);
            return y1 + (y2 - y1) * fraction;
        }

        /// <summary>
        /// Reads the proxy's Data as text and parses it as an int. Returns 1 when the parameter is
        /// not a BindingProxy, Data is null, or the text is not an integer.
        /// </summary>
        private int ThermistorTypeParamToInt(object parameter)
        {
            var bindingProxy = parameter as BindingProxy;
            if (bindingProxy != null)
            {
                if (int.TryParse(bindingProxy.Data?.ToString(), out var element))
                {
                    return element;
                }
            }

            return 1;
        }

        /// <summary>
        /// Returns the proxy's Data only when it is exactly a Tuple&lt;int, int&gt;. Anything else
        /// falls back to (1, 1), which selects the KTY table.
        /// </summary>
        private Tuple<int, int> ThermistorTypeParamToTuple(object parameter)
        {
            var bindingProxy = parameter as BindingProxy;
            if (bindingProxy != null)
            {
                if (bindingProxy.Data is Tuple<int, int> element)
                {
                    return element;
                }
            }

            return new Tuple<int, int>(1, 1);
        }

        /// <summary>
        /// One calibration point linking a temperature to a resistance. Each table lists its points
        /// in ascending order in both columns, which the Last/First lookups depend on.
        /// </summary>
        internal class TemperatureResistancePair
        {
            public decimal TemperatureCelsius;
            public decimal ResistanceOhms;
        }

        /// <summary>
        /// The first three codes are sensor types read in the non-analog branch. The Analog codes
        /// are compared both to the device type (AnalogPt100) and to the sensor type within the
        /// analog branch.
        /// </summary>
        private const int Kty = 1;
        private const int Encoder = 3;
        private const int Pt1000 = 4;
        private const int AnalogPt100 = 2;
        private const int AnalogPt1000 = 3;
        private const int AnalogPt2000 = 4;

        /// <summary>
        /// KTY curve, 322 Ω at -50 °C up to 2622 Ω at 300 °C; it is not linear, hence the 50 °C
        /// steps.
        /// </summary>
        private static readonly IList<TemperatureResistancePair> KtyTemperatureResistancePairs = 
            new[]
            {
                new TemperatureResistancePair { ResistanceOhms = 322M, TemperatureCelsius = -50M },
                new TemperatureResistancePair { ResistanceOhms = 496M, TemperatureCelsius = 0M },
                new TemperatureResistancePair { ResistanceOhms = 720M, TemperatureCelsius = 50M },
                new TemperatureResistancePair { ResistanceOhms = 999M, TemperatureCelsius = 100M },
                new TemperatureResistancePair { ResistanceOhms = 1333M, TemperatureCelsius = 150M },
                new TemperatureResistancePair { ResistanceOhms = 1721M, TemperatureCelsius = 200M },
                new TemperatureResistancePair { ResistanceOhms = 2166M, TemperatureCelsius = 250M },
                new TemperatureResistancePair { ResistanceOhms = 2622M, TemperatureCelsius = 300M }
            };

        private static readonly IList<TemperatureResistancePair> Pt1000TemperatureResistancePairs =
            new[]
            {
                new TemperatureResistancePair { ResistanceOhms = 803M, TemperatureCelsius = -50M },
                new TemperatureResistancePair { ResistanceOhms = 1000M, TemperatureCelsius = 0M },
                new TemperatureResistancePair { ResistanceOhms = 1194M, TemperatureCelsius = 50M },
                new TemperatureResistancePair { ResistanceOhms = 1385M, TemperatureCelsius = 100M },
                new TemperatureResistancePair { ResistanceOhms = 1573M, TemperatureCelsius = 150M },
                new TemperatureResistancePair { ResistanceOhms = 1758M, TemperatureCelsius = 200M },
                new TemperatureResistancePair { ResistanceOhms = 1941M, TemperatureCelsius = 250M },
                new TemperatureResistancePair { ResistanceOhms = 2120M, TemperatureCelsius = 300M }
            };

        /// <summary>
        /// Each entry is the Pt1000 resistance divided by ten, for example 803/10 = 80.3 Ω; 100 and
        /// 212 are written out directly and equal 1000/10 and 2120/10.
        /// </summary>
        private static readonly IList<TemperatureResistancePair> Pt100TemperatureResistancePairs =
            new[]
            {
                new TemperatureResistancePair { ResistanceOhms = 803M / 10, TemperatureCelsius = -50M },
                new TemperatureResistancePair { ResistanceOhms = 100M, TemperatureCelsius = 0M },
                new TemperatureResistancePair { ResistanceOhms = 1194M / 10, TemperatureCelsius = 50M },
                new TemperatureResistancePair { ResistanceOhms = 1385M / 10, TemperatureCelsius = 100M },
                new TemperatureResistancePair { ResistanceOhms = 1573M / 10, TemperatureCelsius = 150M },
                new TemperatureResistancePair { ResistanceOhms = 1758M / 10, TemperatureCelsius = 200M },
                new TemperatureResistancePair { ResistanceOhms = 1941M / 10, TemperatureCelsius = 250M },
                new TemperatureResistancePair { ResistanceOhms = 212M, TemperatureCelsius = 300M }
            };

        /// <summary>
        /// Pt2000 curve, 1606 Ω at -50 °C up to 4241 Ω at 300 °C, sharing the temperature points of
        /// the other tables.
        /// </summary>
        private static readonly IList<TemperatureResistancePair> Pt2000TemperatureResistancePairs =
            new[]
            {
                new TemperatureResistancePair { ResistanceOhms = 1606M, TemperatureCelsius = -50M },
                new TemperatureResistancePair { ResistanceOhms = 2000M, TemperatureCelsius = 0M },
                new TemperatureResistancePair { ResistanceOhms = 2388M, TemperatureCelsius = 50M },
                new TemperatureResistancePair { ResistanceOhms = 2770M, TemperatureCelsius = 100M },
                new TemperatureResistancePair { ResistanceOhms = 3147M, TemperatureCelsius = 150M },
                new TemperatureResistancePair { ResistanceOhms = 3517M, TemperatureCelsius = 200M },
                new TemperatureResistancePair { ResistanceOhms = 3885M, TemperatureCelsius = 250M },
                new TemperatureResistancePair { ResistanceOhms = 4241M, TemperatureCelsius = 300M }
            };
    }
}
