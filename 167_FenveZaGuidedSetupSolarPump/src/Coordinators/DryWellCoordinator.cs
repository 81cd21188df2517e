/*
 * Drives the dry-well setup pages: a cached mode parameter decides whether the feature applies,
 * and two per-device 0/1 flags choose load-based and switch-based detection. The flags are read
 * from device settings at construction and written back when their setters change them. Changing
 * the load flag also writes the no-flow and max-flow thresholds, and changing the switch flag
 * resets every switch IO selection; turning the mode off clears both flags through those setters.
 * Load, switch IO and delay models are cached, the switch IO cache being dropped when the option
 * module's selected device changes, while mode and monitoring models are rebuilt per read.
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
using FenveZa.GuidedSetup.SolarPump.Fields.DryWell;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public sealed class DryWellCoordinator : CoordinatorBase, IDryWellCoordinator
    {
        #region Fields        

        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        /// <summary>
        /// Dry-well mode parameter; a value above 0 makes the feature applicable. It may be null,
        /// so each use is null-guarded.
        /// </summary>
        private readonly IParameter _dryWellDisabledParameter;
        private IEnumerable<IParameterModel> _dryWellLoadDetectionContentModels;
        private IEnumerable<IIoParameterModel> _dryWellSwitchIoDetectionContentModels;
        private IEnumerable<IParameterModel> _dryWellDelaySetupContentModels;
        /// <summary>
        /// 0/1 flags mirrored to the device settings under the two keys below.
        /// </summary>
        private long _isDryWellLoadDetectionRequired;
        private long _isDryWellSwitchDetectionRequired;
        private readonly IParameter _dryWellThresholdNoFlowParameter;
        private readonly IParameter _dryWellThresholdMaxFlowParameter;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Device-setting keys for the two flags; they are only passed to ReadDeviceSetting and
        /// WriteDeviceSetting.
        /// </summary>
        private readonly string _dryWellLoadDetectionSetting = "4E22BB6F-1B03-40E6-8CA3-ABD2A9A5737B";
        private readonly string _dryWellSwitchDetectionSetting = "BC55E31A-CAF7-4A77-ACE4-B5D5B25714D5";
        #endregion

        #region Constructor

        public DryWellCoordinator(IParameterModelFactory2 parameterModelFactory,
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
            // Clearing the cache forces the next read to rebuild the switch IO models, and the
            // notification prompts bindings to do that read.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _dryWellSwitchIoDetectionContentModels = null;
                RaisePropertyChanged(nameof(DryWellSwitchIoDetectionContentModels));
            };
            // Fetched once; these may be null, so the load-flag callback writes to them with the
            // null-conditional operator.
            _dryWellThresholdNoFlowParameter = cachedParameterRepository.Parameter(DryWellLoadDetectField.DryWellThresholdNoFlow);
            _dryWellThresholdMaxFlowParameter = cachedParameterRepository.Parameter(DryWellLoadDetectField.DryWellThresholdMaxFlow);

            _dryWellDisabledParameter = cachedParameterRepository.Parameter(DryWellModeField.DryWellMode);

            if (_dryWellDisabledParameter != null)
            {
                // Removing before adding keeps this handler from being attached twice.
                _dryWellDisabledParameter.PropertyChanged -= DryWellDisabledParameterOnPropertyChanged;
                _dryWellDisabledParameter.PropertyChanged += DryWellDisabledParameterOnPropertyChanged;
            }

            // 0L is passed as the default, and values go straight into the fields, so no change
            // callback runs or writes settings at startup.
            _isDryWellLoadDetectionRequired = _settingsProvider.ReadDeviceSetting(_dryWellLoadDetectionSetting, 0L);
            _isDryWellSwitchDetectionRequired = _settingsProvider.ReadDeviceSetting(_dryWellSwitchDetectionSetting, 0L);
            // Detached again in Dispose.
            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
        }

        private void DryWellDisabledParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only value changes of the mode parameter matter; other property notifications are
            // ignored.
            if (!Equals(e.PropertyName, "Value"))
                return;

            // When the mode reads 0 or less, both flags go back to 0 through their setters, so
            // their callbacks can persist them and reset the thresholds, and every switch IO
            // selection is then reset here as well.
            if (!DryWellFeatureApplicable)
            {
                IsDryWellLoadDetectionRequired = 0;
                IsDryWellSwitchDetectionRequired = 0;
                foreach (var model in DryWellSwitchIoDetectionContentModels)
                {
                    model.ResetSelectedItem();
                }
            }

            // Raised on every value change, whether or not the flags were cleared.
            RaisePropertyChanged("DryWellFeatureApplicable");
        }

        /// <summary>
        /// With a null parameter the lifted comparison null &gt; 0 is false; e.g. a mode value of 3
        /// gives true, 0 gives false.
        /// </summary>
        public bool DryWellFeatureApplicable => _dryWellDisabledParameter?.Value.AsInt > 0;

        /// <summary>
        /// True when either detection method is on; a value other than 0 or 1 counts as off here.
        /// </summary>
        public bool DryWellDelayFeatureApplicable => IsDryWellLoadDetectionRequired == 1 || IsDryWellSwitchDetectionRequired == 1;

        public long IsDryWellLoadDetectionRequired
        {
            get { return _isDryWellLoadDetectionRequired; }
            set
            {
                // SetProperty receives the callback that persists and applies the new flag.
                SetProperty(ref _isDryWellLoadDetectionRequired, value, "IsDryWellLoadDetectionRequired",
                    IsDryWellLoadDetectionRequiredOnChanged);
            }
        }

        private void IsDryWellLoadDetectionRequiredOnChanged()
        {
            // Stored as the number's string form, e.g. "1".
            _settingsProvider.WriteDeviceSetting(_dryWellLoadDetectionSetting, IsDryWellLoadDetectionRequired.ToString());
            // Example: 0 sets both thresholds to 100.00, and 1 sets no-flow to 9.00 and max-flow
            // to 90.00; any other value is saved but leaves the thresholds unchanged.
            if (IsDryWellLoadDetectionRequired == 0)
            {
                _dryWellThresholdNoFlowParameter?.SetValue((PValue)100.00M);
                _dryWellThresholdMaxFlowParameter?.SetValue((PValue)100.00M);
            }
            else if (IsDryWellLoadDetectionRequired == 1)
            {
                _dryWellThresholdNoFlowParameter?.SetValue((PValue)9.00M);
                _dryWellThresholdMaxFlowParameter?.SetValue((PValue)90.00M);
            }
            // Both derived flags depend on this value, so bindings are told to re-read them.
            RaisePropertyChanged("DryWellDelayFeatureApplicable");
            RaisePropertyChanged("DryWellLoadDetectionSetupApplicable");
        }

        public bool DryWellLoadDetectionSetupApplicable => IsDryWellLoadDetectionRequired == 1;

        public long IsDryWellSwitchDetectionRequired
        {
            get { return _isDryWellSwitchDetectionRequired; }
            set
            {
                SetProperty(ref _isDryWellSwitchDetectionRequired, value, "IsDryWellSwitchDetectionRequired",
                    IsDryWellSwitchDetectionRequiredOnChanged);
            }
        }

        private void IsDryWellSwitchDetectionRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_dryWellSwitchDetectionSetting, IsDryWellSwitchDetectionRequired.ToString());
            // Every switch IO model is reset whatever the new value is; reading the property here
            // builds the IO cache if it was cleared.
            foreach (var model in DryWellSwitchIoDetectionContentModels)
            {
                model.ResetSelectedItem();
            }
            RaisePropertyChanged("DryWellDelayFeatureApplicable");
            RaisePropertyChanged("DryWellSwitchDetectionSetupApplicable");
        }

        public bool DryWellSwitchDetectionSetupApplicable => IsDryWellSwitchDetectionRequired == 1;

        public IEnumerable<IParameterModel> DryWellModeSetupContentModels
        {
            get
            {
                // Built fresh on each read from the first model the factory returns, or none.
                IParameterModel model = _parameterModelFactory.Build<DryWellModeField>().FirstOrDefault();
                if (model == null)
                    return Enumerable.Empty<IParameterModel>();
                var captionList = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0, "Disabled (0)"),
                    new NullableKeyValuePair<long, string>(1, "Trip with restart delay (1)"),
                    new NullableKeyValuePair<long, string>(2, "Trip with user restart (2)"),
                    new NullableKeyValuePair<long, string>(3, "Stop with restart delay (3)"),
                    new NullableKeyValuePair<long, string>(4, "Stop with user restart (4)")
                };
                // Retyping as an enum makes raw values 0 to 4 show through the captions above,
                // e.g. 3 as "Stop with restart delay (3)".
                model.OverrideMnemonicCaptionList(captionList);
                model.OverrideType(ParameterType.Enum);
                return new[] { model };
            }
        }

        /// <summary>
        ///   dry well load detection
        /// </summary>
        public IEnumerable<IParameterModel> DryWellLoadDetectionContentModels => _dryWellLoadDetectionContentModels
            ?? (_dryWellLoadDetectionContentModels = _parameterModelFactory.Build<DryWellLoadDetectField>().ToList());

        /// <summary>
        ///   switch detection
        /// </summary>
        public IEnumerable<IIoParameterModel> DryWellSwitchIoDetectionContentModels => _dryWellSwitchIoDetectionContentModels
            ?? (_dryWellSwitchIoDetectionContentModels = _ioParameterModelFactory
            .Build<DryWellSwitchIoField>(IoDirection.Input, IoType.Digital).ToList());

        /// <summary>
        ///   delay Setup
        /// </summary>
        public IEnumerable<IParameterModel> DryWellDelaySetupContentModels => _dryWellDelaySetupContentModels
            ?? (_dryWellDelaySetupContentModels = _parameterModelFactory.Build<DryWellDelayField>().ToList());


        /// <summary>
        /// Monitoring
        /// </summary>
        public IEnumerable<IParameterModel> DryWellMonitoringContentModels
        {
            get
            {
                var modes = new int[] { 5, 1, 2 };
                // DriveMode is read on each get; classifier 5, 1 or 2 together with DriveMode 1
                // swaps in the OL_GT8 monitoring fields, otherwise the default set is kept.
                var drive = _connectDevice.UnderlyingDevice.Parameter("DriveMode").GetValue().AsInt;
                List<IParameterModel> parameterModels = _parameterModelFactory.BuildMonitored<DryWellMonitoringField>().ToList();
                if (_connectDevice.Classifier.IsOneOf(modes) && drive == 1)
                {
                    parameterModels = _parameterModelFactory.BuildMonitored<DryWellMonitoringFieldOL_GT8>().ToList();
                }
                foreach (var pm in parameterModels)
                {
                    // All returned models share the Black display mode.
                    pm.DisplayMode = DisplayMode.Black;
                }
                return parameterModels;
            }
        }

        /// <summary>
        /// Monitoring - Bits
        /// </summary>
        public IEnumerable<IParameterModel> DryWellMonitoringBitsContentModels
        {
            get
            {
                // Unlike the list above, these come from Build rather than BuildMonitored, and a
                // new list is made on each read.
                var parameterModels = _parameterModelFactory.Build<DryWellMonitoringBitsField>().ToList();
                foreach (var pm in parameterModels)
                {
                    pm.DisplayMode = DisplayMode.Black;
                }
                return parameterModels;
            }
        }

        private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
        {
            // Both monitoring lists are rebuilt by their getters when bindings re-read them after
            // these notifications.
            RaisePropertyChanged("DryWellMonitoringBitsContentModels");
            RaisePropertyChanged("DryWellMonitoringContentModels");
        }

        public void Dispose()
        {
            // Only the online-state handler is detached here.
            if (_connectDevice != null)
            {
                _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
            }
        }
        #endregion
    }
}
