using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Represents a IPv4 Address Control.
    /// </summary>
    [ContentProperty("IPAddress")]
    [TemplatePart(Name = "PART_text1", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_text2", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_text3", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_text4", Type = typeof(TextBox))]
    [ToolboxItem(true)]
    public class IPAddressControl : Control
    {
        #region Member Data

        /// <summary>
        /// Set while the control writes its own IPAddress or Text, or fills the boxes. It stops the
        /// change callbacks and UpdateIPAddress from feeding those writes back into each other.
        /// </summary>
        private bool _ignoreDpChange;

        private TextBox _txt1;
        private TextBox _txt2;
        private TextBox _txt3;
        private TextBox _txt4;

        #endregion Member Data

        #region Properties

        /// <summary>
        /// Template applied test.
        /// </summary>
        private bool HasTemplateBeenApplied
        {
            // _txt1 is set only in OnApplyTemplate.
            get { return _txt1 != null; }
        }

        /// <summary>
        /// Address value.
        /// </summary>
        public IPAddress IPAddress
        {
            get { return (IPAddress)GetValue(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }

        /// <summary>
        /// This property is deprecated.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Is Valid flag.
        /// </summary>
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        /// <summary>
        /// Is Valid or Empty flag.
        /// This flag is only updated when the control has lost the focus.
        /// </summary>
        public bool IsValidOrEmpty
        {
            get { return (bool)GetValue(IsValidOrEmptyProperty); }
            set { SetValue(IsValidOrEmptyProperty, value); }
        }

        /// <summary>
        /// The text.
        /// </summary>
        public string RawText
        {
            // Valid only after the template is applied, since the part fields are null before
            // then.
            get { return _txt1.Text + "." + _txt2.Text + "." + _txt3.Text + "." + _txt4.Text; }
        }

        /// <summary>
        /// Should empty be displayed for an IP address of '255.255.255.255'?
        /// Default is false.
        /// </summary>
        public bool TreatNoneOrBroadcastAsEmpty
        {
            get { return (bool)GetValue(TreatNoneOrBroadcastAsEmptyProperty); }
            set { SetValue(TreatNoneOrBroadcastAsEmptyProperty, value); }
        }

        #endregion Properties

        #region Dependency Properties

        /// <summary>
        /// The IPAddress property.
        /// </summary>
        public static readonly DependencyProperty IPAddressProperty =
            DependencyProperty.Register("IPAddress", typeof(IPAddress), typeof(IPAddressControl),
                new FrameworkPropertyMetadata(null, OnIPAddressChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// The Text property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(IPAddressControl),
                new UIPropertyMetadata(null, OnTextPropertyChanged));

        /// <summary>
        /// Is Valid property.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.Register("IsValid", typeof(bool), typeof(IPAddressControl),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Is Valid or Empty property.
        /// </summary>
        public static readonly DependencyProperty IsValidOrEmptyProperty =
            DependencyProperty.Register("IsValidOrEmpty", typeof(bool), typeof(IPAddressControl),
                new UIPropertyMetadata(true));

        /// <summary>
        /// TreatNoneOrBroadcastAsEmpty property.
        /// </summary>
        public static readonly DependencyProperty TreatNoneOrBroadcastAsEmptyProperty =
            DependencyProperty.Register("TreatNoneOrBroadcastAsEmpty", typeof(bool), typeof(IPAddressControl));

        #endregion Dependency Properties

        /// <summary>
        /// Deals with the Text property changing.
        /// </summary>
        private static void OnTextPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is IPAddressControl control) || control._ignoreDpChange) return;
            // Leading zeros are removed before parsing. Text that does not give an IPv4 address
            // leaves IPAddress unchanged.
            var addr = e.NewValue == null ? null : ParseIPAddress(e.NewValue.ToString());
            if (addr != null && addr.AddressFamily == AddressFamily.InterNetwork)
                control.IPAddress = addr;
        }

        /// <summary>
        /// Deals with the IPAddress property changing.
        /// </summary>
        private static void OnIPAddressChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is IPAddressControl control) || control._ignoreDpChange) return;
            // Only IPv4 is accepted here. UpdateTextBoxes relies on four address bytes.
            if (e.NewValue is IPAddress addr && addr.AddressFamily != AddressFamily.InterNetwork)
                throw new InvalidOperationException("Only IPv4 addresses can be specified");

            // Before the template is applied the boxes do not exist. OnApplyTemplate fills them
            // later.
            if (control.HasTemplateBeenApplied)
                control.UpdateTextBoxes();

            control.IsValid = true;
        }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static IPAddressControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(IPAddressControl),
                new FrameworkPropertyMetadata(typeof(IPAddressControl)));
        }

        /// <summary>
        /// Called when the control's ControlTemplate is applied.
        /// <see cref="System.Windows.FrameworkElement.OnApplyTemplate"/>
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Set the default size to the width of "255".
            double width = new FormattedText("255", CultureInfo.CurrentUICulture,
                FlowDirection, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize, Foreground).Width;

            _txt1 = Template.FindName("PART_text1", this) as TextBox;

            // Now set the actual width of the TextBox parts of the control.
            width = width + _txt1.Padding.Left + _txt1.Padding.Right + 4;
            ConfigureTextBoxPart(_txt1, width);

            _txt2 = Template.FindName("PART_text2", this) as TextBox;
            ConfigureTextBoxPart(_txt2, width);

            _txt3 = Template.FindName("PART_text3", this) as TextBox;
            ConfigureTextBoxPart(_txt3, width);

            _txt4 = Template.FindName("PART_text4", this) as TextBox;
            ConfigureTextBoxPart(_txt4, width);
            // This runs only after all four parts are found, because it writes to every box.
            UpdateTextBoxes();
        }

        /// <summary>
        /// Called when focus lost.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Moving focus between the inner boxes also raises this event. Only leaving the whole
            // control updates the flag. "..." is RawText when all four boxes are empty.
            if (!IsKeyboardFocusWithin)
            {
                IsValidOrEmpty = IsValid ||
                                 RawText == "...";
            }
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// Configure the given text box to act as a part of the overall control.
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="width"></param>
        private static void ConfigureTextBoxPart(TextBox txt, double width)
        {
            if (txt != null)
            {
                txt.Width = width;
                txt.PreviewKeyDown += OnPreviewKeyDown;
                txt.PreviewTextInput += TxtOnPreviewTextInput;
                txt.TextChanged += OnPartTextChanged;
                System.Windows.DataObject.AddPastingHandler(txt, new DataObjectPastingEventHandler(OnPaste));
            }
        }

        /// <summary>
        /// Called when a key is pressed.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // At the start of any box except the first, Left or Backspace jumps to the end of the
            // previous box. The caret index of 3 is clamped to the shorter text.
            if (e.Key == Key.Left || e.Key == Key.Back)
            {
                // Check for the case that something was pressed in the first character
                if (((TextBox)sender).CaretIndex == 0 && ((TextBox)sender).Name != "PART_text1")
                {
                    MoveToPreviousControl(sender);
                    var nextControl = GetCurrentControl();
                    if (nextControl != null)
                        nextControl.CaretIndex = 3; // will be corrected to length of content

                    // Backspace is not marked handled, so the key carries on with its normal
                    // routing after the focus move.
                    if (e.Key != Key.Back)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            else if (e.Key == Key.Right)
            {
                // Check for the case that something was pressed in the last character
                if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length &&
                    ((TextBox)sender).Name != "PART_text4")
                {
                    MoveToNextControl(sender);
                    var nextControl = GetCurrentControl();
                    if (nextControl != null)
                        nextControl.CaretIndex = 0;

                    e.Handled = true;
                }
            }
            else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
            {
                //Skip text field by "." or numpad "."
                var textBox = (TextBox) sender;
                // "." moves on only from the end of a non-empty box that is not the last. It is
                // always handled, so a dot is never typed into a box.
                if (textBox.CaretIndex == textBox.Text.Length &&
                    textBox.Text.Length > 0 &&
                    textBox.Name != "PART_text4")
                {
                    MoveToNextControl(sender);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Called when pasting.
        /// </summary>
        private static void OnPaste(object o, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text, true))
            {
                var text = e.SourceDataObject.GetData(DataFormats.Text) as string;
                if (!String.IsNullOrEmpty(text))
                {
                    // IPAddress.TryParse accepts a bare integer, so "12" would become 0.0.0.12. A
                    // plain number is instead pasted into the focused box as ordinary digits.
                    // Returning here skips CancelCommand, so the default paste goes ahead.
                    if (Int32.TryParse(text, out _))
                    {
                        // Don't count numbers as valid IP addresses.
                        return;
                    }

                    var txt = ParseIPAddress(text);
                    if (txt != null)
                    {
                        // The handler is static and shared by all four boxes, so it walks up the
                        // visual tree to find the owning control.
                        DependencyObject parent = (DependencyObject)o;
                        while (parent != null && !(parent is IPAddressControl))
                            parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);

                        if (parent is IPAddressControl topLevelControl)
                            topLevelControl.IPAddress = txt;
                    }
                }
            }

            // Every other paste is cancelled, parsed or not, so text containing dots never lands
            // inside one box. A parsed address has already replaced all four parts.
            e.CancelCommand();
        }

        /// <summary>
        /// Called from each of the parts when the text is changed.
        /// </summary>
        private static void OnPartTextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;

            // clip any octet greater than 255 to 255
            if (Int32.TryParse(txt.Text, out var currentOctet))
            {
                if (currentOctet > 255)
                {
                    txt.Text = "255";
                    txt.CaretIndex = 0;
                    txt.SelectAll();
                }
            }

            UpdateIPAddress(sender);
            // The third digit moves focus to the next box automatically.
            if (txt.CaretIndex == 3 && txt.Name != "PART_text4")
                MoveToNextControl(sender);
        }

        /// <summary>
        /// Deals with the text input in the text boxes.
        /// Only allows integer text to be input.
        /// </summary>
        private static void TxtOnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each piece of typed input must parse as an integer, so letters, spaces and dots are
            // rejected.
            e.Handled = !Int32.TryParse(e.Text, out _);
        }

        /// <summary>
        /// Gets the TextBox currently containing focus, or null if no TextBox has focus.
        /// </summary>
        private static TextBox GetCurrentControl()
        {
            // Read straight after MoveFocus, this returns the box that just received focus.
            return Keyboard.FocusedElement as TextBox;
        }

        /// <summary>
        /// Request focus navigation from a control.
        /// </summary>
        private static void MoveToNextControl(object dp)
        {
            var control = dp as Control;
            if (control != null)
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Request focus navigation from a control.
        /// </summary>
        private static void MoveToPreviousControl(object dp)
        {
            var control = dp as Control;
            if (control != null)
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Tries to parse the given text into an IP address.
        /// </summary>
        private static IPAddress ParseIPAddress(string text)
        {
            if (IPAddress.TryParse(Regex.Replace(text, @"0*([0-9]+)", @"${1}"), out var addr))
                return addr;

            return null;
        }

        /// <summary>
        /// Updates the IPAddress property from the text boxes.
        /// </summary>
        private static void UpdateIPAddress(object sender)
        {
            // The owner is found through TemplatedParent. Changes made while the guard is set are
            // ignored.
            if (!(((FrameworkElement)sender).TemplatedParent is IPAddressControl control)
                || control._ignoreDpChange)
                return;

            // An address needs all four parts. While any box is empty IsValid is false and the
            // previous IPAddress is kept.
            if (control._txt1.Text.Length > 0 && control._txt2.Text.Length > 0
                    && control._txt3.Text.Length > 0 && control._txt4.Text.Length > 0)
            {
                var newAddress = ParseIPAddress(control.RawText);
                if (newAddress != null)
                {
                    // Stores the address without rewriting the boxes under the user's caret.
                    control.SetIPAddressInternal(newAddress);
                    control.IsValid = true;
                    // Mirrors the new address into Text without leading zeros, so bindings on Text
                    // see the change too.
                    control.UpdateText();
                }
                else
                {
                    control.IsValid = false;
                }
            }
            else
            {
                control.IsValid = false;
            }
        }

        /// <summary>
        /// Initialises the values of the text boxes from the current IPAddress property.
        /// </summary>
        private void UpdateTextBoxes()
        {
            var addr = IPAddress;
            // Writing each box raises TextChanged, which would otherwise call UpdateIPAddress on a
            // half-filled set of boxes. Setting Text would also parse it back into IPAddress.
            _ignoreDpChange = true;

            // IPAddress.None is 255.255.255.255. With the flag set it shows as four empty boxes.
            if (addr == null || (TreatNoneOrBroadcastAsEmpty && Equals(addr, IPAddress.None)))
            {
                _txt1.Text = String.Empty;
                _txt2.Text = String.Empty;
                _txt3.Text = String.Empty;
                _txt4.Text = String.Empty;
                Text = String.Empty;
            }
            else
            {
                var bytes = addr.GetAddressBytes();
                _txt1.Text = bytes[0].ToString();
                _txt2.Text = bytes[1].ToString();
                _txt3.Text = bytes[2].ToString();
                _txt4.Text = bytes[3].ToString();
                Text = addr.ToString(); // this will have no leading zeros
            }

            _ignoreDpChange = false;
        }

        /// <summary>
        /// Updates the text dependency property only so that any control bindings can be updated.
        /// </summary>
        private void UpdateText()
        {
            // A null address leaves Text as it was.
            if (IPAddress != null)
            {
                _ignoreDpChange = true;
                Text = IPAddress.ToString(); // this will have no leading zeros
                _ignoreDpChange = false;
            }
        }

        /// <summary>
        /// Sets the IPAddress depenendency property to the given value without
        /// triggering text box updates.
        /// </summary>
        /// <param name="addr"></param>
        private void SetIPAddressInternal(IPAddress addr)
        {
            _ignoreDpChange = true;
            IPAddress = addr;
            _ignoreDpChange = false;
        }

        /// <summary>
        /// Gets the cusom automation peer for this control override.
        /// </summary>
        /// <returns></returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new IPAddressControlAutomationPeer(this);
        }
    }

    /// <summary>
    /// Automation peer for the <see cref="IPAddressControl"/>.  Abstracts out the subparts of the control
    /// and represents as a single editable IP address.
    /// </summary>
    public class IPAddressControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        /// <summary>
        /// Automation peer for the <see cref="IPAddressControl"/>.  Abstracts out the subparts of the control
        /// and represents as a single editable IP address.
        /// </summary>
        public IPAddressControlAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Gets the control type.  This value is used to by Narrator to present additional 
        /// information about the control type.
        /// </summary>
        /// <returns></returns>
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Edit;
        }

        /// <summary>
        /// Returns this peer for the Value pattern, otherwise the base implementation's result.
        /// This method is used by UI Automation to determine which pattern interfaces are
        /// supported by this item.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            // Only the Value pattern is answered by this peer, so automation tools treat the four
            // boxes as one value.
            return patternInterface == PatternInterface.Value ? this : base.GetPattern(patternInterface);
        }

        /// <summary>
        /// The class name as identified by the automation framework.  It is controlled to return
        /// the same value regardless of internal implementation.
        /// </summary>
        /// <returns></returns>
        protected override string GetClassNameCore()
        {
            // A fixed name keeps automation scripts working whatever the template contains.
            return "IPAddressControl";
        }

        #region IValueProvider Members

        /// <summary>
        /// Set the value of the IPAddressControl.  This is called by a 3rd party control automation framework.
        /// </summary>
        public void SetValue(string value)
        {
            ((IPAddressControl)Owner).Text = value;
        }

        /// <summary>
        /// Gets the value of the IPAddressControl.  This is called by a 3rd party control automation framework.
        /// </summary>
        public string Value
        {
            // Writes go through Text, so text that does not parse as IPv4 is ignored.
            get { return ((IPAddressControl)Owner).Text; }
            set { ((IPAddressControl)Owner).Text = value; }
        }

        /// <summary>
        /// <see cref="IValueProvider.IsReadOnly"/>
        /// </summary>
        public bool IsReadOnly
        {
            // Read-only exactly when the control is disabled.
            get { return !IsEnabled(); }
            set { throw new NotSupportedException(); }
        }

        #endregion IValueProvider Members
    }
}
