/*
 * Shows a parameter as text and lets the user edit it in a text box. The typed text is parsed into
 * a PValue according to the parameter's display format and written back with Parameter.SetValue.
 * OnParameterChanged caches the precision, step size and limits. OnApplyTemplate finds the text
 * box and binds Up and Down to the class-wide increment and decrement commands. Entering edit mode
 * hooks the text box's input, key, focus, wheel and paste handlers, which stay attached until
 * Unload removes them. Typed and pasted text is screened by IsInputValid; Return or focus loss
 * commits the text, and Escape reverts it.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Common.WPFUserControls.Parameters.Controls
{
    internal class NumericControl : AbstractControl
    {
        public static readonly DependencyProperty DisplayValueProperty = DependencyProperty.Register("DisplayValue", typeof(string), typeof(NumericControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty DisplayNumericSpinnerProperty = DependencyProperty.Register("DisplayNumericSpinner", typeof(bool), typeof(AbstractControl), new PropertyMetadata(true));

        public string DisplayValue
        {
            get { return (string)GetValue(DisplayValueProperty); }
            set { SetValue(DisplayValueProperty, value); }
        }

        public bool DisplayNumericSpinner
        {
            get { return (bool)GetValue(DisplayNumericSpinnerProperty); }
            set { SetValue(DisplayNumericSpinnerProperty, value); }
        }

        /// <summary>
        /// Routed commands shared by all instances; the class bindings registered in the static
        /// constructor send them to the instance that receives them.
        /// </summary>
        public static RoutedCommand IncrementCommand { get; private set; }
        public static RoutedCommand DecrementCommand { get; private set; }

        /// <summary>
        /// Increment is enabled only while the current text parses and is below _maximum, so the
        /// command turns off at the upper limit.
        /// </summary>
        private static void OnCanIncrement(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is NumericControl control) 
                e.CanExecute = control.CanIncrementValue();
        }

        /// <summary>
        /// Decrement is the mirror case: it is enabled only while the parsed text is above
        /// _minimum.
        /// </summary>
        private static void OnCanDecrement(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is NumericControl control)
                e.CanExecute = control.CanDecrementValue();
        }

        /// <summary>
        /// Forwards to IncrementValue and DecrementValue, which parse the text and check the limit
        /// again before writing.
        /// </summary>
        private static void OnIncrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is NumericControl control) 
                control.IncrementValue();
        }

        private static void OnDecrementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is NumericControl control) 
                control.DecrementValue();
        }

        private bool _errorDelay = false;
        /// <summary>
        /// The template's text box, found in OnApplyTemplate. While it is null, parsing fails and
        /// no handlers are hooked.
        /// </summary>
        private TextBox _tb;

        /// <summary>
        /// Records whether the text box handlers are attached, so OnIsEditingChanged adds them only
        /// once and Unload removes them only when they are present.
        /// </summary>
        private bool _hookedTextBox;

        private int _precision;
        /// <summary>
        /// One unit in the last displayed decimal place: new decimal(1, 0, 0, false, scale) equals
        /// 1 divided by 10 to the power scale, so a precision of 2 gives a step of 0.01 and a
        /// precision of 0 gives 1.
        /// </summary>
        private decimal _increment;

        /// <summary>
        /// Limits cached from the parameter; the step and validation checks compare them with
        /// values as doubles.
        /// </summary>
        private PValue _maximum;
        private PValue _minimum;

        /// <summary>
        /// Set by Escape so that the focus loss that follows does not commit the reverted text;
        /// that focus loss clears the flag again.
        /// </summary>
        private bool _suppressValueUpdateOnFocusLoss;

        static NumericControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericControl), new FrameworkPropertyMetadata(typeof(NumericControl)));

            IncrementCommand = new RoutedCommand("IncrementCommand", typeof(NumericControl));
            DecrementCommand = new RoutedCommand("DecrementCommand", typeof(NumericControl));

            // Class bindings apply to every NumericControl, so the commands are handled whichever
            // child routes them here, including the key bindings on the text box.
            CommandManager.RegisterClassCommandBinding(typeof(NumericControl), new CommandBinding(IncrementCommand, OnIncrementCommand, OnCanIncrement));
            CommandManager.RegisterClassCommandBinding(typeof(NumericControl), new CommandBinding(DecrementCommand, OnDecrementCommand, OnCanDecrement));
        }

        public override void OnApplyTemplate()
        {
            _tb = Template.FindName("numericControlEditValue", this) as TextBox;

            if (_tb != null)
            {
                _tb.InputBindings.Add(new KeyBinding(IncrementCommand, new KeyGesture(Key.Up)));
                _tb.InputBindings.Add(new KeyBinding(DecrementCommand, new KeyGesture(Key.Down)));
                // Runs the edit hook now in case the control was already in edit mode when the
                // template was applied, since an earlier IsEditing change found no text box to
                // hook.
                OnIsEditingChanged(IsEditing);
            }
        }

        #region Property Changed

        protected override void OnParameterChanged(IParameter oldPar, IParameter newPar)
        {
            // When the new parameter is null, the previous precision, step and limits stay cached.
            if (newPar != null)
            {
                _precision = Parameter.Precision;
                _increment = new decimal(1, 0, 0, false, (byte)_precision);
                _maximum = Parameter.Maximum;
                _minimum = Parameter.Minimum;
            }
        }

        #endregion

        #region Methods

        internal override void LoadListeners()
        {
        }

        internal override void Unload()
        {
            // Detaches exactly the handlers that OnIsEditingChanged attached, and clears the flag
            // so the next switch into edit mode hooks them again.
            if (_hookedTextBox)
            {
                _tb.PreviewTextInput -= OnEditValuePreviewTextInput;
                _tb.PreviewKeyDown -= OnEditValuePreviewKeyDown;
                _tb.LostFocus -= OnEditValueLostFocus;
                _tb.MouseWheel -= OnEditMouseWheel;
                DataObject.RemovePastingHandler(_tb, OnPaste);
                _hookedTextBox = false;
            }
        }

        protected override void OnIsEditingChanged(bool editing)
        {
            // Only a switch into edit mode hooks the handlers; leaving edit mode keeps them
            // attached until Unload.
            if (editing && !_hookedTextBox && _tb != null)
            {
                _hookedTextBox = true;

                _tb.PreviewTextInput += OnEditValuePreviewTextInput;
                _tb.PreviewKeyDown += OnEditValuePreviewKeyDown;
                _tb.LostFocus += OnEditValueLostFocus;
                _tb.MouseWheel += OnEditMouseWheel;
                DataObject.AddPastingHandler(_tb, OnPaste);
            }
        }

        internal override void UpdateEditParameter()
        {
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only the pasted text itself is validated, not the text box contents it will merge
            // with; a paste without Unicode text gives null, which IsInputValid rejects, so the
            // paste is cancelled.
            var data = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            if (!IsInputValid(data))
                e.CancelCommand();
        }

        private void OnEditMouseWheel(object sender, MouseWheelEventArgs mouseWheelEventArgs)
        {
            // The wheel changes the value only while the text box has keyboard focus; otherwise
            // the event is left unhandled and passes on.
            if (_tb == null || !_tb.IsKeyboardFocused)
                return;

            // Each wheel event moves the value by exactly one step in the wheel's direction,
            // whatever the size of Delta; a zero Delta does nothing.
            if (mouseWheelEventArgs.Delta < 0)
            {
                DecrementValue();
                mouseWheelEventArgs.Handled = true;
            }
            else if (mouseWheelEventArgs.Delta > 0)
            {
                IncrementValue();
                mouseWheelEventArgs.Handled = true;
            }
        }

        private void OnEditValueLostFocus(object sender, RoutedEventArgs e)
        {
            if (!_suppressValueUpdateOnFocusLoss)
                UpdateValue();
            else
                _suppressValueUpdateOnFocusLoss = false;
        }

        private void UpdateValue()
        {
            PValue pValue;
            // DateTime parameters are committed from the current edit value without parsing the
            // text.
            if ((ParameterDisplayFormat)Parameter.DisplayFormat == ParameterDisplayFormat.DateTime)
            {
                pValue = EditParameterValue;
            }
            else if (!ParseTextEntry(out pValue) || pValue == EditParameterValue)
            {
                // Force a change notification so the displayed text is refreshed
                // even when the parameter value itself is the same.
                EditParameterValue = new PValue(int.MaxValue); // something that makes no sense for this parameter
                EditParameterValue = Parameter.GetValue();
                return;
            }

            // Text that parses to a value different from the edit value is written; text that does
            // not parse, or is unchanged, instead refreshes the display from the parameter above.
            UpdateValue(pValue);
        }

        private void UpdateValue(PValue val)
        {
            // Cleared only on a timeout, so the text is not replaced by reading a parameter whose
            // write just timed out; every other status ends with a read-back.
            bool showNewParameterValue = true;
            ValueStatus valueStatus = Parameter.SetValue(val);

            switch (valueStatus)
            {
                case ValueStatus.FailDecimalPlace:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorInvalidDp, "FailDecimalPlace (-13)");
                    break;
                case ValueStatus.FailResponseToBig:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorResponseTooLarge, "FailResponseToBig (-12)");
                    break;
                case ValueStatus.FailRequestInvalid:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorRequestInvalid, "FailRequestInvalid (-11)");
                    break;
                case ValueStatus.FailOverRange:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorValueOutOfRange, "FailOverRange (-10)");
                    break;
                case ValueStatus.FailNotWritable:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorParamUnwritable, "FailNotWritable (-9)");
                    break;
                case ValueStatus.FailNotReadable:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorParamUnreadable, "FailNotReadable (-8)");
                    break;
                case ValueStatus.FailWrite:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorWriteFail, "FailWrite (-7)");
                    break;
                case ValueStatus.FailRead:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorReadFail, "FailRead (-6)");
                    break;
                case ValueStatus.FailDataType:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorInvalidDataType, "FailDataType (-5)");
                    break;
                case ValueStatus.FailDoesNotExist:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorDriveNotExist, "FailDoesNotExist (-4)");
                    break;
                case ValueStatus.FailAccessDenied:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorAccessDenied, "FailAccessDenied (-3)");
                    break;
                case ValueStatus.FailTimeout:
                    showNewParameterValue = false;
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorTimeout, "FailTimeout (-2)");
                    break;
                case ValueStatus.FailAddressType:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorInvalidAddress, "FailAddressType (-1)");
                    break;
                case ValueStatus.Unknown:
                    DisplayErrorIcon(FenveZa.Common.WPFUserControls.Strings.SR.ErrorUnknown, "Unknown (-200)");
                    break;

                default:
                    // Statuses from OK to OK + 2 count as accepted, and the edit value is first
                    // set to the written value; the read-back below then replaces it with what the
                    // parameter reports.
                    if (valueStatus >= ValueStatus.OK && valueStatus <= ValueStatus.OK + 2)
                        EditParameterValue = val;
                    break;
            }

            if (showNewParameterValue)
            {
                EditParameterValue = Parameter.GetValue();
            }
        }

        private bool CanIncrementValue()
        {
            // Parses with coercion to _precision and compares as doubles; the comparison is
            // strict, so the command is off once the value equals the limit.
            return Parameter != null && ParseTextEntry(out var value) && (double)value < (double)_maximum;
        }

        private bool CanDecrementValue()
        {
            return Parameter != null && ParseTextEntry(out var value) && (double)value > (double)_minimum;
        }

        private void IncrementValue()
        {
            if (ParseTextEntry(out var value))
            {
                // One step above the parsed value; a result beyond _maximum is silently skipped.
                // For example, with precision 1 and maximum 5.0, the text 4.9 steps to 5.0 and is
                // written, while 5.0 would step to 5.1 and nothing happens.
                var newValue = PValue.Add(value, _increment);
                if ((double)newValue <= (double)_maximum)
                {
                    UpdateValue(newValue);
                }
            }
        }

        private void DecrementValue()
        {
            if (ParseTextEntry(out var value))
            {
                // A result below _minimum is skipped in the same way.
                var newValue = PValue.Subtract(value, _increment);
                if ((double)newValue >= (double)_minimum)
                {
                    UpdateValue(newValue);
                }
            }
        }

        private void OnEditValuePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press hides the error icon first.
            HideErrorIcon();

            switch (e.Key)
            {
                case Key.Return:
                    // Clears a leftover Escape flag so that it cannot swallow the next commit on
                    // focus loss.
                    _suppressValueUpdateOnFocusLoss = false;
                    UpdateValue();
                    break;
                case Key.Escape:
                    _suppressValueUpdateOnFocusLoss = true;
                    // Restores the shown text to the parameter value, the same way UpdateValue does.
                    EditParameterValue = new PValue(int.MaxValue);
                    EditParameterValue = Parameter.GetValue();
                    e.Handled = true;
                    break;
                case Key.Space:
                    e.Handled = true;//Disable spaces been input
                    break;
            }
        }

        private void OnEditValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox == null) return;

            // Works out the text as it will be after this input. With no selection, the input is
            // inserted at the caret, so "12" with the caret at 1 and "5" typed gives "152"; with a
            // selection, the selected text is replaced.
            var resultingText = textBox.SelectionLength == 0
                ? textBox.Text.Insert(textBox.CaretIndex, e.Text)
                : textBox.Text.Replace(textBox.SelectedText, e.Text);

            // Empty text, a lone decimal separator when decimals are allowed, and a lone minus
            // when the minimum is negative are accepted without parsing, because each can start a
            // valid number; the separator comes from the current culture.
            if (resultingText == string.Empty
                 || (resultingText.Length == 1 && resultingText == System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator && _precision > 0)
                 || (resultingText == "-" && (double)_minimum < 0d))
            {
                return;
            }

            // Setting Handled drops the input, so rejected characters never reach the text box.
            e.Handled = !IsInputValid(resultingText);
        }

        private bool IsInputValid(string text)
        {
            if (text == null)
                return false;

            switch (Parameter.DisplayFormat)
            {
                case (int)ParameterDisplayFormat.Decimal:
                    // The lower bound is the smaller of _minimum and 0, so partial entries toward
                    // a positive minimum can be typed: with minimum 50, the digit 5 is accepted on
                    // the way to 55. The text is parsed without coercion to _precision before its
                    // Precision is compared with _precision.
                    return ParseTextEntry(text, out var value, false)
                           && (double)value >= Math.Min((double)_minimum, 0d) && (double)value <= (double)_maximum
                           && value.Precision <= _precision;

                case (int)ParameterDisplayFormat.Ascii:
                    // Allows up to four printable ASCII characters, space through tilde; the empty
                    // string also matches.
                    var regex = new Regex("^[ -~]{0,4}$");
                    return regex.IsMatch(text);

                case (int)ParameterDisplayFormat.I320Text:
                    // Allows digits followed by at most two groups of a dot and up to three
                    // digits. This lets partial forms such as "12." through while typing, even
                    // though ParseTextEntry rejects them when the value is committed.
                    return Regex.IsMatch(text, @"^\d+(\.\d{0,3}){0,2}$");

                // Other formats, including Date, Time, MenuParameter and AlphaNumeric, accept any
                // text while typing and are checked only when parsed on commit.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Puts the summary and the status name into the template's tooltip lines and raises
        /// DisplayError; if either line is missing, nothing is shown.
        /// </summary>
        private void DisplayErrorIcon(string erSummary, string erDetails)
        {
            TextBlock line1 = Template.FindName("numericErrorTooltipLine1", this) as TextBlock;
            TextBlock line2 = Template.FindName("numericErrorTooltipLine2", this) as TextBlock;

            if (line1 == null || line2 == null) return;

            line1.Text = erSummary;
            line2.Text = erDetails;

            _errorDelay = true;
            Delay(1000).ContinueWith(_ => { _errorDelay = false; });

            DisplayError = true;
        }

        private void HideErrorIcon()
        {
            DisplayError = false;
        }

        /// <summary>
        /// Parses the text box's current text; without a text box the result is Unknown and false,
        /// which also disables both commands.
        /// </summary>
        private bool ParseTextEntry(out PValue value, bool coercePrecision = true)
        {
            if (_tb != null)
                return ParseTextEntry(_tb.Text, out value, coercePrecision);

            value = PValue.Unknown;
            return false;
        }

        private bool ParseTextEntry(string text, out PValue value, bool coercePrecision = true)
        {
            var displayFormat = (ParameterDisplayFormat)Parameter.DisplayFormat;

            switch (displayFormat)
            {
                case ParameterDisplayFormat.Decimal:
                case ParameterDisplayFormat.Frequency:
                    // For the motor-poles unit, the text is a pole count that is stored halved: 6
                    // becomes 3, and an odd count such as 5 truncates to 2. The special zero label
                    // maps to 0.
                    if (Parameter.UnitId == GlobalConstants.MotorPolesUnitId)
                    {
                        if (string.Equals(text, GlobalConstants.MotorPolesZeroLabel))
                        {
                            value = 0;
                            return true;
                        }

                        if (decimal.TryParse(text, out var nr))
                        {
                            value = new PValue((int)(nr / 2), 0);
                            return true;
                        }
                    }
                    else if (decimal.TryParse(text, out var nr))
                    {
                        // With coercion on, the decimal is wrapped with _precision; with coercion
                        // off, it is kept as typed.
                        value = coercePrecision ? new PValue(nr, _precision) : nr;
                        return true;
                    }

                    break;

                case ParameterDisplayFormat.Date:
                    if (DateTime.TryParse(text, out var date))
                    {
                        // Packs the date into DDMMYY digits: day times 10000, plus month times
                        // 100, plus the last two digits of the year.
                        value = date.Day * 10000 + date.Month * 100 + date.Year % 100;
                        return true;
                    }

                    break;

                case ParameterDisplayFormat.Time:
                    if (DateTime.TryParse(text, out var time))
                    {
                        // Packs the time into HHMMSS digits, so 14:05:30 gives 140530.
                        value = time.Hour * 10000 + time.Minute * 100 + time.Second % 100;
                        return true;
                    }

                    break;

                case ParameterDisplayFormat.Ascii:
                    // Pads the text to four characters and packs each character code into one
                    // byte, first character highest: "AB" becomes "AB  " and then the unsigned
                    // value 0x41422020.
                    var foo = text;
                    foo = foo.PadRight(4);

                    value = foo.Aggregate(0u, (current, t) => current * 0x100 + t);
                    return true;

                case ParameterDisplayFormat.MenuParameter:
                    // Two groups of one to three digits joined by a dot, for example 12.345 gives
                    // 12 * 1000 + 345 = 12345.
                    var match = Regex.Match(text, @"^(\d{1,3})\.(\d{1,3})$");
                    if (match.Success)
                    {
                        value = int.Parse(match.Groups[1].Value) * 1000 + int.Parse(match.Groups[2].Value);
                        return true;
                    }

                    break;

                case ParameterDisplayFormat.I320Text:
                    // An optional single digit and dot, then two groups of up to three digits:
                    // 1.23.456 gives 100000 + 23000 + 456 = 123456, and 23.456 gives 23456.
                    match = Regex.Match(text, @"^(?:(\d)\.)?(\d{1,3})\.(\d{1,3})$");
                    if (match.Success)
                    {
                        value = (match.Groups[1].Success ? int.Parse(match.Groups[1].Value) * 100000 : 0)
                            + int.Parse(match.Groups[2].Value) * 1000
                            + int.Parse(match.Groups[3].Value);
                        return true;
                    }

                    break;

                case ParameterDisplayFormat.AlphaNumeric:
                    // One or two letters followed by exactly two digits. The & ~' ' mask clears
                    // the lowercase bit, so a and A give the same letter index.
                    match = Regex.Match(text, @"^([A-Za-z]{1,2})(\d\d)$");
                    if (match.Success)
                    {
                        var prefix = match.Groups[1].Value;
                        if (prefix.Length == 1)
                        {
                            // For a single letter, the index counts from A = 0, is multiplied by
                            // 1000 and the digits are added, so B12 gives 1012.
                            value = ((prefix[0] & ~' ') - 'A') * 1000 + int.Parse(match.Groups[2].Value);
                        }
                        else if (prefix[0] <= 'C' && (prefix[0] != 'C' || prefix[1] < 'W'))
                        {
                            // Two-letter prefixes count on after the single letters: the first
                            // letter from A = 1 times 26, plus the second letter from A = 0. For
                            // example, AB05 gives (1 * 26 + 1) * 1000 + 5 = 27005, and the check
                            // above caps the prefix at CV.
                            value = (((prefix[0] & ~' ') - '@') * 26 + ((prefix[1] & ~' ') - 'A')) * 1000 + int.Parse(match.Groups[2].Value);
                        }
                        else
                        {
                            // Prefixes outside that range fall through to Unknown and false.
                            break;
                        }

                        return true;
                    }

                    break;
            }

            // Every format or text not handled above ends here with Unknown and false.
            value = PValue.Unknown;

            return false;
        }

        /// <summary>
        /// Returns a task that completes once after the given time: the timer is given that many
        /// milliseconds as its due time and a period of -1, so it fires a single time, and its
        /// callback completes the task.
        /// </summary>
        private static Task Delay(int milliseconds)
        {
            var tcs = new TaskCompletionSource<object>();
            new System.Threading.Timer(_ => tcs.SetResult(null)).Change(milliseconds, -1);
            return tcs.Task;
        }

        #endregion
    }
}
