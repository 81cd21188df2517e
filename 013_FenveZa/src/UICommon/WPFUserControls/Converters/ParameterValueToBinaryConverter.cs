using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
    /// <summary>
    /// Converter that converts PValues into a composited binary string representation.
    /// </summary>
    public class ParameterValueToBinaryConverter : IMultiValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueToBinaryConverter"/> class.
        /// </summary>
        public ParameterValueToBinaryConverter()
        {
            Separator = DefaultSeparator;
        }

        private const string DefaultSeparator = " ";
        private const int SeparatorInterval = 4;

        private string _separator;

        /// <summary>
        /// Gets or sets the string used to seperate the binary values into groups.
        /// </summary>
        public string Separator
        {
            get { return _separator; }
            set { _separator = GetValidSeparator(value); }
        }

        /// <summary>
        /// Converts value and maximum pValues into an appropriate binary string.
        /// </summary>
        /// <param name="values">The pvalues - the first (position 0) is the value to represent, the optional second (position 1) is its maximum.</param>
        /// <param name="targetType">This parameter is unused.</param>
        /// <param name="parameter">This parameter is unused.</param>
        /// <param name="culture">This parameter is unused.</param>
        /// <returns>The binary representation, separated by User-defined delimiters (if set).</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 0 && values[0] is PValue)
            {
                try
                {
                    // A negative AsInt would produce a 32-digit two's-complement string.
                    var binaryString = System.Convert.ToString(((PValue)values[0]).AsInt, 2);
                    // The optional second binding value, the maximum, sets the minimum width so
                    // leading zeros show; a maximum of 255 pads 5 to "0000 0101".
                    var binaryLength = GetBinaryLength(values);
                    if (binaryLength != null)
                    {
                        binaryString = binaryString.PadLeft(binaryLength.Value, '0');
                    }

                    binaryString = InsertSeparators(binaryString);
                    return binaryString;
                }
                catch (Exception)
                {
                    // Default to returning empty.
                }
            }

            // A missing or non-PValue first value, or any failure, shows an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Converts a composited binary string back into a pValue.
        /// </summary>
        /// <param name="value">The binary string to convert back (expected to be a string).</param>
        /// <param name="targetTypes">This parameter is ignored.</param>
        /// <param name="parameter">This parameter is ignored.</param>
        /// <param name="culture">This parameter is ignored.</param>
        /// <returns>The original binary pValue; 0-1 binary variant otherwise.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                try
                {
                    var binaryString = (string)value;
                    // Every character other than 0 and 1 is dropped, so any separator, even one
                    // that was changed after display, is removed before parsing.
                    binaryString = RemoveSeparators(binaryString);
                    if (!string.IsNullOrEmpty(binaryString))
                    {
                        // More than 32 digits makes ToInt32 throw, so the result falls to the 0-1
                        // fallback.
                        var val = System.Convert.ToInt32(binaryString, 2);
                        var convertedValue = new PValue(val);
                        // The maximum written back is derived from the digit count entered, so
                        // "0000 0101" yields a maximum of 255, not the original maximum.
                        var maximumValue = GetMaximumPValue(binaryString.Length);

                        return
                        new object[]
                        {
                            convertedValue,
                            maximumValue
                        };
                    }
                }
                catch (Exception)
                {
                    // Default to the 0-1 variant.
                }
            }

            // Empty, non-string or unparseable input writes back 0 with a maximum of 1.
            return
            new object[]
            {
                new PValue(0),
                new PValue(1)
            };
        }

        /// <summary>
        /// Returns the length of the binary value based on the maximum value of the collection [1].
        /// </summary>
        /// <param name="values">The collection of values.</param>
        /// <returns>The length as an integer; <see langword="null"/> otherwise.</returns>
        private static int? GetBinaryLength(object[] values)
        {
            if (values.Length > 1 &&
                values[1] is PValue)
            {
                return GetBinaryLength((PValue)values[1]);
            }

            return null;
        }

        /// <summary>
        /// Returns the maximum binary length based on the log2 of the <paramref name="maximumPValue"/>.
        /// 
        /// Example:
        /// 3 gives a result of 2 because 3 fits in 2 binary bits.
        /// </summary>
        /// <param name="maximumPValue">The maximum value.</param>
        /// <returns>The number of binary digits needed for the maximum value.</returns>
        private static int GetBinaryLength(PValue maximumPValue)
        {
            // A maximum of 0 makes Log return negative infinity and the cast give an undefined
            // width, so the padding step can throw and the converter return empty text.
            var result = (int)Math.Truncate(Math.Log(maximumPValue.AsInt, 2)) + 1;
            return result;
        }

        /// <summary>
        /// Returns the cumulative maximum PValue of a binary string of the passed length.
        /// 
        /// Example:
        /// <c>binaryLength = 4 </c>yields <c>pValue = 15 </c> since all 4 digits are set (15 = binary 1111)
        /// </summary>
        /// <param name="binaryLength">The binary length (i.e. number of digits).</param>
        /// <returns>The maximum pValue of all cumulatively set digits.</returns>
        private static PValue GetMaximumPValue(int binaryLength)
        {
            // Math.Pow returns a double; lengths up to 31 convert to int exactly (31 digits gives
            // 2147483647).
            var val = (int)Math.Pow(2, binaryLength) - 1;
            var result = new PValue(val);
            return result;
        }

        /// <summary>
        /// Gets a valid separator string from the existing character string.
        /// </summary>
        /// <param name="originalSeparator">The original separator</param>
        /// <returns>The (potentially different) separator containing only valid characters (Punctuation, Symbols, or spaces).</returns>
        private static string GetValidSeparator(string originalSeparator)
        {
            // Null or empty turns off grouping, because InsertSeparators skips empty separators.
            if (string.IsNullOrEmpty(originalSeparator))
            {
                return originalSeparator;
            }

            var invalidChars = originalSeparator.Where(c => !IsValidSeparatorChar(c)).ToArray();
            if (invalidChars.Length == 0)
            {
                return originalSeparator;
            }

            // Invalid characters are dropped, not the whole string: "a-" becomes "-", and a string
            // with no valid characters falls back to a single space.
            var validChars = originalSeparator.Where(IsValidSeparatorChar).ToArray();
            if (validChars.Length > 0)
            {
                var validSeparator = new string(validChars);
                return validSeparator;
            }

            return DefaultSeparator;
        }

        /// <summary>
        /// Determines if the character <paramref name="c"/> can be embedded as a separator between binary groups.
        /// </summary>
        /// <param name="c">The character to test.</param>
        /// <returns>True if the character is valid; false otherwise.</returns>
        private static bool IsValidSeparatorChar(char c)
        {
            // Digits and letters are rejected so a separator can never be mistaken for a binary
            // digit or confuse RemoveSeparators.
            var result = c == ' ' ||
                         char.IsPunctuation(c) ||
                         char.IsSymbol(c);
            return result;
        }

        /// <summary>
        /// Removes any/all separators from the provided string.
        /// Returns the raw string (unchanged) on exception.
        /// </summary>
        /// <param name="withSeparators">The string that contains separators.</param>
        /// <returns>The string without separators.</returns>
        private static string RemoveSeparators(string withSeparators)
        {
            try
            {
                var charArray = withSeparators             // The original string.
                                .Where(c => c == '0' || c == '1')  // Only allow 1/0 characters. All others are assumed to be separators.
                                .ToArray();                        // Convert to chars array.
                var result = new string(charArray);        // Convert to string.
                return result;
            }
            catch (Exception)
            {
                ;
            }

            return withSeparators;
        }

        /// <summary>
        /// Inserts separators into the <paramref name="withoutSeparators"/> string at interval <see cref="SeparatorInterval"/>.
        /// </summary>
        /// <param name="withoutSeparators">The string with no separators.</param>
        /// <returns>The string with separators.</returns>
        private string InsertSeparators(string withoutSeparators)
        {
            try
            {
                if (!string.IsNullOrEmpty(Separator))
                {
                    var resultStrings = new List<string>();
                    var totalLength = withoutSeparators.Length;
                    var start = 0;
                    // The short group comes first so the full groups of four line up on the right;
                    // seven digits "1010101" become "101 0101".
                    var indexCorrector = totalLength % SeparatorInterval;
                    if (indexCorrector > 0)
                    {
                        var firstString = withoutSeparators.Substring(0, indexCorrector);
                        resultStrings.Add(firstString);
                        start = indexCorrector;
                    }

                    while (start < totalLength)
                    {
                        var nextString = withoutSeparators.Substring(start, SeparatorInterval);
                        resultStrings.Add(nextString);
                        start += SeparatorInterval;
                    }

                    var result = string.Join(Separator, resultStrings);
                    return result;
                }
            }
            catch (Exception)
            {
                ;
            }

            return withoutSeparators;
        }
    }
}
