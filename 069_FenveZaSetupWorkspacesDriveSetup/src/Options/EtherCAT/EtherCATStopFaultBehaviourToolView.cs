/*
 * Binds an EtherCAT option's stop and fault behaviour settings to the view. These are the option's
 * MotionStopBehaviour and NetworkLossThreshold parameters, plus DecelRate8, ZeroSpeedThreshold and
 * RunPermit2 from the option's parent drive. OnDeviceChanged releases the previous parameters,
 * fetches and monitors the new ones, decides whether Easy Stop is possible and refreshes both info
 * texts. Easy Stop is possible only on a Unidrive parent in open loop or regen mode that has
 * RunPermit2; otherwise MotionStopBehaviour is forced to 0. The check reruns when the parent's
 * mode changes, and changes to MotionStopBehaviour are copied into EasyStopEnabled.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    public partial class EtherCATStopFaultBehaviourToolView : OptionModuleControlBase
    {
        /// <summary>
        /// Holds the last result of IsEasyStopPossible and decides whether Easy Stop can be
        /// offered.
        /// </summary>
        private bool _easyStopPossible;
        /// <summary>
        /// Holds MotionStopBehaviour's value as a bool, kept in step by that parameter's
        /// PropertyChanged handler.
        /// </summary>
        private bool _easyStopEnable;
        private IDevice _parentDrive;
        private IParameter _controlledStopEnableParameter;
        private string _easyStopInfoText;
        private IParameter _easyStopDecelerationRateParameter;
        private IParameter _zeroSpeedThresholdParameter;
        private IParameter _networkLossThresholdParameter;
        private string _networkLossInfoText;
        private IParameter _runPermit;

        public bool EasyStopPossible
        {
            get => _easyStopPossible;
            set
            {
                // Each setter returns early on an unchanged value, so PropertyChanged is raised
                // only for real changes; the notifying properties below follow the same pattern.
                if (value == _easyStopPossible)
                {
                    return;
                }

                _easyStopPossible = value;
                OnPropertyChanged(nameof(EasyStopPossible));
            }
        }

        public bool EasyStopEnabled
        {
            get => _easyStopEnable;
            set
            {
                if (value == _easyStopEnable)
                {
                    return;
                }

                _easyStopEnable = value;
                OnPropertyChanged(nameof(EasyStopEnabled));
            }
        }

        public IParameter ControlledStopEnableParameter
        {
            get => _controlledStopEnableParameter;
            set
            {
                // Equals(object, object) compares by reference unless the parameter type overrides
                // Equals, so binding the same parameter instance again raises no notification.
                if (Equals(value, _controlledStopEnableParameter))
                {
                    return;
                }

                _controlledStopEnableParameter = value;
                OnPropertyChanged(nameof(ControlledStopEnableParameter));
            }
        }

        public string EasyStopInfoText
        {
            get => _easyStopInfoText;
            set
            {
                if (value == _easyStopInfoText)
                {
                    return;
                }

                _easyStopInfoText = value;
                OnPropertyChanged(nameof(EasyStopInfoText));
            }
        }

        public IParameter EasyStopDecelerationRateParameter
        {
            get => _easyStopDecelerationRateParameter;
            set
            {
                if (Equals(value, _easyStopDecelerationRateParameter))
                {
                    return;
                }

                _easyStopDecelerationRateParameter = value;
                OnPropertyChanged(nameof(EasyStopDecelerationRateParameter));
            }
        }

        public IParameter ZeroSpeedThresholdParameter
        {
            get => _zeroSpeedThresholdParameter;
            set
            {
                if (Equals(value, _zeroSpeedThresholdParameter))
                {
                    return;
                }

                _zeroSpeedThresholdParameter = value;
                OnPropertyChanged(nameof(ZeroSpeedThresholdParameter));
            }
        }

        public IParameter RunPermit
        {
            get => _runPermit;
            set
            {
                if (Equals(value, _runPermit))
                {
                    return;
                }

                _runPermit = value;
                OnPropertyChanged(nameof(RunPermit));
            }
        }

        public IParameter NetworkLossThresholdParameter
        {
            get => _networkLossThresholdParameter;
            set
            {
                if (Equals(value, _networkLossThresholdParameter))
                {
                    return;
                }

                _networkLossThresholdParameter = value;
                OnPropertyChanged(nameof(NetworkLossThresholdParameter));
            }
        }

        public string NetworkLossInfoText
        {
            get => _networkLossInfoText;
            set
            {
                if (Equals(value, _networkLossInfoText))
                {
                    return;
                }

                _networkLossInfoText = value;
                OnPropertyChanged(nameof(NetworkLossInfoText));
            }
        }

        /// <summary>
        /// These auto-properties have private setters and do not notify; SetNetworkLossInfoText and
        /// SetEasyStopInfoText raise PropertyChanged for them explicitly.
        /// </summary>
        public bool HideNetworkLossParameters { get; private set; }

        public bool HideStopBehaviourParameters { get; private set; }

        public EtherCATStopFaultBehaviourToolView()
        {
            // Both sections start hidden, so nothing is shown before a device is bound and the
            // info text methods have run.
            HideNetworkLossParameters = true;
            HideStopBehaviourParameters = true;
            InitializeComponent();
        }

        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Attempt to clean up
            if (ControlledStopEnableParameter != null)
            {
                // The handler is detached before the reference is replaced; otherwise the old
                // parameter would keep calling it after the device changes.
                ControlledStopEnableParameter.PropertyChanged -= ControlledStopEnableParameter_PropertyChanged;
                ControlledStopEnableParameter.SetMonitoring(this, false);
            }

            // The other parameters only have monitoring switched off, since no event handlers are
            // attached to them; RunPermit is never monitored.
            EasyStopDecelerationRateParameter?.SetMonitoring(this, false);
            ZeroSpeedThresholdParameter?.SetMonitoring(this, false);
            NetworkLossThresholdParameter?.SetMonitoring(this, false);
            if (newDevice != null)
            {
                ControlledStopEnableParameter = newDevice.Parameter("MotionStopBehaviour");
                if (ControlledStopEnableParameter != null)
                {
                    // The initial checkbox state is read before subscribing, so EasyStopEnabled is
                    // correct even if no change event ever fires.
                    EasyStopEnabled = ControlledStopEnableParameter.Value.AsBool;
                    ControlledStopEnableParameter.PropertyChanged += ControlledStopEnableParameter_PropertyChanged;
                    ControlledStopEnableParameter.SetMonitoring(this, true);
                }

                // The deceleration rate and zero speed threshold come from the parent drive, not
                // the option; with no parent drive, both become null.
                EasyStopDecelerationRateParameter =
                    DeviceControlsHelper.GetOptionParentDrive(newDevice)?.Parameter("DecelRate8");
                EasyStopDecelerationRateParameter?.SetMonitoring(this, true);
                ZeroSpeedThresholdParameter =
                    DeviceControlsHelper.GetOptionParentDrive(newDevice)?.Parameter("ZeroSpeedThreshold");
                ZeroSpeedThresholdParameter?.SetMonitoring(this, true);

                NetworkLossThresholdParameter = newDevice.Parameter("NetworkLossThreshold");
                NetworkLossThresholdParameter?.SetMonitoring(this, true);
                ParentDrive = DeviceControlsHelper.GetOptionParentDrive(newDevice);
                if (ParentDrive != null)
                {
                    RunPermit = ParentDrive.Parameter("RunPermit2");
                }
                else
                {
                    RunPermit = null;
                }

                // This runs after ParentDrive is assigned, because IsEasyStopPossible reads the
                // newly assigned ParentDrive.
                EasyStopPossible = IsEasyStopPossible();

                // If the option is not available, ensure the parameter's value is 0
                // Not required for Network Loss, since the behaviour is defined to be always available
                if (!EasyStopPossible && ControlledStopEnableParameter != null)
                {
                    ControlledStopEnableParameter.Value = (PValue) 0m;
                }

                // The texts are refreshed last because SetEasyStopInfoText depends on
                // EasyStopPossible and on whether MotionStopBehaviour exists.
                SetEasyStopInfoText();
                SetNetworkLossInfoText();
            }
            else
            {
                // With no device, every binding is cleared; the info texts and hide flags keep
                // their last values.
                ControlledStopEnableParameter = null;
                EasyStopDecelerationRateParameter = null;
                ZeroSpeedThresholdParameter = null;
                NetworkLossThresholdParameter = null;
                ParentDrive = null;
                RunPermit = null;
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        protected override Task OnParentDeviceModeChanged()
        {
            // The drive type or mode may have changed, update the display setting for the Easy Stop checkbox
            CheckAndSetEasyStopPossible();
            SetEasyStopInfoText();
            SetNetworkLossInfoText();
            return base.OnParentDeviceModeChanged();
        }

        private void ControlledStopEnableParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler reads the currently bound ControlledStopEnableParameter rather than the
            // sender, and falls back to false when none is bound.
            if (ControlledStopEnableParameter != null)
            {
                EasyStopEnabled = ControlledStopEnableParameter.Value.AsBool;
            }
            else
            {
                EasyStopEnabled = false;
            }

            SetEasyStopInfoText();
            SetNetworkLossInfoText();
        }

        private void CheckAndSetEasyStopPossible()
        {
            // Applies the same rule as OnDeviceChanged, reused when the parent's mode changes
            // after binding.
            EasyStopPossible = IsEasyStopPossible();

            // If the option is not available, ensure the parameter's value is 0
            if (!EasyStopPossible && ControlledStopEnableParameter != null)
            {
                ControlledStopEnableParameter.Value = (PValue) 0m;
            }
        }

        private bool IsEasyStopPossible()
        {
            // Example: a Unidrive parent in OpenLoop mode with RunPermit2 present gives true. The
            // same drive in any other mode, a parent of another family, or no parent at all gives
            // false, because the null-conditional comparisons then fail.
            return ParentDrive?.Classifier.Family.Value == Family.Unidrive &&
                   (ParentDrive?.Mode.Value == Mode.OpenLoop || ParentDrive?.Mode.Value == Mode.RegenUnit)
                   // Check that the control word... supports what we need to set here
                   && ParentDrive?.Parameter("RunPermit2") != null;
        }

        private void SetEasyStopInfoText()
        {
            // There are three cases: if Easy Stop is not possible, the unavailable text is shown;
            // if MotionStopBehaviour is missing, a firmware update is requested; only when both
            // checks pass are the stop parameters shown with the normal info text.
            var useInfoText = true;
            if (!EasyStopPossible)
            {
                EasyStopInfoText = SR.EtherCATStopFaultBehaviourTool_EasyStopUnavailable;
            }
            else if (ControlledStopEnableParameter == null)
            {
                EasyStopInfoText = SR.EtherCATTool_UpdateFirmware;
            }
            else
            {
                EasyStopInfoText = SR.EtherCATStopFaultBehaviourTool_EasyStopInfo;
                useInfoText = false;
            }

            HideStopBehaviourParameters = useInfoText;
            OnPropertyChanged(nameof(HideStopBehaviourParameters));
        }

        private void SetNetworkLossInfoText()
        {
            var useInfoText = false;
            // A missing NetworkLossThreshold parameter is treated as old firmware: the
            // update-firmware text is shown and the network loss parameters are hidden.
            if (NetworkLossThresholdParameter == null)
            {
                NetworkLossInfoText = SR.EtherCATTool_UpdateFirmware;
                useInfoText = true;
            }
            else
            {
                NetworkLossInfoText = SR.EtherCATStopFaultBehaviourTool_NetworkLossInfo;
            }

            HideNetworkLossParameters = useInfoText;
            OnPropertyChanged(nameof(HideNetworkLossParameters));
        }
    }
}
