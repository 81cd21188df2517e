/*
 * Accepts input that passes the base integer range check, or input that parses as a member of
 * EnumType. Otherwise it returns the base rule's failure result, with that rule's ErrorMessage.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using FenveZa.Comms.Discovery.Extensions;

namespace FenveZa.Comms.UI.Validation {
    public class IntegerRangeOrEnumValidationRule : IntegerRangeValidationRule {
        public Type EnumType { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = base.Validate(value, cultureInfo);
            if (!result.IsValid)
            {
                try
                {
                    // Enum.Parse accepts member names and also numeric strings, and a number with
                    // no matching member still parses. The loop below therefore checks membership.
                    // For example, "7" with no member 7 parses, matches nothing and falls through
                    // to the base failure.
                    var enumValue = Enum.Parse(EnumType, value.ToString());
                    foreach (var item in Enum.GetValues(EnumType))
                    {
                        if (item.Equals(enumValue))
                        {
                            return new ValidationResult(true, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Non-fatal exceptions, such as unparsable text or an unset EnumType, are
                    // swallowed and the base failure result stands. Exceptions that IsFatal
                    // reports are rethrown.
                    if (ex.IsFatal())
                    {
                        throw;
                    }
                    // Exception means it's not parsable which is to be expected so we do nothing.
                }
            }
            return result;
        }
    }
}
