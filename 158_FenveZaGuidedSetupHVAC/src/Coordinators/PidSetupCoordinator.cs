/*
 * Coordinates the closed-loop PID step of the HVAC guided setup. It exposes parameter model lists
 * for feedback, reference, gains and output limiting, along with four user choices: reference
 * source, differential gain, output limiting and error inversion. Each choice is loaded from a
 * stored device setting at construction. When changed through its setter, each choice is written
 * back and updates device parameters through the cached parameter repository or the model lists.
 * Applicability flags come from these choices and from the hand-off-auto coordinator's selected
 * auto reference, whose changes are relayed as PidSetupApplicable notifications.
 */
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.PidSetup;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
    /// <inheritdoc cref="IPidSetupCoordinator" />
    public class PidSetupCoordinator : CoordinatorBase, IPidSetupCoordinator
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        /// <summary>
        /// Each key stores one user choice: the constructor reads it into a backing field and the
        /// matching change handler writes it back.
        /// </summary>
        private readonly string _differentialGainsSelectionSetting = "2EB0CA50-0EE8-42BC-B12F-CEE06929C1A6";
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
        private readonly IParameterHelper _parameterHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly string _pidErrorResponseInsertedSelectionSetting = "5AA8EE92-0AC4-440E-9FAA-7DA9A4B3AB4E";
        private readonly string _pidOutputLimitRequiredSelectionSetting = "08B44DE5-DB11-401C-A3EE-CBC7F8391C04";
        private readonly string _pidReferenceSourceSelectionSetting = "CAA7ABBB-8A72-4EDA-AA76-CB3CC17A4868";
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// The flags are held as long values to match how they are stored, and nothing limits them
        /// to 0 or 1.
        /// </summary>
        private long _differentialGainRequired;
        /// <summary>
        /// Lazily built model lists are filled on first read and then kept, so later reads return
        /// the same model instances.
        /// </summary>
        private IEnumerable<IParameterModel> _diffGainModels;
        private IEnumerable<IParameterModel> _outputScalingModels;
        private long _pidErrorResponseInverted;
        private IEnumerable<IParameterModel> _pidFeedbackModels;
        private long _pidOutputScalingRequired;
        private IEnumerable<IParameterModel> _pidReferenceAnalogModels;
        private IEnumerable<IParameterModel> _pidReferenceFixedModels;
        private PidReferenceType _pidReferenceSource;

        public PidSetupCoordinator(
            IParameterModelFactory parameterModelFactory,
            IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator,
            ISettingsProvider settingsProvider,
            ICachedParameterRepository cachedParameterRepository,
            IParameterHelper parameterHelper)
        {
            _parameterModelFactory = parameterModelFactory;
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
            _settingsProvider = settingsProvider;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterHelper = parameterHelper;
            // Subscribing here lets listeners of PidSetupApplicable hear about auto reference
            // changes made on the other coordinator.
            _handOffAutoSetupCoordinator.PropertyChanged += HandOffAutoSetupCoordinatorOnPropertyChanged;
            // Fields are assigned directly rather than through the setters, so loading stored
            // choices neither rewrites settings nor touches parameters. A missing setting falls
            // back to a fixed reference, or to 0 for each flag.
            _pidReferenceSource = _settingsProvider.ReadDeviceSettingEnum(_pidReferenceSourceSelectionSetting,
                PidReferenceType.FixedReference);
            _differentialGainRequired =
                _settingsProvider.ReadDeviceSetting(_differentialGainsSelectionSetting, 0L);
            _pidOutputScalingRequired =
                _settingsProvider.ReadDeviceSetting(_pidOutputLimitRequiredSelectionSetting, 0L);
            _pidErrorResponseInverted = _settingsProvider.ReadDeviceSetting(
                _pidErrorResponseInsertedSelectionSetting, 0L);
        }

        /// <summary>
        /// Only the closed-loop PID auto reference makes this step applicable; every other
        /// selection gives false.
        /// </summary>
        public bool PidSetupApplicable => _handOffAutoSetupCoordinator.SelectedAutoReference ==
                                          AutoModeReferenceType.ClosedLoopPID;

        public IEnumerable<IParameterModel> PidFeedbackModels =>
            _pidFeedbackModels ??= _parameterModelFactory.Build<PidFeedbackField>().ToList();

        public PidReferenceType PidReferenceSource
        {
            get => _pidReferenceSource;
            set => SetProperty(ref _pidReferenceSource, value, PidReferenceSourceOnChanged);
        }

        public IEnumerable<IParameterModel> PidReferenceFixedModels =>
            _pidReferenceFixedModels ??= _parameterModelFactory.Build<PidReferenceFixedFields>().ToList();

        public IEnumerable<IParameterModel> PidReferenceAnalogModels =>
            _pidReferenceAnalogModels ??= _parameterModelFactory.Build<PidReferenceAnalogField>().ToList();


        public long IsDifferentialGainRequired
        {
            get => _differentialGainRequired;
            set => SetProperty(ref _differentialGainRequired, value, DifferentialGainRequiredOnChanged);
        }

        /// <summary>
        /// Unlike the other model lists this one is not cached, so each read builds a new sequence
        /// from the factory.
        /// </summary>
        public IEnumerable<IParameterModel> PropIntGainModels =>
            _parameterModelFactory.Build<PidPropIntGainsField>();


        /// <summary>
        /// Only exactly 1 counts as required. For example, a stored value of 2 makes this false,
        /// and the change handler does not reset the gain because it only resets on 0.
        /// </summary>
        public bool DiffGainSetupApplicable => IsDifferentialGainRequired == 1;

        public IEnumerable<IParameterModel> DiffGainModels =>
            _diffGainModels ??= _parameterModelFactory.Build<PidDiffGainsField>()
                .ToList();

        public long PidErrorResponseInverted
        {
            get => _pidErrorResponseInverted;
            set => SetProperty(ref _pidErrorResponseInverted, value, PidErrorResponseInvertedOnChanged);
        }

        public long PidOutputLimitingRequired
        {
            get => _pidOutputScalingRequired;
            set => SetProperty(ref _pidOutputScalingRequired, value, IsOutputScalingRequiredOnChanged);
        }

        public bool PidOutputLimitingSetupApplicable => PidOutputLimitingRequired == 1;

        public IEnumerable<IParameterModel> PidOutputLimitingModels =>
            _outputScalingModels ??=
                _parameterModelFactory.Build<PidOutputLimitingField>().ToList();

        private void HandOffAutoSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name string is compared, so only SelectedAutoReference changes are
            // relayed and every other notification from that coordinator is ignored.
            if (Equals(e.PropertyName, nameof(_handOffAutoSetupCoordinator.SelectedAutoReference)))
                RaisePropertyChanged(nameof(PidSetupApplicable));
        }

        /// <summary>
        /// The new source is persisted first, then the reference source parameter is rewritten. A
        /// fixed reference writes a PValue. Any other source writes a decimal source value and also
        /// overwrites the digital reference parameter.
        /// </summary>
        private void PidReferenceSourceOnChanged()
        {
            _settingsProvider.WriteDeviceSettingEnum(_pidReferenceSourceSelectionSetting, PidReferenceSource);
            var pidReferenceField = _cachedParameterRepository.Parameter(PidReferenceField.Pid1RefSource);
            if (PidReferenceSource == PidReferenceType.FixedReference)
            {
                pidReferenceField.SetValue(new PValue(0, 3));
            }
            else
            {
                pidReferenceField.SetValue(7.002m);
                _cachedParameterRepository.Parameter(PidReferenceField.Pid1DigitalRef).SetValue(new PValue(0, 2));
            }
        }

        private void DifferentialGainRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_differentialGainsSelectionSetting,
                IsDifferentialGainRequired.ToString());


            // Turning the differential gain off returns its parameter to its default, so a
            // previously entered gain is not kept. Turning it on leaves the current value as it
            // is.
            if (IsDifferentialGainRequired == 0L)
            {
                var diffGain = DiffGainModels.GetParameter(PidDiffGainsField.Pid1DifferentialGain);


                _parameterHelper.ToDefault(diffGain);
            }

            // This is raised on every change, including values other than 0 and 1, so bound views
            // re-read the flag.
            RaisePropertyChanged(nameof(DiffGainSetupApplicable));
        }

        private void IsOutputScalingRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidOutputLimitRequiredSelectionSetting,
                PidOutputLimitingRequired.ToString());

            // Turning limiting off sets the lower limit to 0.00 and returns the upper limit to its
            // default. Turning it on keeps whatever limits are already set.
            if (PidOutputLimitingRequired == 0L)
            {
                PidOutputLimitingModels
                    .GetParameter(PidOutputLimitingField.Pid1OutputLowerLimit)
                    .SetValue(0.00m);
                PidOutputLimitingModels
                    .GetParameter(PidOutputLimitingField.Pid1OutputUpperLimit).ToDefault();
            }

            // Raised after the parameters are updated, so views see the new limits when the
            // limiting page's visibility changes.
            RaisePropertyChanged(nameof(PidOutputLimitingSetupApplicable));
        }

        private void PidErrorResponseInvertedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidErrorResponseInsertedSelectionSetting,
                PidErrorResponseInverted.ToString());
            var refInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1RefInvert);
            var fbkInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1FbkInvert);

            // Within each branch both invert parameters get the same value, keeping reference and
            // feedback inversion in step. Values other than 0 or 1 are persisted but leave both
            // parameters untouched. The null-conditional calls skip any parameter the repository
            // returns as null.
            if (PidErrorResponseInverted == 0L)
            {
                refInvert?.SetValue(0m);
                fbkInvert?.SetValue(0m);
            }
            else if (PidErrorResponseInverted == 1L)
            {
                refInvert?.SetValue(1m);
                fbkInvert?.SetValue(1m);
            }
        }
    }
}
