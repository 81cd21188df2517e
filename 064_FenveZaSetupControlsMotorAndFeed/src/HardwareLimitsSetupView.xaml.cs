/*
 * Shows the hardware limit switch setup and keeps three derived values in step with the device's
 * stop-related parameters. On a device change it detaches from the old parameters, fetches the
 * limit switch, stop mode, S-ramp and deceleration selector parameters, and subscribes to
 * StopMode, DecelerationRateSelected and LimitSwitchStopMode. Changes to these parameters update
 * StopModeConfigured (stop mode differs from its default), SelectedDecelRate (which DecelRateN
 * parameter applies) and the ShowRampInformation notification. SetMonitoring acts on whatever the
 * properties currently hold, so detaching has to happen before the properties are replaced.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Interaction logic for HardwareLimitsSetupView.xaml
    /// </summary>
    public partial class HardwareLimitsSetupView : DeviceControlBase
    {
        #region Properties

        /// <summary>
        /// Each parameter property notifies only when the reference changes, so assigning the same
        /// parameter object again raises nothing.
        /// </summary>
        private FenveZa.Parameters.IParameter _forwardLimitSwitch;

        public FenveZa.Parameters.IParameter ForwardLimitSwitch
        {
            get => _forwardLimitSwitch;
            set
            {
                if (Equals(value, _forwardLimitSwitch)) return;

                _forwardLimitSwitch = value;
                OnPropertyChanged(nameof(ForwardLimitSwitch));
            }
        }

        private FenveZa.Parameters.IParameter _reverseLimitSwitch;

        public FenveZa.Parameters.IParameter ReverseLimitSwitch
        {
            get => _reverseLimitSwitch;
            set
            {
                if (Equals(value, _reverseLimitSwitch)) return;

                _reverseLimitSwitch = value;
                OnPropertyChanged(nameof(ReverseLimitSwitch));
            }
        }

        private FenveZa.Parameters.IParameter _limitSwitchStopMode;
        private FenveZa.Parameters.IParameter _stopMode;
        private FenveZa.Parameters.IParameter _decelerationRateSelected;
        private FenveZa.Parameters.IParameter _selectedDecelRate;
        private FenveZa.Parameters.IParameter _sRampPercentage;
        /// <summary>
        /// True when the StopMode value differs from its default; recomputed by
        /// CheckStopModeConfigured.
        /// </summary>
        private bool _stopModeConfigured;

        /// <summary>
        /// A non-null value recomputes StopModeConfigured before the notification. Assigning null
        /// leaves StopModeConfigured at its previous value.
        /// </summary>
        public FenveZa.Parameters.IParameter StopMode
        {
            get => _stopMode;
            set
            {
                if (Equals(value, _stopMode))
                    return;

                _stopMode = value;
                if (_stopMode != null)
                { CheckStopModeConfigured(); }

                OnPropertyChanged(nameof(StopMode));
            }
        }

        public FenveZa.Parameters.IParameter DecelerationRateSelected
        {
            get => _decelerationRateSelected;
            set
            {
                if (Equals(value, _decelerationRateSelected)) return;

                _decelerationRateSelected = value;
                OnPropertyChanged(nameof(DecelerationRateSelected));
            }
        }

        public FenveZa.Parameters.IParameter SelectedDecelRate
        {
            get => _selectedDecelRate;
            set
            {
                if (Equals(value, _selectedDecelRate)) return;
                _selectedDecelRate = value;
                OnPropertyChanged(nameof(SelectedDecelRate));
            }
        }

        public FenveZa.Parameters.IParameter SRampPercentage
        {
            get => _sRampPercentage;
            set
            {
                if (Equals(value, _sRampPercentage)) return;
                _sRampPercentage = value;
                OnPropertyChanged(nameof(SRampPercentage));
            }
        }

        /// <summary>
        /// Also notifies ShowRampInformation, because its getter reads this parameter.
        /// </summary>
        public FenveZa.Parameters.IParameter LimitSwitchStopMode
        {
            get => _limitSwitchStopMode;
            set
            {
                if (Equals(value, _limitSwitchStopMode))
                    return;

                _limitSwitchStopMode = value;
                OnPropertyChanged(nameof(LimitSwitchStopMode));
                OnPropertyChanged(nameof(ShowRampInformation));
            }
        }

        public bool StopModeConfigured
        {
            get => _stopModeConfigured;
            set
            {
                if (value == _stopModeConfigured)
                    return;

                _stopModeConfigured = value;
                OnPropertyChanged(nameof(StopModeConfigured));
            }
        }

        private bool _limitSwitchStopModeEnabled;

        /// <summary>
        /// True only when both parameters exist, the StopMode value is 1 or 3, and the
        /// LimitSwitchStopMode value is 1. For example, StopMode 3 with LimitSwitchStopMode 1 gives
        /// true, while StopMode 2 gives false whatever the other value.
        /// </summary>
        public bool ShowRampInformation
        {
            get
            {
                if (LimitSwitchStopMode != null && StopMode != null)
                {
                    if ((StopMode.Value == (PValue)1 || StopMode.Value == (PValue)3))
                    {
                        return LimitSwitchStopMode.Value == (PValue)1;
                    }
                }

                return false;
            }
            set
            {
                if (value == _limitSwitchStopModeEnabled)
                    return;

                _limitSwitchStopModeEnabled = value;
                OnPropertyChanged(nameof(ShowRampInformation));
            }
        }
        #endregion
        #region Privates

        /// <summary>
        /// StopMode and DecelerationRateSelected are assigned before GetRelevantDecelRate, which
        /// reads both. A name the device does not know leaves that property null, and the later
        /// code skips null parameters.
        /// </summary>
        private void GetSetupParameters(IDevice newDevice)
        {
            ForwardLimitSwitch = newDevice.Parameter("ForwardLimitSwitch");
            ReverseLimitSwitch = newDevice.Parameter("ReverseLimitSwitch");
            StopMode = newDevice.Parameter("StopMode");
            LimitSwitchStopMode = newDevice.Parameter("LimitSwitchStopMode");
            SRampPercentage = newDevice.Parameter("SRampPercentage");
            DecelerationRateSelected = newDevice.Parameter("DecelRateSelected");
            GetRelevantDecelRate(newDevice);
        }

        /// <summary>
        /// A StopMode value of 3 always selects DecelRate8. Otherwise the name is built from the
        /// selector's integer value, so a selector value of 2 looks up "DecelRate2". With no
        /// StopMode, or with StopMode not 3 and no selector, the result is null.
        /// </summary>
        private void GetRelevantDecelRate(IDevice newDevice)
        {
            if (StopMode != null)
            {
                if (StopMode.Value == (PValue)3)
                {
                    SelectedDecelRate = newDevice.Parameter("DecelRate8");
                    return;
                }
                else if (DecelerationRateSelected != null)
                {
                    SelectedDecelRate =
                        newDevice.Parameter(string.Format("DecelRate" + DecelerationRateSelected.Value.AsInt));
                    return;
                }
            }

            SelectedDecelRate = null;
        }

        /// <summary>
        /// Attaches or detaches the change handlers and turns device monitoring on or off for the
        /// three watched parameters, passing this view as owner. Null parameters are skipped.
        /// </summary>
        private void SetMonitoring(bool monitoring)
        {
            if (StopMode != null)
            {
                if (monitoring)
                {
                    StopMode.PropertyChanged += StopMode_PropertyChanged;
                }
                else
                {
                    StopMode.PropertyChanged -= StopMode_PropertyChanged;
                }

                StopMode.SetMonitoring(this, monitoring);
            }
            if (DecelerationRateSelected != null)
            {
                if (monitoring)
                {
                    DecelerationRateSelected.PropertyChanged += DecelerationRateSelectedOnPropertyChanged;
                }
                else
                {
                    DecelerationRateSelected.PropertyChanged -= DecelerationRateSelectedOnPropertyChanged;
                }

                DecelerationRateSelected.SetMonitoring(this, monitoring);
            }
            if (LimitSwitchStopMode != null)
            {
                if (monitoring)
                {
                    LimitSwitchStopMode.PropertyChanged += LimitSwitchStopMode_PropertyChanged;
                }
                else
                {
                    LimitSwitchStopMode.PropertyChanged -= LimitSwitchStopMode_PropertyChanged;
                }

                LimitSwitchStopMode.SetMonitoring(this, monitoring);
            }
        }

        /// <summary>
        /// A new limit switch stop mode can change the ramp visibility, so the binding is told to
        /// re-read it.
        /// </summary>
        private void LimitSwitchStopMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IParameter)
            {
                if (e.PropertyName == nameof(IParameter.Value))
                {
                    OnPropertyChanged(nameof(ShowRampInformation));
                }
            }
        }

        /// <summary>
        /// A stop mode change affects all three derived values. The decel rate lookup uses the
        /// current Device because the handler does not receive it.
        /// </summary>
        private void StopMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IParameter)
            {
                if (e.PropertyName == nameof(IParameter.Value))
                {
                    CheckStopModeConfigured();
                    GetRelevantDecelRate(Device);
                    OnPropertyChanged(nameof(ShowRampInformation));
                }
            }
        }

        /// <summary>
        /// Only the choice of decel rate parameter depends on the selector, so nothing else is
        /// recomputed here.
        /// </summary>
        private void DecelerationRateSelectedOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IParameter)
            {
                if (e.PropertyName == nameof(IParameter.Value))
                {
                    GetRelevantDecelRate(Device);
                }
            }
        }

        /// <summary>
        /// Compares Value with the parameter's Default using the PValue inequality operator.
        /// </summary>
        private void CheckStopModeConfigured()
        {
            if (StopMode != null)
            { StopModeConfigured = StopMode.Value != StopMode.Default; }
        }

        #endregion

        public HardwareLimitsSetupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Monitoring is switched off while the properties still hold the old device's parameters.
        /// It is switched on again only after GetSetupParameters has replaced them.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                SetMonitoring(false);
            }
            if (newDevice != null)
            {
                GetSetupParameters(newDevice);
                SetMonitoring(true);
            }
            return base.OnDeviceChanged(oldDevice, newDevice);
        }
    }
}
