/*
 * Collects a name for a custom motor in a modal dialog centred on the main window, with the text
 * box pre-filled from the manufacturer passed in. On every edit, the trimmed text is compared
 * case-insensitively, as a whole string, against the Manufacturer of each existing custom motor of
 * a compatible type. A match raises ShowCustomMotorOverwriteWarning, which also makes the window
 * taller. Accept or Return submits a non-empty name through CustomMotorName with DialogResult
 * true, and Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.DeviceSupport;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomMotorEntryDialog.xaml
    /// </summary>
    public partial class CustomMotorEntryDialog : INotifyPropertyChanged
    {
        public string CustomMotorName { get; private set; }

        string DefaultText;
        TextBox _textBox;

        bool _showCustomMotorOverwriteWarning;
        public bool ShowCustomMotorOverwriteWarning
        {
            get
            {
                return _showCustomMotorOverwriteWarning;
            }
            private set
            {
                // SetField raises PropertyChanged only when the value changes, but the height is
                // reassigned on every set.
                SetField(ref _showCustomMotorOverwriteWarning, value);
                Height = _showCustomMotorOverwriteWarning ? 189 : 148;
            }
        }
        /// <summary>
        /// This is a deferred query, so it reads the provider's motor list again on each
        /// enumeration in TextBox_TextChanged.
        /// </summary>
        IEnumerable<IMotor> AllCustomMotors = DeviceSupportProvider.MechanicalDeviceProvider.AllMotors.Where(m => m.IsCustom);
        public CustomMotorEntryDialog(string motorManufacturer, MechanicalDeviceType motorType)
        {
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DefaultText = motorManufacturer;
            // This runs before InitializeComponent, so the filter is in place before any
            // TextChanged event can enumerate the list.
            FilterCustomMotorList(motorType);
            InitializeComponent();
        }



        /// <summary>
        /// Lead screw and linear actuator motors count as interchangeable; for example,
        /// LeadScrewMotor keeps both those types, while any other type X gives additionalMotorType
        /// X, keeping only X.
        /// </summary>
        private void FilterCustomMotorList(MechanicalDeviceType selectedMotorType)
        {
            MechanicalDeviceType additionalMotorType = selectedMotorType == MechanicalDeviceType.LeadScrewMotor ?  MechanicalDeviceType.LinearActuatorMotor : MechanicalDeviceType.None;
            if (additionalMotorType == MechanicalDeviceType.None)
                additionalMotorType = selectedMotorType == MechanicalDeviceType.LinearActuatorMotor ? MechanicalDeviceType.LeadScrewMotor : selectedMotorType;
            AllCustomMotors = AllCustomMotors.Where(m => m.Type == selectedMotorType || m.Type == additionalMotorType);
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // When the value is unchanged, it returns false without notifying.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region Dialog Events

        private string SanitiseInput(string input)
        {
            return input.Trim();
        }

        private void SubmitInput(string nameToSubmit)
        {
            // An empty name leaves the dialog open, so Return on whitespace-only text does nothing
            // after trimming.
            if (String.IsNullOrEmpty(nameToSubmit)) return;
            CustomMotorName = nameToSubmit;
            DialogResult = true;
            Close();
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
            {
                _textBox = tb;
                if (String.IsNullOrEmpty(DefaultText))
                    _textBox.Text = String.Empty;
                else _textBox.Text = DefaultText;
                _textBox.Focus();
                // This puts the caret after the pre-filled text with nothing selected, so typing
                // appends rather than replaces.
                _textBox.SelectionStart = _textBox.Text.Length;
                _textBox.SelectionLength = 0;
            }
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            // This relies on TextBox_Loaded having stored _textBox.
            SubmitInput(_textBox.Text);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if(sender is TextBox tb)
            {
                if (string.IsNullOrEmpty(tb.Text))
                {
                    ShowCustomMotorOverwriteWarning = false;
                    return;
                }
                var inputText = SanitiseInput(tb.Text);
                try
                {
                    // Escaping plus the ^ and $ anchors makes this an exact, case-insensitive
                    // equality test, e.g. "acme" matches "ACME" but not "ACME Motors".
                    var regex = new Regex(String.Format("^{0}$", Regex.Escape(inputText)), RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(2.5));
                    foreach (var m in AllCustomMotors)
                        if (regex.Match(m.Manufacturer).Success)
                        {
                            ShowCustomMotorOverwriteWarning = true;
                            return;
                        }
                }
                catch (RegexMatchTimeoutException) { }
            }

            ShowCustomMotorOverwriteWarning = false;
        }

        private  void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(sender is TextBox tb)
            {
                if (e.Key.Equals(Key.Return))
                {
                    SubmitInput(SanitiseInput(tb.Text));
                }
            }
        }
        #endregion
    }
}
