/*
 * Builds, caches and refreshes the parameter model lists behind a start/stop setup sequence: wake
 * and sleep, assist sleep threshold, pipe filling, level switches and over-cycle. Each list is
 * built by a factory on its first read and kept in a field. Change handlers for the mode
 * parameters, the user unit and the option module device set those fields back to null and raise
 * PropertyChanged, so views read a rebuilt list. Two yes/no answers are stored as long values in
 * device settings. They are read in the constructor, and on each change they are written back and
 * used to reset related parameters or IO selections.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
	/// <summary>
	/// Coordinator that orchestrates the flow between StartStopSetup views and controls the descending through views.
	/// </summary>
	public sealed class StartStopSetupCoordinator : CoordinatorBase, IStartStopSetupCoordinator
	{	
		private readonly IParameterModelFactory _parameterModelFactory;
		private readonly IIoParameterModelFactory _ioParameterModelFactory;
		private readonly ISettingsProvider _settingsProvider;
		private readonly IUserUnitSetting _userUnitSetting;
		private readonly IParameter _levelSwitchModeParameter;
		private readonly IParameter _pipeFillModeParameter;
		private readonly IParameter _overCycleModeParameter;
		private readonly IParameter _sleepDetectSpeedThresholdParameter;
		/// <summary>
		/// These cached lists stay null until their getter first builds them; handlers reset them
		/// to null so that the next read rebuilds them.
		/// </summary>
		private IEnumerable<IParameterModel> _wakeAndSleepModels;
		private IEnumerable<IParameterModel> _assistSleepThresholdModels;
		private IEnumerable<IParameterModel> _pipeFillingModels;
		private IEnumerable<IIoParameterModel> _pipeFillingIoModels;
		private IEnumerable<IParameterModel> _levelSwitchesModels;
		private IEnumerable<IIoParameterModel> _levelSwitchesIoModels;
		private IEnumerable<IParameterModel> _overCycleModels;
		/// <summary>
		/// Only 0 and 1 change behaviour: any other value is still stored and written, but both
		/// applicability flags read false and neither reset branch runs.
		/// </summary>
		private long _isAssistSleepThresholdRequired;
		private long _areLevelSwitchesRequired;
		/// <summary>
		/// Keys under which the two yes/no answers are saved as device settings.
		/// </summary>
		private readonly string _levelSwitchesRequiredSelectionSetting = "056495D7-7477-4C82-9D97-788740C1988E";
		private readonly string _assistSleepThresholdRequiredSelectionSetting = "c1f3624c-39ea-4609-8edf-775e055488c0";

		public StartStopSetupCoordinator(IParameterModelFactory parameterModelFactory, IIoParameterModelFactory ioParameterModelFactory, ISettingsProvider settingsProvider, 
			ICachedParameterRepository cachedParameterRepository, IUserUnitSetting userUnitSetting, IOptionModuleService optionModuleService, IPumpConfiguration configuration)
		{
			_parameterModelFactory = parameterModelFactory;
			_ioParameterModelFactory = ioParameterModelFactory;
			_settingsProvider = settingsProvider;
			_userUnitSetting = userUnitSetting;

			// A different option module device can offer different digital inputs, so both IO
			// caches are dropped; no PropertyChanged is raised here, and the lists are rebuilt on
			// their next read.
			optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
			{
				_pipeFillingIoModels = null;
				_levelSwitchesIoModels = null;
			};

			// Falls back to 0 (not required) when the device has no stored answer.
			_isAssistSleepThresholdRequired = settingsProvider.ReadDeviceSetting<long>(_assistSleepThresholdRequiredSelectionSetting, 0L);
			_areLevelSwitchesRequired = settingsProvider.ReadDeviceSetting<long>(_levelSwitchesRequiredSelectionSetting, 0L);

			// The repository may return null, so each mode handler is subscribed only when its
			// parameter exists.
			_pipeFillModeParameter = cachedParameterRepository.Parameter(PipeFillingModeField.CmdqPipeFillMode);
			if (_pipeFillModeParameter != null)
			{
				_pipeFillModeParameter.PropertyChanged += PipeFillModeParameterOnPropertyChanged;
			}

			_levelSwitchModeParameter = cachedParameterRepository.Parameter(LevelSwitchesField.CmdqLevelSwitchMode);
			if (_levelSwitchModeParameter != null)
			{
				_levelSwitchModeParameter.PropertyChanged += LevelSwitchModeParameterOnPropertyChanged;
			}

			_overCycleModeParameter = cachedParameterRepository.Parameter(OverCycleField.CmdqOvercycleMode);
			if (_overCycleModeParameter != null)
			{
				_overCycleModeParameter.PropertyChanged += OverCycleModeParameterOnPropertyChanged;
			}

			// Supplies the value copied into the assist threshold when the user says it is
			// required.
			_sleepDetectSpeedThresholdParameter = cachedParameterRepository.Parameter(SleepDetectSpeedThresholdField.CmdqSleepDetectSpeedThreshold);

			var assistSleepThresholdParameter = cachedParameterRepository.Parameter(AssistSleepThresholdField.CmdqAssistSleepDetectSpeedThreshold);
			// Evaluated once here: the question is offered only for Cascade or MultiLeader control
			// and only when the assist threshold parameter exists.
			AssistSleepThresholdQuestionApplicable = (configuration.CurrentPumpControlType == PumpControlType.Cascade || configuration.CurrentPumpControlType == PumpControlType.MultiLeader)
			                                         && assistSleepThresholdParameter != null;

			// A unit change invalidates the lists that show a user-unit symbol.
			_userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;
		}

		public IEnumerable<IParameterModel> WakeAndSleepModels
		{
			get
			{
				if (_wakeAndSleepModels != null) return _wakeAndSleepModels;
				var models = _parameterModelFactory.Build<WakeAndSleepField>().ToList();
				foreach (var model in models)
				{
					// The wake detect threshold is given in user units, so it takes the currently
					// selected unit symbol.
					if (model.Name.Equals(WakeAndSleepField.CmdqWakeDetectFeedbackThresholdUu.ToString()))
					{
						model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
					}
				}
				return _wakeAndSleepModels = models;
			}
		}

		public IEnumerable<IParameterModel> AssistSleepThresholdModels => _assistSleepThresholdModels ??
		                                                         (_assistSleepThresholdModels =
			                                                         _parameterModelFactory.Build<AssistSleepThresholdField>().ToList());

		/// <summary>
		/// True only when the stored answer is exactly 1.
		/// </summary>
		public bool AssistSleepThresholdSetupApplicable => IsAssistSleepThresholdRequired == 1;

		public bool AssistSleepThresholdQuestionApplicable { get; }

		public IEnumerable<IParameterModel> PipeFillingModels
		{
			get
			{
				if (_pipeFillingModels != null) return _pipeFillingModels;

				// The mode model always comes first; the rest depends on the mode, e.g. mode 1
				// adds the fill threshold and pipe filling fields, mode 2 adds only
				// PipeFillingField, and any other value leaves just the mode.
				var models = _parameterModelFactory.Build<PipeFillingModeField>(PipeFillingModeField.CmdqPipeFillMode).ToList();

				var pipeFillModeValue = _pipeFillModeParameter.Value.AsInt;

				switch (pipeFillModeValue)
				{
					case 1:
						models.AddRange(_parameterModelFactory.Build<PipeFillingFillThresholdUuField, PipeFillingField>());
						break;
					case 2:
						models.AddRange(_parameterModelFactory.Build<PipeFillingField>());
						break;
				}

				foreach (var model in models)
				{
					// Only mode 1 builds the fill threshold model, so this match occurs only in
					// that case.
					if (model.Name.Equals(PipeFillingFillThresholdUuField.CmdqPipeFillThresholdUu.ToString()))
					{
						model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
					}
				}
				return _pipeFillingModels = models;
			}
		}

		public bool PipeFillingIoSetupApplicable
		{
			get
			{
				// IO assignment applies only in mode 2, the one case that adds the plain pipe
				// filling fields without a threshold.
				return _pipeFillModeParameter.Value == (PValue)2;
			}
		}

		/// <summary>
		/// Offers digital inputs only; the cache is cleared on a device change and only has its
		/// selections reset on a mode change.
		/// </summary>
		public IEnumerable<IIoParameterModel> PipeFillingIoModels => _pipeFillingIoModels ??
																	 (_pipeFillingIoModels =
																		 _ioParameterModelFactory.Build<PipeFillingIoField>(
																			 IoDirection.Input, IoType.Digital)
																			 .ToList());

		public long IsAssistSleepThresholdRequired
		{
			get { return _isAssistSleepThresholdRequired; }
			// IsAssistSleepThresholdRequiredOnChanged is passed to SetProperty as the change
			// callback.
			set { SetProperty(ref _isAssistSleepThresholdRequired, value, nameof(IsAssistSleepThresholdRequired), IsAssistSleepThresholdRequiredOnChanged); }
		}

		public long AreLevelSwitchesRequired
		{
			get { return _areLevelSwitchesRequired; }
			set { SetProperty(ref _areLevelSwitchesRequired, value, nameof(AreLevelSwitchesRequired), AreLevelSwitchesRequiredOnChanged); }
		}

		public bool LevelSwitchesConfigurationApplicable
		{
			get { return _areLevelSwitchesRequired == 1; }
		}

		public IEnumerable<IParameterModel> OverCycleModels
		{
			get
			{
				if(_overCycleModels != null) return _overCycleModels;

				// Mode 0 shows only the mode; any other mode adds the starts-per-hour limit, and
				// mode 3 also adds the setpoint increment and its maximum, giving four models in
				// that case.
				var models = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleMode).ToList();

				if(_overCycleModeParameter.Value == 0)
				{
					return _overCycleModels = models;
				}

				var startsPerHourLimitModels = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleStartsPerHourLimit).ToList();
				models.AddRange(startsPerHourLimitModels);

				if (_overCycleModeParameter.Value == 3)
				{
					var setpointIncrementModels = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleSetpointIncrement).ToList();
					models.AddRange(setpointIncrementModels);

					var setpointIncrementMaxModels = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleSetpointIncrementMax).ToList();
					models.AddRange(setpointIncrementMaxModels);
				}

				return _overCycleModels = models;
			}
		}

		public IEnumerable<IParameterModel> LevelSwitchesModels => _levelSwitchesModels ??
		                                                           (_levelSwitchesModels =
			                                                           _parameterModelFactory.Build<LevelSwitchesField>()
				                                                           .ToList());

		/// <summary>
		/// A non-zero mode offers every level switch input; mode 0 offers only the high input,
		/// wrapped in a one-item list.
		/// </summary>
		public IEnumerable<IIoParameterModel> LevelSwitchesIoModels => _levelSwitchesIoModels ??
		                                                               (_levelSwitchesIoModels = (_levelSwitchModeParameter.Value != 0
			                                                                                         ? _ioParameterModelFactory.Build<LevelSwitchesIoField>(IoDirection.Input, IoType.Digital).ToList()
			                                                                                         : new List<IIoParameterModel>
			                                                                                           {
				                                                                                           _ioParameterModelFactory.Build<LevelSwitchesIoField>(
					                                                                                           LevelSwitchesIoField.CmdqLevelSwitchHighInput,
					                                                                                           IoDirection.Input, IoType.Digital)
			                                                                                           }));

		private void IsAssistSleepThresholdRequiredOnChanged()
		{
			// Saves the new answer first, so it is still stored even if the parameter update below
			// fails.
			_settingsProvider.WriteDeviceSetting(_assistSleepThresholdRequiredSelectionSetting, _isAssistSleepThresholdRequired.ToString());

			// Update the parameters
			var assistSleepThresholdParameter = AssistSleepThresholdModels.GetParameter(AssistSleepThresholdField.CmdqAssistSleepDetectSpeedThreshold);
			if (_isAssistSleepThresholdRequired == 0)
			{
				// Not required: the assist threshold is set to 0.
				assistSleepThresholdParameter.SetValue((PValue)0);
			}
			if(_isAssistSleepThresholdRequired == 1)
			{
				// Required: the assist threshold starts from the current sleep detect speed
				// threshold, e.g. 900 there gives 900 here.
				assistSleepThresholdParameter.SetValue(_sleepDetectSpeedThresholdParameter.Value);
			}

			RaisePropertyChanged(nameof(AssistSleepThresholdSetupApplicable));
		}

		private void AreLevelSwitchesRequiredOnChanged()
		{
			_settingsProvider.WriteDeviceSetting(_levelSwitchesRequiredSelectionSetting, _areLevelSwitchesRequired.ToString());

			// Switching level switches off clears each IO selection and then sets the mode to 0;
			// changing the mode can in turn raise the mode handler, which rebuilds the IO list.
			if (_areLevelSwitchesRequired == 0)
			{
				foreach (var model in LevelSwitchesIoModels)
				{
					model.ResetSelectedItem();
				}

				_levelSwitchModeParameter?.SetValue((PValue)0);
			}

			// Raised in both cases so that views re-read the list and the applicability flag.
			RaisePropertyChanged(nameof(LevelSwitchesIoModels));
			RaisePropertyChanged(nameof(LevelSwitchesConfigurationApplicable));
		}

		private void PipeFillModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property notifications from the parameter are ignored; only Value changes
			// matter.
			if (e.PropertyName != nameof(_pipeFillModeParameter.Value)) return;

			// Outside mode 2 the input selections are cleared but the IO list is kept, so the same
			// models are reused if mode 2 returns.
			if (!PipeFillingIoSetupApplicable)
			{
				foreach (var model in PipeFillingIoModels)
				{
					model.ResetSelectedItem();
				}

				RaisePropertyChanged(nameof(PipeFillingIoModels));
			}
			
			// Dropping the cache lets the next read rebuild the mode-dependent model set.
			_pipeFillingModels = null;
			RaisePropertyChanged(nameof(PipeFillingModels));
			RaisePropertyChanged(nameof(PipeFillingIoSetupApplicable));
		}

		private void LevelSwitchModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(_levelSwitchModeParameter.Value)) return;

			// The mode-0 list holds only the high input, so the low input's selection is cleared
			// before the list is rebuilt without it.
			if (_levelSwitchModeParameter.Value == (PValue)0)
			{
				var ioModel = LevelSwitchesIoModels.FirstOrDefault(p => p.TargetParameter.Name == LevelSwitchesIoField.CmdqLevelSwitchLowInput.ToString());
				ioModel?.ResetSelectedItem();
			}

			// Cleared after the reset above, because that reset looks up models in the old list.
			_levelSwitchesIoModels = null;
			RaisePropertyChanged(nameof(LevelSwitchesIoModels));
		}

		private void OverCycleModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs  e)
		{
			if (e.PropertyName != nameof(_overCycleModeParameter.Value)) return;
			// The over-cycle list depends on the mode, so it is rebuilt on the next read.
			_overCycleModels = null;
			RaisePropertyChanged(nameof(OverCycleModels));
		}

		private void UserUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of the selected unit matters; the two lists carrying a user-unit
			// symbol are dropped so they pick up the new symbol.
			if (e.PropertyName != nameof(IUserUnitSetting.UserUnitSelected)) return;
			_wakeAndSleepModels = null;
			_pipeFillingModels = null;
			RaisePropertyChanged(nameof(WakeAndSleepModels));
			RaisePropertyChanged(nameof(PipeFillingModels));
		}
	}
}
