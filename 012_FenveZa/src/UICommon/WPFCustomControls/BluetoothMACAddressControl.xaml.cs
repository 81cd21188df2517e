/*
 * Provides a WPF control for entering a Bluetooth address as six two-digit hex boxes with
 * read-only colon boxes between them. The boxes are kept in step with two bindable properties: a
 * colon-separated MAC string and the same address as a decimal number string. Typing in a box
 * rebuilds both properties, and setting either property from outside rewrites the boxes through
 * UpdateUI; a static _updatingAddress flag stops these updates from echoing back and forth. A
 * background WMI query fills PairedDevices, and IsPaired tracks whether the current address
 * appears in that list. Commands pair, unpair or wink the device through BluetoothLEUtilities
 * using the numeric address, then refresh the list and notify an open IBluetoothPairingControl
 * window when pairing changes.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.UICommon.WPFCustomControls.BluetoothAddressInput;
using FenveZa.UICommon.WPFCustomControls.BluetoothPairing;
using FenveZa.Utils.AddressFormat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenveZa.UICommon.WPFCustomControls
{
    [ToolboxItem(true)] // the attribute for generic control
    public partial class BluetoothMACAddressControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Checks one typed character; the next pattern lets a paste of one or two hex characters
        /// into a single box.
        /// </summary>
        private static readonly Regex _macSinglePartRegex = new Regex("^[0-9A-Fa-f]$");
        private static readonly Regex _macPartPastedRegex = new Regex("^[0-9A-Fa-f]{1,2}$");
        /// <summary>
        /// Accepts a full address of six two-digit hex groups joined by ':' or '-', e.g.
        /// "00-11-22-AA-BB-CC"; UpdateUI fills the boxes only when this matches.
        /// </summary>
        private static readonly Regex _macAddressRegex = new Regex(@"^([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2})$");
        /// <summary>
        /// Matches twelve hex digits with no separators, the form looked for inside a device ID.
        /// </summary>
        private static readonly Regex _rawMacAddressRegex = new Regex(@"^[0-9A-Fa-f]{12}$");
        /// <summary>
        /// Static, so shared by every instance of the control. It is set while one side of the
        /// address is being written, so property callbacks and box TextChanged handlers do not feed
        /// that change back.
        /// </summary>
        private static bool _updatingAddress;
        /// <summary>
        /// Also static; it keeps a second Pair from starting while one is still awaiting.
        /// </summary>
        private static bool _pairing;

        private const string MACSeparator = ":";
        private const string BluetoothDevsWmiQuery = "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}\"";
        /// <summary>
        /// Equals 2^48 − 1, the largest value six bytes can hold; numeric inputs above it are
        /// ignored.
        /// </summary>
        private const ulong MaxNumericBluetoothAddress = 281474976710655;

        private bool _isPaired;

        /// <summary>
        /// Two-way by default, so a bound source receives the address when the user types it.
        /// </summary>
        public static DependencyProperty BluetoothMACAddressProperty = DependencyProperty.Register(
            "BluetoothMACAddress",
            typeof(string),
            typeof(BluetoothMACAddressControl),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, BluetoothMACAddressPropertyChanged));

        public static DependencyProperty BluetoothNumericAddressProperty = DependencyProperty.Register(
            "BluetoothNumericAddress",
            typeof(string),
            typeof(BluetoothMACAddressControl),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, BluetoothNumericAddressPropertyChanged));

        public event PropertyChangedEventHandler PropertyChanged;

        public string BluetoothMACAddress
        {
            get { return (string)GetValue(BluetoothMACAddressProperty); }
            set { SetValue(BluetoothMACAddressProperty, value); }
        }

        public string BluetoothNumericAddress
        {
            get { return (string)GetValue(BluetoothNumericAddressProperty); }
            set { SetValue(BluetoothNumericAddressProperty, value); }
        }

        /// <summary>
        /// Holds the eleven boxes in display order, with input parts alternating with separators;
        /// OnAddressUpdated and UpdateUI both depend on this order.
        /// </summary>
        public ObservableCollection<TextBox> MacAddressParts { get; } = new ObservableCollection<TextBox>();

        public ObservableCollection<PairedBluetoothDevice> PairedDevices { get; } = new ObservableCollection<PairedBluetoothDevice>();

        public bool IsPaired
        {
            get => _isPaired;
            // Raises PropertyChanged only when the value actually changes.
            set
            {
                if (_isPaired == value)
                {
                    return;
                }

                _isPaired = value;
                OnPropertyChanged(nameof(IsPaired));
            }
        }

        public ICommand PairedDeviceSelectedCommand { get; }

        public ICommand PairCommand { get; }

        public ICommand UnpairCommand { get; }

        public ICommand WinkCommand { get; }

        public BluetoothMACAddressControl()
        {
            // The commands are assigned before InitializeComponent; as get-only properties they
            // raise no change notification later.
            PairedDeviceSelectedCommand = new Common.Utils.MVVM.Commands.DelegateCommand<PairedBluetoothDevice>(OnPairedDeviceSelected);
            PairCommand = new Common.Utils.MVVM.Commands.DelegateCommand(Pair);
            UnpairCommand = new Common.Utils.MVVM.Commands.DelegateCommand(Unpair);
            WinkCommand = new Common.Utils.MVVM.Commands.DelegateCommand(Wink);

            InitializeComponent();

            // Runs after InitializeComponent so that text measuring uses the font settings already
            // applied to the control.
            InitialiseSubComponents();
        }

        private void InitialiseSubComponents()
        {
            char textMeasureChar = GetTextMeasureChar();

            // Builds six input parts with a separator after each of the first five, giving eleven
            // boxes in total.
            for (int i = 0; i < 6; ++i)
            {
                MacAddressParts.Add(new MacAddressInputPart(this, textMeasureChar));

                if (i != 5) // Don't add a trailing separator
                {
                    MacAddressParts.Add(new MacAddressSeparator());
                }
            }

            PopulatePairedBluetoothDevices();
        }

        private void PopulatePairedBluetoothDevices()
        {
            // Captured on the calling thread before Task.Run, because inside the pool thread
            // Current is not the UI context.
            var cnt = SynchronizationContext.Current;

            Task.Run(() =>
            {
                List<PairedBluetoothDevice> list = new List<PairedBluetoothDevice>();

                // Get list of paired bluetooth devices by querying the
                // Windows management instrumentation class for the specific
                // class type (the ClassGuid in the query).
                //	
                ManagementObjectSearcher searchObject = new ManagementObjectSearcher(BluetoothDevsWmiQuery);

                // Each entry whose DeviceID yields a twelve-digit hex part becomes a
                // PairedBluetoothDevice; other entries are skipped, and a missing Name becomes
                // "Unnamed Device".
                foreach(ManagementObject mgmtObject in searchObject.Get())
                {
                    var deviceID = mgmtObject["DeviceID"]?.ToString();

                    if (deviceID != null && ParseBLEDeviceID(deviceID, out var macAddress))
                    {
                        string name = mgmtObject["Name"]?.ToString() ?? "Unnamed Device";

                        list.Add(new PairedBluetoothDevice(name, deviceID, macAddress));
                    }
                }

                // Because this call will update the UI, it needs to go back to the UI
                // thread. It's possible the context might be null (if calling from 
                // a mocking environment). In that case just call the action directly.
                if (cnt != null)
                {
                    cnt.Post(_ =>
                    {
                        PopulatePairedDevices();
                    },
                    null);
                }
                else
                {
                    PopulatePairedDevices();
                }

                // A local function, so the same update can run either posted to the UI context or
                // inline. It replaces the whole list and then recomputes IsPaired.
                void PopulatePairedDevices()
                {
                    PairedDevices.Clear();

                    foreach (var result in list)
                    {
                        PairedDevices.Add(result);
                    }

                    // Device addresses are upper-cased before comparing, while BluetoothMACAddress
                    // is compared exactly as stored.
                    IsPaired = PairedDevices.Any(dev => dev.MacAddress.ToUpper() == BluetoothMACAddress);
                }
            });
        }

        /// <summary>
        /// Called by an input part whenever its text changes. It concatenates all eleven boxes in
        /// order, padding input parts to two digits and keeping separators unchanged: boxes "1",
        /// "A2", "3", "4", "5", "6" give "01:A2:03:04:05:06", and an empty box becomes "00".
        /// </summary>
        private void OnAddressUpdated()
        {
            // Set first so the property callbacks triggered below do not rewrite the boxes being
            // typed in.
            _updatingAddress = true;

            var builder = new StringBuilder();

            foreach (TextBox part in MacAddressParts)
            {
                builder.Append(part.Text == MACSeparator ? part.Text : part.Text.PadLeft(2, '0'));
            }

            BluetoothMACAddress = builder.ToString();
            BluetoothNumericAddress = MacAddressFormat.MacAddressToULong(BluetoothMACAddress).ToString();

            _updatingAddress = false;
        }

        /// <summary>
        /// Looks for a backslash-separated part starting with "DEV", splits it on '_' and takes the
        /// first twelve-hex-digit piece. For example, a part "DEV_001122AABBCC" gives
        /// "001122AABBCC", which becomes "00:11:22:AA:BB:CC". Returns false with a null address
        /// when no such piece exists.
        /// </summary>
        private bool ParseBLEDeviceID(string deviceID, out string macAddress)
        {
            string parsedMacAddress = null;

            foreach (string part in deviceID.Split('\\'))
            {
                if (part.StartsWith("DEV"))
                {
                    string[] components = part.Split('_');

                    // A part with no underscore is never searched.
                    if (components.Length > 1)
                    {
                        foreach (string macAddressCandidate in components)
                        {
                            if (_rawMacAddressRegex.IsMatch(macAddressCandidate))
                            {
                                parsedMacAddress = macAddressCandidate;
                                break;
                            }
                        }
                    }

                    // Stops at the first DEV part that yields a candidate.
                    if (parsedMacAddress != null)
                    {
                        break;
                    }
                }
            }

            if (parsedMacAddress != null)
            {
                // Cuts the twelve digits into six two-character pieces and joins them with colons.
                macAddress = string.Join(MACSeparator, Enumerable.Range(0, 6).Select(i => parsedMacAddress.Substring(i * 2, 2)).ToArray());
            }
            else
            {
                macAddress = parsedMacAddress;
            }

            return macAddress != null;
        }

        private void OnPairedDeviceSelected(PairedBluetoothDevice device)
        {
            // Setting the property runs BluetoothMACAddressPropertyChanged, which fills the boxes
            // and updates the numeric address and IsPaired.
            BluetoothMACAddress = device.MacAddress;
        }

        private void Unpair()
        {
            // Does nothing when the numeric address does not parse.
            if (ulong.TryParse(BluetoothNumericAddress, out var numericAddress))
            {
                T_UNPAIR_STATUS status = BluetoothLEUtilities.UnPair(numericAddress);

                // The list is refreshed after both UNPAIR_DONE and UNPAIR_FAILED, but the editor
                // window is notified only after UNPAIR_DONE; any other status changes nothing.
                if ((status == T_UNPAIR_STATUS.UNPAIR_DONE) || (status == T_UNPAIR_STATUS.UNPAIR_FAILED))
                {
                    UpdatePairedBluetoothDevices();

                    if (status != T_UNPAIR_STATUS.UNPAIR_FAILED)
                    {
                        OnBluetoothDevicePairingChanged(false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs from a command, so it is async void. Any await leaves the UI free, which is why the
        /// static _pairing flag is needed to refuse re-entry.
        /// </summary>
        private async void Pair()
        {
            if (!_pairing)
            {
                _pairing = true;

                if (ulong.TryParse(BluetoothNumericAddress, out var numericAddress))
                {
                    // The PIN handler is attached only for the length of this pairing attempt. The
                    // later -= with a new delegate still removes it, because delegates with the
                    // same target and method compare equal.
                    BluetoothLEUtilities.EnterPairingPin += new BluetoothLEUtilities.PinHandler(EnterPinDelegate);

                    T_PAIR_STATUS status = await BluetoothLEUtilities.Pair(numericAddress);

                    BluetoothLEUtilities.EnterPairingPin -= new BluetoothLEUtilities.PinHandler(EnterPinDelegate);

                    // PAIR_DONE_BUT_SAVE_PROBLEM refreshes the list but does not notify the editor
                    // window.
                    if ((status == T_PAIR_STATUS.PAIR_DONE) || (status == T_PAIR_STATUS.PAIR_DONE_BUT_SAVE_PROBLEM))
                    {
                        UpdatePairedBluetoothDevices();

                        if (status == T_PAIR_STATUS.PAIR_DONE)
                        {
                            OnBluetoothDevicePairingChanged(true);
                        }
                    }
                }

                // Also reached when the address does not parse, so the flag is cleared in that
                // case.
                _pairing = false;
            }
        }

        /// <summary>
        /// Winks the virtual LED on the paired device.
        /// </summary>
        private void Wink()
        {
            // Zero and unparsable values skip the call, and any exception from Wink is swallowed,
            // so a failed wink leaves the control unchanged.
            if (ulong.TryParse(BluetoothNumericAddress, out var numericAddress)
                && numericAddress > 0)
            {
                try
                {
                    BluetoothLEUtilities.Wink(numericAddress);
                }
                catch
                {
                    // Do nothing.
                }   
            }
        }

        private void UpdatePairedBluetoothDevices()
        {
            // PopulatePairedBluetoothDevices returns once its background task has started, so the
            // next line uses the list as it is now; the task recomputes IsPaired itself when the
            // new list arrives.
            PopulatePairedBluetoothDevices();
            IsPaired = PairedDevices.Any(dev => dev.MacAddress.ToUpper() == BluetoothMACAddress);
        }

        private static void BluetoothMACAddressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BluetoothMACAddressControl bmaCtrl)
            {
                // When the flag is already set, the change came from typing or from the numeric
                // callback, and those paths handle the boxes and numeric address themselves.
                if (!_updatingAddress)
                {
                    _updatingAddress = true;

                    UpdateUI(bmaCtrl);
                    bmaCtrl.BluetoothNumericAddress = MacAddressFormat.MacAddressToULong(bmaCtrl.BluetoothMACAddress).ToString();

                    _updatingAddress = false;
                }

                // Runs whether or not the flag was set, so IsPaired follows every address change.
                bmaCtrl.IsPaired = bmaCtrl.PairedDevices.Any(dev => dev.MacAddress.ToUpper() == bmaCtrl.BluetoothMACAddress);
            }
        }

        private static void BluetoothNumericAddressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!_updatingAddress)
            {
                _updatingAddress = true;

                // Non-numeric, null or too-large values leave the MAC address and boxes unchanged.
                if (ulong.TryParse(e.NewValue as string, out var numericAddress)
                    && numericAddress <= MaxNumericBluetoothAddress)
                {
                    if (d is BluetoothMACAddressControl bmaControl)
                    {
                        // This re-enters BluetoothMACAddressPropertyChanged. That callback skips
                        // its own box update because the flag is set, but it still recomputes
                        // IsPaired. That is why UpdateUI is called explicitly next.
                        bmaControl.BluetoothMACAddress = MacAddressFormat.ULongToMacAddress(numericAddress);
                        UpdateUI(bmaControl);
                    }
                }

                _updatingAddress = false;
            }
        }

        private static void UpdateUI(BluetoothMACAddressControl bmaControl)
        {
            string macAddress = bmaControl.BluetoothMACAddress;

            if (macAddress != null && _macAddressRegex.IsMatch(macAddress))
            {
                string[] addressComponents = macAddress.Split(':', '-');
                // Separators are filtered out so that index i maps to the i-th hex group. Setting
                // Text fires each part's OnTextChanged, which both callers suppress by setting the
                // flag first.
                TextBox[] macAddressParts = bmaControl.MacAddressParts.Where(p => p is MacAddressInputPart).ToArray();

                for (int i = 0; i < 6; ++i)
                {
                    macAddressParts[i].Text = addressComponents[i];
                }
            }
        }

        /// <summary>
        /// Shows a modal pairing dialog owned by the editor window or the main window. It returns
        /// the entered PIN, or an empty string when the dialog is cancelled or the PIN is blank.
        /// </summary>
        private string EnterPinDelegate(object sender, PinRequestEventArgs args)
        {
            var pin = string.Empty;

            // If it's being paired via the comms address editor, use that editor as the owner.
            Window commsAddressEditor = GetCommsAddressEditorView() ?? Application.Current.MainWindow;

            var dlg = new BluetoothPairingDialog(BluetoothMACAddress, false) { Owner = commsAddressEditor };
            if ((dlg.ShowDialog() == true) && !string.IsNullOrWhiteSpace(dlg.Pin))
            {
                pin = dlg.Pin;
            }

            return pin;
        }

        /// <summary>
        /// Measures each of A–F in the control's current font and returns the widest. Each input
        /// part can then size itself to fit two of its widest possible characters. On a tie, the
        /// earlier letter is kept because only a strictly greater width replaces it.
        /// </summary>
        private char GetTextMeasureChar()
        {
            var testedChars = "ABCDEF";
            char largestChar = 'A';
            double currentLargestChar = 0;

            foreach (var charitr in testedChars)
            {
                var formattedText = new FormattedText(
                    $"{charitr}",
                    CultureInfo.CurrentUICulture,
                    this.FlowDirection,
                    new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                    this.FontSize,
                    this.Foreground,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);

                if (formattedText.Width > currentLargestChar)
                {
                    currentLargestChar = formattedText.Width;
                    largestChar = charitr;
                }
            }

            return largestChar;
        }


        private void OnBluetoothDevicePairingChanged(bool paired)
        {
            if (GetCommsAddressEditorView() is IBluetoothPairingControl editor)
            {
                editor.OnPairingChanged(BluetoothMACAddress, BluetoothNumericAddress, paired);
            }
        }

        private Window GetCommsAddressEditorView() 
            => Application.Current.Windows.OfType<IBluetoothPairingControl>().FirstOrDefault() as Window;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// One hex box that holds at most two characters and reports every text change to its
        /// parent control.
        /// </summary>
        private class MacAddressInputPart : TextBox
        {
            private const int MaxTxtLength = 2;

            private BluetoothMACAddressControl _parent;
            private char _textMeasureChar;

            internal MacAddressInputPart(BluetoothMACAddressControl parent, char measureChar)
            {
                _parent = parent;
                _textMeasureChar = measureChar;

                MinHeight = 16;
                MinWidth = 16;
                Margin = new Thickness(1);
                TextAlignment = TextAlignment.Center;
                BorderThickness = new Thickness(0);
                FontSize = 13;
                // Lowercase input is shown and stored as uppercase, which keeps the built address
                // uppercase.
                CharacterCasing = CharacterCasing.Upper;

                DataObject.AddPastingHandler(this, OnPaste);
            }

           
            /// <summary>
            /// For example, with "A" in the box and nothing selected, pasting "BC" gives 1 − 0 + 2
            /// = 3, so the paste is cancelled. If "A" is selected first, the sum is 1 − 1 + 2 = 2,
            /// so the paste passes when it is hex.
            /// </summary>
            private void OnPaste(object sender, DataObjectPastingEventArgs e)
            {
                if (e.DataObject.GetDataPresent(DataFormats.Text, true))
                {
                    if (e.SourceDataObject.GetData(DataFormats.Text) is string text)
                    {
                        // A paste is accepted only if it is one or two hex characters that fit in the box.
                        if (Text.Length - SelectionLength + text.Length > MaxTxtLength || !_macPartPastedRegex.IsMatch(text))
                        {
                            e.CancelCommand();
                        }
                    }
                }
            }

            protected override void OnPreviewTextInput(TextCompositionEventArgs e)
            {
                if (e.Text.Length > 0)
                {
                    // Marking the input handled drops the character. Typing is refused when the
                    // box already holds two characters and nothing is selected, or when the
                    // character is not a hex digit. When text is selected, the typed digit
                    // replaces the selection.
                    if ((SelectedText.Length == 0 && Text.Length == MaxTxtLength) || !_macSinglePartRegex.IsMatch(e.Text))
                    {
                        e.Handled = true;
                    }
                }

                base.OnPreviewTextInput(e);
            }

            protected override void OnTextChanged(TextChangedEventArgs e)
            {
                base.OnTextChanged(e);

                // Skipped while UpdateUI writes the boxes, so a programmatic fill does not rebuild
                // the address six times.
                if (!_updatingAddress)
                {
                    _parent.OnAddressUpdated();
                }
            }

            protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    // When tabbing into the UI, it initially selects the control after the control with focus instead
                    // of the first editable control.
                    SelectAll();
                }

                base.OnGotKeyboardFocus(e);
            }

            public override void OnApplyTemplate()
            {
                var formattedText = new FormattedText(
                    $"{_textMeasureChar}{_textMeasureChar}",
                    CultureInfo.CurrentUICulture,
                    this.FlowDirection,
                    new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                    this.FontSize,
                    this.Foreground,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);

                // Every box gets the same width, two measure characters plus 4, whatever it
                // currently holds. The measure character was chosen using the parent's font, while
                // this width uses the part's own font.
                Width = formattedText.Width + 4; // Take borders into account.

                base.OnApplyTemplate();
            }
        }

        private class MacAddressSeparator : TextBox
        {
            internal MacAddressSeparator()
            {
                MinHeight = 16;
                MinWidth = 4;
                TextAlignment = TextAlignment.Center;
                BorderThickness = new Thickness(0);
                Text = MACSeparator;
                // Not a tab stop and read-only, so Tab moves only between hex boxes and the colon
                // cannot be edited.
                IsTabStop = false;
                IsReadOnly = true;
                FontSize = 13;
            }
        }
    }
}
