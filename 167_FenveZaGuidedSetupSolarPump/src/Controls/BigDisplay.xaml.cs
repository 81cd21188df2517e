/*
 * A WPF user control that shows a parameter name, a value and its unit as one large text. ParName
 * and ParFontSize are plain bindable properties. ParValue and ParUnitSymbol each have a change
 * callback that asks WPF to re-coerce the read-only ParValueWithUnitSymbol. That property's coerce
 * callback ignores the proposed value and rebuilds the text from the two current inputs.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    /// <summary>
    /// Interaction logic for BigDisplay.xaml
    /// </summary>
    public partial class BigDisplay : UserControl
    {
        public static readonly DependencyProperty ParNameProperty =
            DependencyProperty.Register("ParName", typeof(string), typeof(BigDisplay), new PropertyMetadata("NoName"));

        public static readonly DependencyProperty ParFontSizeProperty =
            DependencyProperty.Register("ParFontSize", typeof(int), typeof(BigDisplay), new PropertyMetadata(24));

        public static readonly DependencyProperty ParValueProperty =
            DependencyProperty.Register("ParValue", typeof(string), typeof(BigDisplay), new PropertyMetadata("1234", OnValueChanged));

        public static readonly DependencyProperty ParUnitSymbolProperty =
            DependencyProperty.Register("ParUnitSymbol", typeof(string), typeof(BigDisplay), new PropertyMetadata("UU", OnUnitSymbolChanged));

        /// <summary>
        /// Read-only for outside code, so its value comes from the coerce callback. It keeps the
        /// default "NotSet" until ParValue or ParUnitSymbol first changes, because only their
        /// change callbacks trigger coercion here.
        /// </summary>
        public static readonly DependencyPropertyKey ParValueWithUnitSymbolPropertyKey = DependencyProperty.RegisterReadOnly(
                "ParValueWithUnitSymbol", typeof(string), typeof(BigDisplay), new PropertyMetadata("NotSet", null, OnCoerceParValueWithUnitSymbol));

        public static readonly DependencyProperty ParValueWithUnitSymbolProperty =
            ParValueWithUnitSymbolPropertyKey.DependencyProperty;

        public BigDisplay()
        {
            InitializeComponent();
        }

        public string ParName
        {
            get => (string)GetValue(ParNameProperty);
            set => SetValue(ParNameProperty, value);
        }

        public int ParFontSize
        {
            get => (int)GetValue(ParFontSizeProperty);
            set => SetValue(ParFontSizeProperty, value);
        }

        public string ParValue
        {
            get => (string)GetValue(ParValueProperty);
            set => SetValue(ParValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BigDisplay bigDisplayControl)
            {
                // Re-running coercion is what keeps the combined text in step; without this call a
                // new value would not reach ParValueWithUnitSymbol.
                bigDisplayControl.CoerceValue(ParValueWithUnitSymbolProperty);
            }
        }

        public string ParUnitSymbol
        {
            get => (string)GetValue(ParUnitSymbolProperty);
            set => SetValue(ParUnitSymbolProperty, value);
        }

        private static void OnUnitSymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BigDisplay bigDisplayControl)
            {
                bigDisplayControl.CoerceValue(ParValueWithUnitSymbolProperty);
            }
        }

        public string ParValueWithUnitSymbol
        {
            get => (string)GetValue(ParValueWithUnitSymbolProperty);
            // A value written here still passes through OnCoerceParValueWithUnitSymbol, which
            // discards it and stores the combined text instead.
            protected set => SetValue(ParValueWithUnitSymbolPropertyKey, value);
        }

        private static object OnCoerceParValueWithUnitSymbol(DependencyObject d, object value)
        {
            if (d is BigDisplay bigDisplayControl)
            {
                // Joins with one space, e.g. ParValue "12.5" and ParUnitSymbol "kW" give "12.5
                // kW". A null part concatenates as empty text, so a null unit gives "12.5 ".
                return bigDisplayControl.ParValue + " " + bigDisplayControl.ParUnitSymbol;
            }

            return null;
        }
    }
}
