/*
 * Shows why the drive tripped and lets the user reset the device, open the trip log or return. The
 * constructor builds a trip-error condition and a hardware-disabled condition, plus the view
 * model. Initialize must run before Activate, because it initialises the conditions, picks the
 * trip parameters and creates the commands. Activate subscribes to the conditions' IsTriggered and
 * the trip parameters' Value, and Deactivate removes those handlers. The handlers only re-raise
 * property and CanExecuteChanged notifications so the view re-reads them, and State becomes RunOk
 * only through ReturnCommand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using NLog;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
	internal class TrippedStep : StepBase, IStep
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		private readonly IConnectViewHost3 _connectViewHost;
		private readonly List<ICondition> _preconditions;
		private readonly ICondition _tripErrorCondition;
		private readonly ICondition _hardwareDisabledCondition;

		private StepState _state = StepState.NotRun;
		/// <summary>
		/// Separate from the private flag in StepBase; this one guards the override, including
		/// creating the commands.
		/// </summary>
		private bool _initialised;
		private IParameter _lastTripParameter;
		private IParameter _lastSubTripParameter;

		public TrippedStep(IConnectViewHost3 connectViewHost)
		{
			_connectViewHost = connectViewHost;
			// Attached once here and not touched by Activate or Deactivate, so command
			// availability keeps updating while the step is inactive. Being weak, the subscription
			// does not keep this step alive through the device.
			WeakEventManager<IConnectDevice, System.EventArgs>.AddHandler(_connectViewHost.Device, "OnlineStateChanged", DeviceOnOnlineStateChanged);
			_preconditions = this.CreatePreConditions().ToList();
			// First throws when nothing matches, but CreatePreConditions yields both condition
			// types, so both lookups find an item.
			_tripErrorCondition = _preconditions.First(c => c is TripErrorCondition);
			_hardwareDisabledCondition = _preconditions.First(c => c is HardwareDisabledCondition);
			ViewModel = new TrippedStepViewModel(this);
		}

		public IParameter CurrentTripParameter
		{
			get => _lastTripParameter;
			private set => SetProperty(ref _lastTripParameter, value);
		}
		public IParameter CurrentSubTripParameter
		{
			get => _lastSubTripParameter;
			private set => SetProperty(ref _lastSubTripParameter, value);
		}

		public bool HasTriggeredConditions => _preconditions.Any(c => c.IsTriggered);

		/// <summary>
		/// A new list is built on each read, so a binding that re-reads after the change
		/// notification gets a fresh snapshot.
		/// </summary>
		public IEnumerable<ICondition> TriggeredConditions => _preconditions.Where(c => c.IsTriggered).ToList();

		public ICommand ReturnCommand { get; private set; }

		public ICommand ResetCommand { get; private set; }

		public ICommand TripLogCommand { get; private set; }

		public override void Initialize()
		{
			if (_initialised)
			{
				return;
			}
			base.Initialize();
			foreach (ICondition precondition in _preconditions)
			{
				precondition.Initialise(_connectViewHost);
			}

			// For devices matching classifier 512, the trip code comes from "Error0" and there is
			// no sub-trip parameter. _lastSubTripParameter then stays null, and Activate and
			// Deactivate skip it.
			if (Products.IsOneOf(_connectViewHost.Device.Classifier, 512))
			{
				// Assigns the backing fields directly, so no CurrentTripParameter change is raised
				// here; bindings see the value on their first read.
				_lastTripParameter = _connectViewHost.MonitoredParameters.Parameter("Error0");
			}
			else
			{
				_lastTripParameter = _connectViewHost.MonitoredParameters.Parameter("Trip0");
				_lastSubTripParameter = _connectViewHost.MonitoredParameters.Parameter("Trip0SubTrip");
			}

			// Return and Reset share CanExecuteReset, so both are enabled only while the device is
			// online and the hardware-disabled condition is not triggered.
			ReturnCommand = new DelegateCommand(() =>
			{
				// Setting RunOk is the only way this step reports that it is done.
				State = StepState.RunOk;
			}, CanExecuteReset);

			ResetCommand = new DelegateCommand(() =>
			{
				_connectViewHost.Device.Reset();
			}, CanExecuteReset);

			TripLogCommand = new DelegateCommand(() =>
			{
				// Has no can-execute predicate, so the trip log can be opened even while the
				// device is offline.
				_connectViewHost.OpenView("Virgo.UI.Views.GT8.TripLogView");
			});

			_initialised = true;
		}

		/// <summary>
		/// Fixed at NotRunning; this step never reports itself as running.
		/// </summary>
		public StepStatus Status => StepStatus.NotRunning;

		public StepState State
		{
			get => _state;
			private set => SetProperty(ref _state, value);
		}

		public void Activate()
		{
			//If a trip condition has been detected we do not want to monitor the individual items to see what condition has been triggered.
			PropertyChangedEventManager.AddHandler(_hardwareDisabledCondition, OnHardwareDisabledCondition_IsTriggeredChanged, "IsTriggered");
			_hardwareDisabledCondition.ManageEventHandlers(true);
			PropertyChangedEventManager.AddHandler(_tripErrorCondition, OnTripErrorCondition_IsTriggeredChanged, "IsTriggered");
			_tripErrorCondition.ManageEventHandlers(true);

			//Setup all premonitor parameters so these can be used to diagnose a possible cause after a trip has occurred.
			foreach (ICondition condition in _preconditions)
			{
				condition.Activate();
			}

			// The parameter object stays the same, so each Value change re-raises
			// CurrentTripParameter to make the view redraw the trip code.
			PropertyChangedEventManager.AddHandler(_lastTripParameter, OnLastTripParameterParameterValueChanged, "Value");
			if (_lastSubTripParameter != null)
			{
				PropertyChangedEventManager.AddHandler(_lastSubTripParameter, OnLastSubTripParameterParameterValueChanged, "Value");
			}
		}

		public void Deactivate()
		{
			//No longer need to listen for hardware disabled changed so can stop all premonitors.
			PropertyChangedEventManager.RemoveHandler(_hardwareDisabledCondition, OnHardwareDisabledCondition_IsTriggeredChanged, "IsTriggered");
			_hardwareDisabledCondition.ManageEventHandlers(false);
			PropertyChangedEventManager.RemoveHandler(_tripErrorCondition, OnTripErrorCondition_IsTriggeredChanged, "IsTriggered");
			_tripErrorCondition.ManageEventHandlers(false);
			PropertyChangedEventManager.RemoveHandler(_lastTripParameter, OnLastTripParameterParameterValueChanged, "Value");
			if (_lastSubTripParameter != null)
			{
				PropertyChangedEventManager.RemoveHandler(_lastSubTripParameter, OnLastSubTripParameterParameterValueChanged, "Value");
			}

		}

		public IStepViewModel ViewModel { get; }

		/// <summary>
		/// Example: online with hardware disabled triggered gives true &amp;&amp; false = false,
		/// which disables both Return and Reset.
		/// </summary>
		private bool CanExecuteReset()
		{
			bool isOnline = _connectViewHost.IsOnline;
			bool isHardwareEnableTriggered = _hardwareDisabledCondition.IsTriggered;
			return isOnline && !isHardwareEnableTriggered;
		}

		/// <summary>
		/// Going online or offline changes the first term of CanExecuteReset, so both commands
		/// re-evaluate and the condition lists are re-read.
		/// </summary>
		private void DeviceOnOnlineStateChanged(object sender, System.EventArgs e)
		{
			(ReturnCommand as DelegateCommand)?.RaiseCanExecuteChanged();
			(ResetCommand as DelegateCommand)?.RaiseCanExecuteChanged();

			RaisePropertyChanged(nameof(HasTriggeredConditions));
			RaisePropertyChanged(nameof(TriggeredConditions));
		}

		/// <summary>
		/// The IsTriggered of the hardware-disabled condition is the second term of
		/// CanExecuteReset, so its changes must re-evaluate both commands.
		/// </summary>
		private void OnHardwareDisabledCondition_IsTriggeredChanged(object sender, PropertyChangedEventArgs e)
		{
			(ReturnCommand as DelegateCommand)?.RaiseCanExecuteChanged();
			(ResetCommand as DelegateCommand)?.RaiseCanExecuteChanged();

			RaisePropertyChanged(nameof(HasTriggeredConditions));
			RaisePropertyChanged(nameof(TriggeredConditions));
		}

		private void OnTripErrorCondition_IsTriggeredChanged(object sender, PropertyChangedEventArgs e)
		{
			// Update the list of conditions when the triggered condition checker receives a new Trip0 value
			// and the triggered conditions are updated.
			RaisePropertyChanged(nameof(HasTriggeredConditions));
			RaisePropertyChanged(nameof(TriggeredConditions));
		}

		private void OnLastTripParameterParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(CurrentTripParameter));
		}

		private void OnLastSubTripParameterParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(CurrentSubTripParameter));
		}

		/// <summary>
		/// Yields the trip error condition first, so TriggeredConditions lists it ahead of hardware
		/// disabled.
		/// </summary>
		private IEnumerable<ICondition> CreatePreConditions()
		{
			yield return new TripErrorCondition();

			yield return new HardwareDisabledCondition();
		} 
	}
}
