/*
 * Keeps the two yes/no answers of the no-flow page as longs. They are loaded from device settings
 * at construction and written back whenever they change. Setting the flow switch answer to 0
 * clears the switch's input selections. Changing the software detection answer asks the no-flow
 * functions for a detection threshold and stores it in the cached parameters. A listener on the
 * PID enable parameter refreshes the setup warning whenever that parameter's value changes.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.NoFlow;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    /// <summary>
    /// No-flow page: the flow switch input and delay apply when a flow switch is fitted; software
    /// detection sets the no-flow threshold from the stop system calculations when it is required.
    /// Both answers are kept as device settings.
    /// </summary>
    public sealed class NoFlowSetupCoordinator : CoordinatorBase, INoFlowSetupCoordinator
    {
        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly INoFlowFunctions _noFlowFunctions;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameter _pidSetupParameter;
        /// <summary>
        /// The constructor uses these keys to read the answers back, and the change callbacks use
        /// them to write the answers.
        /// </summary>
        private readonly string _flowSwitchFittedSelectionSetting = "NoFlowFlowSwitchFitted";
        private readonly string _softwareDetectionSelectionSetting = "NoFlowSoftwareDetectionRequired";
        private long _isFlowSwitchFitted;
        private long _isSoftwareDetectionOfNoFlowRequired;
        /// <summary>
        /// Built once and cached, so the reset in IsFlowSwitchFittedOnChanged acts on the same
        /// model instances that FlowSwitchIoModels returned earlier.
        /// </summary>
        private IEnumerable<IIoParameterModel> _flowSwitchIoModels;

        public NoFlowSetupCoordinator(ISettingsProvider settingsProvider,
            ICachedParameterRepository cachedParameterRepository,
            IParameterModelFactory parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            INoFlowFunctions noFlowFunctions)
        {
            _settingsProvider = settingsProvider;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _noFlowFunctions = noFlowFunctions;
            // 0 is passed as the fallback, so both answers start at 0 when no setting is stored.
            _isFlowSwitchFitted = _settingsProvider.ReadDeviceSetting(_flowSwitchFittedSelectionSetting, 0L);
            _isSoftwareDetectionOfNoFlowRequired = _settingsProvider.ReadDeviceSetting(_softwareDetectionSelectionSetting, 0L);

            _pidSetupParameter = cachedParameterRepository.Parameter(Fields.PidSetup.PidEnableField.Pid1Enable);
            // The handler is attached only when the repository has the PID enable parameter, and
            // nothing in this class detaches it.
            if (_pidSetupParameter != null)
            {
                _pidSetupParameter.PropertyChanged += PidSetupParameterOnPropertyChanged;
            }
        }

        public long IsFlowSwitchFitted
        {
            get => _isFlowSwitchFitted;
            // SetProperty is given the callback that stores the answer and, when the answer is 0,
            // resets the IO selections.
            set => SetProperty(ref _isFlowSwitchFitted, value, nameof(IsFlowSwitchFitted), IsFlowSwitchFittedOnChanged);
        }

        public long IsSoftwareDetectionOfNoFlowRequired
        {
            get => _isSoftwareDetectionOfNoFlowRequired;
            set => SetProperty(ref _isSoftwareDetectionOfNoFlowRequired, value, nameof(IsSoftwareDetectionOfNoFlowRequired), IsSoftwareDetectionOfNoFlowRequiredOnChanged);
        }

        public IEnumerable<IIoParameterModel> FlowSwitchIoModels =>
            _flowSwitchIoModels ?? (_flowSwitchIoModels = _ioParameterModelFactory.Build<NoFlowFlowSwitchIoField>(IoDirection.Input).ToList());

        /// <summary>
        /// Rebuilt on every read, unlike the cached IO models above; SoftwareDetectionModels works
        /// the same way.
        /// </summary>
        public IEnumerable<IParameterModel> FlowSwitchModels => _parameterModelFactory.Build<NoFlowFlowSwitchField>();

        public IEnumerable<IParameterModel> SoftwareDetectionModels => _parameterModelFactory.Build<NoFlowStopSystemField>();

        /// <summary>
        /// Software no-flow detection works on the PID feedback, so a disabled PID (enable value 0) gives
        /// the warning; a missing PID parameter gives none.
        /// </summary>
        public string SetupErrorMessage => _pidSetupParameter?.Value == Decimal.Zero
            ? Properties.Resources.FixedSpeedApplication_NoFlow_ErrorMessage_Content
            : string.Empty;

        /// <summary>
        /// Only exactly 1 counts. The value 0, or any other value such as 2, reports that no setup
        /// is required.
        /// </summary>
        public bool SoftwareDetectionSetupRequired => IsSoftwareDetectionOfNoFlowRequired == 1L;

        private void IsFlowSwitchFittedOnChanged()
        {
            // The long is stored as its text, for example "1".
            _settingsProvider.WriteDeviceSetting(_flowSwitchFittedSelectionSetting, IsFlowSwitchFitted.ToString());
            // Without a flow switch its input is released.
            if (IsFlowSwitchFitted == 0)
            {
                foreach (var ioParameterModel in FlowSwitchIoModels)
                {
                    ioParameterModel.ResetSelectedItem();
                }
            }

            // Raised on both paths, so the view rereads the IO models whether or not they were
            // reset.
            RaisePropertyChanged(nameof(FlowSwitchIoModels));
        }

        private void IsSoftwareDetectionOfNoFlowRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_softwareDetectionSelectionSetting, IsSoftwareDetectionOfNoFlowRequired.ToString());
            // The threshold is written only when the calculation succeeds; otherwise the cached
            // parameter keeps its value. The ?. operator skips the write if the repository lacks
            // the parameter.
            if (_noFlowFunctions.TryCalculateNoFlowDetectThresholdValue(IsSoftwareDetectionOfNoFlowRequired, out var threshold))
            {
                _cachedParameterRepository.Parameter(NoFlowStopSystemField.CmdqNoFlowDetectThreshold)?.SetValue(threshold);
            }

            // Raised even when no threshold was written, because this flag depends only on the
            // answer.
            RaisePropertyChanged(nameof(SoftwareDetectionSetupRequired));
        }

        private void PidSetupParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only value changes affect the warning, so other notifications are ignored.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                RaisePropertyChanged(nameof(SetupErrorMessage));
            }
        }
    }
}
