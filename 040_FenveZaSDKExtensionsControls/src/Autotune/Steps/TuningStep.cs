/*
 * Runs the tuning phase of the autotune guided setup and shows its progress rows. Initialize
 * fetches the drive status, hardware enable and autotune state parameters, and must precede
 * Activate. Activate resets State and Status, subscribes to those parameters and to the runner's
 * AutotuneFinished, then calls Execute. Execute marks the step running and asks the runner to
 * start. State becomes Tripped when drive status reads 9, or RunOk when hardware enable goes false
 * or the tune finishes with it off. Deactivate removes the handlers and has the runner write zero
 * to AutoTune.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Events;
using FenveZa.SDK.Extensions.Controls.Autotune.Runners;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
	public class TuningStep : StepBase, IStep
	{
		private readonly IConnectViewHost3 _connectViewHost;
		private readonly IConfiguration _configuration;
		private readonly AutotuneRunner _autotuneRunner;
		private StepState _state = StepState.NotRun;
		private StepStatus _status = StepStatus.NotRunning;

		/// <summary>
		/// Set by Activate and cleared by Deactivate; Execute does nothing unless it is set.
		/// </summary>
		private bool _activated;
		private bool _initialised;
		private IParameter _driveStatusParameter;
		private IParameter _hardwareEnableParameter;
		private IParameter _autotuneStateParameter;
		private string _startMessage;
		private string _completedMessage;

		public TuningStep(IConnectViewHost3 connectViewHost, IConfiguration configuration, AutotuneRunner autotuneRunner)
		{
			_connectViewHost = connectViewHost;
			_configuration = configuration;
			_autotuneRunner = autotuneRunner;
			AutotuneProgress = new ObservableCollection<ProgressUpdateEvent>();
			ViewModel = new TuningStepViewModel(this);
		}

		public override void Initialize()
		{
			if (_initialised)
			{
				return;
			}

			base.Initialize();

			_driveStatusParameter = _connectViewHost.MonitoredParameters.Parameter("DriveStatus");

			// Every use of HardwareEnable checks for null; without it, a finished tune alone is
			// enough to reach RunOk.
			_hardwareEnableParameter = _connectViewHost.MonitoredParameters.Parameter("HardwareEnable");
			_autotuneStateParameter = _connectViewHost.MonitoredParameters.Parameter("AutoTuneState");
			AutotuneProgress.Clear();

			_initialised = true;
		}

		public StepStatus Status
		{
			get => _status;
			private set => SetProperty(ref _status, value);
		}
		public StepState State
		{
			get => _state;
			private set => SetProperty(ref _state, value);
		}

		public void Activate()
		{
			// Reset so that activating the step again after a previous run starts from NotRun.
			State = StepState.NotRun;
			Status = StepStatus.NotRunning;
			if (_hardwareEnableParameter != null)
			{
				PropertyChangedEventManager.AddHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
			}

			PropertyChangedEventManager.AddHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");

			PropertyChangedEventManager.AddHandler(_autotuneStateParameter, OnAutotuneStateParameter_ParameterValueChanged, "Value");

			// A weak subscription, so the runner does not keep this step alive.
			WeakEventManager<AutotuneRunner, EventArgs>.AddHandler(_autotuneRunner, nameof(AutotuneRunner.AutotuneFinished), AutotuneRunner_OnAutotuneFinished);

			_activated = true;
			// Runs after _activated is set, because Execute's guard would otherwise return without
			// starting.
			Execute();
		}

		public void Deactivate()
		{
			if (_hardwareEnableParameter != null)
			{
				PropertyChangedEventManager.RemoveHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
			}

			PropertyChangedEventManager.RemoveHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");

			PropertyChangedEventManager.RemoveHandler(_autotuneStateParameter, OnAutotuneStateParameter_ParameterValueChanged, "Value");

			// Called after the parameter handlers are removed, so writing zero to AutoTune cannot
			// change this step's state.
			_autotuneRunner.DeactivateAutotune();
			WeakEventManager<AutotuneRunner, EventArgs>.RemoveHandler(_autotuneRunner, nameof(AutotuneRunner.AutotuneFinished), AutotuneRunner_OnAutotuneFinished);
			_activated = false;
		}

		public IStepViewModel ViewModel { get; }

		public string StartMessage
		{
			get => _startMessage;
			private set => SetProperty(ref _startMessage, value);
		}
		public string CompletedMessage
		{
			get => _completedMessage;
			private set => SetProperty(ref _completedMessage, value);
		}

		public ObservableCollection<ProgressUpdateEvent> AutotuneProgress { get; }

		private void Execute()
		{
			if (!_activated)
			{
				return;
			}

			Status = StepStatus.Running;
			StartMessage = SR.TuningStepViewModel_Running_Message;
			// Cleared so the completion text from an earlier run does not show while the new tune
			// runs.
			CompletedMessage = "";
			AutotuneProgress.Clear();

			_autotuneRunner.StartAutotune();

		}

		private void AutotuneRunner_OnAutotuneFinished(object sender, EventArgs e)
		{
			Status = StepStatus.NotRunning;

			StartMessage = SR.TuningStepViewModel_Completed_Message;

			CompletedMessage = SR.TuningStepViewModel_Completed_Message_Disable_STO;

			// Every question gets its teardown call on each finish, whether the step ends tripped
			// or not.
			foreach (IQuestionModel question in _configuration.Questions)
			{
				question.OnAutotuneTeardown();
			}
			// Example: if State is already Tripped it stays Tripped. If hardware enable is 1,
			// State stays NotRun until the hardware enable handler sets RunOk. If hardware enable
			// is null or 0, State becomes RunOk.
			if (State != StepState.Tripped && (_hardwareEnableParameter == null || _hardwareEnableParameter.GetValue() == (PValue)decimal.Zero))
			{
				State = StepState.RunOk;
			}
		}

		private void OnAutotuneStateParameter_ParameterValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Zero closes the last row. Any other value is looked up by value in
			// MnemonicCaptionList, and a value with no caption leaves the rows unchanged.
			long progressValue = _autotuneStateParameter.GetValue().AsLong;
			if (progressValue == 0)
			{
				// empty progress text signals the closure of the last incomplete progress row as well as closure of dialog.
				UpdateProgress("");
			}
			else
			{
				IEnum progressState = _autotuneStateParameter.MnemonicCaptionList.FirstOrDefault(mc => mc.Value == progressValue);

				if (progressState != null)
				{
					UpdateProgress(progressState.Name);
				}
			}
		}

		/// <summary>
		/// Example: rows [A InProgress] with caption "B" become [A Completed, B InProgress], and
		/// with "" they become [A Completed]. With no rows and "", nothing changes.
		/// </summary>
		private void UpdateProgress(string caption)
		{
			ProgressUpdateEvent lastProgress = AutotuneProgress.LastOrDefault();

			if (lastProgress != null)
			{
				int index = AutotuneProgress.IndexOf(lastProgress);

				lastProgress.Status = ProgressStatus.Completed;

				// Reassigning the item at its index raises a Replace collection change, so views
				// bound to the collection refresh the completed row.
				AutotuneProgress[index] = lastProgress;
			}

			if (caption != "")
			{
				AutotuneProgress.Add(new ProgressUpdateEvent(caption, ProgressStatus.InProgress));
			}
		}

		private void OnDriveStatusParameter_ParameterValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Stopping HardwareEnable here keeps a later drop of hardware enable from replacing
			// Tripped with RunOk.
			if (_driveStatusParameter.GetValue().AsInt == 9)
			{
				//Device tripped stop listening for HardwareEnable
				if (_hardwareEnableParameter != null)
				{
					PropertyChangedEventManager.RemoveHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
				}
				State = StepState.Tripped;
			}
		}

		private void OnHardwareEnableParameter_ParameterValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Once hardware enable is false, the step counts as complete even if the runner has
			// not yet reported that the tune finished.
			if (!_hardwareEnableParameter.GetValue().AsBool)
			{
				//Stop listening for drive status as 'stopping' is a valid state for this parameter.
				PropertyChangedEventManager.RemoveHandler(_driveStatusParameter, OnDriveStatusParameter_ParameterValueChanged, "Value");
				State = StepState.RunOk;

			}
		}
	}
}
