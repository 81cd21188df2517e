/*
 * Drives the hand/off/auto setup screens by exposing parameter models, which factories build
 * lazily, and flags that say which setup sections apply. The auto input mode parameter (values 0
 * to 3) decides most of these flags. When it changes, the coordinator resets the watchdog time,
 * the power-up-in-auto choice and, for mode 2, the terminal I/O selections. Two yes/no choices
 * with no drive parameter of their own, the control word watchdog and the hand mode timeout, are
 * kept as device settings under fixed keys and are read back in the constructor. The
 * power-up-in-auto choice is kept in step with the keypad parameter in both directions. Cached
 * model lists are cleared when the option module device or the hand reference selection changes,
 * so the next read rebuilds them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.HandOffAuto.F600;
using RENLEZA.Aoi.Functions.InputOutput.F600;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Coordinators.HandOffAuto.F600
{
    /// <summary>
    /// Exported through MEF with a shared creation policy, so importers in one container get one
    /// instance with the same cached models and choices.
    /// </summary>
    [Export(typeof(IHandOffAutoSetupCoordinator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class HandOffAutoSetupCoordinator : CoordinatorBase, IHandOffAutoSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly Functions.InputOutput.F600.IInputOutputFunctions _inputOutputFunctions;

        /// <summary>
        /// These parameters come from the cached repository and may be null when the device lacks
        /// them, so every use is guarded by a null check or a null-conditional call.
        /// </summary>
        private readonly IParameter _autoInputModeParameter;
        private readonly IParameter _watchdogTimeParameter;
        private readonly IParameter _keypadPowerUpInAutoParameter;
        private readonly IParameter _handModeReferenceSelectParameter;
        private IEnumerable<IParameterModel> _controlStatusAlarmModels;
        private IEnumerable<IIoParameterModel> _handAndAutoTerminalIoModels;
        /// <summary>
        /// Holds the hand mode timeout choice that is persisted under
        /// _handModeTimeoutSelectionSetting; only the value 1 makes the timeout section applicable.
        /// </summary>
        private long _handModeSelectionAutomaticallyTimesOut;
        private IEnumerable<IParameterModel> _handModeTimeoutModels;
        private IEnumerable<IParameterModel> _handReferencesModels;
        private IEnumerable<IParameterModel> _handModeDigitalModels;
        /// <summary>
        /// Holds the control word watchdog choice that is persisted under
        /// _controlWordWatchdogSelectionSetting; only the value 1 makes the watchdog section
        /// applicable.
        /// </summary>
        private long _isControlWordWatchdogRequired;
        private IEnumerable<IParameterModel> _remoteControlModels;
        private IEnumerable<IParameterModel> _switchingSelectionModels;
        private long _powerUpInAuto;

        /// <summary>
        /// Fixed keys under which the two yes/no choices are stored as device settings.
        /// </summary>
        private readonly string _handModeTimeoutSelectionSetting = "614A8514-CE69-4A71-8047-5A87AC817272";
        private readonly string _controlWordWatchdogSelectionSetting = "BADF0B6E-BFC8-4016-AED3-440E8935CC32";

        public HandOffAutoSetupCoordinator(IParameterModelFactory parameterModelFactory, IIoParameterModelFactory ioParameterModelFactory, ISettingsProvider settingsProvider, ICachedParameterRepository cachedParameterRepository, IOptionModuleService optionModuleService, IInputOutputFunctions inputOutputFunctions)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _settingsProvider = settingsProvider;
            _inputOutputFunctions = inputOutputFunctions;
            // A new option module device changes which terminal I/O can be offered, so the cached
            // list is dropped and a change is raised; the next read rebuilds it.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _handAndAutoTerminalIoModels = null;
                RaisePropertyChanged(nameof(HandAndAutoTerminalIoModels));
            };

            // Both choices default to 0 when nothing is stored. They are written to the backing
            // fields directly, so loading them neither writes the setting back nor changes the
            // watchdog time or the timeout parameter.
            _isControlWordWatchdogRequired = _settingsProvider.ReadDeviceSetting(_controlWordWatchdogSelectionSetting, 0L);
            _handModeSelectionAutomaticallyTimesOut = _settingsProvider.ReadDeviceSetting(_handModeTimeoutSelectionSetting, 0L);

            _autoInputModeParameter = cachedParameterRepository.Parameter(HandOffAutoSwitchingSelectionField.CmdqHandOffAutoInputMode);
            _watchdogTimeParameter = cachedParameterRepository.Parameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);
            _handModeReferenceSelectParameter = cachedParameterRepository.Parameter(HandOffAutoHandReferencesField.CmdqHandModeRefSelect);
            _keypadPowerUpInAutoParameter = cachedParameterRepository.Parameter(HandOffAutoPowerUpInAutoField.CmdqKeypadPowerupInAuto);

            // The coordinator subscribes only to parameters that exist. This is why the keypad
            // handler can read Value without a null check.
            if (_autoInputModeParameter != null)
            {
                _autoInputModeParameter.PropertyChanged += AutoInputModeParameterOnPropertyChanged;
            }

            if (_handModeReferenceSelectParameter != null)
            {
                _handModeReferenceSelectParameter.PropertyChanged += HandModeReferenceSelectParameterOnPropertyChanged;
            }

            if (_keypadPowerUpInAutoParameter != null)
            {
                // Seeds the choice from the keypad parameter through the setter, not the field, so
                // the change callback can run here and write the value back as 0 or 1.
                IsPowerUpInAutoRequired = _keypadPowerUpInAutoParameter.Value.AsLong;
                _keypadPowerUpInAutoParameter.PropertyChanged += KeypadPowerUpInAutoParameterOnPropertyChanged;
            }

            // Built eagerly, unlike the other model lists, because the selection event of the
            // first analog input model has to be hooked here. Only that first model is watched,
            // and it is the same one that HandModeAnalogInputModeModels reads.
            HandModeAnalogInputIoModels = _ioParameterModelFactory.Build<HandOffAutoAnalogInputIo>(IoDirection.Input, IoType.Analog, "").ToList();

            var ioParameterModel = HandModeAnalogInputIoModels.FirstOrDefault();
            if (ioParameterModel != null) ioParameterModel.SelectedItemChanged += HandModeAnalogInputIoModelOnSelectedItemChanged;
        }

        /// <summary>
        /// Mode 0 shows terminal I/O only, mode 1 shows terminal I/O plus keypad, mode 2 shows
        /// remote control only, and mode 3 shows terminal I/O plus remote control.
        /// </summary>
        public bool TerminalIoSetupApplicable => _autoInputModeParameter?.Value == (PValue) 0 || _autoInputModeParameter?.Value == (PValue) 1 || _autoInputModeParameter?.Value == (PValue) 3;
        /// <summary>
        /// Keypad setup also needs the keypad power-up parameter to exist on the device.
        /// </summary>
        public bool KeypadSetupApplicable => _autoInputModeParameter?.Value == (PValue) 1 && _keypadPowerUpInAutoParameter != null;
        public bool RemoteControlInterfacesSetupApplicable => _autoInputModeParameter?.Value == (PValue) 2 || _autoInputModeParameter?.Value == (PValue) 3;

        public long IsControlWordWatchdogRequired
        {
            get
            {
                return _isControlWordWatchdogRequired;
            }
            set
            {
                // A changed value is persisted, and the watchdog time is set by
                // IsControlWordWatchdogRequiredOnChanged.
                SetProperty(ref _isControlWordWatchdogRequired, value, nameof(IsControlWordWatchdogRequired), IsControlWordWatchdogRequiredOnChanged);
            }
        }

        public bool WatchdogControlSetupApplicable => IsControlWordWatchdogRequired == 1;

        public bool HandModeTimeoutSetupApplicable => HandModeSelectionAutomaticallyTimesOut == 1;

        public long IsPowerUpInAutoRequired
        {
            get
            {
                return _powerUpInAuto;
            }
            set
            {
                SetProperty(ref _powerUpInAuto, value, nameof(IsPowerUpInAutoRequired), PowerUpInAutoOnChanged);
            }
        }

        public long HandModeSelectionAutomaticallyTimesOut
        {
            get
            {
                return _handModeSelectionAutomaticallyTimesOut;
            }
            set
            {
                SetProperty(ref _handModeSelectionAutomaticallyTimesOut, value, nameof(HandModeSelectionAutomaticallyTimesOut), HandModeSelectionAutomaticallyTimesOutOnChanged);
            }
        }

        /// <summary>
        /// Each lazy list is built on first read and cached with ToList, so later reads and
        /// bindings get the same model instances.
        /// </summary>
        public IEnumerable<IParameterModel> SwitchingSelectionModels => _switchingSelectionModels ?? (_switchingSelectionModels = _parameterModelFactory.Build<HandOffAutoSwitchingSelectionField>().ToList());
        public IEnumerable<IIoParameterModel> HandAndAutoTerminalIoModels => _handAndAutoTerminalIoModels ?? (_handAndAutoTerminalIoModels = _ioParameterModelFactory.Build<HandOffAutoIoTerminalConfigurationField>(IoDirection.AllInput, IoType.Digital, "").ToList());

        public IEnumerable<IParameterModel> RemoteControlModels => _remoteControlModels ?? (_remoteControlModels = _parameterModelFactory.Build<HandOffAutoRemoteControlField>().ToList());
        public IEnumerable<IParameterModel> ControlStatusAlarmModels => _controlStatusAlarmModels ?? (_controlStatusAlarmModels = _parameterModelFactory.Build<HandOffAutoCsaField>().ToList());

        /// <summary>
        /// Cleared by HandModeReferenceSelectParameterOnPropertyChanged, so it is rebuilt after the
        /// hand reference selection changes.
        /// </summary>
        public IEnumerable<IParameterModel> HandReferencesModels => _handReferencesModels ?? (_handReferencesModels = _parameterModelFactory.Build(HandOffAutoHandReferencesField.CmdqHandModeRefSelect).ToList());
        public IEnumerable<IParameterModel> HandModeDigitalModels => _handModeDigitalModels ?? (_handModeDigitalModels = _parameterModelFactory.Build(HandOffAutoHandReferencesField.PresetReference2));
        public IEnumerable<IIoParameterModel> HandModeAnalogInputIoModels { get; }
        public IEnumerable<IParameterModel> HandModeAnalogInputModeModels
        {
            get
            {
                // The mode model is rebuilt on every read from the selected item of the first
                // analog input. It is built by name through the item's own lookup function, then
                // its caption list and display mode are filtered to suit that input, and it gets a
                // fixed caption.
                var selectedItem = HandModeAnalogInputIoModels.FirstOrDefault()?.SelectedItem;
                if (selectedItem?.InputParameterData != null)
                {
                    var parameterModel = _parameterModelFactory.Build(new []{selectedItem.InputParameterData.ModeParameterName}, selectedItem.FindParameterByNameFunc).ToList().FirstOrDefault();
                    if (parameterModel != null)
                    {
                        _inputOutputFunctions.FilterMnemonicCaptionList(selectedItem, parameterModel);
                        _inputOutputFunctions.SetIoDisplayMode(selectedItem, parameterModel);
                        parameterModel.Caption = Properties.Resources.HandOffAutoSetupCoordinator_HandReferenceAnalogInputMode_Caption;
                    }

                    return new[] { parameterModel};
                }
                // There is no selected input, or it carries no input parameter data, so no mode
                // model can be shown.
                return Enumerable.Empty<IParameterModel>();
            }
        }

        /// <summary>
        /// A hand reference selection of 0 shows the digital preset setup and 1 shows the analog
        /// setup; any other value shows neither.
        /// </summary>
        public bool HandModeDigitalSetupApplicable => _handModeReferenceSelectParameter?.Value == (PValue)0;
        public bool HandModeAnalogSetupApplicable => _handModeReferenceSelectParameter?.Value == (PValue)1;

        public IEnumerable<IParameterModel> HandModeTimeoutModels => _handModeTimeoutModels ?? (_handModeTimeoutModels = _parameterModelFactory.Build<HandOffAutoHandModeTimeoutField>().ToList());

        /// <summary>
        /// Example traces. Mode 0 zeroes the watchdog time and clears both the watchdog and the
        /// power-up choices. Mode 1 clears only the watchdog. Modes 2 and 3 clear power-up and zero
        /// the watchdog time only when the watchdog is off, so an enabled watchdog keeps its time.
        /// Mode 2 also resets every terminal I/O selection.
        /// </summary>
        private void AutoInputModeParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only changes to Value count; nameof yields the plain name "Value".
            if (Equals(propertyChangedEventArgs.PropertyName, nameof(_autoInputModeParameter.Value)))
            {
                if (_autoInputModeParameter?.Value == (PValue) 0)
                {
                    _watchdogTimeParameter?.SetValue((PValue) 0.0m);
                    IsControlWordWatchdogRequired = 0;
                    IsPowerUpInAutoRequired = 0;
                }

                if (_autoInputModeParameter?.Value == (PValue) 1)
                {
                    _watchdogTimeParameter?.SetValue((PValue) 0.0m);
                    IsControlWordWatchdogRequired = 0;
                }

                if (_autoInputModeParameter?.Value == (PValue) 2 || _autoInputModeParameter?.Value == (PValue) 3)
                {
                    IsPowerUpInAutoRequired = 0;
                    if (IsControlWordWatchdogRequired == 0)
                    {
                        _watchdogTimeParameter?.SetValue((PValue)0.0m);
                    }
                }

                if (_autoInputModeParameter?.Value == (PValue) 2)
                {
                    // Reading the property here builds and caches the terminal models if they are
                    // not cached yet.
                    foreach (var ioParameterModel in HandAndAutoTerminalIoModels)
                    {
                        ioParameterModel.ResetSelectedItem();
                    }

                    RaisePropertyChanged(nameof(HandAndAutoTerminalIoModels));
                }

                // The applicability flags are raised last, after the dependent values have been
                // reset.
                RaisePropertyChanged(nameof(TerminalIoSetupApplicable));
                RaisePropertyChanged(nameof(KeypadSetupApplicable));
                RaisePropertyChanged(nameof(RemoteControlInterfacesSetupApplicable));
            }
        }

        private void HandModeReferenceSelectParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (Equals(propertyChangedEventArgs.PropertyName, nameof(_handModeReferenceSelectParameter.Value)))
            {
                _handReferencesModels = null;
                RaisePropertyChanged(nameof(HandReferencesModels));
                RaisePropertyChanged(nameof(HandModeDigitalSetupApplicable));
                RaisePropertyChanged(nameof(HandModeAnalogSetupApplicable));
            }
        }

        private void KeypadPowerUpInAutoParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (Equals(propertyChangedEventArgs.PropertyName, nameof(_keypadPowerUpInAutoParameter.Value)))
            {
                // Any nonzero keypad value becomes 1; for example, a keypad value of 5 gives 1.
                IsPowerUpInAutoRequired = _keypadPowerUpInAutoParameter.Value.AsLong == 0 ? 0 : 1;
            }
        }

        private void PowerUpInAutoOnChanged()
        {
            // Writes the choice back as 0 or 1, so any nonzero choice is stored on the parameter
            // as 1.
            _keypadPowerUpInAutoParameter?.SetValue((PValue) (IsPowerUpInAutoRequired == 0 ? 0m : 1m));
        }

        private void IsControlWordWatchdogRequiredOnChanged()
        {
            // The choice is persisted first. The watchdog time then becomes 0.0 when the watchdog
            // is off and 2.0 when it is on; any other value leaves the time as it is.
            _settingsProvider.WriteDeviceSetting(_controlWordWatchdogSelectionSetting, IsControlWordWatchdogRequired.ToString());

            if (IsControlWordWatchdogRequired == 0)
            {
                _watchdogTimeParameter?.SetValue((PValue) 0.0m);
            }
            else if (IsControlWordWatchdogRequired == 1)
            {
                _watchdogTimeParameter?.SetValue((PValue) 2.0m);
            }

            RaisePropertyChanged(nameof(WatchdogControlSetupApplicable));
        }

        private void HandModeSelectionAutomaticallyTimesOutOnChanged()
        {
            // Turning the timeout off zeroes the timeout parameter, and reading
            // HandModeTimeoutModels builds that list if needed. Turning it on keeps the current
            // timeout value.
            _settingsProvider.WriteDeviceSetting(_handModeTimeoutSelectionSetting, HandModeSelectionAutomaticallyTimesOut.ToString());
            if (HandModeSelectionAutomaticallyTimesOut == 0)
            {
                HandModeTimeoutModels.GetParameter(HandOffAutoHandModeTimeoutField.CmdqHandModeTimeout)?.SetValue((PValue) 0.0m);
            }

            RaisePropertyChanged(nameof(HandModeTimeoutSetupApplicable));
        }

        /// <summary>
        /// A different analog input selection changes which mode parameter applies, so a change is
        /// raised to make bindings re-read the rebuilt mode model.
        /// </summary>
        private void HandModeAnalogInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HandModeAnalogInputModeModels));
        }
    }
}
