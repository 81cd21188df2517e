/*
 * Turns a parameter into the display text used when comparing values. Enum parameters show value
 * and caption together. String parameters go to one of five WPF value converters, chosen by their
 * display format. Everything else falls back to the value's own ToString. The converters are
 * created once per formatter instance and reused on every call, each run with invariant culture
 * and with no target type or converter parameter.
 */
using System.Globalization;
using System.Windows.Data;
using FenveZa.Common.WPFUserControls.Converters;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.UICommon.WPFUserControls.Converters;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Helpers
{
    internal class ParameterValueFormatter
    {
        private readonly ParameterValueToIPAddressConverter _parameterValueToIPAddressConverter =
            new ParameterValueToIPAddressConverter();

        private readonly ParameterValueToSlotMenuParameterStringConverter _parameterValueToSlotMenuParameterStringConverter =
            new ParameterValueToSlotMenuParameterStringConverter();

        private readonly ParameterValueToAlphanumericParameterIdentifierConverter _parameterValueToAlphanumericParameterIdentifierConverter =
            new ParameterValueToAlphanumericParameterIdentifierConverter();

        private readonly ParameterValueToStringConverter _parameterValueToStringConverter = new ParameterValueToStringConverter();

        private readonly ParameterValueToLeadZeroPadConverter _parameterValueToLeadZeroPadConverter = new ParameterValueToLeadZeroPadConverter();
        
        /// <summary>
        /// Returns an empty string for a null parameter. A string parameter whose display format
        /// matches none of the five cases drops through to the final ToString, as does every type
        /// other than enum and string.
        /// </summary>
        internal string GetFormattedValue(IParameter parameter)
        {
            if (parameter == null)
            {
                return string.Empty;
            }

            if (parameter.Type == ParameterType.Enum)
            {
                // For example, a value of 3 with caption Fast gives "3 : Fast".
                return string.Format("{0} : {1}", parameter.Value, parameter.MnemonicCaption);
            }

            if (parameter.Type == ParameterType.String)
            {
                // DisplayFormat is cast to the enum here, so its numeric values must line up with
                // the members of ParameterDisplayFormat.
                switch ((ParameterDisplayFormat)parameter.DisplayFormat)
                {
                    case ParameterDisplayFormat.IPAddress:
                        return CreateFormattedValue(_parameterValueToIPAddressConverter, parameter.Value);

                    case ParameterDisplayFormat.SlotMenu:
                        return CreateFormattedValue(_parameterValueToSlotMenuParameterStringConverter, parameter.Value);

                    case ParameterDisplayFormat.MenuParamAlphaNumeric:
                        return CreateFormattedValue(_parameterValueToAlphanumericParameterIdentifierConverter, parameter.Value);

                    case ParameterDisplayFormat.String:
                        return CreateFormattedValue(_parameterValueToStringConverter, parameter.Value);

                    case ParameterDisplayFormat.LeadZeroPad:
                        // Unlike the other cases, this one uses the multi-value converter form. It
                        // passes the value together with the parameter maximum and casts the
                        // result with as, not ToString.
                        return (_parameterValueToLeadZeroPadConverter.Convert(new object[] { parameter.Value, parameter.Maximum }, null, null, CultureInfo.InvariantCulture) as string);
                }
            }

            return parameter.Value.ToString();
        }

        /// <summary>
        /// Runs a single-value converter on the value and returns the ToString of its result.
        /// </summary>
        private static string CreateFormattedValue(IValueConverter converter, PValue value)
        {
            return converter.Convert(value, null, null, CultureInfo.InvariantCulture).ToString();
        }
    }
}
