/*
 * Builds the four scope channels of the safety setup, each a source selector paired with a
 * divisor, and keeps the list of sources the selectors offer in step with the rest of the setup.
 * Initialise creates the parameters through the main view model's factory and subscribes to
 * encoder-type, active-function and input/output connection changes. Each of those events rebuilds
 * the source list from read-only parameters of non-input functions, used encoder channels and
 * connected boundary inputs and outputs, then revalidates. A change to any selector or divisor
 * value also revalidates, and Validate fills WarningMessages from selector warnings and from
 * divisors without a mnemonic caption. Dispose detaches every handler that Initialise attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
	public class ScopeViewModel : SetupViewModelBase
	{
		private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// One selector per scope channel, index 0 for Scope1 through index 3 for Scope4; null
		/// until Initialise runs.
		/// </summary>
		public ScopeSelectorParameter[] ScopeSelectorParameters { get; private set; }

		public ISafetyParameter[] ScopeDivisorParameters { get; private set; }

		public override void Dispose()
		{
			Logger.Debug("Disposing");

			// Handlers are removed before base.Dispose, because the base clears _mainViewModel and
			// the encoder and function subscriptions could no longer be reached afterwards.
			if (_mainViewModel?.EncoderSetup != null)
			{
				_mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderSetup_EncoderTypeChanged;
			}

			if (_mainViewModel?.FunctionsSetup?.ActiveFunctions != null)
			{
				_mainViewModel.FunctionsSetup.ActiveFunctions.CollectionChanged -= OnActiveFunctions_CollectionChanged;
			}

			if (InputOutputManager != null)
			{
				InputOutputManager.ConnectionsChanged -= OnInputOutputManager_ConnectionsChanged;
			}

			if (ScopeSelectorParameters != null)
			{
				foreach (ScopeSelectorParameter parameter in ScopeSelectorParameters)
				{
					parameter.ParameterValueChanged -= OnScopeSelector_ParameterValueChanged;
				}
			}

			if (ScopeDivisorParameters != null)
			{
				foreach (ISafetyParameter parameter in ScopeDivisorParameters)
				{
					parameter.ParameterValueChanged -= OnDivisorParameter_ParameterValueChanged;
				}
			}

			base.Dispose();
		}

		internal override void Initialise(SetupMainViewModel mainViewModel)
		{
			Logger.Info("Initialising scope setup");

			base.Initialise(mainViewModel);

			List<ScopeSelectorParameter> scopeSelectors = new List<ScopeSelectorParameter>();
			List<ISafetyParameter> scopeDivisors = new List<ISafetyParameter>();
			for (int i = 1; i <= 4; i++)
			{
				// Parameter names come from the channel number, e.g. i = 2 gives "Scope2InSource"
				// and "Scope2Divisor".
				ScopeSelectorParameter scopeSelectorParam = mainViewModel.ParameterFactory.GenerateScopeSelectorParameter($"Scope{i}InSource", this, true);
				scopeSelectorParam.ParameterValueChanged += OnScopeSelector_ParameterValueChanged;
				scopeSelectors.Add(scopeSelectorParam);

				ScopeDivisorParameter scopeDivisorParam = mainViewModel.ParameterFactory.GenerateScopeDivisorParameter($"Scope{i}Divisor", this, true);
				scopeDivisorParam.ParameterValueChanged += OnDivisorParameter_ParameterValueChanged;
				scopeDivisors.Add(scopeDivisorParam);
			}

			ScopeSelectorParameters = scopeSelectors.ToArray();
			ScopeDivisorParameters = scopeDivisors.ToArray();

			// Both arrays must be assigned before this call, since it ends in Validate, which
			// iterates them.
			UpdateScopeSourceSelections();

			if (mainViewModel?.FunctionsSetup?.ActiveFunctions != null)
			{
				// Removing before adding keeps a single subscription if Initialise runs more than
				// once.
				mainViewModel.FunctionsSetup.ActiveFunctions.CollectionChanged -= OnActiveFunctions_CollectionChanged;
				mainViewModel.FunctionsSetup.ActiveFunctions.CollectionChanged += OnActiveFunctions_CollectionChanged;
			}

			if (InputOutputManager != null)
			{
				InputOutputManager.ConnectionsChanged -= OnInputOutputManager_ConnectionsChanged;
				InputOutputManager.ConnectionsChanged += OnInputOutputManager_ConnectionsChanged;
			}

			if (mainViewModel?.EncoderSetup != null)
			{
				mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderSetup_EncoderTypeChanged;
				mainViewModel.EncoderSetup.EncoderTypeChanged += OnEncoderSetup_EncoderTypeChanged;
			}
		}

		internal override State.ValidationCode Validate()
		{
			WarningMessages.Clear();
			InformationMessages.Clear();

			foreach (ScopeSelectorParameter param in ScopeSelectorParameters)
			{
				if (!string.IsNullOrEmpty(param.WarningMessage))
				{
					WarningMessages.Add(param.WarningMessage);
				}
			}

			foreach (ISafetyParameter param in ScopeDivisorParameters)
			{
				// A divisor whose value has no mnemonic caption is reported as invalid, with its
				// context caption and raw value.
				if (param.MnemonicCaption == null)
				{
					WarningMessages.Add(string.Format(Strings.SR.WarningMessage_InvalidParameterValue, param.FullContextCaption, param.Value));
				}
			}

			// Any warning from either loop fails the scope setup.
			if (WarningMessages.Any())
			{
				return State.ValidationCode.ScopeSetupFailed;
			}

			return State.ValidationCode.Success;
		}

		private ISafetyParameter[] CreateScopeInputs(SetupMainViewModel mainViewModel)
		{
			IEnumerable<ISafetyParameter> encoderInputs = FindScopeInputsFromEncoders(mainViewModel);
			// Read-only parameters of active functions that are not input functions, with
			// duplicates removed.
			IEnumerable<ISafetyParameter> functionParams = mainViewModel.FunctionsSetup.ActiveFunctions.Where(f => !f.IsInputFunction).SelectMany(f => f.Parameters).Where(p => p != null && !p.Writeable).Distinct();
			IEnumerable<ISafetyParameter> inputParameters = FindScopeInputsFromBoundaryInputs(mainViewModel);
			IEnumerable<ISafetyParameter> outputParameters = FindScopeInputsFromBoundaryOutputs(mainViewModel);

			// Union drops parameters already present and keeps first-seen order: function
			// parameters first, then encoder, boundary input and boundary output parameters.
			return functionParams.Union(encoderInputs).Union(inputParameters).Union(outputParameters).ToArray();
		}

		private IEnumerable<ISafetyParameter> FindScopeInputsFromEncoders(SetupMainViewModel mainViewModel)
		{
			List<ISafetyParameter> scopeInputs = new List<ISafetyParameter>();

			if (mainViewModel.EncoderSetup.IsAnyChannelActive)
			{
				// Only visible, read-only parameters in menu 3 are considered, and only when at
				// least one encoder channel is active.
				IEnumerable<FenveZa.Parameters.IParameter> encParams = mainViewModel.SafetyOption.Parameters.Where(p => p.MenuNumber == 3 && !p.Writeable && p.Visible);

				foreach (FenveZa.Parameters.IParameter encParam in encParams)
				{
					// Filter out encoder parameters from channels that are not being used.

					bool channelUsed;
					// The parameter number decides the channel: 15 is always kept, 45 only if
					// channel 1 has a source selected, 150 only if channel 2 does, and 250 is
					// logged and skipped.
					if (encParam.Number < 20)
					{
						// Non channel specific parameters
						channelUsed = true;
					}
					else if (encParam.Number < 100)
					{
						// Channel1 parameter
						channelUsed = mainViewModel.EncoderSetup.EncoderChannel1.IsSourceSelected;
					}
					else if (encParam.Number < 200)
					{
						// Channel2 parameter
						channelUsed = mainViewModel.EncoderSetup.EncoderChannel2.IsSourceSelected;
					}
					else
					{
						Logger.Warn("Unexpected encoder parameter " + encParam.Identifier);
						channelUsed = false;
					}

					if (channelUsed)
					{
						// Each kept parameter is generated again by name through the factory, so
						// the selectors receive it as an ISafetyParameter.
						ISafetyParameter scopeInputParam = mainViewModel.ParameterFactory.GenerateSafetyParameter(encParam.Name, "Encoder", true);

						scopeInputs.Add(scopeInputParam);
					}
				}
			}

			return scopeInputs;
		}

		private IEnumerable<ISafetyParameter> FindScopeInputsFromBoundaryInputs(SetupMainViewModel mainViewModel)
		{
			// A boundary input contributes only when its output parameter has at least one safety
			// connection; a missing parameter or connection list gives null, and null > 0 is
			// false, so that input is excluded.
			return mainViewModel.InputsSetup.AllBoundaryInputs.Where(i => i.OutputParameter?.SafetyConnections?.Count() > 0).SelectMany(f => f.Parameters).Where(p => p != null && !p.Writeable).Distinct();
		}

		private IEnumerable<ISafetyParameter> FindScopeInputsFromBoundaryOutputs(SetupMainViewModel mainViewModel)
		{
			return mainViewModel.OutputsSetup.AllBoundaryOutputs.Where(i => i.InputParameter?.SafetyConnections?.Count() > 0).SelectMany(f => f.Parameters).Where(p => p != null && !p.Writeable).Distinct();
		}

		private void OnEncoderSetup_EncoderTypeChanged(object sender, EventArgs e)
		{
			UpdateScopeSourceSelections();
		}

		private void OnActiveFunctions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateScopeSourceSelections();
		}

		private void OnInputOutputManager_ConnectionsChanged(object sender, EventArgs e)
		{
			UpdateScopeSourceSelections();
		}

		private void UpdateScopeSourceSelections()
		{
			ISafetyParameter[] inputs = null;

			try
			{
				// If building the list throws, inputs stays null and the selectors keep their
				// previous choices, but Validate still runs below.
				inputs = CreateScopeInputs(_mainViewModel);
			}
			catch
			{
				// Suppress any errors generated mid-update
			}

			if (inputs != null)
			{
				Logger.Debug($"Updating scope selectors with {inputs.Length} sources.");

				foreach (ScopeSelectorParameter scopeSelector in ScopeSelectorParameters)
				{
					scopeSelector.UpdateSelections(inputs);
				}
			}

			Validate();
		}

		private void OnScopeSelector_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
		{
			Validate();
		}

		private void OnDivisorParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
		{
			Validate();
		}
	}
}
