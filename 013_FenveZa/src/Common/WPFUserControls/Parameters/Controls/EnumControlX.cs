/*
 * Shows an enumerated parameter either as a read-only text label or as a combo box for picking a
 * new value, and writes the picked item back through Parameter.SetValue. When the parameter
 * changes, LoadListeners looks up the template parts, wires the label's double-click and the combo
 * box's selection and focus handlers, sets the starting mode and fills the extra property label.
 * Double-clicking the label enters edit mode, and moving focus out of the combo box leaves it. The
 * two flags are shared by the selection handler, DisplayErrorIcon and UpdateEditParameter, so a
 * failed write keeps its error icon visible for about a second and the edit value is not refreshed
 * while a write is in progress.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Common.WPFUserControls.Parameters.Controls
{
    /// <summary>
    /// Every method that needs a named template part looks it up with Template.FindName and returns
    /// without effect when it is missing, so a template lacking a part disables just the feature
    /// that uses it.
    /// </summary>
    internal class EnumControlX : AbstractControl
    {
        #region Member Variables

        /// <summary>
        /// Set just before a selection is written to the parameter; cleared when the write returns
        /// OK or when an error is displayed. While it is set, UpdateEditParameter leaves
        /// EditParameterValue alone, so the pending selection is not replaced by Parameter.Value.
        /// </summary>
        private bool _disableParameterUpdate = false;
        /// <summary>
        /// True for about one second after an error is displayed, and during that time
        /// UpdateEditParameter does not hide the error icon; the continuation in DisplayErrorIcon
        /// clears it when the timer fires.
        /// </summary>
        private bool _errorDelay = false;

        #endregion

        #region Constructors

        static EnumControlX()
        {
            // Points the default style key at this type so WPF uses the template keyed by
            // EnumControlX, which is where the named parts used below come from.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EnumControlX), new FrameworkPropertyMetadata(typeof(EnumControlX)));
        }

        #endregion

        #region Property Changed

        protected override void OnParameterChanged(IParameter oldParam, IParameter newParam)
        {
            // Rewires the template parts for the new parameter, because the double-click handler,
            // the bold style and the extra property text all depend on it.
            LoadListeners();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing until the template holds all three named parts. Each call removes the
        /// handlers before adding them, so repeated calls leave a single subscription.
        /// </summary>
        internal override void LoadListeners()
        {
            TextBlock viewValueTextLabel = Template.FindName("enumControlViewValue", this) as TextBlock;
            ComboBox editValueComboBox = Template.FindName("enumControlEditValue", this) as ComboBox;
            ColumnDefinition editValueColumn = Template.FindName("enumControlEditValueColumn", this) as ColumnDefinition;

            // If any of the three parts is missing, nothing is wired, and the starting mode and
            // the extra property text are not set either.
            if (viewValueTextLabel == null || editValueComboBox == null || editValueColumn == null) return;

            // The handler is always removed first and added back only for writable parameters, so
            // switching to a read-only parameter also takes away double-click editing.
            viewValueTextLabel.MouseDown -= enumControlViewValue_MouseDown;
            if (Parameter.Writeable)
            {
                viewValueTextLabel.MouseDown += enumControlViewValue_MouseDown;
            }

            // Bold is only set here and never reset, so the label keeps the bold weight if a later
            // parameter is read-only.
            if (Parameter.Writeable && DisplayWritableInBold)
            {
                viewValueTextLabel.FontWeight = FontWeights.Bold;
            }

            editValueComboBox.SelectionChanged -= enumControlEditValue_SelectionChanged;
            editValueComboBox.LostFocus -= enumControlEditValue_LostFocus;
            editValueComboBox.SelectionChanged += enumControlEditValue_SelectionChanged;
            editValueComboBox.LostFocus += enumControlEditValue_LostFocus;

            // Passing true sets IsEditing from Mode instead of toggling it, so each rewire puts
            // the control back in its configured starting mode.
            ToggleMode(true);
            SetCustomParameterProperty();
        }

        internal override void Unload()
        {
        }

        internal override void UpdateEditParameter()
        {
            // An error shown less than a second ago stays visible; after that, any refresh clears
            // it.
            if (!_errorDelay) HideErrorIcon();

            // While a selection is being written, the edit value is not overwritten with
            // Parameter.Value.
            if (_disableParameterUpdate) return;

            EditParameterValue = Parameter.Value;
        }

        /// <summary>
        /// Used by the double-click and lost-focus handlers to switch between view and edit mode.
        /// </summary>
        private void ToggleMode()
        {
            ToggleMode(false);
        }

        /// <summary>
        /// With displayDefaults set, IsEditing is derived from Mode: View starts in view mode,
        /// Edit starts in edit mode. Otherwise it toggles, but only when DoubleClickToEdit
        /// is set, using the view grid's visibility as the current state.
        /// </summary>
        private void ToggleMode(bool displayDefaults)
        {
            Grid viewGrid = Template.FindName("enumControlViewGrid", this) as Grid;
            ComboBox editValueComboBox = Template.FindName("enumControlEditValue", this) as ComboBox;

            if (viewGrid == null || editValueComboBox == null) return;

            if (displayDefaults)
            {
                if (Mode == DisplayMode.View)
                {
                    IsEditing = false;
                }
                else
                {
                    IsEditing = true;
                }
            }
            else if (DoubleClickToEdit)
            {
                if (viewGrid.Visibility == Visibility.Visible)
                {
                    IsEditing = true;
                    // Moves logical focus to the combo box within its focus scope; a later
                    // LostFocus on the combo box then takes the control back to view mode.
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(editValueComboBox), editValueComboBox);
                }
                else
                {
                    // Leaving edit mode also clears any error icon left by a failed write.
                    HideErrorIcon();
                    IsEditing = false;
                }
            }
        }

        /// <summary>
        /// Fills the optional enumControlOtherValue label with the parameter member chosen by
        /// PropertyDisplayed.
        /// </summary>
        private void SetCustomParameterProperty()
        {
            TextBlock customPropertyText = Template.FindName("enumControlOtherValue", this) as TextBlock;

            if (customPropertyText == null) return;

            // Numeric members are formatted with InvariantCulture so the text does not change with
            // the user's locale; members that are already strings are assigned directly.
            switch (PropertyDisplayed)
            {
                case DisplayProperty.Caption:
                    customPropertyText.Text = Parameter.Caption;
                    break;
                case DisplayProperty.Cloneable:
                    customPropertyText.Text = Parameter.Cloneable.ToString();
                    break;
                case DisplayProperty.Default:
                    customPropertyText.Text = Parameter.Default.ToString();
                    break;
                case DisplayProperty.Destination:
                    customPropertyText.Text = Parameter.Destination.ToString();
                    break;
                case DisplayProperty.DisplayFormat:
                    customPropertyText.Text = Parameter.DisplayFormat.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.Filtered:
                    customPropertyText.Text = Parameter.Filtered.ToString();
                    break;
                case DisplayProperty.Identifier:
                    customPropertyText.Text = Parameter.Identifier;
                    break;
                case DisplayProperty.Maximum:
                    customPropertyText.Text = Parameter.Maximum.ToString();
                    break;
                case DisplayProperty.MenuNumber:
                    customPropertyText.Text = Parameter.MenuNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.Minimum:
                    customPropertyText.Text = Parameter.Minimum.ToString();
                    break;
                case DisplayProperty.Mnemonic:
                    customPropertyText.Text = Parameter.Mnemonic.ToString();
                    break;
                case DisplayProperty.MnemonicCaption:
                    customPropertyText.Text = Parameter.MnemonicCaption;
                    break;
                case DisplayProperty.MnemonicHelp:
                    customPropertyText.Text = Parameter.MnemonicHelp;
                    break;
                case DisplayProperty.MnemonicToolTip:
                    customPropertyText.Text = Parameter.MnemonicToolTip;
                    break;
                case DisplayProperty.ModifiedByUser:
                    customPropertyText.Text = Parameter.ModifiedByUser.ToString();
                    break;
                case DisplayProperty.Name:
                    customPropertyText.Text = Parameter.Name;
                    break;
                case DisplayProperty.NoDefault:
                    customPropertyText.Text = Parameter.NoDefault.ToString();
                    break;
                case DisplayProperty.Number:
                    customPropertyText.Text = Parameter.Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.ParamNumber:
                    customPropertyText.Text = Parameter.ParamNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.Precision:
                    customPropertyText.Text = Parameter.Precision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.Protected:
                    customPropertyText.Text = Parameter.Protected.ToString();
                    break;
                case DisplayProperty.PseudoReadOnly:
                    customPropertyText.Text = Parameter.PseudoReadOnly.ToString();
                    break;
                case DisplayProperty.RatingDepedent:
                    customPropertyText.Text = Parameter.RatingDepedent.ToString();
                    break;
                case DisplayProperty.Readable:
                    customPropertyText.Text = Parameter.Readable.ToString();
                    break;
                case DisplayProperty.RequestedUpdateRate:
                    customPropertyText.Text = Parameter.RequestedUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.Time:
                    customPropertyText.Text = Parameter.Time.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DisplayProperty.ToolTip:
                    customPropertyText.Text = Parameter.ToolTip;
                    break;
                case DisplayProperty.Type:
                    customPropertyText.Text = Parameter.Type.ToString();
                    break;
                case DisplayProperty.UnitSymbol:
                    customPropertyText.Text = Parameter.UnitSymbol;
                    break;
                case DisplayProperty.UnitToolTip:
                    customPropertyText.Text = Parameter.UnitToolTip;
                    break;
                case DisplayProperty.UpdateRate:
                    customPropertyText.Text = Parameter.UpdateRate;
                    break;
                // Value writes no text, so the label keeps whatever it showed before.
                case DisplayProperty.Value:
                    break;
                case DisplayProperty.VariableRange:
                    customPropertyText.Text = Parameter.VariableRange.ToString();
                    break;
                case DisplayProperty.Visible:
                    customPropertyText.Text = Parameter.Visible.ToString();
                    break;
                case DisplayProperty.Writeable:
                    customPropertyText.Text = Parameter.Writeable.ToString();
                    break;
                default:
                    break;
            }
        }

        private void enumControlViewValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double-click toggles the mode; single clicks and the
            // third click of a triple-click have other ClickCount values and are ignored.
            if (e != null && e.ClickCount == 2)
            {
                ToggleMode();
            }
        }

        private void enumControlEditValue_SelectionChanged(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox == null) return;

            // A null selection passes through the cast as null; a selected item that is not an
            // IEnum makes the cast throw.
            IEnum value = (IEnum)comboBox.SelectedItem;
            // Selection changes made while the drop-down is closed return here without writing, so
            // only choices made from the open list reach the parameter.
            if (!comboBox.IsDropDownOpen)
            {
                return;
            }

            _disableParameterUpdate = true;
            // The selected item is wrapped in a PValue, and the returned status decides whether
            // the flag is cleared at once or an error is shown.
            ValueStatus result = Parameter.SetValue(new PValue(value));

            // On success the flag is cleared at once and no icon is shown.
            if (result.Equals(ValueStatus.OK))
            {
                _disableParameterUpdate = false;
                return;
            }

            // Each failure status maps to a fixed summary and a detail string naming the status;
            // DisplayErrorIcon also clears the update flag.
            switch (result)
            {
                case ValueStatus.FailDecimalPlace:
                    DisplayErrorIcon("Invalid decimal places!", "FailDecimalPlace (-13)");
                    break;
                case ValueStatus.FailResponseToBig:
                    DisplayErrorIcon("Response too large!", "FailResponseToBig (-12)");
                    break;
                case ValueStatus.FailRequestInvalid:
                    DisplayErrorIcon("Request invalid!", "FailRequestInvalid (-11)");
                    break;
                case ValueStatus.FailOverRange:
                    DisplayErrorIcon("Value out of range!", "FailOverRange (-10)");
                    break;
                case ValueStatus.FailNotWritable:
                    DisplayErrorIcon("Parameter not writable!", "FailNotWritable (-9)");
                    break;
                case ValueStatus.FailNotReadable:
                    DisplayErrorIcon("Parameter not readable!", "FailNotReadable (-8)");
                    break;
                case ValueStatus.FailWrite:
                    DisplayErrorIcon("Write failed!", "FailWrite (-7)");
                    break;
                case ValueStatus.FailRead:
                    DisplayErrorIcon("Read failed!", "FailRead (-6)");
                    break;
                case ValueStatus.FailDataType:
                    DisplayErrorIcon("Invalid data type!", "FailDataType (-5)");
                    break;
                case ValueStatus.FailDoesNotExist:
                    DisplayErrorIcon("Drive doesn't exist!", "FailDoesNotExist (-4)");
                    break;
                case ValueStatus.FailAccessDenied:
                    DisplayErrorIcon("Access denied!", "FailAccessDenied (-3)");
                    break;
                case ValueStatus.FailTimeout:
                    DisplayErrorIcon("Timeout!", "FailTimeout (-2)");
                    break;
                case ValueStatus.FailAddressType:
                    DisplayErrorIcon("Invalid address!", "FailAddressType (-1)");
                    break;
                case ValueStatus.Unknown:
                    DisplayErrorIcon("Unknown error occured!", "Unknown (-200)");
                    break;
                default:
                    break;
            }
        }

        private void enumControlEditValue_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox == null) return;

            // LostFocus bubbles up from elements inside the combo box, so edit mode is left only
            // when keyboard focus is outside the whole combo box, not when it moves between its
            // own parts.
            if (!comboBox.IsKeyboardFocusWithin)
            {
                ToggleMode();
            }
        }

        /// <summary>
        /// If either tooltip line is missing from the template, nothing is shown and both flags
        /// keep their current values.
        /// </summary>
        private void DisplayErrorIcon(string erSummary, string erDetails)
        {
            TextBlock line1 = Template.FindName("enumErrorTooltipLine1", this) as TextBlock;
            TextBlock line2 = Template.FindName("enumErrorTooltipLine2", this) as TextBlock;

            if (line1 == null || line2 == null) return;

            line1.Text = erSummary;
            line2.Text = erDetails;
            _disableParameterUpdate = false;

            _errorDelay = true;
            // Once the one-second timer fires, the continuation clears _errorDelay; until then
            // UpdateEditParameter will not hide the icon.
            Delay(1000).ContinueWith(_ => { _errorDelay = false; });

            DisplayError = true;
        }

        private void HideErrorIcon()
        {
            DisplayError = false;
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
