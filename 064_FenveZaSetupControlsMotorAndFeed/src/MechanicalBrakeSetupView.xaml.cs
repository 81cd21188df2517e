/*
 * Exposes the brake-control parameters of the current device to the mechanical brake setup view
 * and keeps a pair of yes/no radio buttons in step with the brake-enable parameter. When the
 * device changes, the old enable parameter stops being monitored and the parameters are looked up
 * on the new device. A configuration state change repeats that lookup on the current device. Which
 * parameters are shown depends on whether the device mode is above open loop.
 */
#region

    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using FenveZa.Common.Devices;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Setup.Controls.Devices;

#endregion

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    public partial class MechanicalBrakeSetupView
    {
        /// <summary>
        /// Holds the mode-dependent parameter set: four entries when the mode is above open loop,
        /// eight otherwise.
        /// </summary>
        private List<IParameter> _brakeSetupParameters;

        public List<IParameter> BrakeSetupParameters
        {
            get { return _brakeSetupParameters; }
            set
            {
                // Skipping equal values avoids raising a change notification when the same
                // instance is assigned again.
                if (Equals(value, _brakeSetupParameters)) return;
                _brakeSetupParameters = value;
                OnPropertyChanged();
            }
        }

        private IParameter _brakeControlEnable;

        public IParameter BrakeControlEnable
        {
            get { return _brakeControlEnable; }
            set
            {
                if (Equals(value, _brakeControlEnable)) return;
                _brakeControlEnable = value;
                OnPropertyChanged();
            }
        }

        private IParameter _bcRelease;

        public IParameter BcRelease
        {
            get { return _bcRelease; }
            set
            {
                if (Equals(value, _bcRelease)) return;
                _bcRelease = value;
                OnPropertyChanged();
            }
        }

        private IParameter _bcExternalBrakeReleasedIndicator;

        public IParameter BcExternalBrakeReleasedIndicator
        {
            get { return _bcExternalBrakeReleasedIndicator; }
            set
            {
                if (Equals(value, _bcExternalBrakeReleasedIndicator)) return;
                _bcExternalBrakeReleasedIndicator = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initializes a new instance of the MechanicalBrakeSetupView
        /// </summary>
        public MechanicalBrakeSetupView()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override System.Threading.Tasks.Task OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            SetNewDeviceParameters(Device);
            return base.OnDeviceConfigurationStateChanged(state);
        }

        /// <inheritdoc />
        protected override System.Threading.Tasks.Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Unhooking the old enable parameter first keeps its later changes from driving the
            // radio buttons after the device is swapped.
            if (oldDevice != null)
            {
                StopMonitoring();
            }

            if (newDevice != null)
            {
                SetNewDeviceParameters(newDevice);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        private void StopMonitoring()
        {
            if (BrakeControlEnable != null)
            {
                BrakeControlEnable.PropertyChanged -= BrakeControlEnable_PropertyChanged;
                BrakeControlEnable.SetMonitoring(this, false);
            }
        }

        private void SetNewDeviceParameters(IDevice newDevice)
        {
            // The terminal parameters are assigned before the setup parameters, and both steps
            // read the device mode to choose what to look up.
            GetTerminalParameters(newDevice);
            SetNewSetupParmeters(newDevice);
        }

        private void SetNewSetupParmeters(IDevice newDevice)
        {
            BrakeControlEnable = newDevice.Parameter("BcEnable");
            if (BrakeControlEnable != null)
            {
                // The buttons are set from the current value before subscribing, so the view
                // reflects the device state at once. Later changes arrive through
                // BrakeControlEnable_PropertyChanged.
                SetRadioButtons(BrakeControlEnable.Value.AsBool);
                BrakeControlEnable.PropertyChanged += BrakeControlEnable_PropertyChanged;
                // Monitoring is switched on with this view as the owner, matching the
                // SetMonitoring(this, false) call in StopMonitoring.
                BrakeControlEnable.SetMonitoring(this,true);
            }

            // Mode values above OpenLoop get the speed and delay based set. Open loop, or any
            // lower value, gets the set built on current thresholds, frequencies and direction.
            if (newDevice.Mode.Value > (long)DriveModes.OpenLoop)
            { 
                BrakeSetupParameters = new List<IParameter>
                {
                    newDevice.Parameter("BcBrakeApplySpeed"),
                    newDevice.Parameter("BcBrakeDelay"),
                    newDevice.Parameter("BcPostBrakeReleaseDelay"),
                    newDevice.Parameter("BcBrakeApplyDelay"),
                };
            }
            else
            {
                BrakeSetupParameters = new List<IParameter>
                {
                    newDevice.Parameter("BcUpperCurrentThreshold"),
                    newDevice.Parameter("BcLowerCurrentThreshold"),
                    newDevice.Parameter("BcBrakeReleaseFrequency"),
                    newDevice.Parameter("BcBrakeApplyFrequency"),
                    newDevice.Parameter("BcBrakeDelay"),
                    newDevice.Parameter("BcPostBrakeReleaseDelay"),
                    newDevice.Parameter("BcInitialDirection"),
                    newDevice.Parameter("BcBrakeApplyThroughZeroThreshold"),
                };
            }

            
        }

        /// <summary>
        /// Changes the radio button checked on and off depending on which has been clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // The null checks let the handler return harmlessly if it runs before the named radio
            // buttons or the parameter have been assigned.
            if (mechanicalBrakeFittedYesRadio != null && mechanicalBrakeFittedNoRadio != null && BrakeControlEnable != null)
            {
                // The sender decides the value: clicking Yes writes true, and any other sender,
                // including No, writes false.
                BrakeControlEnable.Value = Equals(sender, mechanicalBrakeFittedYesRadio);
            }
        }

        private void BrakeControlEnable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BrakeControlEnable != null)
            {
                // Any property change raised by the parameter, not only a value change, refreshes
                // both buttons from the current value.
                SetRadioButtons(BrakeControlEnable.Value.AsBool);
            }
        }
        private void SetRadioButtons(bool check)
        {
            mechanicalBrakeFittedYesRadio.IsChecked = check;
            // No is derived from Yes, so exactly one of the two is checked. For example, with
            // check true, Yes is checked and No is unchecked.
            mechanicalBrakeFittedNoRadio.IsChecked = !mechanicalBrakeFittedYesRadio.IsChecked;
        }

        private void GetTerminalParameters(IDevice newDevice)
        {
            if (newDevice.Mode.Value > (long)DriveModes.OpenLoop)
            {
                BcRelease = newDevice.Parameter("BcRelease");
                BcExternalBrakeReleasedIndicator = newDevice.Parameter("BcExternalBrakeReleasedIndicator");
            }
            else
            {
                // Below or at open loop only the release parameter is looked up. The external
                // released indicator is cleared to null, so nothing stays bound to a parameter
                // from an earlier device or mode.
                BcRelease = newDevice.Parameter("BcRelease");
                BcExternalBrakeReleasedIndicator = null;
            }
        }
    }
}
