/*
 * Turns the control page answers into one enable/run configuration parameter value, and turns that
 * value back into answers. It also decides which follow-up questions and speed references the page
 * shows. On construction the stored value is read back into the start/stop choice and the two
 * enable flags. From then on, every change to the choice or a flag writes the parameter again
 * through UpdateEnableConfigurationParameter. The speed reference list is built lazily from the
 * reference configuration parameter and cached until that parameter's Value changes. The
 * Applicable properties are derived from the choice and the flags, and the setters raise their
 * change notifications so the page can show or hide questions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.FastStart.Fields.Control;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    /// <summary>
    /// Coordinator for the control page: maps the start/stop choice and the enable options onto the
    /// one enable/run configuration parameter, and lists the speed references the selected
    /// reference configuration uses.
    /// </summary>
    public class ControlSetupCoordinator : CoordinatorBase, IControlSetupCoordinator
    {
        /// <summary>
        /// Kept for the lazy build of ReferenceConfigurationModels; the other model lists are built
        /// in the constructor.
        /// </summary>
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameter _enableRunConfigurationParameter;
        private readonly IParameter _referenceConfigurationParameter;
        /// <summary>
        /// All speed reference source models, built once; SpeedReferenceModels picks its entries
        /// from this list by name.
        /// </summary>
        private readonly IEnumerable<IParameterModel> _speedReferenceSourceModels;
        /// <summary>
        /// Null until ReferenceConfigurationModels is first read, then cached for the life of the
        /// coordinator.
        /// </summary>
        private IEnumerable<IParameterModel> _referenceConfigurationModels;
        /// <summary>
        /// Cache for SpeedReferenceModels; null means the next read rebuilds it, which
        /// ReferenceConfigurationChanged arranges.
        /// </summary>
        private IEnumerable<IParameterModel> _speedReferenceModels;
        /// <summary>
        /// Holds a MotorSpeedConfigurationEnum value as a long. The default 0 is
        /// RunForwardRunReverse, which stays the choice when the stored parameter value is outside
        /// 1..10.
        /// </summary>
        private long _selectedMotorSpeedConfiguration;
        /// <summary>
        /// RestoreEnableRunConfiguration sets these flags to 1. UpdateEnableConfigurationParameter
        /// treats only the value 1 as on.
        /// </summary>
        private long _hardwareEnableEnabled;
        private long _runPermitEnabled;

        public ControlSetupCoordinator(IParameterModelFactory parameterModelFactory, ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _speedReferenceSourceModels = parameterModelFactory.Build<SpeedReferenceSourceField>();
            // RestoreEnableRunConfiguration, called next, reads this parameter's Value straight
            // away, so the repository has to return this parameter.
            _enableRunConfigurationParameter = cachedParameterRepository.Parameter(RunStopConfigurationField.EnableRunConfiguration);
            JogConfigurationModels = parameterModelFactory.Build<JogReferenceField>();

            // The restore goes through the public setters, so the HardwareEnableEnabled and
            // RunPermitEnabled setters write the parameter again. For a stored 9, the last write
            // is 9 (Keypad with hardware enable), the same value that was read. The reference
            // configuration parameter is not yet assigned here, and the restore never touches it.
            RestoreEnableRunConfiguration();

            // Can be null. SpeedReferenceModels then matches no case and returns an empty list,
            // and no change handler is attached.
            _referenceConfigurationParameter = cachedParameterRepository.Parameter(ReferenceConfigurationField.ReferenceConfiguration);
            if (_referenceConfigurationParameter != null)
            {
                _referenceConfigurationParameter.PropertyChanged += ReferenceConfigurationChanged;
            }
        }

        /// <summary>
        /// Built on first read and cached as a list, so all later reads share the same model
        /// instances.
        /// </summary>
        public IEnumerable<IParameterModel> ReferenceConfigurationModels =>
            _referenceConfigurationModels ??= _parameterModelFactory.Build<ReferenceConfigurationField>().ToList();

        /// <summary>
        /// Reference configuration 2 or 3 uses the references 2 to 4, 4 uses 1 to 4, any other
        /// value none. Each reference is shown as its preset.
        /// </summary>
        public IEnumerable<IParameterModel> SpeedReferenceModels
        {
            get
            {
                // The cached list is returned until ReferenceConfigurationChanged clears it.
                if (_speedReferenceModels != null)
                {
                    return _speedReferenceModels;
                }

                var presets = new List<SpeedReferenceSourceField>();
                // A null parameter gives a null switch value, which matches no case. Values other
                // than 2, 3 and 4 match no case either, and presets then stays empty.
                switch (_referenceConfigurationParameter?.Value.AsInt)
                {
                    case 2:
                    case 3:
                        presets.AddRange(new[] { SpeedReferenceSourceField.PresetReference2, SpeedReferenceSourceField.PresetReference3, SpeedReferenceSourceField.PresetReference4 });
                        break;
                    case 4:
                        presets.AddRange(new[] { SpeedReferenceSourceField.PresetReference1, SpeedReferenceSourceField.PresetReference2, SpeedReferenceSourceField.PresetReference3, SpeedReferenceSourceField.PresetReference4 });
                        break;
                }

                var speedReferenceModels = new List<IParameterModel>();
                foreach (var preset in presets)
                {
                    // Matches the model whose Name equals the enum member's name, ignoring case. A
                    // missing model is skipped, and SingleOrDefault throws if two models share
                    // that name. For example, value 4 with only the PresetReference1 to
                    // PresetReference3 models present gives three entries.
                    var model = _speedReferenceSourceModels.SingleOrDefault(x =>
                        string.Equals(x.Name, preset.ToString(), StringComparison.InvariantCultureIgnoreCase));
                    if (model != null)
                    {
                        speedReferenceModels.Add(model);
                    }
                }

                _speedReferenceModels = speedReferenceModels;
                // Raised on every rebuild, since applicability depends on whether the new list is
                // empty.
                RaisePropertyChanged(nameof(SpeedReferenceSetupApplicable));
                return _speedReferenceModels;
            }
        }

        /// <summary>
        /// Reading this builds and caches SpeedReferenceModels when the cache is empty.
        /// </summary>
        public bool SpeedReferenceSetupApplicable => SpeedReferenceModels.Any();

        /// <summary>
        /// Keys are the MotorSpeedConfigurationEnum values, in the order shown to the user.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> MotorSpeedControlConfigurationPairs =>
            new List<NullableKeyValuePair<long, string>>
            {
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunForwardRunReverse, "Run Forward + Run Reverse Digital Inputs"),
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunForwardReverse, "Run + Reverse Digital Inputs"),
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.RunJog, "Run + Jog Digital Inputs"),
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.Keypad, "Keypad"),
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.KeypadJog, "Keypad Jog"),
                new NullableKeyValuePair<long, string>((long)MotorSpeedConfigurationEnum.Custom, "Custom")
            };

        /// <summary>
        /// Passes SelectedMotorSpeedConfigurationChanged to SetProperty as the callback. That
        /// callback refreshes the three Applicable flags and rewrites the parameter.
        /// </summary>
        public long SelectedMotorSpeedControlConfiguration
        {
            get => _selectedMotorSpeedConfiguration;
            set => SetProperty(ref _selectedMotorSpeedConfiguration, value, SelectedMotorSpeedConfigurationChanged);
        }

        /// <summary>
        /// Hardware enable is offered for the two run-input choices and plain Keypad.
        /// </summary>
        public bool HardwareEnableSetupApplicable =>
            _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.RunForwardRunReverse
            || _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.RunForwardReverse
            || _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.Keypad;

        public long HardwareEnableEnabled
        {
            get => _hardwareEnableEnabled;
            // This setter has no equality check. Every set raises both notifications and rewrites
            // the parameter, even with an unchanged value.
            set
            {
                _hardwareEnableEnabled = value;
                RaisePropertyChanged();
                // RunPermitSetupApplicable is false while this flag is non-zero, so it has to be
                // re-evaluated on every change.
                RaisePropertyChanged(nameof(RunPermitSetupApplicable));
                UpdateEnableConfigurationParameter();
            }
        }

        /// <summary>
        /// Run permit is offered only for the two run-input choices, and only while hardware
        /// enable is off (hardware enable wins when both are 1).
        /// </summary>
        public bool RunPermitSetupApplicable =>
            HardwareEnableEnabled == 0
            && (_selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.RunForwardRunReverse
                || _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.RunForwardReverse);

        public long RunPermitEnabled
        {
            get => _runPermitEnabled;
            set
            {
                // Only this property is raised, because no Applicable flag depends on run permit.
                // Setting it to 1 while hardware enable is 1 leaves the written value unchanged,
                // since hardware enable is checked first.
                _runPermitEnabled = value;
                RaisePropertyChanged();
                UpdateEnableConfigurationParameter();
            }
        }

        /// <summary>
        /// True only for the two jog choices; the other four show no jog setup.
        /// </summary>
        public bool JogSetupApplicable =>
            _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.KeypadJog
            || _selectedMotorSpeedConfiguration == (long)MotorSpeedConfigurationEnum.RunJog;

        /// <summary>
        /// Built once in the constructor and not tied to the selected choice; JogSetupApplicable
        /// decides whether it is shown.
        /// </summary>
        public IEnumerable<IParameterModel> JogConfigurationModels { get; }

        private void SelectedMotorSpeedConfigurationChanged()
        {
            RaisePropertyChanged(nameof(HardwareEnableSetupApplicable));
            RaisePropertyChanged(nameof(RunPermitSetupApplicable));
            RaisePropertyChanged(nameof(JogSetupApplicable));
            // The flags keep their values across choices. Switching from Keypad with hardware
            // enable 1 to RunJog writes 5, and switching back writes 9 again.
            UpdateEnableConfigurationParameter();
        }

        /// <summary>
        /// Inverse of UpdateEnableConfigurationParameter: the stored value 1..10 gives the
        /// start/stop choice and the enable flags; 7 is restored as RunForwardReverse, never Custom.
        /// </summary>
        private void RestoreEnableRunConfiguration()
        {
            // The choice numbers 0 to 4 are MotorSpeedConfigurationEnum values written as raw
            // longs, so Custom (5) never comes back from a stored value. Values outside 1..10
            // match no case and leave the choice at RunForwardRunReverse with both flags 0.
            switch (_enableRunConfigurationParameter.Value.AsInt)
            {
                case 1: SelectedMotorSpeedControlConfiguration = 0; HardwareEnableEnabled = 1; break;
                case 2: SelectedMotorSpeedControlConfiguration = 0; RunPermitEnabled = 1; break;
                case 3: SelectedMotorSpeedControlConfiguration = 1; HardwareEnableEnabled = 1; break;
                case 4: SelectedMotorSpeedControlConfiguration = 1; RunPermitEnabled = 1; break;
                case 5: SelectedMotorSpeedControlConfiguration = 2; break;
                case 6: SelectedMotorSpeedControlConfiguration = 0; break;
                case 7: SelectedMotorSpeedControlConfiguration = 1; break;
                case 8: SelectedMotorSpeedControlConfiguration = 3; break;
                case 9: SelectedMotorSpeedControlConfiguration = 3; HardwareEnableEnabled = 1; break;
                case 10: SelectedMotorSpeedControlConfiguration = 4; break;
            }
        }

        /// <summary>
        /// Writes the enable/run configuration from the choice and the flags, e.g.
        /// RunForwardReverse with run permit gives 4, with neither flag 7.
        /// </summary>
        private void UpdateEnableConfigurationParameter()
        {
            // A choice outside 0..5 casts to an undefined member, matches no case and leaves the
            // parameter as it was.
            switch ((MotorSpeedConfigurationEnum)_selectedMotorSpeedConfiguration)
            {
                case MotorSpeedConfigurationEnum.RunForwardRunReverse:
                    // Hardware enable is checked before run permit, so both flags at 1 give 1, not
                    // 2; neither flag gives 6.
                    _enableRunConfigurationParameter.Value = HardwareEnableEnabled == 1 ? 1 : RunPermitEnabled == 1 ? 2 : 6;
                    break;
                case MotorSpeedConfigurationEnum.RunForwardReverse:
                    _enableRunConfigurationParameter.Value = HardwareEnableEnabled == 1 ? 3 : RunPermitEnabled == 1 ? 4 : 7;
                    break;
                case MotorSpeedConfigurationEnum.RunJog:
                    _enableRunConfigurationParameter.Value = 5;
                    break;
                case MotorSpeedConfigurationEnum.Keypad:
                    // Keypad has no run permit option, so only hardware enable matters: 9 with it,
                    // 8 without.
                    _enableRunConfigurationParameter.Value = HardwareEnableEnabled == 1 ? 9 : 8;
                    break;
                case MotorSpeedConfigurationEnum.KeypadJog:
                    _enableRunConfigurationParameter.Value = 10;
                    break;
                case MotorSpeedConfigurationEnum.Custom:
                    // Custom writes the same 7 as RunForwardReverse with no flags, which is why a
                    // stored 7 restores as RunForwardReverse.
                    _enableRunConfigurationParameter.Value = 7;
                    break;
            }
        }

        /// <summary>
        /// A new reference configuration drops the cached speed reference list, so the next read
        /// rebuilds it.
        /// </summary>
        private void ReferenceConfigurationChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes of the parameter leave the cache alone.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                _speedReferenceModels = null;
                // A view that reads SpeedReferenceModels again after this rebuilds the list, and
                // the rebuild in turn raises SpeedReferenceSetupApplicable.
                RaisePropertyChanged(nameof(SpeedReferenceModels));
            }
        }

        /// <summary>
        /// The keys of MotorSpeedControlConfigurationPairs.
        /// </summary>
        private enum MotorSpeedConfigurationEnum : long
        {
            /// <summary>
            /// RestoreEnableRunConfiguration uses these numbers directly, so renumbering the
            /// members changes which choice a stored value restores to.
            /// </summary>
            RunForwardRunReverse = 0,
            RunForwardReverse = 1,
            RunJog = 2,
            Keypad = 3,
            KeypadJog = 4,
            Custom = 5,
        }
    }
}
