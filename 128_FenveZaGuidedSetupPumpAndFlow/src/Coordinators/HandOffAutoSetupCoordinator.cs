/*
 * Coordinates the hand/off/auto guided-setup page by exposing lazily built parameter and IO model
 * lists plus "applicable" flags that tell the view which sections to show. The constructor looks
 * up four cached device parameters, subscribes to their Value changes and reads two persisted
 * device settings. Later changes flow back through the private handlers, which reset dependent
 * parameters, write settings and raise PropertyChanged so bound views re-query the flags and
 * lists. Model caches stay null until first read. Clearing a cache forces it to be rebuilt from
 * the factories.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
	/// <summary>
	/// HandOffAuto setup coordinator implementation.
	/// </summary>
	public sealed class HandOffAutoSetupCoordinator : CoordinatorBase, IHandOffAutoSetupCoordinator
	{
		#region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="HandOffAutoSetupCoordinator" /> class.
        /// </summary>
        /// <param name="parameterModelFactory">The initialized <see cref="IParameterModelFactory" /> instance to use.</param>
        /// <param name="ioParameterModelFactory">The initialized <see cref="IIoParameterModelFactory" /> instance to use.</param>
        /// <param name="settingsProvider">The initialized <see cref="ISettingsProvider" /> instance to use.</param>
        /// <param name="cachedParameterRepository">The initialized <see cref="ICachedParameterRepository" /> instance to use.</param>
        /// <param name="optionModuleService">The initialized <see cref="IOptionModuleService" /> instance to use.</param>
        /// <param name="inputOutputFunctions">The initialized <see cref="IInputOutputFunctions" /> instance to use.</param>
        public HandOffAutoSetupCoordinator(IParameterModelFactory parameterModelFactory, IIoParameterModelFactory ioParameterModelFactory, ISettingsProvider settingsProvider, 
            ICachedParameterRepository cachedParameterRepository, IOptionModuleService optionModuleService, IInputOutputFunctions inputOutputFunctions)
		{
			// Dependencies are kept for later lazy builds. The repository and option module
			// service are only used here in the constructor.
			_parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _settingsProvider = settingsProvider;
            _inputOutputFunctions = inputOutputFunctions;
            
            // The handler is attached for the coordinator's lifetime and is never detached here.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                // Clearing the option module IO models will cause them to be lazy loaded when next accessed, which resolves timing issues with ensuring option models
                // are read directly from the device on which they are selected.
                _handAndAutoTerminalIoModels = null;
            };

            // Persisted flags are written straight to the backing fields so their change callbacks
            // do not run at construction. A missing setting reads as 0L, so neither the watchdog
            // nor the hand-mode timeout section applies on first use.
            _isControlWordWatchdogRequired = _settingsProvider.ReadDeviceSetting(_controlWordWatchdogSelectionSetting, 0L);
            _handModeSelectionAutomaticallyTimesOut = _settingsProvider.ReadDeviceSetting(_handModeTimeoutSelectionSetting, 0L);

            // Any of these lookups may yield null. Every later use goes through a null check or a
            // null-conditional call, and the dependent flags then evaluate to false.
            _autoInputModeParameter = cachedParameterRepository.Parameter(HandOffAutoSwitchingSelectionField.CmdqHandOffAutoInputMode);
            _watchdogTimeParameter = cachedParameterRepository.Parameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);
            _handModeReferenceSelectParameter = cachedParameterRepository.Parameter(HandOffAutoHandReferencesField.CmdqHandModeRefSelect);
            _keypadPowerUpInAutoParameter = cachedParameterRepository.Parameter(HandOffAutoPowerUpInAutoField.CmdqKeypadPowerupInAuto);

            // Only Value changes matter to the handlers. The subscriptions make the applicable
            // flags follow edits made to the parameters themselves.
            if (_autoInputModeParameter != null)
                _autoInputModeParameter.PropertyChanged += AutoInputModeParameterOnPropertyChanged;

            if (_handModeReferenceSelectParameter != null)
                _handModeReferenceSelectParameter.PropertyChanged += HandModeReferenceSelectParameterOnPropertyChanged;

            // Power-up-in-auto is optional. Without the parameter, KeypadSetupApplicable stays
            // false.
            if (_keypadPowerUpInAutoParameter != null)
            {
                // This is assigned through the property rather than the field, so the setter's
                // change handling, PowerUpInAutoOnChanged, can write the value back to the
                // parameter as 0 or 1.
                IsPowerUpInAutoRequired = _keypadPowerUpInAutoParameter.Value.AsLong;
                _keypadPowerUpInAutoParameter.PropertyChanged += KeypadPowerUpInAutoParameterOnPropertyChanged;
            }

            // The analog input list is built once and never reset. ToList fixes the instances, so
            // the subscription below stays attached to the same object that
            // HandModeAnalogInputModeModels reads.
            HandModeAnalogInputIoModels = _ioParameterModelFactory.Build<HandOffAutoAnalogInputIo>(IoDirection.Input, IoType.Analog).ToList();
            // Only the first analog input is watched, which matches HandModeAnalogInputModeModels
            // reading only the first item.
            var firstAnalogInput = HandModeAnalogInputIoModels.FirstOrDefault();
            if(firstAnalogInput != null)
                firstAnalogInput.SelectedItemChanged += HandModeAnalogInputIoModelOnSelectedItemChanged;
        }


		#endregion

		#region Private fields

	    private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
		private readonly ISettingsProvider _settingsProvider;
	    private readonly IInputOutputFunctions _inputOutputFunctions;
        /// <summary>
        /// These are device-setting keys under which the two user toggles are persisted as their
        /// long values written as strings.
        /// </summary>
        private readonly string _handModeTimeoutSelectionSetting = "614A8514-CE69-4A71-8047-5A87AC817272";
        private readonly string _controlWordWatchdogSelectionSetting = "BADF0B6E-BFC8-4016-AED3-440E8935CC32";

        private readonly IParameter _autoInputModeParameter;
	    private readonly IParameter _watchdogTimeParameter;
        private readonly IParameter _keypadPowerUpInAutoParameter;
        private readonly IParameter _handModeReferenceSelectParameter;

	    /// <summary>
	    /// Each model list below stays null until its property is first read, then holds the built
	    /// list until something assigns null again.
	    /// </summary>
	    private IEnumerable<IParameterModel> _controlStatusAlarmModels;

        private IEnumerable<IIoParameterModel> _handAndAutoTerminalIoModels;

        /// <summary>
        /// This backing store for a 0/1 toggle is compared against 1 by
        /// HandModeTimeoutSetupApplicable.
        /// </summary>
        private long _handModeSelectionAutomaticallyTimesOut;
		private IEnumerable<IParameterModel> _handModeTimeoutModels;

        private IEnumerable<IParameterModel> _handReferencesModels;
        private IEnumerable<IParameterModel> _handModeDigitalModels;
        
        /// <summary>
        /// This backing store for a 0/1 toggle is compared against 1 by
        /// WatchdogControlSetupApplicable. A value of 1 also drives the watchdog time to 2.0.
        /// </summary>
        private long _isControlWordWatchdogRequired;
		private IEnumerable<IParameterModel> _remoteControlModels;
        private IEnumerable<IParameterModel> _switchingSelectionModels;

        private long _powerUpInAuto;

		#endregion

		#region Implementation of IHandOffAutoSetupCoordinator

        /// <inheritdoc />
        public bool TerminalIoSetupApplicable => _autoInputModeParameter?.Value == 0 ||
                                                 _autoInputModeParameter?.Value == 1 ||
                                                 _autoInputModeParameter?.Value == 3;

        /// <inheritdoc />
        public bool KeypadSetupApplicable => _autoInputModeParameter?.Value == 1 && _keypadPowerUpInAutoParameter != null;

        /// <inheritdoc />
        public bool RemoteControlInterfacesSetupApplicable => _autoInputModeParameter?.Value == 2 || _autoInputModeParameter?.Value == 3;

        /// <inheritdoc />
        public long IsControlWordWatchdogRequired
        {
	        get { return _isControlWordWatchdogRequired; }
	        // IsControlWordWatchdogRequiredOnChanged persists the value, adjusts the watchdog time
	        // and refreshes WatchdogControlSetupApplicable.
	        set { this.SetProperty(ref _isControlWordWatchdogRequired, value, nameof(IsControlWordWatchdogRequired), IsControlWordWatchdogRequiredOnChanged); }
        }

        /// <inheritdoc />
        public bool WatchdogControlSetupApplicable => IsControlWordWatchdogRequired == 1;

        /// <inheritdoc />
        public bool HandModeTimeoutSetupApplicable => HandModeSelectionAutomaticallyTimesOut == 1;
        
	    /// <inheritdoc />
        public long IsPowerUpInAutoRequired
        {
	        get { return _powerUpInAuto; }
	        // PowerUpInAutoOnChanged pushes the value to the keypad parameter, and that
	        // parameter's handler pushes changes back here, keeping the two in step in both
	        // directions.
	        set { this.SetProperty(ref _powerUpInAuto, value, nameof(IsPowerUpInAutoRequired), PowerUpInAutoOnChanged); }
        }

        /// <inheritdoc />
        public long HandModeSelectionAutomaticallyTimesOut
		{
			get { return _handModeSelectionAutomaticallyTimesOut; }
			// HandModeSelectionAutomaticallyTimesOutOnChanged persists the value and zeroes the
			// timeout parameter when the value is 0.
			set { this.SetProperty(ref _handModeSelectionAutomaticallyTimesOut, value, nameof(HandModeSelectionAutomaticallyTimesOut), HandModeSelectionAutomaticallyTimesOutOnChanged); }
		}

        /// <inheritdoc />
        public IEnumerable<IParameterModel> SwitchingSelectionModels => _switchingSelectionModels ?? (_switchingSelectionModels = _parameterModelFactory.Build<HandOffAutoSwitchingSelectionField>().ToList());

        /// <inheritdoc />
        public IEnumerable<IIoParameterModel> HandAndAutoTerminalIoModels => _handAndAutoTerminalIoModels ??
                (_handAndAutoTerminalIoModels = _ioParameterModelFactory.Build<HandOffAutoIoTerminalConfigurationField>(IoDirection.Both, IoType.Digital).ToList());

        /// <inheritdoc />
        public IEnumerable<IParameterModel> RemoteControlModels => _remoteControlModels ?? (_remoteControlModels = _parameterModelFactory.Build<HandOffAutoRemoteControlField>().ToList());
        
        /// <inheritdoc />
        public IEnumerable<IParameterModel> ControlStatusAlarmModels => _controlStatusAlarmModels ?? (_controlStatusAlarmModels = _parameterModelFactory.Build<HandOffAutoCsaField>().ToList());

        /// <inheritdoc />
        public IEnumerable<IParameterModel> HandReferencesModels => _handReferencesModels ??
                (_handReferencesModels = _parameterModelFactory.Build<HandOffAutoHandReferencesField>(HandOffAutoHandReferencesField.CmdqHandModeRefSelect).ToList());

        /// <inheritdoc />
        public IEnumerable<IParameterModel> HandModeDigitalModels => _handModeDigitalModels ??
                (_handModeDigitalModels = _parameterModelFactory.Build<HandOffAutoHandReferencesField>(HandOffAutoHandReferencesField.PresetReference2));

        /// <inheritdoc />
        public IEnumerable<IIoParameterModel> HandModeAnalogInputIoModels { get; }

        /// <inheritdoc />
        public IEnumerable<IParameterModel> HandModeAnalogInputModeModels
        {
            // The result is rebuilt on every read and not cached, so it always follows the current
            // selection of the first analog input.
            get
            {
                // With no analog inputs, or nothing selected, this is null and an empty sequence
                // is returned.
                var inputParameter = HandModeAnalogInputIoModels.FirstOrDefault()?.SelectedItem;
                if (inputParameter?.InputParameterData != null)
                {
                    // The mode parameter is looked up by the name the selected input carries,
                    // through that input's own lookup function, so it comes from the same source
                    // as the selection.
                    var model = _parameterModelFactory.Build(new[] {inputParameter.InputParameterData.ModeParameterName},
                            inputParameter.FindParameterByNameFunc)
                        .ToList()
                        .FirstOrDefault();
                    if (model != null)
                    {
                        // The caption list is filtered and the display mode set for this input
                        // before the caption is replaced with the fixed resource text.
                        _inputOutputFunctions.FilterMnemonicCaptionList(inputParameter, model);
                        _inputOutputFunctions.SetIoDisplayMode(inputParameter, model);
                        model.Caption = Resources.HandOffAutoSetupCoordinator_HandReferenceAnalogInputMode_Caption;
                    }

                    // The list holds exactly one element, the model found above.
                    return new[] {model};
                }

                return Enumerable.Empty<IParameterModel>();
            }
        }

        /// <inheritdoc />
        public bool HandModeDigitalSetupApplicable => _handModeReferenceSelectParameter?.Value == 0;

        /// <inheritdoc />
        public bool HandModeAnalogSetupApplicable => _handModeReferenceSelectParameter?.Value == 1;

        /// <inheritdoc />
        public IEnumerable<IParameterModel> HandModeTimeoutModels => _handModeTimeoutModels ?? (_handModeTimeoutModels = _parameterModelFactory.Build<HandOffAutoHandModeTimeoutField>().ToList());


        #endregion

        #region Private methods

        /// <summary>
        /// The order matters. Watchdog and power-up values are reset first, terminal IO is cleared
        /// for mode 2, and only then are the three flags raised. Example: a new value of 3 turns
        /// off power-up-in-auto and zeroes the watchdog time if the watchdog is not required.
        /// Terminal IO is not reset. TerminalIoSetupApplicable and
        /// RemoteControlInterfacesSetupApplicable become true, and KeypadSetupApplicable becomes
        /// false.
        /// </summary>
        private void AutoInputModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property notifications from the parameter are ignored.
			if (Equals(e.PropertyName, "Value"))
			{
                if (_autoInputModeParameter?.Value == 0)
                {
                    // The time is zeroed before the flag changes. The flag's callback zeroes it
                    // again when it moves to 0, so either step alone leaves 0.0.
                    _watchdogTimeParameter?.SetValue((PValue)0.0m);
                    IsControlWordWatchdogRequired = 0;  // "WatchdogControlSetupApplicable" will indirectly "false" as a result
                    IsPowerUpInAutoRequired = 0;        // Switch off "Power up in Auto" toggle
                }

			    // For mode 1 the power-up toggle is left untouched, since KeypadSetupApplicable
			    // can be true only for this value.
			    if (_autoInputModeParameter?.Value == 1)
			    {
			        _watchdogTimeParameter?.SetValue((PValue)0.0m);
                    IsControlWordWatchdogRequired = 0;  // "WatchdogControlSetupApplicable" will indirectly "false" as a result
			    }

                // For remote control modes, "Power up in Auto" is switched off
                if (_autoInputModeParameter?.Value == 2 || _autoInputModeParameter?.Value == 3)
			    {
			        IsPowerUpInAutoRequired = 0;
			        // The time is not reset when the watchdog is required, so a 2.0 or
			        // user-entered time survives a switch between modes 2 and 3.
			        if (IsControlWordWatchdogRequired == 0)
			            _watchdogTimeParameter?.SetValue((PValue)0.0m);		// And set CWWT for safety as it's not visible
                }

			    // Only mode 2 makes TerminalIoSetupApplicable false, so this is the one mode whose
			    // terminal selections are cleared.
			    if (_autoInputModeParameter?.Value == 2)
                {
			        // Reset Terminal IO settings to avoid RO errors
			        foreach (var terminalIoModel in HandAndAutoTerminalIoModels)
			        {
			            // Reading HandAndAutoTerminalIoModels here builds the list first if it has
			            // not been read yet.
			            terminalIoModel.ResetSelectedItem();
			        }

			        // The string must match the property name exactly for bound views to refresh.
			        RaisePropertyChanged("HandAndAutoTerminalIoModels");
                }

				// All three flags depend on the same parameter value, so they are raised together
				// after every value change.
				RaisePropertyChanged("TerminalIoSetupApplicable");
                RaisePropertyChanged("KeypadSetupApplicable");
				RaisePropertyChanged("RemoteControlInterfacesSetupApplicable");
			}
		}

        private void HandModeReferenceSelectParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(Equals(e.PropertyName, "Value"))
            {
                // Only the hand references cache is cleared. The next read of HandReferencesModels
                // rebuilds it against the new selection, and the notification triggers that read.
                _handReferencesModels = null;
                RaisePropertyChanged("HandReferencesModels");
                RaisePropertyChanged("HandModeDigitalSetupApplicable");
                RaisePropertyChanged("HandModeAnalogSetupApplicable");
            }
        }

        private void KeypadPowerUpInAutoParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any non-zero parameter value becomes 1, so the property only ever receives 0 or 1
            // from here.
            if (Equals(e.PropertyName, "Value"))
                IsPowerUpInAutoRequired = _keypadPowerUpInAutoParameter.Value.AsLong == 0 ? 0 : 1;
        }

	    private void PowerUpInAutoOnChanged()
	    {
            // The value written back is normalised in the same way. For example, 7 becomes 1.
            _keypadPowerUpInAutoParameter?.SetValue(IsPowerUpInAutoRequired == 0 ? 0 : 1);
	    }

        /// <summary>
        /// The setting is written first, so the choice persists and is read back by the constructor
        /// next time.
        /// </summary>
        private void IsControlWordWatchdogRequiredOnChanged()
		{
			_settingsProvider.WriteDeviceSetting(_controlWordWatchdogSelectionSetting, IsControlWordWatchdogRequired.ToString());
            // Values other than 0 and 1 leave the time unchanged, and
            // WatchdogControlSetupApplicable reports false for them.
            if (IsControlWordWatchdogRequired == 0)
                _watchdogTimeParameter?.SetValue((PValue)0.0m);      // Reset watchdog time to 0.0s
            else if (IsControlWordWatchdogRequired == 1)
                _watchdogTimeParameter?.SetValue((PValue)2.0m);     // Watchdog time of 2.0s when the watchdog is required
            
            // This is raised last, after the watchdog time has been adjusted.
            RaisePropertyChanged("WatchdogControlSetupApplicable");
		}

		private void HandModeSelectionAutomaticallyTimesOutOnChanged()
		{
			// Persisted the same way as the watchdog toggle, under its own key.
			_settingsProvider.WriteDeviceSetting(_handModeTimeoutSelectionSetting, HandModeSelectionAutomaticallyTimesOut.ToString());
			// Reading HandModeTimeoutModels here builds the timeout list if needed. The timeout is
			// zeroed only when the toggle is off, and a non-zero toggle leaves the current time in
			// place.
			if (HandModeSelectionAutomaticallyTimesOut == 0)
				HandModeTimeoutModels.GetParameter(HandOffAutoHandModeTimeoutField.CmdqHandModeTimeout)?.SetValue((PValue)0.0m);
			RaisePropertyChanged("HandModeTimeoutSetupApplicable");
		}

        /// <summary>
        /// This runs only for the first analog input, the one subscribed in the constructor.
        /// </summary>
        private void HandModeAnalogInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            // Raising this makes the view re-read the property, which rebuilds the mode model for
            // the newly selected input.
            RaisePropertyChanged("HandModeAnalogInputModeModels");
        }

        #endregion
    }
}
