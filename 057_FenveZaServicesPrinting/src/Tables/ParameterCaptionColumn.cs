using System;
using FenveZa.Core;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Parameters;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.Strings;

namespace FenveZa.Services.Printing.Tables
{
    using Parameters = FenveZa.Parameters;

    /// <summary>
    /// Child <see cref="TableColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class ParameterCaptionColumn : ParameterColumn
    {

        public ParameterCaptionColumn(float? nullableFractionalWidth)
            : base(SR.Title, nullableFractionalWidth)
        {
        }

        /// <summary>
        /// Creates a <see cref="TableCell"/> for the specified specified <see cref="ParameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameter">The <see cref="ParameterPrintingItem"/>.</param>
        /// <returns>
        /// <see cref="TableCell"/> containing the <see cref="IParameter.Caption"/>.
        /// </returns>
        public override TableCell CreateTableCell(IParameter parameter)
        {
            string value = parameter.Caption;
            return CreateTableCell(value);
        }
    }
    /// <summary>
    /// Child <see cref="TableColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class ParameterCategoriesColumn : ParameterColumn
    {
        /// <summary>
        /// Joins the group captions into a single cell string.
        /// </summary>
        private readonly UICommon.WPFCustomControls.Converters.StringListToStringConverter _stringListToStringConverter =
            new UICommon.WPFCustomControls.Converters.StringListToStringConverter();

        public ParameterCategoriesColumn() : base(SR.Categories)
        {
        }

        public override TableCell CreateTableCell(IParameter parameter)
        {
            var value = GetFormattedGroups(parameter);
            return CreateTableCell(value);
        }

        /// <summary>
        /// Gets the formatted Groups   for the <see cref="ParameterPrintingItem.DriveParameter"/> of
        /// <paramref name="parameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameter">The parameter to print.</param>
        /// <returns>
        /// <see cref="string"/> containing all the <see cref="IParameter.Groups"/> for the <see cref="IParameter"/>
        /// <paramref name="parameter"/>.
        /// </returns>
        private string GetFormattedGroups(IParameter parameter)
        {
            // If Groups is null, or every caption is empty, an empty list is converted. Groups
            // with empty captions are left out.
            var groupsList = new System.Collections.Generic.List<string>();

            if (parameter.Groups != null)
            {
                foreach (var group in parameter.Groups)
                {
                    if (!string.IsNullOrEmpty(group.Caption))
                    {
                        groupsList.Add(group.Caption);
                    }
                }
            }

            return _stringListToStringConverter.Convert(groupsList, null, null, System.Globalization.CultureInfo.InvariantCulture).ToString();
        }
    }
    /// <summary>
    /// Abstract parent <see cref="TableColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal abstract class ParameterColumn : TableColumn
    {

        protected ParameterColumn(string title)
            : this(title, null)
        {
        }

        protected ParameterColumn(string title, float? nullableFractionalWidth)
            : base(title, nullableFractionalWidth)
        {
        }
        /// <summary>
        /// Creates the <see cref="TableCell"/> for this column.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> containing the data.</param>
        /// <returns><see cref="TableCell"/> containing the correct data for the specified <see cref="IParameter"/>.</returns>
        public abstract TableCell CreateTableCell(IParameter parameter);

        /// <summary>
        /// The virtual GetParameter chooses which parameter of the item is shown. A subclass can
        /// switch it to the compare side without changing how cells are built.
        /// </summary>
        public TableCell CreateTableCell(ParameterPrintingItem parameterPrintingItem)
        {
            IParameter parameter = GetParameter(parameterPrintingItem);

            return CreateTableCell(parameter);
        }

        /// <summary>
        /// Gets the parameter to use for the specified <see cref="ParameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameterPrintingItem">The item with the <see cref="ParameterPrintingItem.DriveParameter"/> and
        /// <see cref="ParameterPrintingItem.CompareParameter"/>.</param>
        /// <returns>The <see cref="ParameterPrintingItem.DriveParameter"/>.</returns>
        public virtual IParameter GetParameter(ParameterPrintingItem parameterPrintingItem)
        {
            return parameterPrintingItem.DriveParameter;
        }
    }
    /// <summary>
    /// Child <see cref="ParameterValueColumn"/> containing comparison values for <see cref="ParameterPrintingContainer"/>
    /// of a <see cref="ParameterCompare"/>.
    /// </summary>
    internal class ParameterCompareValueColumn : ParameterValueColumn
    {
        public ParameterCompareValueColumn(string title)
            : base(title)
        {
        }

        /// <summary>
        /// Gets the parameter to use for the specified <see cref="ParameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameterPrintingItem">The item with the <see cref="ParameterPrintingItem.DriveParameter"/> and
        /// <see cref="ParameterPrintingItem.CompareParameter"/>.</param>
        /// <returns>The <see cref="ParameterPrintingItem.CompareParameter"/>.</returns>
        public override IParameter GetParameter(ParameterPrintingItem parameterPrintingItem)
        {
            // Can be null when no matching parameter was compared. ParameterValueColumn turns null
            // into an empty cell.
            return parameterPrintingItem.CompareParameter;
        }
    }
    /// <summary>
    /// Child <see cref="ParameterColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class ParameterKeypadColumn : ParameterColumn
    {

        public ParameterKeypadColumn(float? nullableFractionalWidth)
            : base(SR.CaptionOnKeypad, nullableFractionalWidth)
        {
        }

        /// <summary>
        /// Creates a <see cref="TableCell"/> for the specified specified <see cref="ParameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameterPrintingItem">The <see cref="ParameterPrintingItem"/>.</param>
        /// <returns>
        /// <see cref="TableCell"/> containing the <see cref="ParameterPrintingItem.DriveParameter"/>
        /// <see cref="IParameter.Keypad"/>.
        /// </returns>
        public override TableCell CreateTableCell(IParameter parameter)
        {
            string value = parameter.Keypad;
            return CreateTableCell(value);
        }
    }
    /// <summary>
    /// Child <see cref="ParameterColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class ParameterNumberColumn : ParameterColumn
    {
        public ParameterNumberColumn()
            : base(SR.Parameter)
        {
        }

        /// <summary>
        /// Creates a <see cref="TableCell"/> for the specified specified <see cref="ParameterPrintingItem"/>.
        /// </summary>
        /// <param name="parameterPrintingItem">The <see cref="ParameterPrintingItem"/>.</param>
        /// <returns>
        /// <see cref="TableCell"/> containing the <see cref="ParameterPrintingItem.DriveParameter"/>
        /// <see cref="IParameter.Identifier"/>.
        /// </returns>
        public override TableCell CreateTableCell(IParameter parameter)
        {
            string value = parameter.Identifier;
            return CreateTableCell(value);
        }
    }
    /// <summary>
    /// Child <see cref="ParameterColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class TargetCaptionColumn : ParameterColumn
    {

        /// <summary>
        /// The <see cref="System.Windows.Data.IMultiValueConverter"/> used to get a <see cref="PointerParameterTarget"/> from an <see cref="IParameter"/>.
        /// </summary>
        [System.ComponentModel.Composition.Import(@"Virgo.Common.DriveControls.Converters.ParameterToPointerParameterTargetConverter", AllowDefault = true)]
#pragma warning disable 649
        private System.Windows.Data.IMultiValueConverter _parameterToPointerParameterTargetConverter;
#pragma warning restore 649

        public TargetCaptionColumn(float? nullableFractionalWidth)
            : base(SR.SourceDestination, nullableFractionalWidth)
        {
            // Imports are filled here, so the converter field is set only after construction.
            IoC.SatisfyImports(this);
        }

        /// <summary>
        /// Creates a <see cref="TableCell"/> for the specified <see cref="IParameter"/>.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/>.</param>
        /// <returns>
        /// <see cref="TableCell"/> containing the <see cref="ParameterPrintingItem.DriveParameter"/>
        /// <see cref="IParameter.Pointer"/> <see cref="PointerParameterTarget.Description"/>.
        /// </returns>
        public override TableCell CreateTableCell(IParameter parameter)
        {
            var pointerParameterTarget = GetPointerParameterTarget(parameter);

            string value = pointerParameterTarget.Description;
            // Targets with a warning print in italic on top of the column's normal style.
            var fontStyle = pointerParameterTarget.HasWarning ? DetailFontStyle | System.Drawing.FontStyle.Italic : DetailFontStyle;

            return CreateTableCell(value, fontStyle);
        }

        /// <summary>
        /// Gets the <see cref="PointerParameterTarget"/> for the specified <see cref="IParameter"/>.
        /// </summary>
        /// <param name="parameter"><see cref="IParameter"/> to get the pointer target for.</param>
        /// <returns><see cref="PointerParameterTarget"/> for the specified <see cref="IParameter"/>.</returns>
        private PointerParameterTarget GetPointerParameterTarget(IParameter parameter)
        {
            if (_parameterToPointerParameterTargetConverter == null)
            {
                return new PointerParameterTarget();
            }

            // A converter result that is not a PointerParameterTarget also yields an empty target,
            // so Description is always read from an object.
            return (_parameterToPointerParameterTargetConverter.Convert(new object[] { parameter }, null,
                                                                        null,
                                                                        System.Globalization.CultureInfo.InvariantCulture) as PointerParameterTarget) ?? new PointerParameterTarget();
        }
    }
    /// <summary>
    /// Child <see cref="ParameterColumn"/> for <see cref="ParameterPrintingItem"/>.
    /// </summary>
    internal class ParameterValueColumn : ParameterColumn
    {
        public ParameterValueColumn()
            : this(SR.Value)
        {
        }

        private readonly UICommon.WPFUserControls.Converters.BoolToOnOffConverter _boolToOnOffConverter =
            new UICommon.WPFUserControls.Converters.BoolToOnOffConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToBoolConverter _parameterValueToBoolConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToBoolConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToMotorPolesStringConverter _parameterValueToMotorPolesStringConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToMotorPolesStringConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterToUnitSymbolConverter _parameterToUnitSymbolConverter =
            new UICommon.WPFUserControls.Converters.ParameterToUnitSymbolConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToIPAddressConverter _parameterValueToIPAddressConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToIPAddressConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToMACAddressConverter _parameterValueToMACAddressConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToMACAddressConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToSlotMenuParameterStringConverter _parameterValueToSlotMenuParameterStringConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToSlotMenuParameterStringConverter();

        private readonly System.Windows.Data.IValueConverter _parameterValueToAlphanumericParameterIdentifierConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToAlphanumericParameterIdentifierConverter();

        private readonly UICommon.WPFUserControls.Converters.ParameterValueToStringConverter _parameterValueToStringConverter =
            new UICommon.WPFUserControls.Converters.ParameterValueToStringConverter();

        private readonly Virgo.Common.DriveControls.Converters.ParameterValueToTimeConverter _parameterValueToTimeConverter =
            new Virgo.Common.DriveControls.Converters.ParameterValueToTimeConverter();

        private readonly Common.WPFUserControls.Converters.ParameterValueToLeadZeroPadConverter _parameterValueToLeadZeroPadConverter =
            new Common.WPFUserControls.Converters.ParameterValueToLeadZeroPadConverter();

        public ParameterValueColumn(string title)
            : base(title)
        {
        }

        /// <summary>
        /// Creates the <see cref="TableCell"/> for this column.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> containing the data.</param>
        /// <returns>
        /// <see cref="TableCell"/> for <paramref name="parameter"/> containing the <see cref="IParameter.Value"/> and
        /// <see cref="IParameter.UnitSymbol"/>.
        /// </returns>
        public override TableCell CreateTableCell(IParameter parameter)
        {
            // A null parameter gives an empty cell. This covers compare columns whose item has no
            // compare parameter.
            var value = parameter == null ? string.Empty : GetFormattedValueAndUnits(parameter);
            return CreateTableCell(value);
        }

        private string GetFormattedValueAndUnits(IParameter parameter)
        {
            string value = GetFormattedValue(parameter);
            if (!string.IsNullOrEmpty(parameter.UnitSymbol))
            {
                // The unit text comes from the converter, not from UnitSymbol directly. UnitSymbol
                // only decides whether a unit is appended, separated from the value by a space.
                object symbolWithBrackets = _parameterToUnitSymbolConverter.Convert(parameter, null,
                                                                                    null,
                                                                                    System.Globalization.CultureInfo.InvariantCulture);
                value = string.Format("{0} {1}", value, symbolWithBrackets);
            }

            return value;
        }

        /// <summary>
        /// BoolEnum prints as on/off and Mnemonic prints its caption. UnsignedInteger is formatted
        /// by its display format. All other types use the value's ToString.
        /// </summary>
        private string GetFormattedValue(IParameter parameter)
        {
            string result;
            switch (parameter.Type)
            {
                case ParameterType.Bit:
                    result = _boolToOnOffConverter.Convert(System.Convert.ToBoolean(_parameterValueToBoolConverter.Convert(parameter.Value, null, null, System.Globalization.CultureInfo.InvariantCulture)), null,
                                                           null,
                                                           System.Globalization.CultureInfo.InvariantCulture).ToString();
                    break;

                case ParameterType.Enum:
                    string mnemonicCaption = parameter.MnemonicCaption;
                    result = mnemonicCaption;
                    break;

                case ParameterType.Numeric:

                    switch ((Parameters.Values.ParameterDisplayFormat)parameter.DisplayFormat)
                    {
                        case Parameters.Values.ParameterDisplayFormat.HexadecimalString:

                            result = GetValueAsHex(parameter);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.IPAddressString:

                            result = CreateFormattedValue(_parameterValueToIPAddressConverter, parameter.Value);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.MACAddressString:

                            result = CreateFormattedValue(_parameterValueToMACAddressConverter, parameter.Value);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.SlotOptionsString:

                            result = CreateFormattedValue(_parameterValueToSlotMenuParameterStringConverter, parameter.Value);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.AlphanumericParameterIdentifierString:

                            result = CreateFormattedValue(_parameterValueToAlphanumericParameterIdentifierConverter, parameter.Value);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.String:

                            result = CreateFormattedValue(_parameterValueToStringConverter, parameter.Value);
                            break;
                        case Parameters.Values.ParameterDisplayFormat.Time:

                            result = _parameterValueToTimeConverter.Convert(parameter.Value, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture) as string;
                            break;
                        case Parameters.Values.ParameterDisplayFormat.LeadZeroPad:

                            // The maximum is passed along with the value, so the converter can pad
                            // every value of this parameter to the same width.
                            result = _parameterValueToLeadZeroPadConverter.Convert(new Object[] { parameter.Value, parameter.Maximum }, null, null, System.Globalization.CultureInfo.InvariantCulture) as string;
                            break;
                        default:

                            // With the default display format, only the NoYesLp unit gets special
                            // text. Other unsigned values print as plain numbers.
                            if ((Units.Codes.Unit)parameter.UnitId == Units.Codes.Unit.NoYesLp)
                            {
                                result = CreateFormattedValue(_parameterValueToMotorPolesStringConverter, parameter.Value);
                            }
                            else
                            {
                                result = parameter.Value.ToString();
                            }

                            break;
                    }
                    break;

                default:
                    result = parameter.Value.ToString();
                    break;
            }

            return result;
        }
        /// <summary>
        /// Converts the specified <paramref name="parameter"/> into its hex representation.
        /// </summary>
        /// <param name="parameter"><see cref="IParameter"/> containing <see cref="string" /> data to convert.</param>
        private static string GetValueAsHex(IParameter parameter)
        {
            try
            {
                string display = parameter.Maximum.AsInt.ToString("X");
                string format = string.Format(System.Globalization.CultureInfo.InvariantCulture, "X{0}", display.Length);
                string val = parameter.Value.AsInt.ToString(format);
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "0x{0}", val);
            }
            catch (Exception e)
            {
                // A value that cannot be read as an int is logged, and the cell falls back to
                // "0x0".
                Logger.Warn(e, "Failed to convert value {0} to hex", parameter.Value);
            }

            return "0x0";
        }
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The converter's result is turned into a string with ToString.
        /// </summary>
        private static string CreateFormattedValue(System.Windows.Data.IValueConverter converter, Parameters.Values.PValue value)
        {
            return converter.Convert(value, null, null, System.Globalization.CultureInfo.InvariantCulture).ToString();
        }
    }
}
