namespace FenveZa.UICommon.WPFCustomControls
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;

    /// <summary>
    /// Provides a control that allows us to add an integer spinner.
    /// </summary>
    [ContentProperty("Value")]
    [TemplatePart(Name = "PART_text1", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(RepeatButton))]
    [System.ComponentModel.ToolboxItem(true)]
    public class IntegerSpinnerControl : Control
    {
        // Private fields
        private bool _ignoreDpChange;
        /// <summary>
        /// Template parts found in OnApplyTemplate. Each stays null until then, or if the template
        /// has no part of that name and type.
        /// </summary>
        private TextBox _txt1;
        private RepeatButton _btnIncrease;
        private RepeatButton _btnDecrease;

        // Register the dependency properties.
        // The properties are registered with FrameworkMetadata options that enable data binding with two-way binding as the default
        /// <summary>
        /// DependencyProperty value that holds numeric value for
        ///  <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value", 
                typeof(int), 
                typeof(IntegerSpinnerControl), 
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        /// <summary>
        /// DependencyProperty value that holds IncrementValue for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty IncrementValueProperty =
            DependencyProperty.Register("IncrementValue", typeof(int), typeof(IntegerSpinnerControl), new UIPropertyMetadata(1));

        /// <summary>
        /// DependencyProperty valye that holds Maximum limit for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(int), typeof(IntegerSpinnerControl), new UIPropertyMetadata(int.MaxValue, OnMaximumChanged, OnCoerceMaximum));

        /// <summary>
        /// DependencyProperty value that holds Minimum limit for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("MinimumValue", typeof(int), typeof(IntegerSpinnerControl), new UIPropertyMetadata(0, OnMinimumChanged, OnCoerceMinimum));

        /// <summary>
        /// DependencyProperty key that holds IsValid for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyPropertyKey IsValidProperty =
            DependencyProperty.RegisterReadOnly("IsValid", typeof(bool), typeof(IntegerSpinnerControl), new UIPropertyMetadata(false));

        /// <summary>
        /// DependencyProperty key that holds IsValidOrEmpty for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyPropertyKey IsValidOrEmptyProperty =
            DependencyProperty.RegisterReadOnly("IsValidOrEmpty", typeof(bool), typeof(IntegerSpinnerControl), new UIPropertyMetadata(true));

        /// <summary>
        /// DependencyProperty value that holds CoerceToIncrement for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty CoerceToIncrementProperty =
            DependencyProperty.Register("CoerceToIncrement", typeof(bool), typeof(IntegerSpinnerControl), new UIPropertyMetadata(false));

        /// <summary>
        /// DependencyProperty value that holds SpinnerVisible for
        /// <see cref="IntegerSpinnerControl"/>
        /// </summary>
        public static readonly DependencyProperty SpinnerVisibleProperty =
            DependencyProperty.Register("SpinnerVisible", typeof(bool), typeof(IntegerSpinnerControl), new UIPropertyMetadata(true));

        // Initialize the static properties.
        static IntegerSpinnerControl()
        {
            // Set the DefaultStyleKey property so this control knows where to find its style information
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerSpinnerControl), new FrameworkPropertyMetadata(typeof(IntegerSpinnerControl)));
        }

        /// <summary>
        /// Gets or sets the value for 
        /// <see cref="IntegerSpinnerControl"/> class property
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class IncrementValueProperty
        /// </summary>
        public int IncrementValue
        {
            get { return (int)GetValue(IncrementValueProperty); }
            set { SetValue(IncrementValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for 
        /// <see cref="IntegerSpinnerControl"/> class MaximumValueProperty
        /// </summary>
        public int MaximumValue
        {
            get { return (int)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class MinimumValueProperty
        /// </summary>
        public int MinimumValue
        {
            get { return (int)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class IsValid
        /// </summary>
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty.DependencyProperty); }
            private set { SetValue(IsValidProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class IsValidOrEmpty
        /// </summary>
        public bool IsValidOrEmpty
        {
            get { return (bool)GetValue(IsValidOrEmptyProperty.DependencyProperty); }
            private set { SetValue(IsValidOrEmptyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class CoerceToIncrement
        /// </summary>
        public bool CoerceToIncrement
        {
            get { return (bool)GetValue(CoerceToIncrementProperty); }
            set { SetValue(CoerceToIncrementProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value for
        /// <see cref="IntegerSpinnerControl"/> class SpinnerVisible
        /// </summary>
        public bool SpinnerVisible
        {
            get { return (bool)GetValue(SpinnerVisibleProperty); }
            set { SetValue(SpinnerVisibleProperty, value); }
        }

        // ********************************************************
        // Dependency property handlers
        // All handlers are static
        // ********************************************************

        // Property handlers for minimum dependency property.  The handlers for the minimum value control the behavior when it's changed.
        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The maximum value depends on the minimum value, so it needs to be re-evaluated
            d.CoerceValue(MaximumValueProperty);

            // Update the current value since it may change as a result of the new minimum value
            d.CoerceValue(ValueProperty);

            // Update the state of the buttons
            IntegerSpinnerControl ctrl = d as IntegerSpinnerControl;
            if (ctrl != null)
            {
                int coercedValue = ctrl.CoerceValue(ctrl.Value);
                if (coercedValue != ctrl.Value)
                {
                    ctrl.Value = coercedValue;
                }

                // Re-evaluates the buttons against the new limits and the current Value.
                UpdateButtonState(ctrl);
            }
        }

        /// <summary>
        /// Clamps the minimum to the current maximum. With MaximumValue 10, setting MinimumValue to
        /// 15 gives an effective minimum of 10.
        /// </summary>
        private static object OnCoerceMinimum(DependencyObject d, object basevalue)
        {
            // Make sure that the maximum value is never below the minimum.
            int iMax = ((IntegerSpinnerControl)d).MaximumValue;
            if ((int)basevalue > iMax)
            {
                return iMax;
            }

            return basevalue;
        }

        // Property handlers for maximum dependency property.  The handlers for the maximum value control the behavior when it's changed.
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The minimum value depends on the maximum value, so it needs to be re-evaluated
            d.CoerceValue(MinimumValueProperty);

            // Update the current value since it may change as a result of the new maximum value
            d.CoerceValue(ValueProperty);

            // Update the state of the buttons
            IntegerSpinnerControl ctrl = d as IntegerSpinnerControl;
            if (ctrl != null)
            {
                int coercedValue = ctrl.CoerceValue(ctrl.Value);
                if (coercedValue != ctrl.Value)
                {
                    ctrl.Value = coercedValue;
                }

                UpdateButtonState(ctrl);
            }
        }

        /// <summary>
        /// Mirror of OnCoerceMinimum. With MinimumValue 5, setting MaximumValue to 3 gives an
        /// effective maximum of 5.
        /// </summary>
        private static object OnCoerceMaximum(DependencyObject d, object basevalue)
        {
            // Make sure that the maximum value is never below the minimum.
            int iMin = ((IntegerSpinnerControl)d).MinimumValue;
            if ((int)basevalue < iMin)
            {
                return iMin;
            }

            return basevalue;
        }

        // ********************************************************
        // Dependency property handler
        // This static handler acts a relays to the instance level 
        // ********************************************************
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerSpinnerControl ctrl = d as IntegerSpinnerControl;
            if (ctrl != null)
            {
                // Coerce based on settings
                int newValue = ctrl.CoerceValue((int)e.NewValue);

                // ValueProperty has no coerce callback, so clamping and rounding happen here.
                // Setting Value again re-enters this handler with the coerced number, which then
                // passes unchanged and takes the else branch.
                if (newValue != (int)e.NewValue)
                {
                    // Coerction is required, so update the value using the property system;
                    ctrl.Value = newValue;
                }
                else
                {
                    // Suppress spin button handling while the text and the button state are being updated.
                    ctrl._ignoreDpChange = true;

                    // Update the text box based on the new value
                    if (ctrl._txt1 != null)
                    {
                        // Writing Text here does not feed back into Value, because Value is read
                        // from the text only when focus is lost.
                        ctrl._txt1.Text = e.NewValue.ToString();
                    }

                    // Update the state of the buttons
                    UpdateButtonState(ctrl);

                    // Updating is complete, so the spin buttons may act again.
                    ctrl._ignoreDpChange = false;
                }
            }
        }

        /// <summary>
        /// Applies the control template and wires up its parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Create a text box of the correct width
            var formattedText =
                new FormattedText("55555", CultureInfo.CurrentUICulture, this.FlowDirection, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, this.Foreground);

            // Initial text box width followed by padding for spin box
            double width = Convert.ToDouble(formattedText.MinWidth) + 20;

            // Determine width of text box (if custom width set)
            if (Width > width)
            {
                width = Width - 20;
            }

            // Parts are looked up by name. A missing or differently typed part leaves the field
            // null, and its wiring is skipped.
            _txt1 = Template.FindName("PART_text1", this) as TextBox;
            ConfigureTextBoxPart(this, _txt1, width);

            _btnIncrease = Template.FindName("PART_IncreaseButton", this) as RepeatButton;
            ConfigureButtonPart(this, _btnIncrease, "Increase");

            _btnDecrease = Template.FindName("PART_DecreaseButton", this) as RepeatButton;
            ConfigureButtonPart(this, _btnDecrease, "Decrease");
        }

        /// <summary>
        /// Called when OnLostKeyboardFocus is invoked.
        /// </summary>
        /// <param name="e">KeyboardFocusChagedEventArgs from the control.</param>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Moving focus between the text box and the buttons also raises this event. The text
            // is committed only when focus leaves the whole control.
            if (!IsKeyboardFocusWithin)
            {
                IsValidOrEmpty = IsValid;
                // Text that parses becomes Value, which OnValueChanged may then clamp or round,
                // and sets IsValid. Empty text leaves Value unchanged but counts as
                // IsValidOrEmpty. Anything else sets both flags false.
                if (_txt1 != null)
                {
                    UpdateData(this, _txt1.Text);
                }
            }

            base.OnLostKeyboardFocus(e);
        }

        private static void ConfigureTextBoxPart(IntegerSpinnerControl ctrl, TextBox txt, double width)
        {
            if (txt != null)
            {
                // Alignment and default text
                txt.TextAlignment = TextAlignment.Left;
                // Seeds the text here because OnValueChanged skips the text update while _txt1 is
                // null. This covers values set before the template was applied.
                txt.Text = ctrl.Value.ToString();

                // Event handlers
                txt.PreviewKeyDown += OnPartKeyDown;
                // PreviewTextInput filters only typed characters. Pasted text arrives without it,
                // so the pasting handler below checks it separately.
                txt.PreviewTextInput += OnPartPreviewTextInput;
                txt.GotFocus += OnTextPartGotFocus;
                txt.LostFocus += OnTextPartLostFocus;
                txt.Loaded += OnTextPartLoaded;

                // Disallow pasting of non-numeric data
                DataObject.AddPastingHandler(txt, OnPaste);
            }
        }

        private static void ConfigureButtonPart(IntegerSpinnerControl ctrl, RepeatButton btn, string btnType)
        {
            if (btn != null)
            {
                // The string must be exactly "Increase" to wire the increase handler. Any other
                // string wires the decrease handler.
                if (btnType == "Increase")
                {
                    btn.Click += IncreaseValue_Click;
                    btn.Content = "Increase";

                    // Disable button if value = maximum value
                    if (ctrl.Value == ctrl.MaximumValue)
                    {
                        // Sets only the initial state. UpdateButtonState keeps IsEnabled current
                        // after this.
                        btn.IsEnabled = false;
                    }
                }
                else
                {
                    btn.Click += DecreaseValue_Click;
                    btn.Content = "Decrease";

                    // Disable button if value = minimum value
                    if (ctrl.Value == ctrl.MinimumValue)
                    {
                        btn.IsEnabled = false;
                    }
                }
            }
        }

        private static void IncreaseValue_Click(object sender, RoutedEventArgs e)
        {
            AmendValue(SpinDirection.Increase, sender);
        }

        private static void DecreaseValue_Click(object sender, RoutedEventArgs e)
        {
            AmendValue(SpinDirection.Decrease, sender);
        }

        /// <summary>
        /// Increase or Decrease the value according to the class members'
        /// <see cref="IntegerSpinnerControl"/> object Minimum value or Maximum value.
        /// </summary>
        /// <param name="spinDirection">Indicates Increase/Decrease.</param>
        /// <param name="sender"><see cref="object"/> type sender.</param>
        private static void AmendValue(SpinDirection spinDirection, object sender)
        {
            // The sender is a template part: a button, or the text box for arrow keys. Its
            // TemplatedParent leads back to the control.
            IntegerSpinnerControl ctrl = (sender as FrameworkElement).TemplatedParent as IntegerSpinnerControl;
            // _ignoreDpChange is true only while OnValueChanged is updating text and buttons. A
            // step that arrives then is dropped.
            if (ctrl == null || ctrl._ignoreDpChange)
            {
                return;
            }

            // The step starts from the last committed Value, not from the text box, so typing that
            // was never committed is ignored.
            int newValue = ctrl.Value;

            // Increment the value by IncrementValue
            if (spinDirection == SpinDirection.Increase)
            {
                newValue += ctrl.IncrementValue;
            }

            // Decrement the value by IncrementValue
            if (spinDirection == SpinDirection.Decrease)
            {
                newValue -= ctrl.IncrementValue;
            }

            // Make sure value doesnt exceed limits
            if (newValue > ctrl.MaximumValue)
            {
                // With Value 8, IncrementValue 5 and MaximumValue 10, the sum 13 becomes 10.
                // OnValueChanged may still round the result when CoerceToIncrement is set.
                newValue = ctrl.MaximumValue;
            }

            if (newValue < ctrl.MinimumValue)
            {
                newValue = ctrl.MinimumValue;
            }

            ctrl.Value = newValue;
        }

        /// <summary>
        /// Does nothing until both buttons exist. The comparisons are strict, so at a limit the
        /// matching button is disabled.
        /// </summary>
        private static void UpdateButtonState(IntegerSpinnerControl ctrl)
        {
            if (ctrl._btnIncrease == null || ctrl._btnDecrease == null)
            {
                return;
            }

            // Disable increase button if maximum is reached
            ctrl._btnIncrease.IsEnabled = ctrl.Value < ctrl.MaximumValue;

            // Disable decrease button if minimum is reached
            ctrl._btnDecrease.IsEnabled = ctrl.Value > ctrl.MinimumValue;
        }

        private static void OnPaste(object o, DataObjectPastingEventArgs e)
        {
            // The pasted text alone must parse as an int under int.TryParse's default style, which
            // allows a leading sign and surrounding whitespace. Otherwise the paste is cancelled.
            if (e.DataObject.GetDataPresent(DataFormats.Text, true))
            {
                int val;
                if (int.TryParse(e.SourceDataObject.GetData(DataFormats.Text) as string, out val))
                {
                    // data is an integer - let it go through
                    return;
                }
            }

            // Data is unsuitable - block the paste action
            e.CancelCommand();
        }

        /// <summary>
        /// Up and Down arrow key events.
        /// </summary>
        /// <param name="sender"><see cref="object"/> type sender.</param>
        /// <param name="e">KeyEventArgs from the control.</param>
        private static void OnPartKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down reuse the click handlers. The text box is also a template part, so
            // AmendValue finds the control through its TemplatedParent. Handled keeps the key from
            // reaching the text box.
            switch (e.Key)
            {
                case Key.Up:
                    IncreaseValue_Click(sender, e);
                    e.Handled = true;
                    break;
                case Key.Down:
                    DecreaseValue_Click(sender, e);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Selects the text when the text part has been loaded and is in focus.
        /// </summary>
        /// <param name="sender"><see cref="object"/> sender.</param>
        /// <param name="e">RoutedEventArgs from the control.</param>
        private static void OnTextPartLoaded(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }

            // Select the text
            if (txt.IsFocused)
            {
                // Covers a text box that already has focus when it loads. GotFocus has already
                // been raised for it by then.
                txt.SelectAll();
            }
        }

        private static void OnTextPartGotFocus(object sender, RoutedEventArgs e)
        {
            // Select the text
            TextBox textControl = sender as TextBox;
            if (textControl == null)
            {
                return;
            }

            textControl.SelectAll();
        }

        private static void OnTextPartLostFocus(object sender, RoutedEventArgs e)
        {
            IntegerSpinnerControl ctrl = (sender as FrameworkElement).TemplatedParent as IntegerSpinnerControl;
            int tempValue;
            string text = ctrl._txt1.Text;
            // A parsed value still goes through OnValueChanged, so it may be clamped or rounded
            // and the text rewritten to match. Digits beyond the int range fail to parse, and the
            // text resets to Value.
            if (int.TryParse(text, out tempValue))
            {
                // User typed an acceptable value - update the control's value with this
                ctrl.Value = tempValue;
            }
            else if (text != string.Empty && text != "-")
            {
               // If the user left the text blank or typed only a minus sign, there isn't much to do here.
                // Otherwise, reset the text control's text back to the current value
                ctrl._txt1.Text = ctrl.Value.ToString();
            }

            // Update the state of the buttons
            UpdateButtonState(ctrl);
        }

        // Event handler for the textbox.  We want to filter input from the keyboard to allow only valid values and keystrokes.
        private static void OnPartPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // First we'll cast the sender to a textbox
            var tb = (TextBox)sender;
            
            // These checks apply only to non-empty text. In an empty box, a minus is let through
            // by the final test below.
            if (tb.Text.Length > 0)
            {
                // Developer note:  Nothing may be typed in front of an existing minus symbol.  Typing another minus symbol there
                // just moves the caret past the existing one.
                if (tb.CaretIndex == 0 && tb.SelectionLength == 0 && tb.Text[0] == '-')
                {
                    // With text "-12" and the caret at 0, typing "3" is rejected, and typing "-"
                    // only moves the caret to 1.
                    if (e.Text == "-")
                    {
                        tb.CaretIndex = 1;
                    }

                    e.Handled = true;
                    return;
                }
                else
                {
                    // A minus symbol is only allowed at the beginning of the text
                    if (e.Text == "-" && tb.CaretIndex != 0)
                    {
                        // A minus is still allowed at caret 0 when text is selected, since it
                        // replaces the selection. For example, "12" fully selected becomes "-".
                        e.Handled = true;
                        return;
                    }
                }
            }

            // Developer note:  If the user is typing a minus symbol at the beginning of a string, we don't want to disallow it, since the TryParse
            // below would result in a failure, when in fact we are okay with the minus symbol typed here.

            // If the code runs to here, we can examine the new character being typed and see if it is an integer.  If not, then the
            // character is rejected
            if (e.Text != "-")
            {
                int val;
                // Each composition is tested on its own. Digits pass, while letters, spaces and
                // "+" are rejected. The whole text can still fail to parse, such as a lone "-",
                // which the focus-loss handlers deal with.
                e.Handled = !int.TryParse(e.Text, out val);
            }
        }

        // Text has changed on the control part, so we need to update the parent's data.
        private static void UpdateData(IntegerSpinnerControl ctrl, object p)
        {
             // Get the text as a string first
            string strText = p.ToString();

            // Try to convert this into an integer
            int parsedValue;
            if (int.TryParse(strText, out parsedValue))
            {
                ctrl.Value = parsedValue;
                ctrl.IsValid = true;
                ctrl.IsValidOrEmpty = true;
            }
            else
            {
                ctrl.IsValid = false;
                // Empty text is not valid but counts as valid-or-empty. A lone "-" is neither.
                ctrl.IsValidOrEmpty = string.IsNullOrEmpty(strText);
            }
        }

        /// <summary>
        /// Rounds a number by a custom interval.
        /// </summary>
        /// <param name="number">Number to be rounded.</param>
        /// <param name="interval">Round interval.</param>
        /// <returns>The rounded value.</returns>
        private static int RoundOff(int number, int interval)
        {
            // Works on the magnitude and restores the sign. With interval 10, 14 gives 10, 15
            // gives 20, and -15 gives -20. With interval 5, interval / 2 is 2 by integer division,
            // so 12 gives 15.
            int remainder = Math.Abs(number) % interval;

            // Round towards zero below half the interval, otherwise away from zero
            int roundingError = remainder < interval / 2 ? -remainder : interval - remainder;

            if (number < 0)
            {
                return number - roundingError;
            }
            else
            {
                return number + roundingError;
            }
        }

        /// <summary>
        /// Coerces a value to fit between the MinumumValue and MaximumValue
        /// also rounds off the value to Incrementvalue number.
        /// </summary>
        /// <param name="value">The value to be coerced.</param>
        /// <returns>The coerced <see cref="IntegerSpinnerControl.Value"/></returns>
        private int CoerceValue(int value)
        {
            // Apply limits
            if (value > this.MaximumValue)
            {
                // An out-of-range value returns the limit unrounded, even when CoerceToIncrement
                // is set.
                return this.MaximumValue;
            }

            // MinimumValue defaults to 0, so negative values, whether typed or bound, are raised
            // to 0 unless the minimum is lowered.
            if (value < this.MinimumValue)
            {
                return this.MinimumValue;
            }

            // Are we rounding off to a specific value?
            if (this.CoerceToIncrement)
            {
                int inc = this.IncrementValue;
                // An increment of 1 or less skips rounding, so zero never reaches the modulo in
                // RoundOff. Multiples count from zero, not from MinimumValue, so with MinimumValue
                // 3 and IncrementValue 5, a value of 3 becomes 5.
                if (inc > 1)
                {
                    // Keep the rounded value within the limits
                    return Math.Min(Math.Max(RoundOff(value, inc), this.MinimumValue), this.MaximumValue);
                }
            }
       
            return value;
        }

        /// <summary>
        /// Creates the automation peer for this control.
        /// </summary> 
        /// <returns>The control peer</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Gives screen readers a RangeValue pattern backed by Value and the two limits.
            return new IntegerSpinnerControlAutomationPeer(this);
        }
    }
}
