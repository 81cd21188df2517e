/*
 * Edits a 64-bit SNN value in a WPF dialog that binds to itself. An upper part of 1 (IsBackplane)
 * or 4 (IsEthernetIP) keeps the lower 32 bits as Value. An upper part above 11687 (IsTimeBased)
 * reads as days after StartDate plus milliseconds into that day. The SnnValue setter splits the
 * packed value into Value or SnnDateTime. Their setters call RefreshSnn (SnnDateTime only while
 * time-based), which re-packs the value and raises notifications for SnnValue and SnnValueHex.
 */
using System;
using System.ComponentModel;
using System.Windows;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Dialogs
{
    /// <summary>
    /// Interaction logic for CipSnnEditorDialog.xaml
    /// </summary>
    public partial class CipSnnEditorDialog : Window, INotifyPropertyChanged
    {
        #region Fields
        private static readonly DateTime StartDate = new DateTime(1972, 1, 1);
        private ulong _snnValue;
        private uint _value;
        private bool _isTimeBased;
        private bool _isOriginatorSnn;
        private DateTime _snnDateTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public ulong SnnValue
        {
            get { return _snnValue; }
            set
            {
                // Returning early on an unchanged value keeps the set from re-running the split
                // and the setters it triggers.
                if (_snnValue == value)
                    return;

                _snnValue = value;
                // Splits the value into the upper 32 bits (source) and the lower 32 bits; for
                // example, 0x0000000400000007 gives source 4 and checkValue 7.
                ulong source = _snnValue >> 32;
                uint checkValue = ((uint)_snnValue) & UInt32.MaxValue;

                // Source 1 or 4 stores the low half as Value, whose setter re-packs and notifies.
                // Any other source, including 0, 2 and 3, is treated as a day count.
                if (source == 0x1)
                {
                    Value = checkValue;
                }
                else if (source == 0x4)
                {
                    Value = checkValue;
                }
                else
                {
                    // Example: source 3 with checkValue 60000 gives StartDate plus 3 days and one
                    // minute. RefreshSnn only runs from here while the upper part exceeds 11687.
                    SnnDateTime = StartDate.AddDays(source).AddMilliseconds(checkValue);
                }
            }
        }

        public DateTime SnnDateTime
        {
            get { return _snnDateTime; }
            set
            {
                _snnDateTime = value;
                // Outside time-based mode the date is stored, but the packed value is left as it
                // is.
                if (IsTimeBased)
                    RefreshSnn();
                OnPropertyChanged(nameof(SnnDateTime));
            }
        }

        public string SnnValueHex
        {
            get { return HexUtils.ToHex(_snnValue, 48, 4, '_'); }
        }

        public bool IsOriginatorSnn
        {
            get;
            set;
        }

        public uint Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;

                // While the value is time-based, assigning a number switches to the upper part 4
                // through the IsEthernetIP setter, which re-packs with the current Value.
                if (IsTimeBased)
                {
                    IsEthernetIP = true;
                    OnPropertyChanged(nameof(IsEthernetIP));
                }

                RefreshSnn();
                OnPropertyChanged(nameof(Value));
            }
        }

        public bool IsTimeBased
        {
            get
            {                
                // Time-based is decided purely from the packed value: its upper 32 bits must
                // exceed 11687.
                return SnnValue >> 32 > 11687;
            }
            set
            {
                // Only switching on from another mode acts. It packs today's day count since
                // StartDate into the upper half and the milliseconds since midnight into the lower
                // half. Setting false is ignored.
                if (value == true && !IsTimeBased)
                {
                    DateTime now = DateTime.Now;
                    TimeSpan timeSpan = now.Date - StartDate.Date;
                    SnnValue = ((Convert.ToUInt64(timeSpan.Days) << 32) + Convert.ToUInt64((now - now.Date).TotalMilliseconds));
                }
            }
        }

        public bool IsEthernetIP
        {
            get
            {
                return SnnValue >> 32 == 0x4;
            }
            set
            {
                // Setting true keeps the current Value as the low half; for example, Value 1 gives
                // 0x0000000400000001. Setting false is ignored.
                if (value == true)
                    SnnValue = ((0x4ul << 32) + Value);
            }
        }

        public bool IsBackplane
        {
            get
            {
                return SnnValue >> 32 == 0x1;
            }
            set
            {
                // Uses the same packing with upper part 1; for example, Value 1 gives
                // 0x0000000100000001. Setting false is ignored.
                if (value == true)
                    SnnValue = ((0x1ul << 32) + Value);
            }
        }
        #endregion // Fields

        #region Constructors

        public CipSnnEditorDialog()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;

            // The backing fields are set directly, so no change notifications fire. _snnValue
            // stays 0, and none of the three mode getters reports 0 as its mode.
            this._snnDateTime = DateTime.Now;
            this._value = 1;
            this._isTimeBased = true;

            // Setting itself as the data context lets the XAML bind straight to these properties.
            this.DataContext = this;
        }
        #endregion // Constructors

        #region Private Methods

        private void RefreshSnn()
        {
            // Re-packs according to whichever mode the current packed value already shows. With
            // none of the three modes, _snnValue is unchanged, but the notifications still fire.
            if (IsTimeBased)
            {
                TimeSpan timeSpan = SnnDateTime.Date - StartDate.Date;
                // Example: a date 2 days after StartDate at 00:00:01.500 packs as (2 << 32) +
                // 1500.
                _snnValue = ((Convert.ToUInt64(timeSpan.Days) << 32) + Convert.ToUInt64((SnnDateTime - SnnDateTime.Date).TotalMilliseconds));
            }
            else if (IsEthernetIP)
                _snnValue = ((0x4ul << 32) + Value);
            else if (IsBackplane)
                _snnValue = ((0x1ul << 32) + Value);

            OnPropertyChanged(nameof(SnnValue));
            OnPropertyChanged(nameof(SnnValueHex));
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // Private Methods

        #region Event Handlers

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a dialog shown with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }
        #endregion // Event Handlers
    }
}
