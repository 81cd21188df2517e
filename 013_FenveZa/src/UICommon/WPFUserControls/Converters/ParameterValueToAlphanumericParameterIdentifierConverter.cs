namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Data;
    using Parameters.Values;

    /// <summary>
    /// Converts PValues into alphanumeric representations of menu/parameter IDs.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(string))]
    public class ParameterValueToAlphanumericParameterIdentifierConverter : IValueConverter
    {
        /// <summary>
        /// Mask one or two letters followed by 2 digits.
        /// </summary>
        public const string Mask = @"[A-Z]{1,2}\d\d";

        /// <summary>
        /// Converts a PValue into a menu/parameter identifier (i.e. PR05).
        /// </summary>
        /// <param name="value">The value to convert (expected to be a PValue).</param>
        /// <param name="targetType">Optionally conditions the type of conversion that is made.</param>
        /// <param name="parameter">Optionally passed parameters.</param>
        /// <param name="culture">The language to use.</param>
        /// <returns>String version of menu/parameter identifier.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows as empty text, while a value of the wrong type or a failed conversion
            // shows "??".
            if (value == null)
            {
                return ConvertToDefault();
            }

            if (!(value is PValue))
            {
                return ConvertToWarning();
            }

            try
            {
                var pValue = (PValue)value;
                // The integer part of the PValue is the menu number and the fractional part is the
                // parameter number; for example, menu 27 with fraction 5 formats as "AB05".
                var menu = GetMenuIdentifier(pValue.AsInt);
                var paramNumber = (int)pValue.FractionAsUInt;
                return string.Format("{0}{1}", menu, paramNumber.ToString("D2"));
            }
            catch (Exception)
            {
                return ConvertToWarning();
            }
        }

        /// <summary>
        /// Converts a menu number into its corresponding alphanumeric FenveZa identifier.
        /// </summary>
        /// <param name="menuNumber">Integer menu number.</param>
        /// <returns>The alphanumeric FenveZa identifier.</returns>
        private static string GetMenuIdentifier(int menuNumber)
        {
            // A null left letter converts to an empty string, so menus 0 to 25 produce a single
            // letter.
            var leftCharacter = GetMenuLeftLetter(menuNumber).ToString();
            var rightCharacter = GetMenuRightLetter(menuNumber).ToString();
            return leftCharacter + rightCharacter;
        }

        /// <summary>
        /// Converts the <paramref name="menuNumber"/> into its FenveZa equivalent <see langword="char"/> from 'A' through 'Z'.
        /// </summary>
        /// <param name="menuNumber">Integer menu number.</param>
        /// <returns>The equivalent <see langword="char"/> for the right digit.</returns>
        private static char? GetMenuRightLetter(int menuNumber)
        {
            // The right letter is the remainder modulo 26; 0 maps to 'A' and 25 maps to 'Z'.
            var offset = menuNumber % 26;
            var result = GetLetterFromOffset(offset);
            return result;
        }

        /// <summary>
        /// Converts the <paramref name="menuNumber"/> into its FenveZa equivalent <see langword="char"/> from 'A' through 'Z'.
        /// Will return <see langword="null"/> if <paramref name="menuNumber"/> does not have a left digit.
        /// Will return '?' if the number is 702 or greater.
        /// </summary>
        /// <param name="menuNumber">Integer menu number.</param>
        /// <returns>The equivalent <see langword="char"/> for the left digit.</returns>
        private static char? GetMenuLeftLetter(int menuNumber)
        {
            // The left letter is offset by one because a quotient of 0 means there is no left
            // letter; 26 maps to "AA" and 52 maps to "BA".
            var offset = menuNumber / 26;
            if (offset > 0)
            {
                // A quotient above 26 means the menu number is 702 or more, which two letters
                // cannot encode, so '?' is used.
                if (offset > 26)
                {
                    return '?';
                }

                return GetLetterFromOffset(offset - 1);
            }

            return null;
        }

        /// <summary>
        /// Converts a number 0-25 into a character value from 'A' to 'Z'. 
        /// Number represents a numerical offset from 'A'.
        /// Will return <see langword="null"/> if the number is less than 0 or greater than 25.
        /// </summary>
        /// <param name="offsetFromA">The offset from 'A'.</param>
        /// <returns>The converted <see langword="char"/>.</returns>
        private static char? GetLetterFromOffset(int offsetFromA)
        {
            if (offsetFromA < 0 || offsetFromA > 25)
            {
                return null;
            }

            // 65 is the code of 'A', so offsets 0 to 25 map to 'A' through 'Z'.
            var letterNumber = (byte)(65 + offsetFromA);
            return (char)letterNumber;
        }

        /// <summary>
        /// Converts the chosen value to the default value.
        /// </summary>
        /// <returns>An empty string.</returns>
        private static string ConvertToDefault()
        {
            return string.Empty;
        }

        /// <summary>
        /// Converts the chosen value to a warning value.
        /// </summary>
        /// <returns>The warning string.</returns>
        private static string ConvertToWarning()
        {
            return "??";
        }

        /// <summary>
        /// Converts an alphanumeric FenveZa identifier into the corresponding menu number.
        /// </summary>
        /// <param name="value">The value to convert (expected to be an alphanumeric menu/parameter identifier).</param>
        /// <param name="targetType">This parameter is currently unused.</param>
        /// <param name="parameter">This parameter is currently unused.</param>
        /// <param name="culture">This parameter is currently unused.</param>
        /// <returns>A PValue based on the integer menu number from the passed menu-parameter ID.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return ConvertBackToDefault();
            }

            if (!(value is string))
            {
                return ConvertBackToWarning();
            }

            try
            {
                var identifier = (string)value;
                // Everything before the first digit is the menu letters and everything from that
                // digit on is the parameter number; "AB05" splits into "AB" and "05".
                var firstDigitMatch = Regex.Match(identifier, @"\d");
                var menuSegment = GetMenuSegment(identifier, firstDigitMatch);
                var parameterSegment = GetParameterSegment(identifier, firstDigitMatch);

                var menuNumber = GetMenuNumber(menuSegment);
                var paddedParameterNumber = GetPaddedParameterSegment(parameterSegment);

                decimal parameterValue;
                // This builds "menu.parameter" text and parses it with the invariant culture so
                // the decimal point is always '.', whatever the UI culture is.
                if (!decimal.TryParse(
                    string.Format("{0}.{1}", menuNumber, paddedParameterNumber),
                    NumberStyles.AllowDecimalPoint,
                    NumberFormatInfo.InvariantInfo,
                    out parameterValue))
                {
                    return ConvertBackToWarning();
                }

                // Precision 3 matches the three-digit padded fractional part.
                var pValue = new PValue((PValue)parameterValue, 3);
                return pValue;
            }
            catch (Exception)
            {
                return ConvertBackToWarning();
            }
        }

        /// <summary>
        /// Converts the value to a default PValue.
        /// </summary>
        /// <returns>A default PValue.</returns>
        private static PValue ConvertBackToDefault()
        {
            // Null converts back to a zero PValue, while bad input gives an unknown PValue, so the
            // two cases can be told apart.
            return new PValue(decimal.Zero);
        }

        /// <summary>
        /// Converts the value to a warning PValue.
        /// </summary>
        /// <returns>A warning PValue.</returns>
        private static PValue ConvertBackToWarning()
        {
            return PValue.CreateUnknownPValue();
        }

        /// <summary>
        /// Gets the menu segment from the original string value.  This includes any letter values.
        /// </summary>
        /// <param name="originalString">The original string containing the entered value.</param>
        /// <param name="firstDigitMatch">A field containing information about the first digit matched in the string.</param>
        /// <returns>The menu segment.</returns>
        private static string GetMenuSegment(string originalString, Match firstDigitMatch)
        {
            if (firstDigitMatch.Success)
            {
                return originalString.Substring(0, firstDigitMatch.Index);
            }

            return originalString;
        }

        /// <summary>
        /// Gets the parameter segment from the original string value.  This excludes any letter values.
        /// </summary>
        /// <param name="originalString">The original string containing the entered value.</param>
        /// <param name="firstDigitMatch">A field containing information about the first digit matched in the string.</param>
        /// <returns>The parameter segment.</returns>
        private static string GetParameterSegment(string originalString, Match firstDigitMatch)
        {
            if (firstDigitMatch.Success)
            {
                return originalString.Substring(firstDigitMatch.Index);
            }

            return string.Empty;
        }

        /// <summary>
        /// Pads the parameter segment on the right with zeros to at least 2 characters,
        /// then pads the result on the left with zeros to at least 3 characters.
        /// </summary>
        /// <param name="parameterSegment">The parameter segment of the string.</param>
        /// <returns>The padded parameter segment.</returns>
        private static string GetPaddedParameterSegment(string parameterSegment)
        {
            // The right pad makes a single digit count as tens and the left pad then gives three
            // fraction digits: "5" becomes "050" and "05" becomes "005".
            var result = parameterSegment.PadRight(2, '0')
                                         .PadLeft(3, '0');
            return result;
        }

        /// <summary>
        /// Converts a menu identifier string (i.e. 'AA') into its corresponding number.
        /// </summary>
        /// <param name="menuIdentifier">The menu identifier.</param>
        /// <returns>The corresponding menu number.</returns>
        private static int GetMenuNumber(string menuIdentifier)
        {
            var menuChars = menuIdentifier.ToArray();
            // Three or more letters give menu 0 rather than a warning.
            if (menuChars.Length > 2)
            {
                return 0;
            }

            var leftCharacter = GetMenuLeftLetter(menuChars);
            var rightCharacter = GetMenuRightLetter(menuChars);

            var resultMenuNumber = 0;
            if (rightCharacter != null)
            {
                // Lowercase letters and other characters count as offset 0 (the same as 'A'), so
                // they never throw here.
                var rightValue = GetOffsetFromLetter(rightCharacter.Value);
                resultMenuNumber += rightValue;
            }

            if (leftCharacter != null)
            {
                var multiplier = GetOffsetFromLetter(leftCharacter.Value);
                // This reverses the encoding's minus-one on the left letter: "AB" gives (0 + 1) *
                // 26 + 1 = 27.
                resultMenuNumber += (multiplier + 1) * 26;
            }

            return resultMenuNumber;
        }

        /// <summary>
        /// Returns the offset of the <paramref name="letter"/> in the alphabet (i.e. 'A' = 0, 'B' = 1).
        /// </summary>
        /// <param name="letter">The letter to find.</param>
        /// <returns>The positional offset of the letter.</returns>
        private static int GetOffsetFromLetter(char letter)
        {
            var numericValue = System.Convert.ToInt16(letter) - 65;
            if (numericValue < 0 || numericValue > 25)
            {
                return 0;
            }

            return numericValue;
        }

        /// <summary>
        /// Gets the left letter from the passed array of characters (if present).
        /// </summary>
        /// <param name="menuChars">The menu characters.</param>
        /// <returns>The left character if it exists; null otherwise.</returns>
        private static char? GetMenuLeftLetter(char[] menuChars)
        {
            if (menuChars.Length == 2)
            {
                return menuChars[0];
            }

            return null;
        }

        /// <summary>
        /// Gets the right letter from the passed array of characters (if present).
        /// </summary>
        /// <param name="menuChars">The menu characters.</param>
        /// <returns>The right character if it exists; null otherwise.</returns>
        private static char? GetMenuRightLetter(char[] menuChars)
        {
            switch (menuChars.Length)
            {
                case 1:
                    return menuChars[0];
                case 2:
                    return menuChars[1];
                default:
                    return null;
            }
        }
    }
}
