/*
 * Presents the auto and manual control parameters of a guided-setup page and keeps the page's
 * visibility flags in step with live device parameter values. The constructor takes the control
 * input mode, the auto and manual reference select, the watchdog timeout and the run delay
 * parameters from the cached repository, subscribes to their Value changes, and loads two 0/1
 * choices from device settings. Handlers turn parameter changes into PropertyChanged notifications
 * for the Applicable flags. The two choice setters store the choice and write a default time to
 * the linked parameter. Model properties build view models from factories and override their
 * captions and enum lists; some are cached in fields and the rest are rebuilt on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public sealed class AutoAndManualCoordinator : CoordinatorBase, IAutoAndManualCoordinator
    {
        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IMonitoredParameterRepository _monitoredParameterRepository;
        private readonly IParameter _controlInputModeParameter;
        /// <summary>
        /// A null value means the list has not been built yet. The getters build the list and store
        /// it on first read, and the option-module handler sets it back to null so the next read
        /// builds it again.
        /// </summary>
        private IEnumerable<IIoParameterModel> _autoAndManualTerminalIoModels;
        private IEnumerable<IIoParameterModel> _notStopTerminalIoModels;
        /// <summary>
        /// Once built, these lists are kept for the coordinator's lifetime because nothing resets
        /// them to null.
        /// </summary>
        private IEnumerable<IParameterModel> _controlWordWatchdogModels;
        private readonly IParameter _controlWordWatchdogTimeParameter;
        /// <summary>
        /// Device-setting key for the watchdog yes/no choice. The constructor reads it and
        /// IsControlWordWatchdogRequiredOnChanged writes it back as a string.
        /// </summary>
        private readonly string _controlWordWatchdogSelectionSetting = "CE525C44-0ABA-4D48-A496-5883A9BF5408";
        /// <summary>
        /// Holds 0 or 1 as bound from the view. A value of 1 shows the watchdog time setup.
        /// </summary>
        private long _isControlWordWatchdogRequired;
        private IEnumerable<IParameterModel> _runDelayModels;
        /// <summary>
        /// Device-setting key for the run delay yes/no choice, read and written in the same way as
        /// the watchdog key.
        /// </summary>
        private readonly string _runDelaySelectionSetting = "79EA373A-BD5B-4196-8D9C-8C276ACB196D";
        private long _isRunDelayRequired;
        private readonly IParameter _runDelayParameter;
        private readonly IParameter _autoReferenceSelectParameter;
        private readonly IParameter _manualReferenceSelectParameter;
        private readonly IConnectDevice _connectDevice;
        private readonly IParameter _maximumReferenceClampParameter;

        public AutoAndManualCoordinator(
            IParameterModelFactory2 parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            ISettingsProvider settingsProvider,
            IMonitoredParameterRepository monitoredParameterRepository,
            IOptionModuleService optionModuleService,
            IConnectDevice connectDevice,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;
            _connectDevice = connectDevice;
            _monitoredParameterRepository = monitoredParameterRepository;

            // When the option module device changes, clearing both cached terminal IO lists and
            // raising PropertyChanged makes bound views read the getters again, which rebuilds the
            // lists from the factory.
            optionModuleService.OptionModuleSelectedDeviceChanged +=
                (sender, args) =>
                    {
                        _autoAndManualTerminalIoModels = null;
                        _notStopTerminalIoModels = null;
                        RaisePropertyChanged(nameof(AutoAndManualTerminalIoModels));
                        RaisePropertyChanged(nameof(NotStopTerminalIoModels));
                    };

            // Any of these parameters may be null. Later uses go through ?., so writes to a
            // missing parameter are skipped.
            _controlWordWatchdogTimeParameter =
                cachedParameterRepository.Parameter(ControlWordWatchdogField.PumpControlWordWatchdogTimeout);
            _runDelayParameter = cachedParameterRepository.Parameter(RunDelayField.RunDelay);
            _controlInputModeParameter = cachedParameterRepository.Parameter(ControlInputModeField.ControlInputMode);
            if (_controlInputModeParameter != null)
            {
                _controlInputModeParameter.PropertyChanged -= ControlInputModeParameterOnPropertyChanged;
                _controlInputModeParameter.PropertyChanged += ControlInputModeParameterOnPropertyChanged;
            }

            _autoReferenceSelectParameter =
                cachedParameterRepository.Parameter(AutoModeReferenceSelectField.AutoModeReferenceSelect);
            if (_autoReferenceSelectParameter != null)
            {
                _autoReferenceSelectParameter.PropertyChanged -= AutoModeReferenceSelectParameterOnPropertyChanged;
                _autoReferenceSelectParameter.PropertyChanged += AutoModeReferenceSelectParameterOnPropertyChanged;
            }

            _manualReferenceSelectParameter =
                cachedParameterRepository.Parameter(ManualModeReferenceSelectField.ManualModeReferenceSelect);
            if (_manualReferenceSelectParameter != null)
            {
                _manualReferenceSelectParameter.PropertyChanged -= ManualModeReferenceSelectParameterOnPropertyChanged;
                _manualReferenceSelectParameter.PropertyChanged += ManualModeReferenceSelectParameterOnPropertyChanged;
            }

            // Falls back to 0 (not required) when nothing is stored. Assigning the fields directly
            // skips the setters, so loading neither writes the setting back nor overwrites the
            // timeout or delay value.
            _isControlWordWatchdogRequired = _settingsProvider.ReadDeviceSetting(_controlWordWatchdogSelectionSetting, 0L);
            _isRunDelayRequired = _settingsProvider.ReadDeviceSetting(_runDelaySelectionSetting, 0L);


            // A Value change on any word-monitoring parameter re-notifies
            // AutoAndManualWordMonitoringModels. The view then reads that getter again and gets
            // newly built models.
            foreach (var parameter in
                monitoredParameterRepository.Parameters<AutoAndManualWordMonitoringField>())
            {
                parameter.PropertyChanged +=
                (sender, args) =>
                {
                    if (Equals(args.PropertyName, nameof(IParameter.Value)))
                    {
                        RaisePropertyChanged(nameof(AutoAndManualWordMonitoringModels));
                    }
                };
            }

            // Detached again in Dispose.
            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
        }

        /// <summary>
        /// Compares the current control input mode with a fixed option. The captions in
        /// ControlInputModeModels name them: 2 is momentary input, 0 is keypad or switched input,
        /// and 3 is control word or switched input.
        /// </summary>
        public bool TerminalIoSetupApplicable => _controlInputModeParameter?.GetValue() == (PValue)2;
        public bool KeypadSetupApplicable => _controlInputModeParameter?.GetValue() == (PValue)0;
        public bool ControlWordWatchdogSetupApplicable => _controlInputModeParameter?.GetValue() == (PValue)3;
        /// <summary>
        /// Reference select 0 means preset and 1 means analog input. The value 2 (PID in the auto
        /// caption list) leaves both auto flags false.
        /// </summary>
        public bool AutoPresetReferenceApplicable => _autoReferenceSelectParameter?.GetValue() == (PValue)0;
        public bool AutoAnalogReferenceApplicable => _autoReferenceSelectParameter?.GetValue() == (PValue)1;
        public bool ManualPresetReferenceApplicable => _manualReferenceSelectParameter?.GetValue() == (PValue)0;
        public bool ManualAnalogReferenceApplicable => _manualReferenceSelectParameter?.GetValue() == (PValue)1;

        /// <summary>
        /// SetProperty receives IsControlWordWatchdogRequiredOnChanged as its callback, so the
        /// setting write and the timeout default run from the setter.
        /// </summary>
        public long IsControlWordWatchdogRequired
        {
            get
            {
                return _isControlWordWatchdogRequired;
            }
            set
            {
                SetProperty(
                    ref _isControlWordWatchdogRequired,
                    value,
                    nameof(IsControlWordWatchdogRequired),
                    IsControlWordWatchdogRequiredOnChanged);
            }
        }

        /// <summary>
        /// Only the exact value 1 shows the watchdog time setup.
        /// </summary>
        public bool ControlWordWatchdogControlSetupApplicable => IsControlWordWatchdogRequired == 1;

        /// <summary>
        /// Stores the choice as its decimal string, for example "1", and then sets the timeout. A
        /// value of 0 writes 0.0 and a value of 1 writes a default of 5.0. Any other value is
        /// stored but leaves the timeout untouched. The flag is notified last so the view sees the
        /// new state.
        /// </summary>
        private void IsControlWordWatchdogRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_controlWordWatchdogSelectionSetting, IsControlWordWatchdogRequired.ToString());

            if (IsControlWordWatchdogRequired == 0)
            {
                _controlWordWatchdogTimeParameter?.SetValue((PValue)0.0m);
            }
            else if (IsControlWordWatchdogRequired == 1)
            {
                _controlWordWatchdogTimeParameter?.SetValue((PValue)5.0m);
            }

            RaisePropertyChanged(nameof(ControlWordWatchdogControlSetupApplicable));
        }

        public long IsRunDelayRequired
        {
            get
            {
                return _isRunDelayRequired;
            }
            set
            {
                SetProperty(
                    ref _isRunDelayRequired,
                    value,
                    nameof(IsRunDelayRequired),
                    IsRunDelayRequiredOnChanged);
            }
        }

        /// <summary>
        /// Only the exact value 1 shows the run delay setup.
        /// </summary>
        public bool RunDelayControlSetupApplicable => IsRunDelayRequired == 1;

        /// <summary>
        /// Mirrors the watchdog logic for run delay. The value "0" clears the delay to 0.0, and "1"
        /// sets it to 5.0.
        /// </summary>
        private void IsRunDelayRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_runDelaySelectionSetting, IsRunDelayRequired.ToString());

            if (IsRunDelayRequired == 0)
            {
                _runDelayParameter?.SetValue((PValue)0.0m);
            }
            else if (IsRunDelayRequired == 1)
            {
                _runDelayParameter?.SetValue((PValue)5.0m);
            }

            RaisePropertyChanged(nameof(RunDelayControlSetupApplicable));
        }

        /// <summary>
        /// Builds a new model on every read. The first factory model gets a four-entry caption list
        /// for values 0 to 3 and is typed Enum. When the factory yields nothing, an empty sequence
        /// is returned and the view shows no control.
        /// </summary>
        public IEnumerable<IParameterModel> ControlInputModeModels
        {
            get
            {
                var parameter = _parameterModelFactory.Build<ControlInputModeField>().FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                var controlModeStrings =
                    new List<NullableKeyValuePair<long, string>>
                        {
                            new NullableKeyValuePair<long, string>(0, "Keypad or switched input (0)"),
                            new NullableKeyValuePair<long, string>(1, "Switched input (1)"),
                            new NullableKeyValuePair<long, string>(2, "Momentary input (2)"),
                            new NullableKeyValuePair<long, string>(3, "Control word or switched input (3)")
                        };

                parameter.OverrideMnemonicCaptionList(controlModeStrings);
                parameter.OverrideType(ParameterType.Enum);
                return new IParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Every model is forced to Enum type. Only menu 30 parameters 96 and 97 get custom
        /// two-entry caption lists; the others keep the captions the factory gave them.
        /// </summary>
        public IEnumerable<IParameterModel> KeypadConfigurationModels
        {
            get
            {
                var models = _parameterModelFactory.Build<KeypadConfigurationField>().ToList();

                foreach (var model in models)
                {
                    if (model.MenuNumber == 30 && model.Number == 96)
                    {
                        var selectStrings =
                            new List<NullableKeyValuePair<long, string>>
                                {
                                    new NullableKeyValuePair<long, string>(0, "Green = Auto, Green + Red = Manual (0)"),
                                    new NullableKeyValuePair<long, string>(1, "Green = Manual, Green + Red = Auto (1)")
                                };

                        model.OverrideMnemonicCaptionList(selectStrings);
                    }
                    else if (model.MenuNumber == 30 && model.Number == 97)
                    {
                        var selectStrings =
                            new List<NullableKeyValuePair<long, string>>
                                {
                                    new NullableKeyValuePair<long, string>(0, "On power up remain stopped (0)"),
                                    new NullableKeyValuePair<long, string>(1, "On power up run in Auto (1)")
                                };

                        model.OverrideMnemonicCaptionList(selectStrings);
                    }
                    model.OverrideType(ParameterType.Enum);
                }

                return models;
            }
        }

        /// <summary>
        /// Built as digital destination IO models. ToList fixes the instances, so later reads and
        /// ResetSelectedItem calls work on the same objects until the option-module handler clears
        /// the cache.
        /// </summary>
        public IEnumerable<IIoParameterModel> AutoAndManualTerminalIoModels =>
            _autoAndManualTerminalIoModels ??
            (_autoAndManualTerminalIoModels = _ioParameterModelFactory.Build<AutoAndManualIOTerminalField>(IoDirection.Destination, IoType.Digital).ToList());

        /// <summary>
        /// Read by ControlInputModeParameterOnPropertyChanged, which builds the list there if it is
        /// not yet cached.
        /// </summary>
        public IEnumerable<IIoParameterModel> NotStopTerminalIoModels =>
            _notStopTerminalIoModels ??
            (_notStopTerminalIoModels = _ioParameterModelFactory.Build<NotStopIOTerminalField>(IoDirection.Destination, IoType.Digital).ToList());

        public IEnumerable<IParameterModel> ControlWordWatchdogModels =>
            _controlWordWatchdogModels ??
            (_controlWordWatchdogModels = _parameterModelFactory.Build<ControlWordWatchdogField>().ToList());

        public IEnumerable<IParameterModel> RunDelayModels =>
            _runDelayModels ??
            (_runDelayModels = _parameterModelFactory.Build<RunDelayField>().ToList());

        /// <summary>
        /// A fresh list on each read. Only menu 2 parameters 11 and 21 get new captions, and all
        /// other models pass through unchanged.
        /// </summary>
        public IEnumerable<IParameterModel> MinMaxReferenceModels
        {
            get
            {
                var models = _parameterModelFactory.Build<MinAndMaxReferenceField>().ToList();

                foreach (var model in models)
                {
                    if (model.MenuNumber == 2 && model.Number == 11)
                    {
                        model.Caption = "General Acceleration Rate";
                    }
                    else if (model.MenuNumber == 2 && model.Number == 21)
                    {
                        model.Caption = "General Deceleration Rate";
                    }
                }

                return models;
            }
        }

        /// <summary>
        /// Offers three options including PID (2). Only 0 and 1 have matching Applicable flags.
        /// </summary>
        public IEnumerable<IParameterModel> AutoModeReferenceSelectModels
        {
            get
            {
                var parameter = _parameterModelFactory.Build<AutoModeReferenceSelectField>().FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                var autoModeSelectStrings =
                    new List<NullableKeyValuePair<long, string>>
                        {
                            new NullableKeyValuePair<long, string>(0, "Preset reference (0)"),
                            new NullableKeyValuePair<long, string>(1, "Analog input (1)"),
                            new NullableKeyValuePair<long, string>(2, "PID (2)")
                        };

                parameter.OverrideMnemonicCaptionList(autoModeSelectStrings);
                parameter.OverrideType(ParameterType.Enum);
                return new IParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Takes the first analog destination IO model. The caption is set on its TargetParameter
        /// rather than on the IO model itself.
        /// </summary>
        public IEnumerable<IIoParameterModel> AutoModeAnalogReferenceModels
        {
            get
            {
                var parameter =
                    _ioParameterModelFactory.Build<AutoModeReferenceSelectIoField>(IoDirection.Destination, IoType.Analog).FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IIoParameterModel>();
                }

                parameter.TargetParameter.Caption = "Auto Mode Analog Reference";

                return new IIoParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// The caption is overwritten on each read because each read builds a new model.
        /// </summary>
        public IEnumerable<IParameterModel> AutoModePresetReferenceModels
        {
            get
            {
                var parameter = _parameterModelFactory.Build<AutoModePresetReferenceField>().FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                parameter.Caption = "Auto Mode Preset Reference";

                return new IParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Offers only preset (0) and analog input (1), so the manual reference has no PID entry.
        /// </summary>
        public IEnumerable<IParameterModel> ManualModeReferenceSelectModels
        {
            get
            {
                var parameter = _parameterModelFactory.Build<ManualModeReferenceSelectField>().FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                var manualModeSelectStrings =
                    new List<NullableKeyValuePair<long, string>>
                        {
                            new NullableKeyValuePair<long, string>(0, "Preset reference (0)"),
                            new NullableKeyValuePair<long, string>(1, "Analog input (1)")
                        };

                parameter.OverrideMnemonicCaptionList(manualModeSelectStrings);
                parameter.OverrideType(ParameterType.Enum);
                return new IParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Same pattern as the auto analog reference, using the manual field set and caption.
        /// </summary>
        public IEnumerable<IIoParameterModel> ManualModeAnalogReferenceModels
        {
            get
            {
                var parameter =
                    _ioParameterModelFactory.Build<ManualModeReferenceSelectIoField>(IoDirection.Destination, IoType.Analog).FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IIoParameterModel>();
                }

                parameter.TargetParameter.Caption = "Manual Mode Analog Reference";

                return new IIoParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Same pattern as the auto preset reference, using the manual field set and caption.
        /// </summary>
        public IEnumerable<IParameterModel> ManualModePresetReferenceModels
        {
            get
            {
                var parameter = _parameterModelFactory.Build<ManualModePresetReferenceField>().FirstOrDefault();

                if (parameter == null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                parameter.Caption = "Manual Mode Preset Reference";

                return new IParameterModel[] { parameter };
            }
        }

        /// <summary>
        /// Builds the default bool monitoring set first. If the device classifier is one of the
        /// listed values (771), it replaces that set with the alternative field set and discards
        /// the first list.
        /// </summary>
        public IEnumerable<IParameterModel> AutoAndManualBoolMonitoringModels
        {
            get
            {
                var models = _parameterModelFactory.BuildMonitored<AutoAndManualBoolMonitoringField>().ToList();

                // The single classifier value compared by IsOneOf.
                var isC300Pump = new[] { 771 };
                if (_connectDevice.Classifier.IsOneOf(isC300Pump))
                {
                    models = _parameterModelFactory.BuildMonitored<AutoAndManualBoolMonitoringField_C300PM>().ToList();
                }

                foreach (var model in models)
                {
                    // Set display mode to none to stop nag icons appearing next to N/A parameters
                    model.DisplayMode = DisplayMode.None;
                }

                return models;
            }
        }

        /// <summary>
        /// Rebuilt on each read, so the online-state notification returns new models with
        /// DisplayMode set again.
        /// </summary>
        public IEnumerable<IParameterModel> AutoAndManualValueMonitoringModels
        {
            get
            {
                var models = _parameterModelFactory.BuildMonitored<AutoAndManualValueMonitoringField>().ToList();

                foreach (var model in models)
                {
                    // Set display mode to none to stop nag icons appearing next to N/A parameters
                    model.DisplayMode = DisplayMode.None;
                }

                return models;
            }
        }

        /// <summary>
        /// Rebuilt on each read. This is the getter the word-parameter Value handlers and the
        /// online-state handler make the view call again.
        /// </summary>
        public IEnumerable<IParameterModel> AutoAndManualWordMonitoringModels
        {
            get
            {
                var models = _parameterModelFactory.BuildMonitored<AutoAndManualWordMonitoringField>().ToList();

                foreach (var model in models)
                {
                    // Set display mode to none to stop nag icons appearing next to N/A parameters
                    model.DisplayMode = DisplayMode.None;
                }

                return models;
            }
        }

        /// <summary>
        /// Reacts only to Value changes, and the order of steps matters. Leaving mode 3 zeroes the
        /// timeout and sets IsControlWordWatchdogRequired to 0, and the setter then stores "0".
        /// Staying in mode 3 without the watchdog also zeroes the timeout. Any mode other than 2
        /// clears the selection of each not-stop terminal. For example, changing from 3 to 2 zeroes
        /// the timeout, sets the choice to 0 and skips the terminal reset. Afterwards
        /// TerminalIoSetupApplicable becomes true and ControlWordWatchdogSetupApplicable becomes
        /// false.
        /// </summary>
        private void ControlInputModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                if (_controlInputModeParameter?.Value != (PValue)3)
                {
                    _controlWordWatchdogTimeParameter?.SetValue((PValue)0.0m);
                    IsControlWordWatchdogRequired = 0;
                }

                if (_controlInputModeParameter?.Value == (PValue)3)
                {
                    if (IsControlWordWatchdogRequired == 0)
                    {
                        _controlWordWatchdogTimeParameter?.SetValue((PValue)0.0m);
                    }
                }

                if (_controlInputModeParameter?.Value != (PValue)2)
                {
                    foreach (var result in NotStopTerminalIoModels)
                    {
                        result.ResetSelectedItem();
                    }
                }

                // All three mode flags are raised together because a single mode change can flip
                // any of them.
                RaisePropertyChanged(nameof(TerminalIoSetupApplicable));
                RaisePropertyChanged(nameof(KeypadSetupApplicable));
                RaisePropertyChanged(nameof(ControlWordWatchdogSetupApplicable));
            }
        }

        /// <summary>
        /// Ignores property changes other than Value. Only the two flags for the auto reference
        /// depend on this parameter.
        /// </summary>
        private void AutoModeReferenceSelectParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                RaisePropertyChanged(nameof(AutoPresetReferenceApplicable));
                RaisePropertyChanged(nameof(AutoAnalogReferenceApplicable));
            }
        }

        /// <summary>
        /// Same as the auto handler, but for the manual reference flags.
        /// </summary>
        private void ManualModeReferenceSelectParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                RaisePropertyChanged(nameof(ManualPresetReferenceApplicable));
                RaisePropertyChanged(nameof(ManualAnalogReferenceApplicable));
            }
        }

        /// <summary>
        /// Notifies the three monitoring lists so views rebuild them after the device goes online
        /// or offline. On a rebuild the bool list checks the device classifier again.
        /// </summary>
        private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(AutoAndManualBoolMonitoringModels));
            RaisePropertyChanged(nameof(AutoAndManualValueMonitoringModels));
            RaisePropertyChanged(nameof(AutoAndManualWordMonitoringModels));
        }

        /// <summary>
        /// Detaches the online-state handler attached in the constructor. The null check covers a
        /// coordinator built without a device.
        /// </summary>
        public void Dispose()
        {
            if(_connectDevice != null)
                _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
        }
    }
}
