/*
 * Displays a trip panel for an EtherCAT drive and decides when that panel is visible. Change
 * callbacks on Drive, ErrorRegister and ErrorHistory1 move event subscriptions from the old object
 * to the new one. Each of those events leads to SetVisibility, and for the two error objects also
 * to a TripTitle notification. TripTitle looks up the low 16 bits of the ErrorHistory1 value in a
 * fixed table of display texts. A reset command resets the drive and then the option device.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.Parameters.Values;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Common.Devices;
using FenveZa.Setup.Controls.Devices.Properties;

namespace FenveZa.Setup.Controls.Devices.EtherCAT
{
    using ObjectViewer;

    public class EtherCATErrorControl : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ErrorHistory1Property =
            DependencyProperty.Register(nameof(ErrorHistory1), typeof(ObjectBase), typeof(EtherCATErrorControl), new PropertyMetadata(null, OnErrorHistory1Changed));

        public static readonly DependencyProperty ErrorRegisterProperty =
            DependencyProperty.Register(nameof(ErrorRegister), typeof(ObjectBase), typeof(EtherCATErrorControl), new PropertyMetadata(null, OnErrorRegisterChanged));

        public static readonly DependencyProperty DriveProperty =
            DependencyProperty.Register(nameof(Drive), typeof(IDevice), typeof(EtherCATErrorControl), new PropertyMetadata(null, OnDriveChanged));

        /// <summary>
        /// Unlike the other three properties, this one has no change callback. It is read only when
        /// the reset command runs and plays no part in visibility.
        /// </summary>
        public static readonly DependencyProperty EtherCATOptionProperty =
            DependencyProperty.Register(nameof(EtherCATOption), typeof(IDevice), typeof(EtherCATErrorControl), new PropertyMetadata(null));

        /// <summary>
        /// Fixed table from a 16-bit trip code to its display text, built once when the type
        /// initializes. Some texts are composed with string.Format from a template and a detail
        /// string. The slot entries come in threes for each slot index from 1 to 4: the template
        /// picks the case and the number fills in the slot. A code not listed here has no title.
        /// </summary>
        private static IDictionary<ushort, string> TripCodes { get; } = new Dictionary<ushort, string>()
        {
            [0x0000] = EtherCATTripCodes.NoError,
            [0xFF01] = EtherCATTripCodes.GenericTripError,
            [0xFF02] = EtherCATTripCodes.GenericNonTripError,
            [0x2340] = EtherCATTripCodes.DeviceOutputCurrent,
            [0x3130] = EtherCATTripCodes.PhaseFailure,
            [0x2230] = EtherCATTripCodes.ShortCircuitEarthLeakage,
            [0x3210] = EtherCATTripCodes.DcLinkOverVoltage,
            [0x3230] = EtherCATTripCodes.LoadError,
            [0x4310] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempInverterBrake),
            [0x4311] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempPower),
            [0x4312] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempControl),
            [0x4313] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempThermistor),
            [0x4314] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempDcBus),
            [0x4315] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempBrake),
            [0x431F] = string.Format(EtherCATTripCodes.ExcessTemp, EtherCATTripCodes.ExTempOverTemp),
            [0x5112] = EtherCATTripCodes.SupplyLowVoltage,

            [0x5200] = string.Format(EtherCATTripCodes.SlotHF, 1),
            [0x5201] = string.Format(EtherCATTripCodes.SlotNotFitted, 1),
            [0x5202] = string.Format(EtherCATTripCodes.SlotDifferent, 1),
            [0x5203] = string.Format(EtherCATTripCodes.SlotHF, 2),
            [0x5204] = string.Format(EtherCATTripCodes.SlotNotFitted, 2),
            [0x5205] = string.Format(EtherCATTripCodes.SlotDifferent, 2),
            [0x5206] = string.Format(EtherCATTripCodes.SlotHF, 3),
            [0x5207] = string.Format(EtherCATTripCodes.SlotNotFitted, 3),
            [0x5208] = string.Format(EtherCATTripCodes.SlotDifferent, 3),
            [0x5209] = string.Format(EtherCATTripCodes.SlotHF, 4),
            [0x520A] = string.Format(EtherCATTripCodes.SlotNotFitted, 4),
            [0x520B] = string.Format(EtherCATTripCodes.SlotDifferent, 4),
            [0x520C] = EtherCATTripCodes.NoPowerBoard,

            [0x5400] = EtherCATTripCodes.PowerSection,
            [0x5430] = EtherCATTripCodes.InputStages,
            [0x5440] = EtherCATTripCodes.Contacts,
            [0x5510] = EtherCATTripCodes.SubArrRAMAllocation,
            [0x5530] = EtherCATTripCodes.DataStorageNV,

            [0x6010] = EtherCATTripCodes.SwReset,

            [0x6320] = EtherCATTripCodes.ParamError,

            [0x7112] = EtherCATTripCodes.BrakeChopper,
            [0x7113] = EtherCATTripCodes.CircuitBreakChopper,
            [0x7120] = EtherCATTripCodes.Motor,
            [0x7122] = EtherCATTripCodes.MotorError,
            [0x7300] = EtherCATTripCodes.Sensor,
            [0x7310] = EtherCATTripCodes.Speed,
            [0x7500] = EtherCATTripCodes.Communication,

            [0x7600] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardSlot),
            [0x7601] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardProduct),
            [0x7603] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardUserProg),
            [0x7604] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardBusy),
            [0x7605] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardDataExists),
            [0x7606] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardOpt),
            [0x7607] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardRO),
            [0x7608] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardError),
            [0x7609] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardNoData),
            [0x760A] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardFull),
            [0x760B] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardFileErr),
            [0x760C] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardRating),
            [0x760D] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardFileData),
            [0x760E] = string.Format(EtherCATTripCodes.CardTrip, EtherCATTripCodes.CardDeriv),
            [0x8101] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsPdoErr),
            [0x8102] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsSyncTaskOverrun),
            [0x8103] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsSyncPdoStop),
            [0x8104] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsPreCritTaskOverrun),
            [0x8606] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsSM2Loss),
            [0x8607] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsSM2Timeout),
            [0x8608] = string.Format(EtherCATTripCodes.CommsTrip, EtherCATTripCodes.CommsUserProfileDisabled)
        };

        public IDevice EtherCATOption
        {
            get { return (IDevice)GetValue(EtherCATOptionProperty); }
            set { SetValue(EtherCATOptionProperty, value); }
        }

        public IDevice Drive
        {
            get { return (IDevice)GetValue(DriveProperty); }
            set { SetValue(DriveProperty, value); }
        }

        public ObjectBase ErrorHistory1
        {
            get { return (ObjectBase)GetValue(ErrorHistory1Property); }
            set { SetValue(ErrorHistory1Property, value); }
        }

        public ObjectBase ErrorRegister
        {
            get { return (ObjectBase)GetValue(ErrorRegisterProperty); }
            set { SetValue(ErrorRegisterProperty, value); }
        }

        /// <summary>
        /// Takes only the low 16 bits of the history value, so a value of 0x00015200 gives key
        /// 0x5200 and the slot text formatted with 1. A null history object and a code missing from
        /// the table both yield an empty string rather than an exception. Because the value is
        /// computed, bindings see a change only through the explicit OnPropertyChanged calls below.
        /// </summary>
        public string TripTitle
        {
            get
            {
                if (ErrorHistory1 == null) return string.Empty;
                ushort trip = (ushort)(ErrorHistory1.Value.AsUInt & 0xFFFF);
                return TripCodes.TryGetValue(trip, out var ret) ? ret : string.Empty;
            }
        }

        /// <summary>
        /// Created once in the constructor and never replaced, so bindings can read it without
        /// change notification.
        /// </summary>
        public ICommand ResetRestartCommand { get; }

        public EtherCATErrorControl()
        {
            ResetRestartCommand = new DelegateCommand(OnResetAndRestart);
        }

        /// <summary>
        /// Resets the drive first and then the option device. Either call is skipped when its
        /// property is unset, so the command does nothing if both are null.
        /// </summary>
        private void OnResetAndRestart()
        {
            Drive?.Reset();
            EtherCATOption?.Reset();
        }

        static EtherCATErrorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EtherCATErrorControl),
                new FrameworkPropertyMetadata(typeof(EtherCATErrorControl)));
        }

        /// <summary>
        /// Static callbacks required by the dependency property system. Each forwards the old and
        /// new values to the instance method of the same name, and the pattern check ignores any
        /// other object type.
        /// </summary>
        private static void OnErrorHistory1Changed(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is EtherCATErrorControl c)
            {
                c.OnErrorHistory1Changed(
                    e.OldValue as ObjectBase,
                    e.NewValue as ObjectBase);
            }
        }

        private static void OnErrorRegisterChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is EtherCATErrorControl c)
            {
                c.OnErrorRegisterChanged(
                    e.OldValue as ObjectBase,
                    e.NewValue as ObjectBase);
            }
        }

        private static void OnDriveChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is EtherCATErrorControl c)
            {
                c.OnDriveChanged(
                    e.OldValue as IDevice,
                    e.NewValue as IDevice);
            }
        }

        /// <summary>
        /// Moves the online-state subscription from the old drive to the new one, so only the
        /// current drive can trigger visibility updates. Visibility is recomputed only when a new
        /// drive is set; clearing the property just unsubscribes.
        /// </summary>
        private void OnDriveChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                oldDevice.OnlineStateChanged -= OnOnlineStateChanged;
            }
            if (newDevice != null)
            {
                newDevice.OnlineStateChanged += OnOnlineStateChanged;
                SetVisibility();
            }
        }

        /// <summary>
        /// Any online-state change re-evaluates visibility. The state argument goes unused because
        /// SetVisibility reads Drive.OnlineState directly.
        /// </summary>
        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            SetVisibility();
        }

        /// <summary>
        /// Rewires PropertyChanged from the old history object to the new one. Visibility and the
        /// trip title are refreshed only when a new object is present.
        /// </summary>
        private void OnErrorHistory1Changed(ObjectBase oldError, ObjectBase newError)
        {
            if (oldError != null)
            {
                oldError.PropertyChanged -= OnErrorHistoryPropertyChanged;
            }

            if (newError != null)
            {
                newError.PropertyChanged += OnErrorHistoryPropertyChanged;
                SetVisibility();
                OnPropertyChanged(nameof(TripTitle));
            }
        }

        /// <summary>
        /// The error register uses the same handler as the history object, so a change on either
        /// one runs the same visibility and title refresh.
        /// </summary>
        private void OnErrorRegisterChanged(ObjectBase oldError, ObjectBase newError)
        {
            if (oldError != null)
            {
                oldError.PropertyChanged -= OnErrorHistoryPropertyChanged;
            }

            if (newError != null)
            {
                newError.PropertyChanged += OnErrorHistoryPropertyChanged;
                SetVisibility();
                OnPropertyChanged(nameof(TripTitle));
            }
        }

        /// <summary>
        /// Reacts only to Value, Status and ShowItem changes. Any other property name is ignored,
        /// so unrelated notifications do not rerun the check.
        /// </summary>
        private void OnErrorHistoryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ObjectBase.Value) || e.PropertyName == nameof(ObjectBase.Status) ||
                e.PropertyName == nameof(ObjectBase.ShowItem))
            {
                SetVisibility();
                OnPropertyChanged(nameof(TripTitle));
            }
        }

        /// <summary>
        /// Visible only when all three conditions hold: the drive is online, the error register's
        /// value differs from zero, and the ErrorHistory1 status is Ok. A null drive fails the
        /// first test, so the control collapses. Collapsed, unlike Hidden, also removes the panel's
        /// layout space.
        /// </summary>
        private void SetVisibility()
        {
            var setVisibility = Drive?.OnlineState == OnlineState.Online &&
                                (ErrorRegister?.Value != (PValue)decimal.Zero && ErrorHistory1?.Status == ItemStatus.Ok)
                ? Visibility.Visible
                : Visibility.Collapsed;

            Visibility = setVisibility;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Equality-gated setter. An equal value returns false and raises nothing. Otherwise the
        /// field is written before the event, so handlers see the new value.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
