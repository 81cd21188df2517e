/*
 * Validates input by matching its string form against the regular expression set through
 * Expression. It returns ErrorMessage when the text does not match.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace FenveZa.Comms.UI.Validation {
    public class RegexValidationRule : ValidationRule {
        private Regex _regex;

        public string Expression
        {
            get
            {
                // Reading Expression before any value has been assigned throws, because _regex is
                // still null.
                return _regex.ToString();
            }
            set
            {
                // The compiled Regex is rebuilt only when the pattern text differs, so assigning
                // the same pattern again keeps the existing instance. An invalid or null pattern
                // throws from the Regex constructor.
                if (_regex == null || _regex.ToString() != value)
                {
                    _regex = new Regex(value, RegexOptions.Compiled);
                }
            }
        }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Validate the user input data.
        /// </summary>
        /// <param name="value">Input data to validate.</param>
        /// <param name="cultureInfo">Culture info from the binding.</param>
        /// <returns>Result of the rule.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            // Validate cannot run until Expression has been assigned at least once.
            if (_regex == null)
            {
                throw new System.ApplicationException("Regular Expression Not Set");
            }
            // IsMatch succeeds on a match anywhere in the text, so a pattern that must cover the
            // whole input needs ^ and $ anchors.
            if (_regex.IsMatch(value.ToString()))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, ErrorMessage);
            }
        }
    }
}
