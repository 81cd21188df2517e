/*
 * Lets TypeDescriptor-based code turn strings, numbers, booleans and IEnum values into a PValue,
 * and turn a PValue back into those types. Strings are parsed as decimals with the culture the
 * caller passes, and other sources go through the matching PValue constructor.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenveZa.Parameters.Values
{
    public class ParameterValueConverter : TypeConverter
    {
        #region Setup

        /* Converters are used to convert to and from strings in the ParameterValue grid. This is to support numeric and enum types */

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // We can convert to/from strings and all forms of numeric types and enums.
            if (sourceType == typeof(string) || sourceType == typeof(int) || sourceType == typeof(decimal) ||
                sourceType == typeof(double) || sourceType == typeof(long) || sourceType == typeof(bool) || sourceType == typeof(IEnum))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(int) ||
                    destinationType == typeof(decimal) || destinationType == typeof(double) ||
                    destinationType == typeof(long) || destinationType == typeof(bool) || destinationType == typeof(IEnum))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Any non-null value is cast to PValue, so a value of another type throws
        /// InvalidCastException unless the target is string. The string path uses value.ToString()
        /// and so the current culture rather than culture. IEnum results are new Enum objects with
        /// an empty name.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null)
            {
                if (destinationType == typeof(string))
                    return value.ToString();
                if (destinationType == typeof(int))
                    return ((PValue)value).AsInt;
                if (destinationType == typeof(decimal))
                    return ((PValue)value).AsDecimal;
                if (destinationType == typeof(double))
                    return ((PValue)value).AsDouble;
                if (destinationType == typeof(long))
                    return ((PValue)value).AsLong;
                if (destinationType == typeof(bool))
                    return ((PValue)value).AsBool;
                if (destinationType == typeof(IEnum))
                    return new FenveZa.Parameters.Values.Enum(((PValue)value).AsInt, "");
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Strings are parsed with NumberStyles.Float, which allows a sign, a decimal point, an
        /// exponent and surrounding white space, but not thousands separators. A bool becomes 1 or
        /// 0 through the int constructor, so its DataType is Int32, and a double goes through
        /// Convert.ToDecimal and PValue(decimal), which keeps at most 10 places.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                NumberFormatInfo info = culture.NumberFormat;

                // Parse to a decimal
				if (decimal.TryParse((string)value, NumberStyles.Float, info, out var decval))
					return new PValue(decval);
			}
			// Beyond strings, there are just a few values that can't be implicitly converted to a PValue.
			else if (value is int i)
				return new PValue(i);
            else if (value is decimal || value is double)
                return new PValue(Convert.ToDecimal(value));
            else if (value is long l)
                return new PValue(l);
            else if (value is bool b)
                return new PValue(b ? 1 : 0);
            else if (value is IEnum e)
                return new PValue(e.Value);

            // Reached by unparseable strings, null and every other type.
            throw new ArgumentException("Value is not convertible to a parameter value.");
        }
        #endregion
    }
}
