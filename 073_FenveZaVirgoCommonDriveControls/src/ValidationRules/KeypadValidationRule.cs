/*
 * Checks a keypad caption as a WPF validation rule. The text is tested for characters that
 * KeypadStrings rejects and for a size above the caption maximum, and each failure adds a
 * formatted message. All messages are joined line by line into one failed result, so the user sees
 * every reason at once. Values that are not strings, including null, pass as valid.
 */
namespace FenveZa.Virgo.Common.DriveControls.ValidationRules
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using FenveZa.KeypadSupport;
    using NLog;

    /// <summary>
    /// The validation rule for Keypad Strings
    /// </summary>
    public class KeypadValidationRule : ValidationRule
    {
        #region Fields

        /// <summary>The logger</summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Validate

        /// <summary>
        /// Validates whether the given string is a valid Keypad string
        /// </summary>
        /// <param name="value">The string to validate</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>An object containing the result of the validation.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string)
            {
                var captionText = value.ToString();
                Logger.Debug("Validating keypad caption '{0}'", captionText);
                List<string> invalidTextReasons = new List<string>();

                // A non-empty return is the offending content, which goes into the message; null
                // or empty means no bad characters were found.
                var invalidString = KeypadStrings.CheckStringContent(captionText);
                if (!string.IsNullOrEmpty(invalidString))
                {
                    var message = string.Format(Strings.SR.KeypadCaptionInvalidCharactersFormat, invalidString);
                    Logger.Debug(message);
                    invalidTextReasons.Add(message);
                }

                // Both the limit and the size come from KeypadStrings for the Caption type rather
                // than from the character count, so they use the same measure; a size equal to the
                // limit still passes.
                var remainingLength = KeypadStrings.GetMaximumStringSize(StringType.Caption);
                var stringSize = KeypadStrings.GetStringSize(captionText, StringType.Caption);
                if (stringSize > remainingLength)
                {
                    var message = string.Format(Strings.SR.KeypadCaptionTooLongFormat, stringSize, remainingLength);
                    Logger.Debug(message);
                    invalidTextReasons.Add(message);
                }

                if (invalidTextReasons.Any())
                {
                    // If both checks fail, the result has two lines, with the character reason
                    // first and then the length reason.
                    var invalidReason = string.Join(Environment.NewLine, invalidTextReasons);
                    return new ValidationResult(false, invalidReason);
                }
            }

            Logger.Debug("Keypad caption is valid");
            return ValidationResult.ValidResult;
        }

        #endregion
    }
}
