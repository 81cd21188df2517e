/*
 * Extends the base parameter selector with an optional bit choice and a dropdown open flag. The
 * Bit dependency property feeds InternalBit, which writes the bit to the active device. When no
 * device is active, the bit is parked in WaitingBit so that RestoreWaitingParameters can apply it
 * later. Changes to a device set's Bit or selected parameter are copied back into Bit.
 * AllowBitSelection is pushed to every device set both when it changes and when new sets are
 * added, and the dropdown closes whenever a parameter is chosen or the selection is cleared.
 */
#region Using Directives

using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Internal;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

#endregion

namespace FenveZa.Setup.Controls.Parameters
{
    public class ParameterSelectorCombobox : ParameterSelectorBase
    {
        #region Private Fields
        private bool _isDropdownOpen = false;
        /// <summary>
        /// Holds a bit that was set while no device was active; null when nothing is pending.
        /// </summary>
        private int? _waitingBit = null;
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty AllowBitSelectionProperty =
            DependencyProperty.Register(
                nameof(AllowBitSelection),
                typeof(bool),
                typeof(ParameterSelectorCombobox),
                new System.Windows.PropertyMetadata(false, OnAllowBitSelectionChanged));

        /// <summary>
        /// The default of -1 matches what InternalBit reports when there is no active device.
        /// </summary>
        public static readonly DependencyProperty BitProperty =
            DependencyProperty.Register(
                nameof(Bit),
                typeof(int),
                typeof(ParameterSelectorCombobox),
                new System.Windows.PropertyMetadata(-1, OnBitChanged));
        #endregion

        #region Public Properties
        public int Bit
        {
            get { return (int)GetValue(BitProperty); }
            set { SetValue(BitProperty, value); }
        }

        public bool AllowBitSelection
        {
            get { return (bool)GetValue(AllowBitSelectionProperty); }
            set { SetValue(AllowBitSelectionProperty, value); }
        }

        public bool IsDropdownOpen
        {
            get { return _isDropdownOpen; }
            set
            {
                if (value != _isDropdownOpen)
                {
                    _isDropdownOpen = value;
                    OnPropertyChanged(nameof(IsDropdownOpen));
                }
            }
        }
        #endregion

        #region Public XAML Access Properties
        /// <summary>
        /// Reading this clears the stored value, so a pending bit is handed out only once and a
        /// second read returns null.
        /// </summary>
        public int? WaitingBit
        {
            get
            {
                if (_waitingBit.HasValue)
                {
                    var ret = _waitingBit;
                    _waitingBit = null;
                    return ret;
                }
                return null;
            }
            set { _waitingBit = value; }
        }

        /// <summary>
        /// Returns -1 without an active device; HasValue is false only when the active device's own
        /// Bit is null.
        /// </summary>
        public int? InternalBit
        {
            get
            {
                if (ActiveDevice != null)
                {
                    return ActiveDevice.Bit;
                }
                return -1;
            }
            set
            {
                if (ActiveDevice != null)
                {
                    ActiveDevice.Bit = value;
                }
                else
                {
                    // Parked here until RestoreWaitingParameters runs once a device is available.
                    WaitingBit = value;
                }
            }
        }
        #endregion

        #region Constructor
        public ParameterSelectorCombobox()
            : base()
        {
            // Gives sets added later the current AllowBitSelection value;
            // OnAllowBitSelectionChanged covers the sets already present when the flag changes.
            DeviceSet.CollectionChanged += OnDeviceSetCollectionChanged;
        }

        static ParameterSelectorCombobox()
        {
            // Makes WPF look up the default style keyed to this type rather than the base
            // selector's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterSelectorCombobox), new FrameworkPropertyMetadata(typeof(ParameterSelectorCombobox)));
        }
        #endregion

        #region Private Methods
        private void OnDeviceSetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var device in e.NewItems.OfType<SetOfDevices>())
                {
                    device.BitSelectionSupported = AllowBitSelection;
                }
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnSetOfDevicesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SetOfDevices.Bit):
                case nameof(SetOfDevices.SelectedParameter):
                    // Copies the device's bit back into Bit; WPF only calls OnBitChanged when the
                    // value differs, so writing back the same bit does not push it to the device
                    // again.
                    if (InternalBit.HasValue)
                    {
                        Bit = InternalBit.Value;
                    }
                    break;
                default:

                    break;
            }
        }

        protected override void RestoreWaitingParameters()
        {
            base.RestoreWaitingParameters();

            // Reading WaitingBit clears it, so the parked bit is applied at most once.
            int? bit = WaitingBit;
            if (bit != null)
            {
                InternalBit = bit;
            }
        }

        protected override void OnSelectedParameterChanged(IParameter oldParameter, IParameter newParameter)
        {
            base.OnSelectedParameterChanged(oldParameter, newParameter);
            // Closes the dropdown as soon as a parameter is picked.
            IsDropdownOpen = false;
        }

        protected override void OnClearSelection()
        {
            base.OnClearSelection();

            IsDropdownOpen = false;
        }

        static void OnAllowBitSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ParameterSelectorCombobox selector && selector.DeviceSet != null)
            {
                foreach (SetOfDevices device in selector.DeviceSet)
                {
                    device.BitSelectionSupported = (bool)e.NewValue;
                }
            }
        }

        static void OnBitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The type pattern ignores a callback whose sender is not this control or whose new
            // value is not an int.
            if (d is ParameterSelectorCombobox selector && e.NewValue is int newBit)
            {
                selector.InternalBit = newBit;
            }
        }
        #endregion
    }
}
