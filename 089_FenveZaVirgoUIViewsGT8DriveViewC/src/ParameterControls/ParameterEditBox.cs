/*
 * WPF control that shows one ToolParameter with a label, exposing its layout and display options
 * as dependency properties. Caption and IsReadOnly are read-only derived properties: their values
 * come from coercion callbacks, which are re-run whenever ToolParameter, CaptionOverride or
 * IsAlwaysReadOnly changes. Caption prefers a non-empty override, then the parameter's own
 * caption, then an empty string. IsReadOnly is false only when a writeable parameter is bound and
 * IsAlwaysReadOnly is off. The static constructor registers every property and points the default
 * style key at this type so its own themed template is used.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ParameterControls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

    public class ParameterEditBox : Control
    {
        #region Fields

        public static readonly DependencyProperty ToolParameterProperty;

        /// <summary>
        /// Writes to Caption go through this key; CaptionProperty is the matching identifier used
        /// for reading and coercion.
        /// </summary>
        public static readonly DependencyPropertyKey CaptionPropertyKey;

        public static readonly DependencyProperty CaptionProperty;

        public static readonly DependencyProperty CaptionOverrideProperty;

        public static readonly DependencyProperty LabelLocationProperty;

        public static readonly DependencyProperty IsAlwaysReadOnlyProperty;

        /// <summary>
        /// Writes to IsReadOnly go through this key; IsReadOnlyProperty is the identifier that is
        /// read and coerced.
        /// </summary>
        public static readonly DependencyPropertyKey IsReadOnlyPropertyKey;

        public static readonly DependencyProperty IsReadOnlyProperty;

        public static readonly DependencyProperty ValueMinWidthProperty;

        public static readonly DependencyProperty IsUnitSymbolVisibleProperty;

        public static readonly DependencyProperty LabelTextAlignmentProperty;

        public static readonly DependencyProperty BitHasOnOffLabelsProperty;

        #endregion Fields

        static ParameterEditBox()
        {
            // Changing the bound parameter triggers recomputation of both Caption and IsReadOnly.
            ToolParameterProperty = DependencyProperty.Register(
                    "ToolParameter",
                    typeof(ToolParameter),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(OnToolParameterChanged));

            // The coercion callback ignores whatever base value it receives, so Caption always
            // reflects CaptionOverride and ToolParameter rather than anything stored directly.
            CaptionPropertyKey = DependencyProperty.RegisterReadOnly(
                    "Caption",
                    typeof(string),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(string.Empty, null, CoerceCaption));

            CaptionProperty = CaptionPropertyKey.DependencyProperty;

            CaptionOverrideProperty = DependencyProperty.Register(
                    "CaptionOverride",
                    typeof(string),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(OnCaptionOverrideChanged));

            LabelLocationProperty = DependencyProperty.Register(
                    "LabelLocation",
                    typeof(ParameterLabelLocation),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(ParameterLabelLocation.Left));

            IsAlwaysReadOnlyProperty = DependencyProperty.Register(
                    "IsAlwaysReadOnly",
                    typeof(bool),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(false, OnIsAlwaysReadOnlyChanged));

            // Like Caption, this value is produced by coercion from IsAlwaysReadOnly and the bound
            // parameter's Writeable flag.
            IsReadOnlyPropertyKey = DependencyProperty.RegisterReadOnly(
                    "IsReadOnly",
                    typeof(bool),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(false, null, CoerceIsReadOnly));

            IsReadOnlyProperty = IsReadOnlyPropertyKey.DependencyProperty;

            // Default minimum width of the value area is 50 device-independent units.
            ValueMinWidthProperty = DependencyProperty.Register(
                    "ValueMinWidth",
                    typeof(double),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(50.0));

            IsUnitSymbolVisibleProperty = DependencyProperty.Register(
                    "IsUnitSymbolVisible",
                    typeof(bool),
                    typeof(ParameterEditBox),
                    new PropertyMetadata(true));

            LabelTextAlignmentProperty = DependencyProperty.Register(
                "LabelTextAlignment",
                typeof(TextAlignment),
                typeof(ParameterEditBox),
                new PropertyMetadata(TextAlignment.Left));
            
            BitHasOnOffLabelsProperty = DependencyProperty.Register(
                                        "BitHasOnOffLabels",
                                        typeof(bool),
                                        typeof(ParameterEditBox),
                                        new PropertyMetadata(false));

            // Without this override the control would use the base Control style instead of a
            // template keyed to ParameterEditBox.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterEditBox), new FrameworkPropertyMetadata(typeof(ParameterEditBox)));
        }

        [Category("Custom")]
        public ToolParameter ToolParameter
        {
            get { return (ToolParameter)GetValue(ToolParameterProperty); }
            set { SetValue(ToolParameterProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            // Any value set here passes through CoerceCaption, which replaces it with the derived
            // caption.
            internal set { SetValue(CaptionPropertyKey, value); }
        }

        [Category("Custom")]
        public string CaptionOverride
        {
            get { return (string)GetValue(CaptionOverrideProperty); }
            set { SetValue(CaptionOverrideProperty, value); }
        }

        [Category("Custom")]
        public ParameterLabelLocation LabelLocation
        {
            get { return (ParameterLabelLocation)GetValue(LabelLocationProperty); }
            set { SetValue(LabelLocationProperty, value); }
        }

        [Category("Custom")]
        public bool IsAlwaysReadOnly
        {
            get { return (bool)GetValue(IsAlwaysReadOnlyProperty); }
            set { SetValue(IsAlwaysReadOnlyProperty, value); }
        }

        /// <summary>
        /// No setter: the value changes only when CoerceIsReadOnly is re-run by one of the change
        /// callbacks.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
        }

        [Category("Custom")]
        public double ValueMinWidth
        {
            get { return (double)GetValue(ValueMinWidthProperty); }
            set { SetValue(ValueMinWidthProperty, value); }
        }

        [Category("Custom")]
        public bool IsUnitSymbolVisible
        {
            get { return (bool)GetValue(IsUnitSymbolVisibleProperty); }
            set { SetValue(IsUnitSymbolVisibleProperty, value); }
        }

        public TextAlignment LabelTextAlignment
        {
            get { return (TextAlignment)GetValue(LabelTextAlignmentProperty); }
            set { SetValue(LabelTextAlignmentProperty, value); }
        }

        public bool BitHasOnOffLabels
        {
            get { return (bool)GetValue(BitHasOnOffLabelsProperty); }
            set { SetValue(BitHasOnOffLabelsProperty, value); }
        }

        /// <summary>
        /// A new parameter can bring a different caption and writeability, so both derived
        /// properties are refreshed.
        /// </summary>
        private static void OnToolParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pe = d as ParameterEditBox;
            if (pe != null)
            {
                pe.CoerceValue(CaptionProperty);
                pe.CoerceValue(IsReadOnlyProperty);
            }
        }

        /// <summary>
        /// Only Caption depends on the override, so only it is recomputed.
        /// </summary>
        private static void OnCaptionOverrideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pe = d as ParameterEditBox;
            if (pe != null)
            {
                pe.CoerceValue(CaptionProperty);
            }
        }

        /// <summary>
        /// Only IsReadOnly depends on this flag, so only it is recomputed.
        /// </summary>
        private static void OnIsAlwaysReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pe = d as ParameterEditBox;
            if (pe != null)
            {
                pe.CoerceValue(IsReadOnlyProperty);
            }
        }

        /// <summary>
        /// Example: with CaptionOverride "Speed" the result is "Speed" whatever the parameter's
        /// caption; with an override of null or "" and a bound parameter captioned "Torque" it is
        /// "Torque"; with neither it is an empty string.
        /// </summary>
        private static object CoerceCaption(DependencyObject d, object basevalue)
        {
            var pe = d as ParameterEditBox;
            if (pe != null)
            {
                if (!string.IsNullOrEmpty(pe.CaptionOverride))
                {
                    return pe.CaptionOverride;
                }

                if (pe.ToolParameter != null)
                {
                    return pe.ToolParameter.Caption;
                }
            }

            return string.Empty;
        }

        private static object CoerceIsReadOnly(DependencyObject d, object value)
        {
            var pe = d as ParameterEditBox;
            if (pe != null)
            {
                // Example: IsAlwaysReadOnly false with a parameter whose Writeable is true gives
                // false; a null parameter or a non-writeable one gives true, as does
                // IsAlwaysReadOnly true in every case.
                return pe.IsAlwaysReadOnly || pe.ToolParameter == null || !pe.ToolParameter.Writeable;
            }

            return false;
        }
    }
}
