namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Input;
    using FenveZa.Connect.Views.ProjectOverview.Addresses;
    using FenveZa.Connect.Views.ProjectOverview.Strings;
    using NLog;
    #endregion

    /// <summary>
    /// Ethernet prefix editor.
    /// </summary>
    public class EthernetPrefixEditor : AddressPrefixEditor
    {
        #region Static fields...
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Identifies the <see cref="Text0"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Text0Property = DependencyProperty.Register(
            "Text0", 
            typeof(string), 
            typeof(EthernetPrefixEditor), 
            new PropertyMetadata(null, OnTextPartChanged, OnCoerceText0));

        /// <summary>
        /// Identifies the <see cref="Text1"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Text1Property = DependencyProperty.Register(
            "Text1", 
            typeof(string), 
            typeof(EthernetPrefixEditor), 
            new PropertyMetadata(null, OnTextPartChanged, OnCoerceText1));

        /// <summary>
        /// Identifies the <see cref="Text2"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Text2Property = DependencyProperty.Register(
            "Text2",
            typeof(string),
            typeof(EthernetPrefixEditor),
            new PropertyMetadata(null, OnTextPartChanged, OnCoerceText2));

        /// <summary>
        /// Identifies the <see cref="ShowAsNone"/> dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey ShowAsNonePropertyKey = DependencyProperty.RegisterReadOnly(
            "ShowAsNone",
            typeof(bool),
            typeof(EthernetPrefixEditor),
            new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="ShowAsNone"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowAsNoneProperty = ShowAsNonePropertyKey.DependencyProperty;
        #endregion

        #region Private fields...
        /// <summary>
        /// Bytes.
        /// </summary>
        private readonly byte?[] _bytes;

        /// <summary>
        /// Text boxes.
        /// </summary>
        private readonly TextBox[] _textBoxes;

        /// <summary>
        /// Text has been coerced for part indicated.
        /// </summary>
        private bool _textCoerced;
        #endregion

        #region Constructors...
        /// <summary>
        /// Initializes static members of the <see cref="EthernetPrefixEditor"/> class.
        /// </summary>
        static EthernetPrefixEditor()
        {
            // Points the default style lookup at this type, so the themed template supplying
            // PART_text1 to PART_text3 is picked up; without it the base class style would apply
            // and no part text boxes would be found.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EthernetPrefixEditor), new FrameworkPropertyMetadata(typeof(EthernetPrefixEditor)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetPrefixEditor"/> class.
        /// </summary>
        public EthernetPrefixEditor()
        {
            // One slot per address part, indexed 0 to 2 to match Text0 to Text2; a null slot means
            // that part holds no number.
            this._bytes = new byte?[3];
            // Filled in OnApplyTemplate; a slot stays null when the template has no text box of
            // that name.
            this._textBoxes = new TextBox[3];
        }
        #endregion

        #region Properties...
        /// <summary>
        /// Gets and sets the first part of the IP address.
        /// </summary>
        public string Text0
        {
            get { return (string)GetValue(Text0Property); }
            set { SetValue(Text0Property, value); }
        }

        /// <summary>
        /// Gets and sets the second part of the IP address.
        /// </summary>
        public string Text1
        {
            get { return (string)GetValue(Text1Property); }
            set { SetValue(Text1Property, value); }
        }

        /// <summary>
        /// Gets and sets the third part of the IP address.
        /// </summary>
        public string Text2
        {
            get { return (string)GetValue(Text2Property); }
            set { SetValue(Text2Property, value); }
        }

        /// <summary>
        /// Gets and sets a value indicating whether '<see langword="none"/>' should be shown.
        /// </summary>
        public bool ShowAsNone
        {
            get { return (bool)GetValue(ShowAsNoneProperty); }

            private set { SetValue(ShowAsNonePropertyKey, value); }
        }
        #endregion

        #region Overridden methods...
        /// <summary>
        /// When implemented in a derived class, returns class-specific <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/> subclass to return in the <see cref="M:System.Windows.UIElement.OnCreateAutomationPeer"/> method.
        /// </summary>
        /// <returns>The class-specific subclass of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomEthernetPrefixEditorAutomationPeer(this);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or 
        /// internal processes (such as a rebuilding layout pass) call 
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element 
        /// displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            EthernetPrefixEditor.Logger.Debug("Applying template");
            base.OnApplyTemplate();
            // Part names are one-based, so index 0 looks up PART_text1 and index 2 looks up
            // PART_text3.
            for (var ii = 0; ii < 3; ii++)
            {
                var textboxName = string.Format("PART_text{0}", ii + 1);

                // Find textbox. Subscribe to events, and store in an array.
                var tb = this.Template.FindName(textboxName, this) as TextBox;
                if (tb != null)
                {
                    this._textBoxes[ii] = tb;
                    tb.PreviewKeyDown += this.OnTextBox_PreviewKeyDown;
                    // Handlers are added each time the template is applied, so applying it twice
                    // to the same boxes subscribes them twice.
                    tb.PreviewTextInput += OnTextBox_PreviewTextInput;
                }
                else
                {
                    EthernetPrefixEditor.Logger.Warn("Failed to find textbox " + textboxName);                    
                }
            }

            // The boxes only exist once the template is applied, so the current prefix is copied
            // into them here as well as on every prefix update.
            this.CopyEthernetPrefixToTextParts();
        }

        /// <summary>
        /// Updates the editor UI from the address prefix.
        /// </summary>
        /// <param name="prefix">IP address prefix.</param>
        internal override void UpdateEditorFromAddressPrefix(AddressPrefix prefix)
        {
            base.UpdateEditorFromAddressPrefix(prefix);
            // A read-only editor always mirrors the prefix and shows no messages; a null prefix is
            // flagged through ShowAsNone.
            if (this.IsReadOnly)
            {
                this.ShowAsNone = prefix == null;
                this.CopyEthernetPrefixToTextParts();
                this.WarningMessage = null;
                this.InfoMessage = null;
            }
            else
            {
                this.ShowAsNone = false;
                // While the entry is invalid the text is left as typed, so the user can keep
                // correcting it and sees a warning instead of having it overwritten.
                if (this.IsValid)
                {
                    this.CopyEthernetPrefixToTextParts();
                    this.WarningMessage = null;
                }
                else
                {
                    this.WarningMessage = SR.ChangeCommsAddresses_EthernetNotValid;
                }
            }
        }
        #endregion

        #region Dependency properties...
        /// <summary>
        /// Called when text property is changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event args.</param>
        private static void OnTextPartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var eep = d as EthernetPrefixEditor;
            if (eep != null)
            {
                // Set while CopyEthernetPrefixToTextParts writes the parts, so a programmatic copy
                // does not rebuild the prefix from half-updated parts.
                if (eep.IgnoreDpChange)
                {
                    return;
                }

                // Parse which part of the address this is from the property.
                int partIndex;
                if (e.Property == Text0Property)
                {
                    partIndex = 0;
                }
                else if (e.Property == Text1Property)
                {
                    partIndex = 1;
                }
                else if (e.Property == Text2Property)
                {
                    partIndex = 2;
                }
                else
                {
                    EthernetPrefixEditor.Logger.Warn("Failed to find part index for property " + e.Property.Name);
                    return;
                }

                var text = e.NewValue as string;
                EthernetPrefixEditor.Logger.Trace(string.Format("Text part {0} has changed to '{1}'.", partIndex, text));

                // Store the byte value of the part; text that is not a number gives no value.
                int partValue;
                // Coercion has already capped the value at 255, so the byte cast does not overflow
                // for large numbers; a negative number such as "-1" still parses and wraps, giving
                // 255.
                eep._bytes[partIndex] = !string.IsNullOrEmpty(text) && int.TryParse(text, out partValue) ? (byte)partValue : null;
                // Writes the same text back into the property, so the stored text and the part
                // index stay in step.
                eep.UpdateTextPart(text, partIndex);
                // Rebuilds AddressPrefix from all three parts after every single-part edit.
                eep.UpdateEthernetPrefix();

                // If we have coerced the text, then select the text since this might be an erroneous 
                // three-digit entry that the user wants to correct.
                if (eep._textCoerced)
                {
                    // This indexes the box array directly; a part whose text box the template
                    // has not supplied is skipped.
                    var tb = eep._textBoxes[partIndex];
                    if (tb != null)
                    {
                        tb.CaretIndex = 0;
                        tb.SelectAll();
                    }
                }

                // If text is three characters long, move to the next box; however don't move if we have just coerced
                // the text, or we're filling the last box.
                if (text?.Length == 3 && partIndex != 2 && !eep._textCoerced)
                {
                    MoveToNextControl(eep._textBoxes[partIndex]);
                }

                // The flag is set by coercion, which runs before this change callback, and it must
                // be cleared here so it only applies to the edit that caused it.
                eep._textCoerced = false;
            }
        }
        #endregion

        #region Call backs...
        /// <summary>
        /// Called when text property is coerced.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="basevalue">Base value.</param>
        /// <returns>The coerced value.</returns>
        private static object OnCoerceText0(DependencyObject d, object basevalue)
        {
            return EthernetPrefixEditor.OnCoerceText(d, basevalue, 0);
        }

        /// <summary>
        /// Called when text property is coerced.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="basevalue">Base value.</param>
        /// <returns>The coerced value.</returns>
        private static object OnCoerceText1(DependencyObject d, object basevalue)
        {
            return EthernetPrefixEditor.OnCoerceText(d, basevalue, 1);
        }

        /// <summary>
        /// Called when text property is coerced.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="basevalue">Base value.</param>
        /// <returns>The coerced value.</returns>
        private static object OnCoerceText2(DependencyObject d, object basevalue)
        {
            return EthernetPrefixEditor.OnCoerceText(d, basevalue, 2);
        }
        
        /// <summary>
        /// Called when text property is coerced.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="basevalue">Base value.</param>
        /// <param name="partIndex">Coerced part index.</param>
        /// <returns>The coerced value.</returns>
        private static object OnCoerceText(DependencyObject d, object basevalue, int partIndex)
        {
            var eep = d as EthernetPrefixEditor;
            if (eep != null)
            {
                var text = basevalue as string;
                int ipAddressPart;
                // Only values above 255 are capped; for example "300" becomes "255". Non-numeric
                // text passes through unchanged and later gives a null part.
                if (text != null && int.TryParse(text, out ipAddressPart) && ipAddressPart > 255)
                {
                    EthernetPrefixEditor.Logger.Trace(string.Format("Coercing part from {0} to 255.", ipAddressPart));
                    // An instance flag is the only way to tell the change callback that follows
                    // that the text was capped.
                    eep._textCoerced = true;
                    return "255";
                }
            }

            return basevalue;
        }
        #endregion

        #region Event handlers...        
        /// <summary>
        /// Called when key pressed in TextBox.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private void OnTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }

            if (e.Key == Key.Left || e.Key == Key.Back)
            {
                // If we are at caret index zero or the box is empty, move back to the previous box.
                // Note that we can't use string length == 0, because if the box only has a single character,
                // caret index will be 1 when we should actually be moving back.
                if (textbox.CaretIndex == 0 && (textbox.Name != "PART_text1") & textbox.SelectionLength == 0)
                {
                    MoveToPreviousControl(sender);
                    var previous = EthernetPrefixEditor.GetCurrentControl();
                    if (previous != null)
                    {
                        // Move to end of previous box.
                        previous.CaretIndex = 3;
                    }

                    // Swallow the left key; the back key is passed on to the previous box.
                    if (e.Key != Key.Back)
                    {
                        e.Handled = true;
                    }

                    return;
                }
            }
            else if (e.Key == Key.Right)
            {
                // If we are at the end of the box, start at the beginning of the next box.
                if (textbox.CaretIndex == textbox.Text.Length && textbox.Name != "PART_text3")
                {
                    MoveToNextControl(sender);
                    var next = EthernetPrefixEditor.GetCurrentControl();
                    if (next != null)
                    {
                        // Move to the beginning of the next box.
                        next.CaretIndex = 0;
                    }

                    // Swallow the default behaviour since the caret has already been placed in the next box.
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
            {
                // If we are at the end of a non-empty box, move to the next box.
                if (textbox.CaretIndex == textbox.Text.Length && textbox.Text.Length > 0 && textbox.Name != "PART_text3")
                {
                    MoveToNextControl(sender);
                }

                // Always swallow these keys.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Updates the Ethernet prefix from the parts.
        /// </summary>
        private void UpdateEthernetPrefix()
        {
            if (this._bytes == null)
            {
                return;
            }

            if (this.IgnoreDpChange)
            {
                return;
            }

            // Find valid address parts.
            var validBytes = new List<byte>();
            var p0 = this._bytes[0];
            var p1 = this._bytes[1];
            var p2 = this._bytes[2];
            // Only a run of parts filled from the left counts. For example 10, empty, 5 gives no
            // parts, so the prefix becomes null rather than 10.
            if (p0.HasValue && !p1.HasValue && !p2.HasValue)
            {
                validBytes.Add(p0.Value);
            }
            else if (p0.HasValue && p1.HasValue && !p2.HasValue)
            {
                validBytes.Add(p0.Value);
                validBytes.Add(p1.Value);
            }           
            else if (p0.HasValue && p1.HasValue && p2.HasValue)
            {
                validBytes.Add(p0.Value);
                validBytes.Add(p1.Value);
                validBytes.Add(p2.Value);
            }

            if (validBytes.Any())
            {
                var validArray = validBytes.ToArray();
                // The prefix holds 1 to 3 bytes, depending on how many leading parts are filled.
                this.AddressPrefix = new EthernetPrefix(validArray);
            }
            else
            {
                // No valid address parts.
                this.AddressPrefix = null;
            }
        }
        #endregion

        #region Private helper methods...
        /// <summary>
        /// Gets the current control.
        /// </summary>
        /// <returns>The current control.</returns>
        private static TextBox GetCurrentControl()
        {
            // This relies on MoveFocus having already moved keyboard focus, so it returns the box
            // that was moved to, or null if focus went to something other than a TextBox.
            return Keyboard.FocusedElement as TextBox;
        }

        /// <summary>
        /// Moves to the next control.
        /// </summary>
        /// <param name="dp">Control.</param>
        private static void MoveToNextControl(object dp)
        {
            var control = dp as Control;
            if (control != null)
            {
                // Tab order decides the next box, so the template's tab order must put the parts
                // in sequence.
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Moves to the previous control.
        /// </summary>
        /// <param name="dp">Control.</param>
        private static void MoveToPreviousControl(object dp)
        {
            var control = dp as Control;
            if (control != null)
            {
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        /// <summary>
        /// Copies the Ethernet prefix to text parts.
        /// </summary>
        private void CopyEthernetPrefixToTextParts()
        {
            EthernetPrefixEditor.Logger.Debug("Updating text properties to match ethernet prefix");
            // Must be cleared again at the end; while it is set, part changes do not update
            // AddressPrefix.
            this.IgnoreDpChange = true;
            var ethernetPrefix = this.AddressPrefix as EthernetPrefix;
            for (int ii = 0; ii < 3; ii++)
            {
                byte? b = null;
                var partText = string.Empty;
                if (ethernetPrefix != null && ii < ethernetPrefix.Bytes.Length)
                {
                    b = ethernetPrefix.Bytes[ii];
                    partText = b.ToString();
                }

                // A read-only editor shows "xxx" for each part the prefix does not supply.
                if (partText == string.Empty && this.IsReadOnly)
                {
                    partText = "xxx";
                }

                // A "xxx" placeholder still leaves the byte slot null, so it never counts as a
                // value.
                this._bytes[ii] = b;
                this.UpdateTextPart(partText, ii);
            }

            this.IgnoreDpChange = false;
        }

        /// <summary>
        /// Updates the text value of the given part index.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="partIndex">Part index.</param>
        private void UpdateTextPart(string text, int partIndex)
        {
            switch (partIndex)
            {
                case 0:
                    this.Text0 = text;
                    break;

                case 1:
                    this.Text1 = text;
                    break;

                case 2:
                    this.Text2 = text;
                    break;
            }
        }
        #endregion

        #region Custom APs
        /// <summary>
        /// Automation peer for Ethernet prefix editor.
        /// </summary>
        private class CustomEthernetPrefixEditorAutomationPeer : FrameworkElementAutomationPeer
        {
            /// <summary>
            /// Create a new instance.
            /// </summary>
            /// <param name="owner">Owner.</param>
            public CustomEthernetPrefixEditorAutomationPeer(Control owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Gets a value that indicates what control pattern is represented by the System.Windows.UIElement that is associated with this System.Windows.Automation.Peers.UIElementAutomationPeer.
            /// </summary>
            /// <returns><see cref="AutomationControlType.Edit"/>.</returns>
            protected override AutomationControlType GetAutomationControlTypeCore()
            {
                return AutomationControlType.Edit;
            }

            /// <summary>
            /// Gets a name for the associated class.
            /// </summary>
            /// <returns>The name.</returns>
            protected override string GetClassNameCore()
            {
                return "EthernetPrefixEditor";
            }
        }
        #endregion
    }
}
