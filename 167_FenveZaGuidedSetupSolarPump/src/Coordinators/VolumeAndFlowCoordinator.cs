/*
 * Coordinates the volume-and-flow and stop-on-volume setup steps for the connected device. Two
 * long flags are read from per-device settings at construction (default 0). Each flag is written
 * back whenever it changes, and the change pushes a threshold value onto a monitored parameter.
 * Configuration, reset-input and stop-on-volume model lists are built lazily and cached. The
 * monitoring lists are rebuilt on every read and re-announced when the device's online state
 * changes. Changing the option module selection drops only the cached reset-input models.
 */
namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using FenveZa.Common.WPFUserControls.Parameters;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.GuidedSetup.Shared.Coordinators;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Models.Io;
    using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
    using FenveZa.GuidedSetup.SolarPump.Fields.VolumeAndFlow;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>The VolumeAndFlow coordinator.</summary>
    public sealed class VolumeAndFlowCoordinator : CoordinatorBase, IVolumeAndFlowCoordinator
    {
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// Looked up once in the constructor; every write through it uses a null-conditional call,
        /// so a missing parameter just skips the write.
        /// </summary>
        private readonly IParameter _stopOnVolumeThresholdParameter;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Kept as a long so it round-trips through the device settings; the property setters route
        /// changes to the OnChanged handlers below.
        /// </summary>
        private long _isStopOnVolumeThresholdRequired;
        private long _isVolumeAndFlowRequired;
        /// <summary>
        /// Each cached list stays null until its property is first read, then holds the
        /// materialized models.
        /// </summary>
        private IEnumerable<IParameterModel> _stopOnVolumeContentModels;
        private IEnumerable<IParameterModel> _volumeAndFlowConfigurationContentModels;
        private IEnumerable<IIoParameterModel> _volumeResetInputContentModels;

        /// <summary>
        /// Keys under which the two flags are persisted in the device settings.
        /// </summary>
        private readonly string _stopOnVolumeThresholdSetting = "BB9171CF-82AA-40F4-8669-80E4FE482092";
        private readonly string _volumeAndFlowSetting = "B5FCF72B-7ECF-4B2F-AD10-89436BF4A20A";

        /// <summary>Initializes the <see cref="VolumeAndFlowCoordinator"/> class.</summary>
        /// <param name="parameterModelFactory">The parameterModelFactory.</param>
        /// <param name="ioParameterModelFactory">The ioParameterModelFactory.</param>
        /// <param name="settingsProvider">The settingsProvider.</param>
        /// <param name="monitoredParameterRepository">The monitoredParameterRepository.</param>
        /// <param name="optionModuleService">The optionModuleService.</param>
        /// <param name="connectDevice">The connectDevice.</param>
        public VolumeAndFlowCoordinator(
            IParameterModelFactory2 parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            ISettingsProvider settingsProvider,
            IMonitoredParameterRepository monitoredParameterRepository,
            IOptionModuleService optionModuleService,
            IConnectDevice connectDevice)
        {
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;
            _connectDevice = connectDevice;

            // Clearing the cache and raising the change makes the next read rebuild the digital
            // input models for the newly selected option module.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, _) =>
            {
                _volumeResetInputContentModels = null;
                RaisePropertyChanged(nameof(VolumeResetInputContentModels));
            };

            _stopOnVolumeThresholdParameter = monitoredParameterRepository
                .Parameter(StopOnVolumeField.VolumePumpedStopthreshold);

            // Falls back to 0 when nothing has been stored for this device yet.
            _isVolumeAndFlowRequired = _settingsProvider
                .ReadDeviceSetting(_volumeAndFlowSetting, 0L);

            _isStopOnVolumeThresholdRequired = _settingsProvider
                .ReadDeviceSetting(_stopOnVolumeThresholdSetting, 0L);

            // Removed again in Dispose.
            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
        }

        /// <inheritdoc/>
        public long IsVolumeAndFlowRequired
        {
            get => _isVolumeAndFlowRequired;
            set
            {
                // Passes IsVolumeAndFlowRequiredOnChanged as the action, which persists the value
                // and updates the threshold parameter.
                SetProperty(
                    storage: ref _isVolumeAndFlowRequired,
                    value: value,
                    propertyName: nameof(IsVolumeAndFlowRequired),
                    action: IsVolumeAndFlowRequiredOnChanged);
            }
        }

        /// <inheritdoc/>
        public bool VolumeAndFlowSetupApplicable => IsVolumeAndFlowRequired == 0;

        /// <inheritdoc/>
        public long IsStopOnVolumeThresholdRequired
        {
            get => _isStopOnVolumeThresholdRequired;
            set
            {
                SetProperty(
                    storage: ref _isStopOnVolumeThresholdRequired, 
                    value: value,
                    propertyName: nameof(IsStopOnVolumeThresholdRequired),
                    action: IsStopOnVolumeThresholdRequiredOnChanged);
            }
        }

        /// <inheritdoc/>
        public bool StopOnVolumeThresholdSetupApplicable => IsStopOnVolumeThresholdRequired == 0;

        /// <inheritdoc/>
        public IEnumerable<IParameterModel> VolumeAndFlowConfigurationContentModels => _volumeAndFlowConfigurationContentModels ?? (_volumeAndFlowConfigurationContentModels = _parameterModelFactory.Build<EstimatedFlowField>().ToList());

        /// <inheritdoc/>
        public IEnumerable<IIoParameterModel> VolumeResetInputContentModels => _volumeResetInputContentModels ?? (_volumeResetInputContentModels = _ioParameterModelFactory.Build<EstimatedFlowIOField>(IoDirection.Input, IoType.Digital).ToList());

        /// <inheritdoc/>
        public IEnumerable<IParameterModel> StopOnVolumeContentModels => _stopOnVolumeContentModels ?? (_stopOnVolumeContentModels = _parameterModelFactory.BuildMonitored<StopOnVolumeField>().ToList());

        /// <inheritdoc/>
        public IEnumerable<IParameterModel> VolumeAndFlowMonitoringContentModels
        {
            get
            {
                // Reads DriveMode from the device on every access, because this property caches
                // nothing and builds new models each time.
                var drivemode = _connectDevice.UnderlyingDevice.Parameter("DriveMode").Value.AsInt;
                List<IParameterModel> volumeAndFlowMonitoringContentModels = _parameterModelFactory.BuildMonitored<VolumeAndFlowMonitoringField>().ToList();
                // The default list is always built first, then replaced with the alternate field
                // set when the classifier matches one of the listed values and drive mode equals
                // 1. Any other combination keeps the default list.
                if (Products.IsOneOf(_connectDevice.Classifier, new[] { 5, 1, 2 }) && drivemode == 1)
                {
                    volumeAndFlowMonitoringContentModels = _parameterModelFactory.BuildMonitored<VolumeAndFlowMonitoringFieldOL_GT8>().ToList();
                }

                foreach (var model in volumeAndFlowMonitoringContentModels)
                {
                    // Has to be applied to each freshly built list, since the models are not kept
                    // between reads.
                    model.DisplayMode = DisplayMode.Description;
                }

                return volumeAndFlowMonitoringContentModels;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<IParameterModel> VolumeAndFlowMonitoringBitsContentModels
        {
            get
            {
                // Also rebuilt on every read, so the display mode set below is applied to the new
                // models each time.
                var volumeAndFlowMonitoringBitsContentModels = _parameterModelFactory.Build<VolumeAndFlowMonitoringBitsField>().ToList();
                foreach (var model in volumeAndFlowMonitoringBitsContentModels)
                {
                    model.DisplayMode = DisplayMode.Description;
                }

                return volumeAndFlowMonitoringBitsContentModels;
            }
        }

        private void IsVolumeAndFlowRequiredOnChanged()
        {
            // Persists the flag as its decimal text, for example 1 becomes "1".
            _settingsProvider.WriteDeviceSetting(_volumeAndFlowSetting, $"{IsVolumeAndFlowRequired}");

            switch (IsVolumeAndFlowRequired)
            {
                // Sets the threshold to 0 and clears every reset-input selection, building that
                // list first if it is not cached. Setting the stop-on-volume flag to 0 then runs
                // its own handler, which writes 0 to the threshold again and persists that flag.
                case 0:
                    _stopOnVolumeThresholdParameter?.SetValue((PValue)0M);
                    foreach (var inputModel in VolumeResetInputContentModels)
                    {
                        inputModel.ResetSelectedItem();
                    }

                    IsStopOnVolumeThresholdRequired = 0;
                    break;
                case 1:
                    // Other values than 0 and 1 match no case and are only persisted and
                    // announced.
                    _stopOnVolumeThresholdParameter?.SetValue((PValue)100M);
                    break;
            }

            // Notified last, so listeners see the flag and the threshold already updated.
            RaisePropertyChanged(nameof(VolumeAndFlowSetupApplicable));
        }

        private void IsStopOnVolumeThresholdRequiredOnChanged()
        {
            // Same decimal-text persistence as the volume-and-flow flag, under its own key.
            _settingsProvider.WriteDeviceSetting(_stopOnVolumeThresholdSetting, $"{IsStopOnVolumeThresholdRequired}");

            switch (IsStopOnVolumeThresholdRequired)
            {
                case 0:
                    _stopOnVolumeThresholdParameter?.SetValue((PValue)0M);
                    break;
                case 1:
                    // Writes a threshold of 100 when this flag becomes 1.
                    _stopOnVolumeThresholdParameter?.SetValue((PValue)100M);
                    break;
            }

            RaisePropertyChanged(nameof(StopOnVolumeThresholdSetupApplicable));
        }

        /// <summary>
        /// Neither monitoring list is cached, so raising the change makes bound views call the
        /// getters again and rebuild the lists from the device's current state.
        /// </summary>
        private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(VolumeAndFlowMonitoringBitsContentModels));
            RaisePropertyChanged(nameof(VolumeAndFlowMonitoringContentModels));
        }

        /// <summary>Disposing Volume And Flow Coordinator Instance.</summary>
        public void Dispose()
        {
            // Detaches only the online-state handler.
            if (_connectDevice != null)
            {
                _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
            }
        }
    }
}
