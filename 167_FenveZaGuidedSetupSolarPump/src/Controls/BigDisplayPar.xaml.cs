/*
 * A WPF user control that shows one parameter view model as a single text of value and unit.
 * Replacing Parameter runs a change callback that re-coerces the read-only ParValueWithUnitSymbol,
 * whose coerce callback reads Value and UnitSymbol from the current view model. Font size and
 * maximum width are plain bindable properties for the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    public partial class BigDisplayPar : UserControl
    {
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(IParameterViewModel), typeof(BigDisplayPar), new PropertyMetadata(null, OnParameterChanged));

        public static readonly DependencyProperty ParFontSizeProperty =
                DependencyProperty.Register("ParFontSize", typeof(int), typeof(BigDisplayPar), new PropertyMetadata(24));

        /// <summary>
        /// Read-only for outside code. It holds "NotSet" until Parameter is first set, since that
        /// change callback is the only place here that triggers coercion.
        /// </summary>
        public static readonly DependencyPropertyKey ParValueWithUnitSymbolPropertyKey = DependencyProperty.RegisterReadOnly(
                "ParValueWithUnitSymbol", typeof(string), typeof(BigDisplayPar), new PropertyMetadata("NotSet", null, OnCoerceParValueWithUnitSymbol));

        public static readonly DependencyProperty ParValueWithUnitSymbolProperty =
            ParValueWithUnitSymbolPropertyKey.DependencyProperty;

        public static readonly DependencyProperty ControlMaxWidthProperty =
            DependencyProperty.Register("ControlMaxWidth", typeof(int), typeof(BigDisplayPar), new PropertyMetadata(245));

        public BigDisplayPar()
        {
            InitializeComponent();
        }

        public IParameterViewModel Parameter
        {
            get => (IParameterViewModel)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        /// <summary>
        /// Fires only when the Parameter reference itself changes. Later changes of the view
        /// model's Value do not re-run coercion through this code, so the combined text keeps the
        /// value read at that moment.
        /// </summary>
        private static void OnParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BigDisplayPar bigDisplayParControl)
            {
                bigDisplayParControl.CoerceValue(ParValueWithUnitSymbolProperty);
            }
        }

        public int ParFontSize
        {
            get => (int)GetValue(ParFontSizeProperty);
            set => SetValue(ParFontSizeProperty, value);
        }

        public string ParValueWithUnitSymbol
        {
            get => (string)GetValue(ParValueWithUnitSymbolProperty);
            protected set => SetValue(ParValueWithUnitSymbolPropertyKey, value);
        }

        private static object OnCoerceParValueWithUnitSymbol(DependencyObject d, object value)
        {
            if (d is BigDisplayPar bigDisplayParControl)
            {
                if (bigDisplayParControl.Parameter != null)
                {
                    // No separator, unlike BigDisplay: a Value whose text is "50" with UnitSymbol
                    // "Hz" gives "50Hz".
                    return bigDisplayParControl.Parameter.Value + bigDisplayParControl.Parameter.UnitSymbol;
                }
            }

            // With no Parameter the property becomes null, not the "NotSet" default.
            return null;
        }

        public int ControlMaxWidth
        {
            get => (int)GetValue(ControlMaxWidthProperty);
            set => SetValue(ControlMaxWidthProperty, value);
        }
    }
}
