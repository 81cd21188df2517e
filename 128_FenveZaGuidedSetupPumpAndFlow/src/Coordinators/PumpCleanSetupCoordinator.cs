/*
 * Drives the pump-cleaning part of the guided setup. Two answers are held as long values, whether
 * cleaning is required and whether the pump may run backwards. Both are read from device settings
 * at construction and written back as strings whenever they change. Cleaning setup is applicable
 * only when both answers equal Yes, and answering No to either clears the manual clean IO
 * selections and sets every auto cleaning mode model to zero. Three cached enable parameters
 * (interval, load current, motor overload) decide which configuration fields are offered, and a
 * change to their Value drops the cached configuration list and raises notifications. Each model
 * list is built by the factories on first read and cached until its field is set back to null.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Connect.Extensions;
    using Fields.Cleaning;
    using GuidedSetup.Shared.Coordinators;
    using GuidedSetup.Shared.Enums;
    using GuidedSetup.Shared.Events;
    using GuidedSetup.Shared.Factories;
    using GuidedSetup.Shared.Models.Io;
    using GuidedSetup.Shared.Services.OptionModuleService;
    using Parameters;
    using Parameters.Values;
    using SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
    using SDK.Extensions.Controls.GuidedSetup.Factories;
    using SDK.Extensions.Controls.GuidedSetup.Models;
    using SDK.Extensions.Controls.GuidedSetup.Repositories;
    using Configuration;
    using Enums;

    /// <summary>
    /// PumpCleanSetupCoordinator class.
    /// </summary>
    public sealed class PumpCleanSetupCoordinator : CoordinatorBase, IPumpCleanSetupCoordinator
    {
        #region Fields

        /// <summary>
        /// Last stored answer to the cleaning-required question, compared with
        /// RequiresPumpCleaningType values; starts from the device setting, or 0 when none is
        /// stored.
        /// </summary>
        private long _isPumpCleaningRequired;
        /// <summary>
        /// Compared with PumpRunsBackwardsType values; loaded the same way as the field above, with
        /// 0 as its default.
        /// </summary>
        private long _canThePumpRunBackwards;
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        /// <summary>
        /// Device-setting keys under which the two answers are persisted; the values are used only
        /// as lookup keys.
        /// </summary>
        private readonly string _pumpCleaningRequiredSelectionSetting = "9AA1DC85-6E5E-4A48-8F13-A7C9CE58953A";
        private readonly string _pumpRunsBackwardsOkSelectionSetting = "6DA96F7C-761A-4A2A-9614-CD33B72A61B5";
        /// <summary>
        /// May be null when the cached repository returns no parameter; every use in this class
        /// checks for null first.
        /// </summary>
        private readonly IParameter _cleanOnIntervalEnableParameter;
        private readonly IParameter _cleanOnLoadCurrentEnableParameter;
        private readonly IParameter _cleanOnMotorOverloadParameter;
        /// <summary>
        /// Lazily built caches; null means the list is rebuilt on the next read of the matching
        /// property.
        /// </summary>
        private IEnumerable<IIoParameterModel> _manualCleanIoModels;
        private IEnumerable<IParameterModel> _autoCleaningModeModels;
        private IEnumerable<IParameterModel> _pumpCleaningConfigurationModels;
        /// <summary>
        /// Lists for the three cleaning profile phases and for monitoring, each built from all
        /// fields of its enum on first read and never cleared in this class.
        /// </summary>
        private IEnumerable<IParameterModel> _profilePhase1Models;
        private IEnumerable<IParameterModel> _profilePhase2Models;
        private IEnumerable<IParameterModel> _profilePhase3Models;
        private IEnumerable<IParameterModel> _monitoringModels;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpCleanSetupCoordinator" /> class.
        /// </summary>
        /// <param name="pumpConfiguration">The pump configuration type.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="ioParameterModelFactory">The IO parameter model factory.</param>
        /// <param name="parameterModelFactory">The parameter model factory.</param>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="optionModuleService">The optional module service.</param>
        public PumpCleanSetupCoordinator(IPumpConfiguration pumpConfiguration, ISettingsProvider settingsProvider, IIoParameterModelFactory ioParameterModelFactory,
            IParameterModelFactory parameterModelFactory, ICachedParameterRepository cachedParameterRepository, IOptionModuleService optionModuleService)
        {
            _pumpConfiguration = pumpConfiguration;
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;
            _parameterModelFactory = parameterModelFactory;
            // Assigning the fields directly rather than through the properties means loading the
            // stored answers writes nothing back and runs no change callback.
            _isPumpCleaningRequired = this._settingsProvider.ReadDeviceSetting<long>(_pumpCleaningRequiredSelectionSetting, 0L);
            _canThePumpRunBackwards = this._settingsProvider.ReadDeviceSetting<long>(_pumpRunsBackwardsOkSelectionSetting, 0L);
            // A change of the selected option module device only drops the cached manual clean IO
            // list; the next read of ManualCleanIoModels rebuilds it for the new device, but no
            // change notification is raised here.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => _manualCleanIoModels = null;
            // Cleaning configuration
            _cleanOnIntervalEnableParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnIntervalEnable);
            // Each enable parameter is subscribed only when it exists, so a missing one never
            // triggers a refresh of the configuration list.
            if (_cleanOnIntervalEnableParameter != null)
            {
                _cleanOnIntervalEnableParameter.PropertyChanged += this.CleaningModeSelectionParameterOnPropertyChanged;
            }

            _cleanOnLoadCurrentEnableParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnLoadCurrentEnable);
            if (_cleanOnLoadCurrentEnableParameter != null)
            {
                _cleanOnLoadCurrentEnableParameter.PropertyChanged += this.CleaningModeSelectionParameterOnPropertyChanged;
            }

            _cleanOnMotorOverloadParameter = cachedParameterRepository.Parameter(AutomatedCleaningModeField.CmdqCleanOnMotorOverloadEnable);
            if (_cleanOnMotorOverloadParameter != null)
            {
                _cleanOnMotorOverloadParameter.PropertyChanged += this.CleaningModeSelectionParameterOnPropertyChanged;
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Cleanings the mode selection parameter on property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CleaningModeSelectionParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property notifications from the parameters are ignored; only a change of Value
            // can alter which configuration fields apply.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                // Clearing the cache before raising the notifications means a view that requeries
                // PumpCleaningConfigurationModels gets a list rebuilt from the new enable values.
                this._pumpCleaningConfigurationModels = null;
                // CleaningConfigurationSetupApplicable is true when at least one existing enable
                // parameter reads as true; with all three null or false the page is not
                // applicable.
                base.RaisePropertyChanged("CleaningConfigurationSetupApplicable");
                base.RaisePropertyChanged("PumpCleaningConfigurationModels");
            }
        }
        #endregion

        #region IPumpCleanSetupCoordinator implementation

        /// <summary>
        /// Gets or sets a value indicating whether pump cleaning is required.
        /// </summary>
        public long IsPumpCleaningRequired
        {
            get
            {
                return this._isPumpCleaningRequired;
            }

            set
            {
                // SetProperty receives the change callback, which persists the new answer and
                // refreshes the flags that depend on it.
                this.SetProperty(ref this._isPumpCleaningRequired, value, nameof(this.IsPumpCleaningRequired), this.IsPumpCleaningRequiredOnChanged);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [pump runs backwards is applicable].
        /// </summary>
        /// <value><c>true</c> if [pump runs backwards ok applicable]; otherwise, <c>false</c>.</value>
        public bool CanThePumpRunBackwardsQuestionApplicable => this.IsPumpCleaningRequired == (long)RequiresPumpCleaningType.Yes;

        /// <summary>
        /// Gets or sets a value indicating whether the pump can run backwards during cleaning.
        /// </summary>
        public long CanThePumpRunBackwards
        {
            get
            {
                return this._canThePumpRunBackwards;
            }

            set
            {
                // Uses the same pattern as IsPumpCleaningRequired, with
                // CanThePumpRunBackwardsOnChanged as the callback.
                this.SetProperty(ref this._canThePumpRunBackwards, value, nameof(this.CanThePumpRunBackwards), this.CanThePumpRunBackwardsOnChanged);
            }
        }

        /// <summary>
        /// Called when the pump runs backwards selection is changed.
        /// </summary>
        private void CanThePumpRunBackwardsOnChanged()
        {
            // The answer is stored as its decimal string, matching the long that the constructor
            // reads back.
            this._settingsProvider.WriteDeviceSetting(this._pumpRunsBackwardsOkSelectionSetting, this.CanThePumpRunBackwards.ToString());

            // Answering that the pump cannot run backwards turns the cleaning setup off, so manual
            // IO choices and auto cleaning modes are cleared rather than left active.
            if (this.CanThePumpRunBackwards == (long)PumpRunsBackwardsType.No)
            {
                this.ResetIoAndAutoCleanParameters();
            }

            // PumpCleanSetupApplicable depends on this answer as well as on the cleaning-required
            // one.
            base.RaisePropertyChanged(nameof(this.PumpCleanSetupApplicable));
        }

        /// <summary>
        /// Called when the pump cleaning required selection is changed.
        /// </summary>
        private void IsPumpCleaningRequiredOnChanged()
        {
            this._settingsProvider.WriteDeviceSetting(this._pumpCleaningRequiredSelectionSetting, this.IsPumpCleaningRequired.ToString());
            // A No clears dependent state: IO and auto clean values are reset, and the backwards
            // answer is forced to No through its property so it is also persisted and its own
            // change handling runs.
            if (this.IsPumpCleaningRequired == (long)RequiresPumpCleaningType.No)
            {
                this.ResetIoAndAutoCleanParameters();

                // Reset the pump runs backwards setting
                this.CanThePumpRunBackwards = (long)PumpRunsBackwardsType.No;
            }
            // CanThePumpRunBackwardsQuestionApplicable depends only on this answer being Yes, so
            // it is refreshed on every change, not only on No.
            base.RaisePropertyChanged(nameof(this.CanThePumpRunBackwardsQuestionApplicable));
            base.RaisePropertyChanged(nameof(this.PumpCleanSetupApplicable));
        }

        /// <summary>
        /// Gets a value indicating whether the pump clean set up is applicable.
        /// </summary>
        public bool PumpCleanSetupApplicable
        {
            // Computed on every read, not cached; both answer handlers raise its change
            // notification.
            get
            {
                // Example: cleaning required Yes with backwards No gives false; only both Yes
                // gives true.
                return this.IsPumpCleaningRequired == (long)RequiresPumpCleaningType.Yes &&
                       this.CanThePumpRunBackwards == (long)PumpRunsBackwardsType.Yes;
            }
        }

        /// <summary>
        /// Gets the manual clean IO models.
        /// </summary>
        public IEnumerable<IIoParameterModel> ManualCleanIoModels => this._manualCleanIoModels ?? 
                                                                     (this._manualCleanIoModels =
                                                                         this._ioParameterModelFactory.Build<ManualCleanIoField>(IoDirection.Output, IoType.All).ToList());

        /// <summary>
        /// Gets the models for auto cleaning.
        /// </summary>
        public IEnumerable<IParameterModel> AutoCleaningModeModels => this._autoCleaningModeModels ??
             (this._autoCleaningModeModels = this._pumpConfiguration.CurrentPumpControlType == PumpControlType.Cascade
                 ? this._parameterModelFactory.Build(AutomatedCleaningModeField.CmdqCleanOnStartEnable).ToList()
                 : this._parameterModelFactory.Build<AutomatedCleaningModeField>().ToList());

        /// <summary>
        /// Gets a value indicating whether the cleaning configuration page is applicable.
        /// </summary>
        public bool CleaningConfigurationSetupApplicable => this._cleanOnIntervalEnableParameter?.Value.AsBool == true ||
                                                  this._cleanOnLoadCurrentEnableParameter?.Value.AsBool == true ||
                                                  this._cleanOnMotorOverloadParameter?.Value.AsBool == true;

        /// <summary>
        /// Gets the pump cleaning configuration models.
        /// </summary>
        public IEnumerable<IParameterModel> PumpCleaningConfigurationModels =>
            this._pumpCleaningConfigurationModels ?? (this._pumpCleaningConfigurationModels = new Dictionary<CleanOnConfigurationField, Func<bool>>
            {
                { CleanOnConfigurationField.CmdqCleanOnIntervalTime, () => this._cleanOnIntervalEnableParameter != null && this._cleanOnIntervalEnableParameter.Value == (PValue)1m },
                { CleanOnConfigurationField.CmdqCleanOnLoadCurrentLowThreshold, () => this._cleanOnLoadCurrentEnableParameter != null && this._cleanOnLoadCurrentEnableParameter.Value == (PValue)1m },
                { CleanOnConfigurationField.CmdqCleanOnLoadCurrentHighThreshold, () => this._cleanOnLoadCurrentEnableParameter != null && this._cleanOnLoadCurrentEnableParameter.Value == (PValue)1m },
                { CleanOnConfigurationField.CmdqCleanOnLoadCurrentDelay, () => this._cleanOnLoadCurrentEnableParameter != null && this._cleanOnLoadCurrentEnableParameter.Value == (PValue)1m },
                { CleanOnConfigurationField.MotorThermalTimeConstant1, () =>  this._cleanOnMotorOverloadParameter != null && this._cleanOnMotorOverloadParameter.Value == (PValue)1m }
            }.Where(pair => pair.Value()).Aggregate(new List<IParameterModel>(), (list, pair) =>
            {
                // Each dictionary entry pairs a configuration field with a predicate that its
                // enable parameter exists and equals 1; only entries whose predicate holds are
                // kept, and the models built for each kept field are appended to one list.
                // Example: interval enable 1, load current enable 0, motor overload enable 1
                // yields the models for CmdqCleanOnIntervalTime and MotorThermalTimeConstant1,
                // while the three load current fields are skipped.
                list.AddRange(this._parameterModelFactory.Build(pair.Key));
                // Returning the same list lets Aggregate accumulate across entries; with no enable
                // parameter at 1 the result is an empty list, which is cached like any other.
                return list;
            }));

        /// <summary>
        /// Gets the models for profile phase one.
        /// </summary>
        public IEnumerable<IParameterModel> CleaningPhaseOneModels => this._profilePhase1Models ??
                                                                    (this._profilePhase1Models = this._parameterModelFactory.Build<CleaningProfileFieldPhase1>().ToList());

        /// <summary>
        /// Gets the models for profile phase two.
        /// </summary>
        public IEnumerable<IParameterModel> CleaningPhaseTwoModels => this._profilePhase2Models ??
                                                                    (this._profilePhase2Models = this._parameterModelFactory.Build<CleaningProfileFieldPhase2>().ToList());

        /// <summary>
        /// Gets the models for profile phase three.
        /// </summary>
        public IEnumerable<IParameterModel> CleaningPhaseThreeModels => this._profilePhase3Models ??
                                                                    (this._profilePhase3Models = this._parameterModelFactory.Build<CleaningProfileFieldPhase3>().ToList()); 

        /// <summary>
        /// Gets the models for cleaning monitoring.
        /// </summary>
        public IEnumerable<IParameterModel> MonitoringModels => this._monitoringModels ??
                                                                     (this._monitoringModels = this._parameterModelFactory.Build<CleanMonitoringField>().ToList());

        #endregion

        #region Private methods

        /// <summary>
        /// Resets the manual clean IO parameters and turns the auto clean modes off.
        /// </summary>
        private void ResetIoAndAutoCleanParameters()
        {
            // Reading the property builds the IO list if it is not cached yet, so the reset also
            // works before the IO page has been shown.
            foreach (var ioParameterModel in this.ManualCleanIoModels)
            {
                // Clears the chosen output for each manual clean IO model.
                ioParameterModel.ResetSelectedItem();
            }

            // Take auto clean options off
            foreach (var parameterModel in this.AutoCleaningModeModels)
            {
                // AutoCleaningModeModels holds only the clean-on-start model when the current pump
                // control type is Cascade, and a model for every AutomatedCleaningModeField
                // otherwise; that choice is made at first read and then cached. Setting each to
                // zero turns the mode off.
                parameterModel.SetValue((PValue)0m);
            }

            // Lets views bound to ManualCleanIoModels redisplay the reset selections; no
            // notification is raised here for the auto cleaning models.
            base.RaisePropertyChanged(nameof(this.ManualCleanIoModels));
        } 
        #endregion
    }
}
