/*
 * Keeps one enable/run configuration code in step with a motor speed control choice and two flags
 * (hardware enable, run permit), exposing them as change-notifying properties. The constructor
 * reads the current code to restore the choice and flags, and every later change to the choice or
 * a flag writes a new code back. A value change on the reference configuration parameter writes a
 * fixed preset of selector, input and PID parameters for that scheme. It then drops the cached
 * speed reference models so the next read rebuilds them from the new reference select values.
 */
namespace RENLEZA.Aoi.Coordinators.S100
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Fields.S100.Control;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Ranges;
    using RENLEZA.Aoi.Repositories;

    using FenveZa.Parameters;

    /// <summary>
    /// The selected configuration and the two flags are only a decoded view of the enable/run
    /// configuration parameter; UpdateEnableConfigurationParameter re-encodes them into that
    /// parameter after each change.
    /// </summary>
    public class ControlSetupCoordinator : CoordinatorBase, IControlSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        /// <summary>
        /// The one parameter both read by RestoreEnableRunConfiguration and written by
        /// UpdateEnableConfigurationParameter, so the UI state and the stored code share it.
        /// </summary>
        private readonly IParameter _enableRunConfigurationParameter;
        /// <summary>
        /// Parameters written in bulk when the reference configuration changes, and read for the
        /// ReferenceNSelect values when speed reference models are built.
        /// </summary>
        private readonly IEnumerable<IParameterModel> _controlSetupUpdateModels;
        /// <summary>
        /// Pool the speed reference models are picked from, one per source a reference select
        /// parameter can name.
        /// </summary>
        private readonly IEnumerable<IParameterModel> _speedReferenceSourceModels;

        /// <summary>
        /// Lazy cache filled on first read of ReferenceConfigurationModels and never cleared.
        /// </summary>
        private IEnumerable<IParameterModel> _referenceConfigurationModels;
        /// <summary>
        /// Lazy cache for SpeedReferenceModels; set to null by ReferenceConfigurationChanged so the
        /// next read rebuilds it.
        /// </summary>
        private IEnumerable<IParameterModel> _speedReferenceModels;
        /// <summary>
        /// Flag where 1 means enabled; the code compares only against 1, so any other value counts
        /// as off.
        /// </summary>
        private long _hardwareEnableEnabled;
        private long _runPermitEnabled;
        /// <summary>
        /// Holds a MotorSpeedConfigurationEnum value (0 to 5); other values make
        /// UpdateEnableConfigurationParameter write nothing.
        /// </summary>
        private long _selectedMotorSpeedConfiguration;

        /// <summary>
        /// The enable/run parameter must be assigned before RestoreEnableRunConfiguration runs,
        /// because the property setters it calls write back through that same field.
        /// </summary>
        public ControlSetupCoordinator(IParameterModelFactory parameterModelFactory, ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _controlSetupUpdateModels = parameterModelFactory.Build<ControlSetupUpdateField>();
            _speedReferenceSourceModels = parameterModelFactory.Build<SpeedReferenceSourceField>();
            _enableRunConfigurationParameter = cachedParameterRepository.Parameter(RunStopConfigurationField.EnableRunConfiguration);
            JogConfigurationModels = parameterModelFactory.Build<JogReferenceField>();

            // Done before subscribing below, so restoring the UI state cannot run into reference
            // configuration handling.
            RestoreEnableRunConfiguration();

            var referenceConfiguration = cachedParameterRepository.Parameter(ReferenceConfigurationField.ReferenceConfiguration);
            if (referenceConfiguration != null)
            {
                // Only value changes are acted on (see ReferenceConfigurationChanged); without
                // this subscription, picking a new reference scheme would neither write presets
                // nor refresh the speed reference list.
                referenceConfiguration.PropertyChanged += ReferenceConfigurationChanged;
            }
        }

        /// <summary>
        /// Decodes the stored code into the selected configuration and the flags; it is the inverse
        /// of UpdateEnableConfigurationParameter. Each case sets the configuration before the flag.
        /// Setting the configuration can write an interim code, and the flag setter then writes the
        /// final one. For example, code 3 sets configuration 1 (possibly writing 7), then
        /// HardwareEnableEnabled = 1 writes 3 again. Codes outside 1 to 10 leave everything at its
        /// defaults.
        /// </summary>
        private void RestoreEnableRunConfiguration()
        {
            // The numbers assigned below are MotorSpeedConfigurationEnum values, so renumbering
            // that enum changes this mapping.
            switch (_enableRunConfigurationParameter.Value.AsInt)
            {
                case 1:
                    SelectedMotorSpeedControlConfiguration = 0;
                    HardwareEnableEnabled = 1;
                    break;
                case 2:
                    SelectedMotorSpeedControlConfiguration = 0;
                    RunPermitEnabled = 1;
                    break;
                case 3:
                    SelectedMotorSpeedControlConfiguration = 1;
                    HardwareEnableEnabled = 1;
                    break;
                case 4:
                    SelectedMotorSpeedControlConfiguration = 1;
                    RunPermitEnabled = 1;
                    break;
                case 5:
                    SelectedMotorSpeedControlConfiguration = 2;
                    break;
                case 6:
                    SelectedMotorSpeedControlConfiguration = 0;
                    break;
                // Code 7 is also what Custom writes, so a stored 7 always comes back as
                // configuration 1, never as Custom.
                case 7:
                    SelectedMotorSpeedControlConfiguration = 1;
                    break;
                case 8:
                    SelectedMotorSpeedControlConfiguration = 3;
                    break;
                case 9:
                    SelectedMotorSpeedControlConfiguration = 3;
                    HardwareEnableEnabled = 1;
                    break;
                case 10:
                    SelectedMotorSpeedControlConfiguration = 4;
                    break;
            }
        }

        /// <summary>
        /// Built on first read and cached, so the caption set here stays on the same model instance
        /// bound afterwards.
        /// </summary>
        public IEnumerable<IParameterModel> ReferenceConfigurationModels
        {
            get
            {
                if (_referenceConfigurationModels != null)
                {
                    return _referenceConfigurationModels;
                }

                // Materialised with ToList so the cached sequence is a fixed set of instances, not
                // a query that could be re-run.
                var referenceConfigurationModels = _parameterModelFactory.Build<ReferenceConfigurationField>().ToList();

                var referenceConfigurationModel = referenceConfigurationModels.GetParameter(ReferenceConfigurationField.ReferenceConfiguration);
                // The lookup may find nothing; then the list is still cached, just without the
                // custom caption.
                if (referenceConfigurationModel != null)
                {
                    referenceConfigurationModel.Caption = "How should the motor speed be controlled: ";
                }

                return _referenceConfigurationModels = referenceConfigurationModels;
            }
        }

        /// <summary>
        /// True only when the rebuilt list has at least one model. Reading it may trigger the lazy
        /// build in SpeedReferenceModels, which raises a change for this same property.
        /// </summary>
        public bool SpeedReferenceSetupApplicable
        {
            get
            {
                var speedReferenceModels = SpeedReferenceModels;
                if (speedReferenceModels == null)
                {
                    return false;
                }

                var anyApplicable = speedReferenceModels.Any();
                return anyApplicable;
            }
        }

        /// <summary>
        /// A new list is created on every read. The keys are the MotorSpeedConfigurationEnum values
        /// that SelectedMotorSpeedControlConfiguration takes, and the strings are the labels shown
        /// beside them.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> MotorSpeedControlConfigurationPairs
        {
            get
            {
                return new List<NullableKeyValuePair<long, string>>
                       {
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunForwardRunReverse, "Run Forward + Run Reverse Digital Inputs"),
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunForwardReverse, "Run + Reverse Digital Inputs"),
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunJog, "Run + Jog Digital Inputs"),
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.Keypad, "Keypad"),
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.KeypadJog, "Keypad Jog"),
                           new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.Custom, "Custom")
                       };
            }
        }

        /// <summary>
        /// Changes go through SetProperty, whose change action raises the dependent applicability
        /// properties and re-encodes the stored code.
        /// </summary>
        public long SelectedMotorSpeedControlConfiguration
        {
            get
            {
                return _selectedMotorSpeedConfiguration;
            }
            set
            {
                SetProperty(
                    ref _selectedMotorSpeedConfiguration,
                    value,
                    propertyChangedAction: SelectedMotorSpeedConfigurationChanged);
            }
        }

        /// <summary>
        /// Raises the three properties whose values depend on the selected configuration, then
        /// writes the matching code. The flags are not cleared, so a hardware enable chosen earlier
        /// still counts if the new configuration uses it.
        /// </summary>
        private void SelectedMotorSpeedConfigurationChanged()
        {
            RaisePropertyChanged("HardwareEnableSetupApplicable");
            RaisePropertyChanged("RunPermitSetupApplicable");
            RaisePropertyChanged("JogSetupApplicable");

            UpdateEnableConfigurationParameter();
        }

        /// <summary>
        /// Hardware enable applies only to configurations 0, 1 and 3, the ones whose code differs
        /// by the hardware enable flag in UpdateEnableConfigurationParameter.
        /// </summary>
        public bool HardwareEnableSetupApplicable
        {
            get
            {
                return
                    SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.RunForwardRunReverse
                    || SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.RunForwardReverse
                    || SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.Keypad;
            }
        }

        /// <summary>
        /// Unlike SelectedMotorSpeedControlConfiguration, this setter has no equality check, so
        /// every assignment raises changes and rewrites the stored code.
        /// </summary>
        public long HardwareEnableEnabled
        {
            get
            {
                return _hardwareEnableEnabled;
            }
            set
            {
                _hardwareEnableEnabled = value;
                RaisePropertyChanged("HardwareEnableEnabled");
                // Raised because RunPermitSetupApplicable depends on this flag being 0.
                RaisePropertyChanged("RunPermitSetupApplicable");

                UpdateEnableConfigurationParameter();
            }
        }

        /// <summary>
        /// Run permit is offered only when hardware enable is off and configuration 0 or 1 is
        /// selected. This mirrors UpdateEnableConfigurationParameter, where hardware enable is
        /// checked first and wins when both flags are 1.
        /// </summary>
        public bool RunPermitSetupApplicable
        {
            get
            {
                return HardwareEnableEnabled == 0
                       && (SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.RunForwardRunReverse
                           || SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.RunForwardReverse);
            }
        }

        /// <summary>
        /// Every assignment rewrites the stored code, even if the value is unchanged.
        /// </summary>
        public long RunPermitEnabled
        {
            get
            {
                return _runPermitEnabled;
            }
            set
            {
                _runPermitEnabled = value;
                RaisePropertyChanged("RunPermitEnabled");

                UpdateEnableConfigurationParameter();
            }
        }

        /// <summary>
        /// True only for configurations 2 and 4, the two with a single fixed code and no enable
        /// flags.
        /// </summary>
        public bool JogSetupApplicable
        {
            get
            {
                return SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.KeypadJog
                       || SelectedMotorSpeedControlConfiguration == (int)MotorSpeedConfigurationEnum.RunJog;
            }
        }

        /// <summary>
        /// Encodes the configuration and flags into one code. RunForwardRunReverse gives 1
        /// (hardware), 2 (run permit) or 6 (neither); RunForwardReverse gives 3, 4 or 7; RunJog 5;
        /// Keypad 9 (hardware) or 8; KeypadJog 10; Custom 7. Example: configuration 1 with both
        /// flags 1 gives 3, since hardware enable is tested first.
        /// </summary>
        private void UpdateEnableConfigurationParameter()
        {
            // Reads the backing field directly. The value is already stored when SetProperty's
            // change action calls this method.
            var configurationValue = _selectedMotorSpeedConfiguration;

            // There is no default case, so a configuration outside the enum leaves the parameter
            // unchanged.
            switch (configurationValue)
            {
                case (long)MotorSpeedConfigurationEnum.RunForwardRunReverse:
                    if (HardwareEnableEnabled == 1)
                    {
                        _enableRunConfigurationParameter.Value = 1;
                    }
                    else if (RunPermitEnabled == 1)
                    {
                        _enableRunConfigurationParameter.Value = 2;
                    }
                    else
                    {
                        _enableRunConfigurationParameter.Value = 6;
                    }
                    break;
                case (long)MotorSpeedConfigurationEnum.RunForwardReverse:
                    if (HardwareEnableEnabled == 1)
                    {
                        _enableRunConfigurationParameter.Value = 3;
                    }
                    else if (RunPermitEnabled == 1)
                    {
                        _enableRunConfigurationParameter.Value = 4;
                    }
                    else
                    {
                        _enableRunConfigurationParameter.Value = 7;
                    }
                    break;
                case (long)MotorSpeedConfigurationEnum.RunJog:
                    _enableRunConfigurationParameter.Value = 5;
                    break;
                // Keypad ignores RunPermitEnabled; only the hardware enable flag selects between 9
                // and 8.
                case (long)MotorSpeedConfigurationEnum.Keypad:
                    if (HardwareEnableEnabled == 1)
                    {
                        _enableRunConfigurationParameter.Value = 9;
                    }
                    else
                    {
                        _enableRunConfigurationParameter.Value = 8;
                    }
                    break;
                case (long)MotorSpeedConfigurationEnum.KeypadJog:
                    _enableRunConfigurationParameter.Value = 10;
                    break;
                // Custom shares code 7 with RunForwardReverse without flags, so
                // RestoreEnableRunConfiguration cannot tell the two apart.
                case (long)MotorSpeedConfigurationEnum.Custom:
                    _enableRunConfigurationParameter.Value = 7;
                    break;
            }
        }

        /// <summary>
        /// Built once in the constructor and never rebuilt, unlike the speed reference models.
        /// </summary>
        public IEnumerable<IParameterModel> JogConfigurationModels { get; }

        /// <summary>
        /// Built lazily from the reference configuration value and the reference select parameters.
        /// It stays cached until ReferenceConfigurationChanged clears it.
        /// </summary>
        public IEnumerable<IParameterModel> SpeedReferenceModels
        {
            get
            {
                if (_speedReferenceModels != null)
                {
                    return _speedReferenceModels;
                }

                var referenceConfigurationParameter = ReferenceConfigurationModels.GetParameter(ReferenceConfigurationField.ReferenceConfiguration);
                var referenceSourceSelectors = new List<KeyValuePair<int, int>>();

                // Only values 2, 3 and 4 add selectors. Any other value gives an empty list, which
                // makes SpeedReferenceSetupApplicable false.
                switch (referenceConfigurationParameter.Value.AsInt)
                {
                    // Values 2 and 3 take references 2 to 4; reference 1 is left out of the list.
                    case 2:
                    case 3:
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(2, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).Value.AsInt));
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(3, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference3Select).Value.AsInt));
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(4, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference4Select).Value.AsInt));
                        break;
                    // Value 4 takes all four references, 1 to 4.
                    case 4:
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(1, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).Value.AsInt));
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(2, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).Value.AsInt));
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(3, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference3Select).Value.AsInt));
                        referenceSourceSelectors.Add(new KeyValuePair<int, int>(4, _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference4Select).Value.AsInt));
                        break;
                }

                var speedReferenceModels = new List<IParameterModel>();

                foreach (var referenceSourceSelector in referenceSourceSelectors)
                {
                    IParameterModel speedReferenceModel = null;

                    // Turns each selector's source value into the matching speed reference source
                    // model. Source values not listed here give null and are skipped. Example:
                    // with value 2 and Reference2Select = PresetReference2, Reference3Select =
                    // PresetReference3, Reference4Select = AnalogReferenceTerminal1, the list is
                    // PresetReference2, PresetReference3 and AnalogInput1.
                    switch (referenceSourceSelector.Value)
                    {
                        case (int)SourceSelectorValuesSpeed.PresetReference1:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.PresetReference1);
                            break;
                        case (int)SourceSelectorValuesSpeed.PresetReference2:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.PresetReference2);
                            break;
                        case (int)SourceSelectorValuesSpeed.PresetReference3:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.PresetReference3);
                            break;
                        case (int)SourceSelectorValuesSpeed.PresetReference4:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.PresetReference4);
                            break;
                        case (int)SourceSelectorValuesSpeed.DigitalReference:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.DigitalReference);
                            break;
                        case (int)SourceSelectorValuesSpeed.AnalogReferenceTerminal1:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.AnalogInput1);
                            break;
                        case (int)SourceSelectorValuesSpeed.AnalogReferenceTerminal2:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.AnalogInput2);
                            break;
                        case (int)SourceSelectorValuesSpeed.FrequencyInputReferenceTerminal2:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.FrequencyReference);
                            break;
                        case (int)SourceSelectorValuesSpeed.PIDFeedbackSource:
                            speedReferenceModel = _speedReferenceSourceModels.GetParameter(SpeedReferenceSourceField.Pid1Output);
                            break;
                    }

                    if (speedReferenceModel != null)
                    {
                        // The preset number comes from the selector key (1 to 4), not from the
                        // source. So AnalogInput1 picked by Reference4Select is captioned as
                        // preset 4.
                        speedReferenceModel.Caption = string.Format("How fast should the motor turn for preset {0}?", referenceSourceSelector.Key);
                        speedReferenceModels.Add(speedReferenceModel);
                    }
                }

                // The cache is set before the change is raised. A handler that reads
                // SpeedReferenceSetupApplicable then gets the cached list instead of starting
                // another build and raising again.
                _speedReferenceModels = speedReferenceModels;
                RaisePropertyChanged("SpeedReferenceSetupApplicable");

                return _speedReferenceModels;
            }
        }

        /// <summary>
        /// Writes the parameter preset for the new reference configuration, then invalidates the
        /// speed reference cache. Changes to properties other than Value are ignored.
        /// </summary>
        private void ReferenceConfigurationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "Value"))
            {
                // The value is read from the sender rather than from ReferenceConfigurationModels,
                // so the switch uses the parameter that raised the event.
                var referenceConfigurationParameter = sender as IParameter;
                if (referenceConfigurationParameter == null)
                {
                    return;
                }

                // Each case writes a fixed set of parameters. Parameters not named in a case keep
                // their current values. A value with no matching case writes nothing, but the
                // cache below is still cleared.
                switch (referenceConfigurationParameter.Value.AsInt)
                {
                    // Sets reference 1 and reference 2 to the two analog terminals, and routes
                    // digital input 5 to preset speed selector bit 0.
                    case (int)ReferenceConfigurationValues.PresetSpeedTorque:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.AnalogReferenceTerminal1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).SetValue((int)SourceSelectorValuesSpeed.AnalogReferenceTerminal2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput1Mode).SetValue((int)AnalogModeValues.baSign_Protected);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput2Mode).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue((int)DigitalMode.baActive_High);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit0);
                        break;
                    // Reference 1 stays on analog terminal 1 and references 2 to 4 use presets 2
                    // to 4. Digital inputs 1 and 5 drive selector bits 1 and 0 to choose among
                    // them.
                    case (int)ReferenceConfigurationValues.MultiSpeed:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.AnalogReferenceTerminal1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference3Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference3);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference4Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference4);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput1Mode).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Dio01Mode).SetValue((int)ActivationModeValues.Active_Low);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue((int)DigitalMode.baActive_High);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di01Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit0);
                        break;
                    // Same selector and digital input routing as MultiSpeed; only the analog input
                    // 1 mode differs.
                    case (int)ReferenceConfigurationValues.MOP:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.AnalogReferenceTerminal1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference3Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference3);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference4Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference4);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput1Mode).SetValue((int)AnalogModeValues.baSign_Protected);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Dio01Mode).SetValue((int)ActivationModeValues.Active_Low);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue((int)DigitalMode.baActive_High);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di01Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit0);
                        break;
                    // All four references use presets 1 to 4. Digital inputs 1 and 5 form a
                    // two-bit selector over them.
                    case (int)ReferenceConfigurationValues.Binary:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference2Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference3Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference3);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference4Select).SetValue((int)SourceSelectorValuesSpeed.PresetReference4);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Dio01Mode).SetValue((int)ActivationModeValues.Active_Low);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue((int)DigitalMode.baActive_High);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di01Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Destination).SetValue((int)DigitalDestinationValues.PresetSpeedSelector_Bit0);
                        break;
                    // Code 8 is also written through _controlSetupUpdateModels. This handler does
                    // not re-run RestoreEnableRunConfiguration, so
                    // SelectedMotorSpeedControlConfiguration and the flags are not refreshed from
                    // it here.
                    case (int)ReferenceConfigurationValues.DigitalReference:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.DigitalReferencePowerUp).SetValue(3);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.DigitalReference);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.EnableRunConfiguration).SetValue(8);
                        break;
                    // Like DigitalReference, but with a different power-up setting. Digital input
                    // 1 is routed to the jog selector instead of a preset speed bit.
                    case (int)ReferenceConfigurationValues.DigitalReferencePowerupValue:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.DigitalReferencePowerUp).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.DigitalReference);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Dio01Mode).SetValue((int)ActivationModeValues.Active_Low);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue((int)DigitalMode.baActive_High);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di01Destination).SetValue((int)DigitalDestinationValues.JogSelector);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Destination).SetValue(7);
                        break;
                    // Reference 1 takes the frequency input on terminal 2, with reference selector
                    // 1, as in the other single-source schemes.
                    case (int)ReferenceConfigurationValues.FrequencyReference:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.FrequencyInputReferenceTerminal2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Di05Mode).SetValue(1);
                        break;
                    // Reference 1 takes the PID output. The PID sources and the analog input 2
                    // window mode are written with it.
                    case (int)ReferenceConfigurationValues.PidControl:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.PIDFeedbackSource);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1ReferenceSource).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1FeedbackSource).SetValue(2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1FeedForwardSource).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1EnableSource).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput1Mode).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput2Mode).SetValue((int)AnalogModeValues.bWindow_Protected);
                        break;
                    // Differs from PidControl only in the PID reference source (5) and
                    // feed-forward source (1).
                    case (int)ReferenceConfigurationValues.PidControlMultiSpeedFF:
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.ReferenceSelector).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Reference1Select).SetValue((int)SourceSelectorValuesSpeed.PIDFeedbackSource);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1ReferenceSource).SetValue(5);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1FeedbackSource).SetValue(2);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1FeedForwardSource).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.Pid1EnableSource).SetValue(1);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput1Mode).SetValue(0);
                        _controlSetupUpdateModels.GetParameter(ControlSetupUpdateField.AnalogInput2Mode).SetValue((int)AnalogModeValues.bWindow_Protected);
                        break;
                }

                // Clearing the cache and raising SpeedReferenceModels makes the next read rebuild
                // the list from the reference select values written above.
                _speedReferenceModels = null;
                RaisePropertyChanged("SpeedReferenceModels");
            }
        }

        /// <summary>
        /// The numeric values are relied on directly: RestoreEnableRunConfiguration assigns 0 to 4
        /// as literals, and the applicability properties compare them as ints.
        /// </summary>
        private enum MotorSpeedConfigurationEnum : long
        {
            RunForwardRunReverse = 0,
            RunForwardReverse = 1,
            RunJog = 2,
            Keypad = 3,
            KeypadJog = 4,
            Custom = 5,
        }
    }
}
