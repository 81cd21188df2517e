/*
 * An editor for an alphanumeric parameter identifier, built around a masked text box named
 * "PART_MaskedTextBox" in its template. All behaviour is wired in OnApplyTemplate, so a template
 * without that part gives a control with none of it. Typed text is upper-cased and converted back
 * to a parameter value. The edit is cancelled when that value lies outside the bound Parameter's
 * Minimum and Maximum. Escape restores the text captured when the control gained focus.
 */
using System.Windows;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.UICommon.WPFUserControls.Converters;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.Selectors
{
    public class AlphanumericParameterIdentifierEditBox : System.Windows.Controls.Control
    {
        /// <summary>
        /// While Parameter is null, text changes are accepted without upper-casing or range checks.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
            "Parameter",
            typeof(IParameter),
            typeof(AlphanumericParameterIdentifierEditBox),
            new UIPropertyMetadata(null));

        private readonly ParameterValueToAlphanumericParameterIdentifierConverter _converter =
            new ParameterValueToAlphanumericParameterIdentifierConverter();

        /// <summary>
        /// Snapshot taken on GotFocus and cleared on LostFocus; while it is null, Escape keeps the
        /// current text.
        /// </summary>
        private string _textOnFocusGain;

        static AlphanumericParameterIdentifierEditBox() =>
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(AlphanumericParameterIdentifierEditBox),
                new FrameworkPropertyMetadata(typeof(AlphanumericParameterIdentifierEditBox)));

        public IParameter Parameter
        {
            get => (IParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_MaskedTextBox", this) is MaskedTextBox maskedTextBox)
            {
                maskedTextBox.TextChanging += OnMaskedTextBox_TextChanging;

                maskedTextBox.KeyDown += (_, e) =>
                {
                    // Passes the inner box's key events to this control's own key handling before
                    // Escape is checked.
                    base.OnKeyDown(e);

                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        if (_textOnFocusGain != null)
                        {
                            maskedTextBox.Text = _textOnFocusGain;
                            // The caret goes to the end of the restored text. Marking Escape
                            // handled stops it from travelling further up the tree.
                            maskedTextBox.CaretIndex = _textOnFocusGain.Length;
                        }

                        e.Handled = true;
                    }
                };

                // The text is captured before any editing so that Escape can revert to it; focus
                // is forwarded to the inner box with all text selected.
                GotFocus += (_, e) =>
                {
                    _textOnFocusGain = maskedTextBox.Text;
                    maskedTextBox.Focus();
                    maskedTextBox.SelectAll();
                    e.Handled = true;
                };

                LostFocus += (_, e) =>
                {
                    _textOnFocusGain = null;
                    e.Handled = true;
                };
            }
        }

        private void OnMaskedTextBox_TextChanging(object sender, StringPropertyChangingRoutedEventArgs e)
        {
            if (Parameter == null)
                return;

            // Upper-casing first means lowercase input converts to the same value as uppercase
            // input.
            e.NewValue = e.NewValue.ToUpperInvariant();
            // If the conversion does not yield a PValue, the range check is skipped and the change
            // is accepted.
            var pvalue = _converter.ConvertBack(e.NewValue, null, null, System.Globalization.CultureInfo.InvariantCulture);

            // Cancel if we are setting an out of range value
            if (pvalue is PValue value)
                if ((double)value > (double)Parameter.Maximum || (double)value < (double)Parameter.Minimum)
                {
                    // Cancelling keeps the previous text in the box.
                    e.Cancel = true;
                    e.Handled = true;
                }
        }
    }
}
