using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.MotorSetup.Converters
{
    /// <summary>
    /// Shows thermistor resistance as temperature for Kty and Pt1000, and as ohms otherwise; the
    /// binding parameter carries the thermistor type as a decimal string.
    /// </summary>
    public class ThermistorResistanceConverter : IValueConverter
    {
        internal class TemperatureResistancePair
        {
            public decimal TemperatureCelsius;
            public decimal ResistanceOhms;
        }

        /// <summary>
        /// Type codes compared against the parsed converter parameter.
        /// </summary>
        public const decimal Kty = 1m;
        public const decimal Pt1000 = 4m;
        
        /// <summary>
        /// Both tables must stay sorted by rising resistance and temperature, because the lookups
        /// use Last and First.
        /// </summary>
        private static readonly IList<TemperatureResistancePair> KtyTemperatureResistancePairs = new TemperatureResistancePair[] {
            new TemperatureResistancePair { ResistanceOhms = 322.0m, TemperatureCelsius = -50.0m},
            new TemperatureResistancePair { ResistanceOhms = 496.0m, TemperatureCelsius =   0.0m},
            new TemperatureResistancePair { ResistanceOhms = 720.0m, TemperatureCelsius =  50.0m},
            new TemperatureResistancePair { ResistanceOhms = 999.0m, TemperatureCelsius = 100.0m},
            new TemperatureResistancePair { ResistanceOhms = 1333.0m, TemperatureCelsius = 150.0m},
            new TemperatureResistancePair { ResistanceOhms = 1721.0m, TemperatureCelsius = 200.0m},
            new TemperatureResistancePair { ResistanceOhms = 2166.0m, TemperatureCelsius = 250.0m},
            new TemperatureResistancePair { ResistanceOhms = 2622.0m, TemperatureCelsius = 300.0m},
        };

        private static readonly IList<TemperatureResistancePair> Pt1000TemperatureResistancePairs = new TemperatureResistancePair[] {
            new TemperatureResistancePair { ResistanceOhms = 803.0m, TemperatureCelsius =  -50.0m},
            new TemperatureResistancePair { ResistanceOhms = 1000.0m, TemperatureCelsius =   0.0m},
            new TemperatureResistancePair { ResistanceOhms = 1194.0m, TemperatureCelsius =  50.0m},
            new TemperatureResistancePair { ResistanceOhms = 1385.0m, TemperatureCelsius = 100.0m},
            new TemperatureResistancePair { ResistanceOhms = 1573.0m, TemperatureCelsius = 150.0m},
            new TemperatureResistancePair { ResistanceOhms = 1758.0m, TemperatureCelsius = 200.0m},
            new TemperatureResistancePair { ResistanceOhms = 1941.0m, TemperatureCelsius = 250.0m},
            new TemperatureResistancePair { ResistanceOhms = 2120.0m, TemperatureCelsius = 300.0m},
        };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Accepts either a raw decimal or a PValue; a missing or non-numeric parameter makes
            // decimal.Parse throw.
            return ConvertResistanceToDisplayValue(value.GetType() == typeof(decimal) ? (decimal)value : ((PValue)value).AsDecimal, decimal.Parse(parameter as string));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The edited value must arrive as a boxed int, so a decimal or string from the view
            // throws on the cast.
            return ConvertDisplayValueToResistance((int)value, decimal.Parse(parameter as string));
        }

        protected decimal ConvertResistanceToDisplayValue(decimal resistanceOhms, decimal thermistorType)
        {
            if (thermistorType == Kty)
            {
                return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, KtyTemperatureResistancePairs);
            }
            else if (thermistorType == Pt1000)
            {
                return ConvertResistanceOhmsToTemperatureCelsius(resistanceOhms, Pt1000TemperatureResistancePairs);
            }

            // if no conversion assume display value ot be Ohms
            return resistanceOhms;
        }

        protected decimal ConvertDisplayValueToResistance(decimal displayValue, decimal thermistorType)
        {
            if (thermistorType == Kty)
            {
                return ConvertTemperatureCelsiusToResistanceOhms(displayValue, KtyTemperatureResistancePairs);
            }
            else if (thermistorType == Pt1000)
            {
                return ConvertTemperatureCelsiusToResistanceOhms(displayValue, Pt1000TemperatureResistancePairs);
            }

            // The parameter value will be in Ohms ( ThermistorType parameter is set to None/Disabled) and thus no conversion will be required
            return displayValue;
        }

        /// <summary>
        /// Piecewise-linear lookup over the table. Example: Kty 608 ohms lies between 496 (0 °C)
        /// and 720 (50 °C), so 112/224*50 = 25 °C.
        /// </summary>
        private decimal ConvertResistanceOhmsToTemperatureCelsius(decimal resistanceOhms, IList<TemperatureResistancePair> conversionMap)
        {
            // clamp to guarantee interpolation
            resistanceOhms = Math.Max(resistanceOhms, conversionMap.Min(point => point.ResistanceOhms));
            // After clamping, out-of-range readings return the end temperatures, so -50 and 300
            // are the limits.
            resistanceOhms = Math.Min(resistanceOhms, conversionMap.Max(point => point.ResistanceOhms));

            // conversionMap is sorted so that first is always lower resistance and last is always higher
            // we look for a point with a lower accumulated resistance (lower or equal) and specify that as our interpolation start
            TemperatureResistancePair interpolationRangeLow = conversionMap.Last(map => map.ResistanceOhms <= resistanceOhms);
            // An exact table resistance returns its temperature without rounding.
            if (interpolationRangeLow.ResistanceOhms == resistanceOhms)
            {
                return interpolationRangeLow.TemperatureCelsius;
            }
            
            // Then we need to look for an interpolation end point with a higher resistance 
            TemperatureResistancePair interpolationRangeHigh = conversionMap.First(map => map.ResistanceOhms > interpolationRangeLow.ResistanceOhms);

            // Results are floored, not rounded, so 25.9 displays as 25.
            return Math.Floor(LinearInterpolation(
                interpolationRangeLow.ResistanceOhms, interpolationRangeHigh.ResistanceOhms,
                interpolationRangeLow.TemperatureCelsius, interpolationRangeHigh.TemperatureCelsius,
                resistanceOhms));
        }


        /// <summary>
        /// Inverse lookup. Example: Pt1000 at 25 °C gives 1000 + 194*0.5 = 1097 ohms.
        /// </summary>
        private decimal ConvertTemperatureCelsiusToResistanceOhms(decimal temperatureCelsius, IList<TemperatureResistancePair> conversionMap)
        {
            // clamp to guarantee interpolation
            temperatureCelsius = Math.Max(temperatureCelsius, conversionMap.Min(point => point.TemperatureCelsius));
            temperatureCelsius = Math.Min(temperatureCelsius, conversionMap.Max(point => point.TemperatureCelsius));

            // conversionMap is sorted so that first is always lower temp and last is always higher
            // we look for a point with a lower temparture (lower or equal) and specify that as our interpolation start  
            TemperatureResistancePair interpolationRangeLow = conversionMap.Last(map => map.TemperatureCelsius <= temperatureCelsius);
            if (interpolationRangeLow.TemperatureCelsius == temperatureCelsius)
            {
                return interpolationRangeLow.ResistanceOhms;
            }
            
            // Then we need to look for an interpolation end point with a higher temperature
            TemperatureResistancePair interpolationRangeHigh = conversionMap.First(map => map.TemperatureCelsius > interpolationRangeLow.TemperatureCelsius);

            // Flooring here means a round trip can drop a degree or an ohm.
            return Math.Floor(LinearInterpolation(
                interpolationRangeLow.TemperatureCelsius, interpolationRangeHigh.TemperatureCelsius,
                interpolationRangeLow.ResistanceOhms, interpolationRangeHigh.ResistanceOhms,
                temperatureCelsius));
        }

        private decimal LinearInterpolation(decimal x1, decimal x2, decimal y1, decimal y2, decimal x)
        {
            // Adjacent table entries are distinct, so x2 - x1 is never zero.
            decimal slope = (x - x1) / (x2 - x1);
            return y1 + (y2 - y1) * slope;
        }
    }
}
