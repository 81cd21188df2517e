/*
 * Builds a plain-text tooltip for one parameter: a first line of identifier and caller text, then
 * Default, Minimum and Maximum lines, with the range left out for Bit parameters. ToolTip stays
 * null until Build runs.
 */
using System;
using System.Linq;
using System.Text;

using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using static System.String;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ToolTips
{
    internal class SimpleToolTipBuilder
    {
        private readonly IParameter _parameter;
        private readonly StringBuilder _toolTipBuilder;
        private string _tooltip;

        public SimpleToolTipBuilder(IParameter parameter)
        {
            _parameter = parameter;
            _toolTipBuilder = new StringBuilder();
        }

        public string ToolTip
        {
            get
            {
                return _tooltip;
            }
        }

        public void Build(string baseToolTip)
        {
            _toolTipBuilder.AppendLine(_parameter.Identifier + ": " + baseToolTip);

            AddValueAsString("Default: {0}", _parameter.Default);

            if (_parameter.Type != ParameterType.Bit)
            {
                AddValueAsString("Minimum: {0}", _parameter.Minimum);
                AddValueAsString("Maximum: {0}", _parameter.Maximum);
            }

            var tooltip = _toolTipBuilder.ToString();
            // An empty separator array makes TrimEnd strip whitespace, which removes the final
            // line break left by AppendLine.
            _tooltip = tooltip.TrimEnd(Array.Empty<char>());
        }

        private void AddValueAsString(string labelFormat, PValue value)
        {
            var valueAsString = GetValueAsString(value);

            // Types other than Bit, Numeric and Enum yield an empty string, so their value lines
            // are left out entirely.
            if (!IsNullOrEmpty(valueAsString))
            {
                _toolTipBuilder.AppendFormat(labelFormat, valueAsString);
                _toolTipBuilder.AppendLine();
            }
        }

        private string GetValueAsString(PValue value)
        {
            switch (_parameter.Type)
            {
                case ParameterType.Bit:
                    return value.AsBool.ToString();

                case ParameterType.Numeric:
                    // Example: precision 2 and value 1234.5 give format N2 and the text 1,234.50
                    // in a culture that uses comma grouping.
                    var format = "N" + _parameter.Precision;
                    return value.AsDecimal.ToString(format);

                case ParameterType.Enum:
                    return GetMnemonicCaption(value);
            }

            return Empty;
        }

        private string GetMnemonicCaption(PValue enumValue)
        {
            // Matches the caption list against the value as a long. With no match, the raw value's
            // own text is shown instead.
            var enumMnemonic = _parameter.MnemonicCaptionList.FirstOrDefault(mc => mc.Value.Equals(enumValue.AsLong));
            return enumMnemonic != null ? enumMnemonic.Name : enumValue.ToString();
        }
    }
}
