using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
	/// <summary>
	/// Contains all of the properties and functionality required by Fine Setup to configure the SBC function.
	/// </summary>
	public class FunctionSbc : FunctionBase
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		private const string SBrakeReleaseCommand = "SbcRlsBrkCommandInSource";
		private const string SBrakeConfirm = "SbcBrakeOnInSource";
		private const string SBrakeUnlock = "SbcUnlockBrakeInSource";
		private const string SContactorConfirm = "SbcContactorInSource";
		private const string SReset = "SbcResetInSource";
		private const string SBrakeDemand = "SbcBrakeDemandOut";
		private const string SBrakeStopped = "SbcStoppedBrakeOn";
		private const string SBrakeHealthy = "SbcBrakeHealthy";
		private const string SBrakeLocked = "SbcBrakeLocked";
		private const string SBrakeCoolingDown = "SbcBrakeCoolingDown";
		private const string SBrakeStoppingTime = "SbcBrakeStoppingTime";
		private const string SBrakeMode = "SbcBrakeMode";
		private const string SBrakeCoolingTime = "SbcBrakeCoolingTime";
		private const string SBrakeResponseTime = "SbcBrakeResponseTime";
		private const string SBrakeFailTime = "SbcBrakeFailTime";
		private const string SZeroSpeedThreshold = "SbcZeroSpeedThreshold";
		private const string SContactorResponseTime = "SbcContactorRespTime";
		private const string SGenerateMsfAlarms = "SbcGenerateMsfAlarms";
		private const string SSpeedControlTolerance = "SbcSpeedControlTolerance";
		private const string SActivate = "SbcActivate";
		private const string SReady = "SbcReadyOut";
		private const string SDiagnostics = "SbcDiagnosticOut";
		private const string SError = "SbcErrorOut";

		/// <summary>
		/// Brake release source parameter instance
		/// </summary>
		public InputSelectorParameter BrakeReleaseParameter { get; private set; }
		/// <summary>
		/// Brake confirm source parameter instance
		/// </summary>
		public InputSelectorParameter BrakeConfirmParameter { get; private set; }
		/// <summary>
		/// Brake unlock source parameter instance
		/// </summary>
		public InputSelectorParameter BrakeUnlockParameter { get; private set; }
		/// <summary>
		/// Contactor confirm source parameter instance
		/// </summary>
		public InputSelectorParameter ContactorConfirmParameter { get; private set; }
		/// <summary>
		/// Reset source parameter instance
		/// </summary>
		public InputSelectorParameter ResetSourceParameter { get; private set; }

		/// <summary>
		/// Brake demand parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeDemandParameter { get; private set; }
		/// <summary>
		/// Brake stopped parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeStoppedParameter { get; private set; }
		/// <summary>
		/// Brake is healthy parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeHealthyParameter { get; private set; }
		/// <summary>
		/// Brake locked parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeLockedParameter { get; private set; }
		/// <summary>
		/// Brake cooling down parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeCoolingDownParameter { get; private set; }
		/// <summary>
		/// Brake stopping time parameter instance
		/// </summary>
		public OutputSelectorParameter BrakeStoppingTimeParameter { get; private set; }
		/// <summary>
		/// Brake mode parameter instance
		/// </summary>
		public ISafetyParameter BrakeModeParameter { get; private set; }
		/// <summary>
		/// Brake cooling Time parameter instance
		/// </summary>
		public ISafetyParameter BrakeCoolingTimeParameter { get; private set; }
		/// <summary>
		/// Brake response Time parameter instance
		/// </summary>
		public ISafetyParameter BrakeResponseTimeParameter { get; private set; }
		/// <summary>
		/// Brake fail Time parameter instance
		/// </summary>
		public ISafetyParameter BrakeFailTimeParameter { get; private set; }
		/// <summary>
		/// Zero speed Threshold for sbc parameter instance
		/// </summary>
		public ISafetyParameter ZeroSpeedThresholdParameter { get; private set; }
		/// <summary>
		/// Speed control tolerance for sbc parameter instance
		/// </summary>
		public ISafetyParameter SpeedControlToleranceParameter { get; private set; }
		/// <summary>
		/// Contactor response time SBC parameter instance
		/// </summary>
		public ISafetyParameter ContactorResponseTimeParameter { get; private set; }
		/// <summary>
		/// Generate MSF Alarm parameter instance
		/// </summary>
		public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

		/// <summary>
		/// Sbc Ready parameter instance
		/// </summary>
		public ISafetyParameter ReadyParameter { get; private set; }
		/// <summary>
		/// Sbc Diagnostic parameter instance
		/// </summary>
		public ISafetyParameter DiagnosticsParameter { get; private set; }
		/// <summary>
		/// Sbc Error instance
		/// </summary>
		public ISafetyParameter ErrorParameter { get; private set; }

		/// <summary>
		/// Sbc active parameter instance
		/// </summary>
		public ISafetyParameter ActivateParameter { get; private set; }
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the FunctionSbc class.
		/// </summary>
		/// <param name="functionTemplate">Function
		/// Template associated with the SBC function.</param>
		/// <param name="functionNumber">Number of the function instance.</param>
		public FunctionSbc(FunctionTemplate functionTemplate, int functionNumber)
			: base(functionTemplate, functionNumber)
		{

		}
		#endregion Constructor

		#region Method
		internal override void Initialise(SetupMainViewModel mainViewModel)
		{
			// The base initialisation runs first so that the main view model reference used by
			// validation is set before any parameter is generated.
			base.Initialise(mainViewModel);

			this.BrakeReleaseParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeReleaseCommand, this, true);
			this.BrakeConfirmParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeConfirm, this, true);
			this.BrakeUnlockParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeUnlock, this, true);
			this.ContactorConfirmParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SContactorConfirm, this, true);
			this.ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SReset, this, true);

			this.BrakeDemandParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeDemand, this, true);
			this.BrakeStoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeStopped, this, true);
			this.BrakeHealthyParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeHealthy, this, true);
			this.BrakeLockedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeLocked, this, true);
			this.BrakeCoolingDownParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeCoolingDown, this, true);
			this.BrakeStoppingTimeParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeStoppingTime, this, true);
			this.BrakeModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SBrakeMode, this, null, true);
			this.BrakeCoolingTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeCoolingTime, this, true);
			this.BrakeResponseTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeResponseTime, this, true);
			this.BrakeFailTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeFailTime, this, true);
			this.ZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroSpeedThreshold, this, true);
			this.ContactorResponseTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SContactorResponseTime, this, true);
			this.SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);

			this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
			this.ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SError, this, true);
			this.DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, true);
			this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

			this.GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, true);
			// Boolean mnemonics are applied only when the factory returned a parameter, because
			// the template may not define the MSF alarm parameter for this function.
			if (this.IsAlarmVisible)
			{
				this.GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
			}

			// Event subscriptions are made only for enabled functions; a disabled function is
			// activated later through Activate, which must not run twice without a Release in
			// between or the handlers are attached twice.
			if (this.IsEnabled)
			{
				this.Activate(mainViewModel);
			}
		}

		/// <summary>
		/// Hooks the reset source and MSF alarm changes so that other active functions are
		/// revalidated, then lets the base class activate; the subscriptions are undone by Release
		/// or Dispose.
		/// </summary>
		internal override void Activate(SetupMainViewModel mainViewModel)
		{
			// Subscribe to reset source parameter changes
			ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
			// The MSF alarm parameter may be absent, so its handler is attached only when it
			// exists, matching the guarded detach in Release and Dispose.
			if (IsAlarmVisible)
			{
                GenerateMsfAlarmsParameter.ParameterValueChanged += this.GenerateMsfAlarmsParameter_ValueChanged;
			}

			base.Activate(mainViewModel);
		}

		/// <summary>
		/// Detaches exactly the handlers attached in Activate; removing a handler that was never
		/// added is harmless, so this also holds for a function that was never activated.
		/// </summary>
		internal override void Release()
		{
			ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
			if (IsAlarmVisible)
			{
                GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
			}

			base.Release();
		}


		/// <summary>
		/// Repeats the detach done by Release, so disposing after a release leaves no handler
		/// attached and does not fail.
		/// </summary>
		public override void Dispose()
		{
			ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
			if (IsAlarmVisible)
			{
                GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
			}
			base.Dispose();
		}
		#endregion Method

		#region Properties
		#region Validation
		/// <summary>
		/// Check that all of the attributes of the function are valid.
		/// Attributes refer to values that cannot be assigned to inputs/outputs.
		/// </summary>
		/// <returns>True, if all of the parameters are valid; otherwise, false.</returns>
		protected override bool AttributeValidation()
		{
			bool result = true;
			// The reset source sentinel and the system reset sentinel are compared as exact PValue
			// literals, so both sides must keep matching the values the parameter definitions
			// store; a change of scale or type on either side silently stops the warning.
			if (this.ResetSourceParameter.Value == (PValue)0.002m)
			{
				// The system setup or its reset selector may not exist yet, so the check is
				// skipped rather than failing; in that case only the MSF alarm chain decides the
				// result.
				if (_mainViewModel?.SystemSetup?.SystemResetSelectorParameter != null)
				{
					if (_mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
					{
						// The warning is raised only when both the function reset and the system
						// reset are disabled together; either one alone passes.
						this.AddWarning(SR.WarningMessage_DisabledSystemResetIsFunctionReset);
						result = false;
					}

				}
			}

			// The alarm chain check runs even when the reset check has already failed, so its own
			// warnings are still collected; the &= keeps any earlier false.
			result &= this.CheckChainForGenerateMsfAlarms(this.GenerateMsfAlarmsParameter);
			return result;
		}
		#endregion Validation

		#region Diagnostics
		/// <summary>
		/// Gets the activation parameter, used to display Diagnostic and Health messages
		/// </summary>
		protected override ISafetyParameter[] ActivateParameters
		{
			get
			{
				// Only the activate parameter drives the diagnostic and health messages for this
				// function.
				return new ISafetyParameter[] { this.ActivateParameter };
			}
		}
		#endregion Diagnostics

		#region InputSelectorParameters
		/// <summary>
		/// Gets an array of all of the input selector parameters.
		/// </summary>
		public override InputSelectorParameter[] InputSelectorParameters
		{
			get
			{
				return new InputSelectorParameter[]
				{
					this.BrakeReleaseParameter,
					this.BrakeConfirmParameter,
					this.BrakeUnlockParameter,
					this.ContactorConfirmParameter,
					this.ResetSourceParameter,
				};
			}
		}
		#endregion InputSelectorParameters

		#region OutputSelectorParameters
		/// <summary>
		/// Gets an array of all of the output selector parameters.
		/// </summary>
		public override OutputSelectorParameter[] OutputSelectorParameters
		{
			get
			{
				return new OutputSelectorParameter[]
				{
					this.BrakeDemandParameter,
					this.BrakeStoppedParameter,
					this.BrakeHealthyParameter,
					this.BrakeLockedParameter,
					this.BrakeCoolingDownParameter,
					this.BrakeStoppingTimeParameter,
				};
			}
		}

		/// <summary>
		/// Gets an array of all of the output parameters, requiring validation upon primary validation.
		/// </summary>
		protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
		{
			get
			{
				// Of the outputs, only the brake demand output is validated during primary
				// validation; the status outputs are checked with the rest.
				return new OutputSelectorParameter[]
				{
					this.BrakeDemandParameter,
				};
			}
		}
		#endregion OutputSelectorParameters

		#region AttributeParameters
		/// <summary>
		/// Gets an array of all of the attribute parameters.
		/// </summary>
		protected override ISafetyParameter[] AttributeParameters
		{
			get
			{
				return new ISafetyParameter[]
				{
					this.BrakeModeParameter,
					this.BrakeCoolingTimeParameter,
					this.BrakeResponseTimeParameter,
					this.BrakeFailTimeParameter,
					this.ZeroSpeedThresholdParameter,
					this.SpeedControlToleranceParameter,
					this.ContactorResponseTimeParameter,
					this.GenerateMsfAlarmsParameter,
				};
			}
		}
		#endregion AttributeParameters

		#region MiscellaneousParameters
		/// <summary>
		/// Gets an array of all of the miscellaneous parameters.
		/// </summary>
		protected override ISafetyParameter[] MiscellaneousParameters
		{
			get
			{
				return new ISafetyParameter[]
				{
					this.ErrorParameter,
					this.DiagnosticsParameter,
					this.ReadyParameter,
				};
			}
		}

		/// <summary>
		/// Gets an array of all of the monitoring parameters.
		/// </summary>

		protected override ISafetyParameter[] DiagnosticsParameters
		{
			get
			{
				// The ready parameter is left out of the monitored list, although it appears among
				// the miscellaneous parameters.
				return new ISafetyParameter[]
				{
					this.BrakeReleaseParameter,
					this.BrakeConfirmParameter,
					this.BrakeUnlockParameter,
					this.ContactorConfirmParameter,
					this.ResetSourceParameter,

					this.BrakeDemandParameter,
					this.BrakeStoppedParameter,
					this.BrakeHealthyParameter,
					this.BrakeLockedParameter,
					this.BrakeCoolingDownParameter,
					this.BrakeStoppingTimeParameter,
					this.BrakeModeParameter,
					this.BrakeCoolingTimeParameter,
					this.BrakeResponseTimeParameter,
					this.BrakeFailTimeParameter,
					this.ZeroSpeedThresholdParameter,
					this.SpeedControlToleranceParameter,
					this.ContactorResponseTimeParameter,
					this.GenerateMsfAlarmsParameter,

					this.ErrorParameter,
					this.DiagnosticsParameter,
				};
			}
		}
		#endregion MiscellaneousParameters

		#region IsAlarmVisible
		/// <summary>
		/// Gets a value of weather the Generate Msf Alarm property is visible.
		/// </summary>
		public bool IsAlarmVisible
		{
			get
			{
				// Visibility follows only whether the template supplied the MSF alarm parameter,
				// not its value.
				return GenerateMsfAlarmsParameter != null;
			}
		}
		#endregion IsAlarmVisible

		#region IsAlarmEnabled
		/// <summary>
		/// Gets a value of weather the Generate Msf Alarms check box is checked or not.
		/// </summary>
		public bool IsAlarmEnabled
		{
			get
			{
				if (IsAlarmVisible)
				{
					// Reads the current check box state; returns false whenever the parameter is
					// absent.
					return GenerateMsfAlarmsParameter.Value.AsBool;
				}
				return false;
			}
		}
		#endregion IsAlarmEnabled

		#endregion Properties


		#region PropertyEventHandler
		private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
		{
			// A change of reset source can alter the combined reset warning, so all active
			// functions are checked again rather than this one alone.
			this.ValidateActiveFunctions();
		}
		void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
		{
			// The check box state is published first so that bound views update before
			// revalidation adds or removes warnings.
			this.RaisePropertyChanged(() => this.IsAlarmEnabled);
			this.ValidateActiveFunctions();
		}
		#endregion
	}
}
