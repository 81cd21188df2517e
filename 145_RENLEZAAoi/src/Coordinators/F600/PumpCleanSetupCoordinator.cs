/*
 * Runs a pump-cleaning setup flow in which two stored yes/no answers (is cleaning required, may
 * the pump run backwards) decide which setup is applicable. Lazily built, cached lists of
 * parameter models supply the UI with manual-clean inputs, automatic cleaning triggers, trigger
 * thresholds, profile phases and monitoring values. Both answers are read from device settings at
 * construction and written back by the setters' change callbacks, and a "no" answer resets the
 * manual-clean inputs and the trigger values. A change of option-module device, or of any trigger
 * parameter's value, clears the matching cache and raises notifications so the next read rebuilds
 * it.
 */
using System;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.F600.Cleaning;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Collections.Generic;
using System.Linq;

namespace RENLEZA.Aoi.Coordinators.F600
{
public sealed class PumpCleanSetupCoordinator : CoordinatorBase, IPumpCleanSetupCoordinator
    {
        /// <summary>
        /// Both answers are held as long values compared against 0 and 1, so 1 means yes and 0
        /// means no.
        /// </summary>
        private long _isPumpCleaningRequired;
        private long _canThePumpRunBackwards;

        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameter _cleanOnIntervalEnableParameter;
        private readonly IParameter _cleanOnLoadCurrentEnableParameter;
        private readonly IParameter _cleanOnMotorOverloadParameter;
        private IEnumerable<IIoParameterModel> _manualCleanIoModels;
        private IEnumerable<IParameterModel> _autoCleaningModeModels;
        private IEnumerable<IParameterModel> _pumpCleaningConfigurationModels;
        private IEnumerable<IParameterModel> _profilePhase1Models;
        private IEnumerable<IParameterModel> _profilePhase2Models;
        private IEnumerable<IParameterModel> _profilePhase3Models;
        private IEnumerable<IParameterModel> _monitoringModels;
        /// <summary>
        /// Device-setting keys under which the two answers are stored; the constructor reads them
        /// and the change callbacks write them.
        /// </summary>
        private readonly String _pumpCleaningRequiredSelectionSetting = "9AA1DC85-6E5E-4A48-8F13-A7C9CE58953A";
        private readonly String _pumpRunsBackwardsOkSelectionSetting = "6DA96F7C-761A-4A2A-9614-CD33B72A61B5";

        public PumpCleanSetupCoordinator(IPumpConfiguration pumpConfiguration, ISettingsProvider settingsProvider,
                                            IIoParameterModelFactory ioParameterModelFactory,
                                            IParameterModelFactory parameterModelFactory,
                                            ICachedParameterRepository cachedParameterRepository,
                                            IOptionModuleService optionModuleService)
        {
            _pumpConfiguration = pumpConfiguration;
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;
            _parameterModelFactory = parameterModelFactory;

            // The default of 0L means a device with no stored answer starts as "no", which hides
            // the rest of the setup.
            _isPumpCleaningRequired = _settingsProvider.ReadDeviceSetting(_pumpCleaningRequiredSelectionSetting, 0L);
            _canThePumpRunBackwards = _settingsProvider.ReadDeviceSetting(_pumpRunsBackwardsOkSelectionSetting, 0L);

            // Dropping the cache makes the next read of ManualCleanIoModels build a fresh list for
            // the newly selected device.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _manualCleanIoModels = null;
                RaisePropertyChanged(nameof(ManualCleanIoModels));
            };

            // The repository may return null, so each subscription is guarded, and a missing
            // trigger reads as off in CleaningConfigurationSetupApplicable and in the threshold
            // visibility checks.
            _cleanOnIntervalEnableParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnIntervalEnable);

            if (_cleanOnIntervalEnableParameter != null)
            {
                _cleanOnIntervalEnableParameter.PropertyChanged += CleaningModeSelectionParameterOnPropertyChanged;
            }

            _cleanOnLoadCurrentEnableParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnLoadCurrentEnable);

            if (_cleanOnLoadCurrentEnableParameter != null)
            {
                _cleanOnLoadCurrentEnableParameter.PropertyChanged += CleaningModeSelectionParameterOnPropertyChanged;
            }

            _cleanOnMotorOverloadParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnMotorOverloadEnable);

            if (_cleanOnMotorOverloadParameter != null)
            {
                _cleanOnMotorOverloadParameter.PropertyChanged += CleaningModeSelectionParameterOnPropertyChanged;
            }
        }

        /// <summary>
        /// Only "Value" notifications matter; clearing the cache makes the threshold list rebuild
        /// against the current set of enabled triggers.
        /// </summary>
        private void CleaningModeSelectionParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                _pumpCleaningConfigurationModels = null;
                RaisePropertyChanged("CleaningConfigurationSetupApplicable");
                RaisePropertyChanged("PumpCleaningConfigurationModels");
            }
        }

        public long IsPumpCleaningRequired
        {
            get { return _isPumpCleaningRequired; }
            set
            {
                SetProperty(ref _isPumpCleaningRequired, value, "IsPumpCleaningRequired", IsPumpCleaningRequiredOnChanged);
            }
        }

        /// <summary>
        /// True only for exactly 1, so any other stored number keeps the follow-up question hidden.
        /// </summary>
        public bool CanThePumpRunBackwardsQuestionApplicable
        {
            get { return IsPumpCleaningRequired == 1; }
        }

        public long CanThePumpRunBackwards
        {
            get { return _canThePumpRunBackwards; }
            set
            {
                SetProperty(ref _canThePumpRunBackwards, value, "CanThePumpRunBackwards", CanThePumpRunBackwardsOnChanged);
            }
        }

        private void CanThePumpRunBackwardsOnChanged()
        {
            // Stored as text, so 1 is written as "1" and read back as a long on the next
            // construction.
            _settingsProvider.WriteDeviceSetting(_pumpRunsBackwardsOkSelectionSetting, CanThePumpRunBackwards.ToString());

            if (CanThePumpRunBackwards == 0)
            {
                // Answering no to running backwards clears the manual-clean input selections and
                // switches every automatic trigger off.
                ResetIoAndAutoCleanParameters();
            }

            RaisePropertyChanged("PumpCleanSetupApplicable");
        }

        /// <summary>
        /// When cleaning is not required, the parameters are reset first, and the backwards answer
        /// is then forced to 0 through its setter so that its own callback can store it and raise
        /// PumpCleanSetupApplicable.
        /// </summary>
        private void IsPumpCleaningRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pumpCleaningRequiredSelectionSetting, IsPumpCleaningRequired.ToString());

            if (IsPumpCleaningRequired == 0)
            {
                ResetIoAndAutoCleanParameters();
                CanThePumpRunBackwards = 0;
            }

            RaisePropertyChanged("CanThePumpRunBackwardsQuestionApplicable");
            RaisePropertyChanged("PumpCleanSetupApplicable");
        }

        public bool PumpCleanSetupApplicable
        {
            // Both answers must be exactly 1; for example, required = 1 with backwards = 0 gives
            // false.
            get { return IsPumpCleaningRequired == 1 && CanThePumpRunBackwards == 1; }
        }
        
        public IEnumerable<IIoParameterModel> ManualCleanIoModels
        {
            get
            {
                // ToList fixes the built sequence, so the cache holds one list until a device
                // change sets it to null.
                return _manualCleanIoModels ?? (_manualCleanIoModels = _ioParameterModelFactory.Build<ManualCleanIoField>(IoDirection.AllInput, IoType.Digital, "").ToList());
            }
        }

        public IEnumerable<IParameterModel> AutoCleaningModeModels
        {
            get
            {
                // For Cascade control, CmdqCleanOnStartEnable is passed to Build as an argument;
                // otherwise Build gets no field argument. This cache is never cleared here, so a
                // later change of control type does not rebuild it.
                return _autoCleaningModeModels ?? (_autoCleaningModeModels = _pumpConfiguration.CurrentPumpControlType == PumpControlType.Cascade
                        ? _parameterModelFactory.Build<AutomatedCleaningModeField>(AutomatedCleaningModeField.CmdqCleanOnStartEnable).ToList()
                        : _parameterModelFactory.Build<AutomatedCleaningModeField>().ToList());
            }
        }

        public bool CleaningConfigurationSetupApplicable
        {
            get
            {
                // The null-conditional gives a null bool? for a missing parameter, and comparing
                // with true turns that into false, so a missing trigger never enables the setup.
                return _cleanOnIntervalEnableParameter?.Value.AsBool == true || _cleanOnLoadCurrentEnableParameter?.Value.AsBool == true || _cleanOnMotorOverloadParameter?.Value.AsBool == true;
            }
        }

        public IEnumerable<IParameterModel> PumpCleaningConfigurationModels
        {
            get
            {
                if (_pumpCleaningConfigurationModels != null)
                {
                    return _pumpCleaningConfigurationModels;
                }
                
                // Maps each threshold field to the check of its trigger; the load-current trigger
                // controls three fields. For example, if only load current is enabled, just the
                // low threshold, high threshold and delay models are built.
                var fieldUiVisibilityFuncs = new Dictionary<CleanOnConfigurationField, Func<bool>>
                {
                    {CleanOnConfigurationField.CmdqCleanOnIntervalTime, () => _cleanOnIntervalEnableParameter != null && _cleanOnIntervalEnableParameter.Value == (PValue)1m},
                    {CleanOnConfigurationField.CmdqCleanOnLoadCurrentLowThreshold, () => _cleanOnLoadCurrentEnableParameter != null && _cleanOnLoadCurrentEnableParameter.Value == (PValue)1m},
                    {CleanOnConfigurationField.CmdqCleanOnLoadCurrentHighThreshold, () => _cleanOnLoadCurrentEnableParameter != null && _cleanOnLoadCurrentEnableParameter.Value == (PValue)1m},
                    {CleanOnConfigurationField.CmdqCleanOnLoadCurrentDelay, () => _cleanOnLoadCurrentEnableParameter != null && _cleanOnLoadCurrentEnableParameter.Value == (PValue)1m},
                    {CleanOnConfigurationField.MotorThermalTimeConstant1, () => _cleanOnMotorOverloadParameter != null && _cleanOnMotorOverloadParameter.Value == (PValue)1m},
                };

                var parameterModels = new List<IParameterModel>();
                // A trigger missing from the repository counts as off, so its threshold fields
                // are not listed.
                foreach (var keyValuePair in fieldUiVisibilityFuncs.Where(pair => pair.Value()))
                {
                    // Each visible field gets its own Build call, and the results are appended in
                    // dictionary enumeration order.
                    parameterModels.AddRange(_parameterModelFactory.Build<CleanOnConfigurationField>(keyValuePair.Key));
                }
                
                // The list stays cached until a trigger value change clears it in
                // CleaningModeSelectionParameterOnPropertyChanged.
                return _pumpCleaningConfigurationModels = parameterModels;
            }
        }
        
	    /// <summary>
	    /// The phase and monitoring lists are built on first read and never cleared in this class.
	    /// </summary>
	    public IEnumerable<IParameterModel> CleaningPhaseOneModels
	    {
		    get { return _profilePhase1Models ?? (_profilePhase1Models = _parameterModelFactory.Build<CleaningProfileFieldPhase1>().ToList()); }
	    }
	    public IEnumerable<IParameterModel> CleaningPhaseTwoModels
	    {
		    get { return _profilePhase2Models ?? (_profilePhase2Models = _parameterModelFactory.Build<CleaningProfileFieldPhase2>().ToList()); }
	    }
	    public IEnumerable<IParameterModel> CleaningPhaseThreeModels
	    {
		    get { return _profilePhase3Models ?? (_profilePhase3Models = _parameterModelFactory.Build<CleaningProfileFieldPhase3>().ToList()); }
	    }
        public IEnumerable<IParameterModel> MonitoringModels
        {
            get { return _monitoringModels ?? (_monitoringModels = _parameterModelFactory.Build<CleanMonitoringField>().ToList()); }
        }
        /// <summary>
        /// Reading ManualCleanIoModels and AutoCleaningModeModels here builds those lists if they
        /// are not cached yet, so the reset also works before the UI has shown them.
        /// </summary>
        private void ResetIoAndAutoCleanParameters()
        {
            foreach (var manualCleanIoModel in ManualCleanIoModels)
            {
                manualCleanIoModel.ResetSelectedItem();
            }

            foreach (var autoCleaningModeModel in AutoCleaningModeModels)
            {
                // Writing 0 switches each trigger off; the decimal 0 is converted to PValue to
                // match SetValue.
                autoCleaningModeModel.SetValue((PValue)0m);
            }

            // Only the manual-clean list raises a notification here; no notification is raised for
            // AutoCleaningModeModels.
            RaisePropertyChanged(nameof(ManualCleanIoModels));
        }
    }
}
