namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using FenveZa.Connect.Views.ProjectOverview.Addresses;
    using FenveZa.Connect.Views.ProjectOverview.Strings;
    using NLog;
    #endregion

    /// <summary>
    /// Serial prefix editor.
    /// </summary>
    public class SerialPrefixEditor : AddressPrefixEditor
    {
        #region Static fields...
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Identifies the <see cref="PossibleComPorts"/> dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey PossibleComPortsPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "PossibleComPorts", typeof(int[]), typeof(SerialPrefixEditor), new PropertyMetadata(SerialPrefixEditor.FindComPorts()));

        /// <summary>
        /// Identifies the <see cref="PossibleComPorts"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PossibleComPortsProperty = PossibleComPortsPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the <see cref="ComPortText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ComPortTextProperty = DependencyProperty.Register(
            "ComPortText",
            typeof(string),
            typeof(SerialPrefixEditor),
            new PropertyMetadata(null, SerialPrefixEditor.OnComPortTextChanged));
        #endregion

        #region Private fields...
        /// <summary>
        /// Selected COM port.
        /// </summary>
        private int? _comPort;
        #endregion

        #region Constructors...
        /// <summary>
        /// Initializes static members of the <see cref="SerialPrefixEditor"/> class.
        /// </summary>
        static SerialPrefixEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SerialPrefixEditor), new FrameworkPropertyMetadata(typeof(SerialPrefixEditor)));
        }
        #endregion

        #region Properties...
        /// <summary>
        /// Gets the possible COM ports.
        /// </summary>
        public int[] PossibleComPorts
        {
            get { return (int[])GetValue(PossibleComPortsProperty); }

            private set { SetValue(PossibleComPortsPropertyKey, value); }
        }

        /// <summary>
        /// Gets and sets the COM port text.
        /// </summary>
        public string ComPortText
        {
            get { return (string)GetValue(SerialPrefixEditor.ComPortTextProperty); }
            set { SetValue(SerialPrefixEditor.ComPortTextProperty, value); }
        }
        #endregion

        #region Overridden methods...        
        /// <summary>
        /// When implemented in a derived class, returns class-specific <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/> subclass to return in the <see cref="M:System.Windows.UIElement.OnCreateAutomationPeer"/> method.
        /// </summary>
        /// <returns>The class-specific subclass of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomSerialPrefixEditorAutomationPeer(this);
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
            SerialPrefixEditor.Logger.Debug("Applying template");
            base.OnApplyTemplate();

            // Find combobox.
            var cb = this.Template.FindName("PART_ComPortSelector", this) as ComboBox;
            if (cb != null)
            {
                cb.Loaded += this.OnComboBox_Loaded;
            }
            else
            {
                SerialPrefixEditor.Logger.Warn("Failed to find combobox 'PART_ComPortSelector'.");
            }
        }

        /// <summary>
        /// Updates the editor UI from the address prefix.
        /// </summary>
        /// <param name="prefix">Address prefix.</param>
        internal override void UpdateEditorFromAddressPrefix(AddressPrefix prefix)
        {
            base.UpdateEditorFromAddressPrefix(prefix);

            // Find serial prefix.
            var serialPrefix = this.AddressPrefix as SerialPrefix;
            this._comPort = serialPrefix?.ComPort;
            // A port that is stored but not on this machine is still accepted, with only an info
            // message.
            if (this._comPort.HasValue && !this.PossibleComPorts.Contains(this._comPort.Value))
            {
                this.InfoMessage = SR.ChangeCommsAddresses_PortNotPresent;
            }
            else
            {
                this.InfoMessage = null;
            }

            // Stops the ComPortText writes below from being handled as user edits that would
            // rebuild the prefix.
            this.IgnoreDpChange = true;
            if (this.IsReadOnly)
            {
                this.WarningMessage = null;
                this.InfoMessage = null;
                // Read-only mode clears both messages, overriding the port-not-present info set
                // just above.
                this.ComPortText = serialPrefix != null ? serialPrefix.ComPort.ToString() : null;
            }
            else if (this.IsValid)
            {
                this.ComPortText = serialPrefix != null ? serialPrefix.ComPort.ToString() : null;
                this.WarningMessage = null;
            }
            else
            {
                this.WarningMessage = SR.ChangeCommsAddresses_SerialNotValid;
            }

            this.IgnoreDpChange = false;
        }
        #endregion

        #region Dependency properties...
        /// <summary>
        /// Called when <see cref="ComPortText"/> is changed.
        /// </summary>
        /// <param name="d">Sender.</param>
        /// <param name="e">Event.</param>
        private static void OnComPortTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sep = d as SerialPrefixEditor;
            if (sep != null)
            {
                var text = e.NewValue as string;
                // A null text does nothing, so clearing the box leaves the previous port and
                // prefix in place.
                if (text != null)
                {
                    if (sep.IgnoreDpChange)
                    {
                        return;
                    }

                    SerialPrefixEditor.Logger.Trace(string.Format("COM port text has changed to '{0}'.", text));

                    // Validate that text is between 1 and 255
                    var port = SerialPrefixEditor.GetValidInteger(text);
                    // Port numbers outside 1 to 255, or non-numeric text, give no port and a null
                    // prefix; for example "0" or "300".
                    if (port != null && (port > 0 && port <= 255))
                    {
                        sep._comPort = port;
                    }
                    else
                    {
                        sep._comPort = null;
                    }

                    // Update serial prefix.
                    sep.UpdateSerialPrefix();
                }
            }
        }
        #endregion

        #region Event handlers...
        /// <summary>
        /// Called when com port combobox Loaded.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private void OnComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
            {
                // Find textbox inside combobox. Modify it.
                var textbox = cb.Template.FindName("PART_EditableTextBox", cb) as TextBox;
                if (textbox != null)
                {
                    // Set max length.
                    textbox.MaxLength = 3;
                    // Matches the part text box width from the base class, so serial and Ethernet
                    // editors line up.
                    textbox.Width = TextBoxWidth;

                    // Subscribe to text entered.
                    textbox.PreviewTextInput += OnTextBox_PreviewTextInput;
                    textbox.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    SerialPrefixEditor.Logger.Warn("Failed to find textbox 'PART_EditableTextBox' inside combobox.");
                }

                // Unsubscribes after the first Loaded, so reloading does not add the input handler
                // again.
                cb.Loaded -= this.OnComboBox_Loaded;
            }
        }
        #endregion

        #region Private helper methods...           
        /// <summary>
        /// Finds the available COM ports.
        /// </summary>
        /// <returns>Available COM ports.</returns>
        private static int[] FindComPorts()
        {
            var comPorts = new List<int>();
            try
            {
                // Only names starting with COM are used. The replace is case-sensitive, so a name
                // such as "com3" does not parse and is skipped.
                foreach (var sp in SerialPort.GetPortNames().Where(p => p.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var number = SerialPrefixEditor.GetValidInteger(sp.Replace("COM", string.Empty));
                    if (number != null)
                    {
                        comPorts.Add(number.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to list ports leaves an empty or partial list instead of failing while
                // the type is set up.
                SerialPrefixEditor.Logger.Warn("Failed to find COM ports on PC: " + ex.Message + ".");
            }

            return comPorts.ToArray();
        }

        /// <summary>
        /// Gets a valid integer from string.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <returns>The integer.</returns>
        private static int? GetValidInteger(string text)
        {
            int? val = null;
            int number;
            if (int.TryParse(text, out number))
            {
                val = number;
            }

            return val;
        }
       
        /// <summary>
        /// Updates the serial prefix.
        /// </summary>
        private void UpdateSerialPrefix()
        {
            if (this._comPort != null)
            {
                this.AddressPrefix = new SerialPrefix(this._comPort.Value);
            }
            else
            {
                this.AddressPrefix = null;
            }
        }
        #endregion

        #region Custom APs
        /// <summary>
        /// Automation peer for serial prefix editor.
        /// </summary>
        private class CustomSerialPrefixEditorAutomationPeer : FrameworkElementAutomationPeer
        {
            /// <summary>
            /// Create a new instance.
            /// </summary>
            /// <param name="owner">Owner.</param>
            public CustomSerialPrefixEditorAutomationPeer(Control owner)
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
                return "SerialPrefixEditor";
            }
        }
        #endregion
    }
}
