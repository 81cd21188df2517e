/*
 * Validates bound input as an Int32 within optional inclusive bounds. It returns ErrorMessage for
 * any failure and a valid result with no error content otherwise.
 */
using System.Globalization;
using System.Windows.Controls;

namespace FenveZa.Comms.UI.Validation {
    public class IntegerRangeValidationRule : ValidationRule {
        public int? Minimum { get; set; }

        public int? Maximum { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Validate the user input data.
        /// </summary>
        /// <param name="value">Input data to validate.</param>
        /// <param name="cultureInfo">Culture info from the binding.</param>
        /// <returns>Result of the rule.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int result;
            // The value's string form must parse as a plain integer. Decimals, empty text and
            // values beyond the Int32 range all fail here with ErrorMessage.
            if (!int.TryParse(value.ToString(), out result))
            {
                return new ValidationResult(false, ErrorMessage);
            }
            // Each bound is checked only when set, and both are inclusive. With Minimum 1 and
            // Maximum 10, "0" fails the first check, "1" and "10" pass, and "11" fails the second.
            if (Minimum != (int?)null)
            {
                if (result < Minimum)
                {
                    return new ValidationResult(false, ErrorMessage);
                }
            }
            if (Maximum != (int?)null)
            {
                if (result > Maximum)
                {
                    return new ValidationResult(false, ErrorMessage);
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
