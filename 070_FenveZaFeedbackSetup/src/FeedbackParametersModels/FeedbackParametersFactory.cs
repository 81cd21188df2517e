using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.FeedbackSetup.ViewModels;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Feedback.Custom;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.FeedbackSetup.FeedbackParametersModels
{
	/// <summary>
	/// Model base class that represents a set of feedback parameters
	/// </summary>
	public abstract class FeedbackParametersModel
		: BindableBase
	{
	
		/// <summary>
		/// Encoder type this parameter set describes.
		/// </summary>
		public abstract EncoderType EncoderType { get; }
		public abstract IEncoderMotorFeedback GetNewEncoderFromParameterValues(string manufacturer, string model);

		protected IList<ParameterAssociation> ParameterAssociations
		{
			get => Get<IList<ParameterAssociation>>();
			set => Set(value);
		}

		/// <summary>
		/// Copies values from an existing feedback record into the associated parameters; does
		/// nothing if either side is null.
		/// </summary>
		public void SetParameterValuesFromFeedback(IEncoderMotorFeedback feedback)
		{
			if (ParameterAssociations == null)
			{
				return;
			}

			if (feedback == null)
			{
				return;
			}

			// Fill our parameters with some actually useful information from the feedback
			foreach (var paramAssociation in ParameterAssociations)
			{
				paramAssociation.SetParameterValueFromObject(feedback);
			}
		}


	}

	/// <summary>
	/// Used to create and configure <see cref="FeedbackParametersModel"/> classes
	/// </summary>
	public static class FeedbackParametersFactory
	{
		/// <summary>
		/// Encoder type values from 0 to 23 inclusive are accepted; any other value throws.
		/// </summary>
		private const int HighestEncoderTypeValue = 23;

		/// <summary>
		/// Returns a new feedback parameter set model based on the provided feedback type
		/// </summary>
		public static FeedbackParametersModel GetFeedbackParametersModel(PositionInterfaceViewModel interfaceViewModel)
		{
			switch (interfaceViewModel.FeedbackType)
			{
				// Every encoder type in range uses the same parameter set class.
				case EncoderType feedbackType when (int)feedbackType >= 0 && (int)feedbackType <= HighestEncoderTypeValue:
					return new EncoderFeedbackParameters(interfaceViewModel);
				default:
					throw new ArgumentOutOfRangeException("FeedbackType", interfaceViewModel.FeedbackType, null);
			}
		}
	}

	/// <summary>
	/// A set of parameters that represent all of the configuration options for an encoder (excluding communications)
	/// </summary>
	public class EncoderFeedbackParameters
		: FeedbackParametersModel
	{
		private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();
		public override EncoderType EncoderType { get; }

		private readonly bool _isLinear;

		public EncoderFeedbackParameters(PositionInterfaceViewModel interfaceViewModel)
		{
			_isLinear = interfaceViewModel.IsLinear;
			EncoderType = interfaceViewModel.FeedbackType;
			// Create a dictionary of <parameter model reference names><parameter names> so we can find the correct parameters to use from interfaceViewModel
			var AssociatedParameters = new Dictionary<string, string>
			{
				{"SupplyVoltageIndex", interfaceViewModel.EncoderBasicConfigurationVm.Model.SupplyVoltageParameter?.Name},
				{"AutoConfiguration", interfaceViewModel.EncoderBasicConfigurationVm.Model.AutoConfigSelectParameter?.Name},
				{"RotaryTurnBits", interfaceViewModel.EncoderBasicConfigurationVm.Model.RotaryTurnsBitsParameter?.Name},
				{"LinesPerRevolution", interfaceViewModel.EncoderBasicConfigurationVm.Model.RotaryLinesPerRevParameter?.Name},
				{"LinearCommsPitch", interfaceViewModel.EncoderBasicConfigurationVm.Model.LinearCommsPitchParameter?.Name},
				{"LinearLinePitch", interfaceViewModel.EncoderBasicConfigurationVm.Model.LinearLinePitchParameter?.Name},
				{"LinearCommsAndLinePitchUnits", interfaceViewModel.EncoderBasicConfigurationVm.Model.LinearCommsAndLinePitchUnitsParameter?.Name},
				{"CommsBits", interfaceViewModel.EncoderBasicConfigurationVm.Model.CommsBitsParameter?.Name},
				{"CommsBaudRateIndex", interfaceViewModel.EncoderBasicConfigurationVm.Model.CommsBaudRateParameter?.Name},
				{"TerminationSelect", interfaceViewModel.EncoderBasicConfigurationVm.Model.TerminationSelectParameter?.Name},
				{"ResolverPoles", interfaceViewModel.EncoderBasicConfigurationVm.Model.ResolverPolesParameter?.Name},
				{"ResolverExcitationIndex", interfaceViewModel.EncoderBasicConfigurationVm.Model.ResolverExcitationParameter?.Name},
				{"ErrorDetectionLevel", interfaceViewModel.EncoderErrorDetectionConfigurationVm.Model.ErrorDetectionLevelParameter?.Name},
				{"AdditionalPowerUpDelay", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.AdditionalPowerUpDelayParameter?.Name},
				{"FeedbackFilter", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.FeedbackFilterParameter?.Name},
				{"NormalisationTurns", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.NormalisationTurnsParameter?.Name },
				{"FeedbackReverse", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.FeedbackReverseParameter?.Name },
				{"CalculationTime", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.CalculationTimeParameter?.Name },
				{"AdditionalConfiguration", interfaceViewModel.EncoderAdvancedConfigurationVm.Model.AdditionalConfigurationParameter?.Name }
			};

			// Concatenate all the collections of parameters we can get from interfaceViewModel into one list
			var allEncoderConfigurationParameters =
				interfaceViewModel.EncoderBasicConfigurationVm.Model.Parameters.Union(interfaceViewModel.EncoderErrorDetectionConfigurationVm.Model.Parameters)
					.Union(interfaceViewModel.EncoderAdvancedConfigurationVm.Model.Parameters);

			// Create a dictionary of the parameters in the AssociatedParameters list, keyed against the references(s) we need to give ot them so they work to the level of feedback we want to configure
			ParameterAssociations = new List<ParameterAssociation>();
			// Only parameters in the name map that currently pass validation are associated, so
			// invalid or hidden parameters are neither read nor written.
			foreach (var parameter in allEncoderConfigurationParameters.OfType<ParameterViewModelBase>())
			{
				// Parameters with a null name are skipped; a null name from the map would
				// otherwise match them.
				if (parameter.Name != null && AssociatedParameters.ContainsValue(parameter.Name) && parameter.CheckParameterState(null) == UiValidStatus.Valid)
				{
					// The lookup is by value, so if two references map to the same parameter name,
					// only the first reference is used.
					var parameterReference = AssociatedParameters.FirstOrDefault(x => x.Value == parameter.Name).Key;
					ParameterAssociations.Add(new ParameterAssociation(parameter, parameterReference, null, null));
				}
			}
		}

		public override IEncoderMotorFeedback GetNewEncoderFromParameterValues(string manufacturerName, string modelName)
		{
			// Builds a custom feedback device record populated from the current parameter values.
			var deviceBuilder = new MechanicalDeviceBuilder(MechanicalDeviceType.PositionFeedback, true);
			deviceBuilder.Manufacturer = manufacturerName;
			// An empty model name falls back to the encoder type name.
			deviceBuilder.Model = string.IsNullOrEmpty(modelName) ? EncoderType.ToString() : modelName;
			IEncoderCustomMotorFeedback mechanicalDevice = null;

			try
			{
				// try-catch to prevent anything from breaking in this place
				// causing the entire application to crash if something bad happens
				mechanicalDevice = (IEncoderCustomMotorFeedback) deviceBuilder.Build();
			}
			catch(Exception ex) { Log.Warn(ex, "Database builder exception"); mechanicalDevice = null;}


			// A failed build returns null instead of throwing, so callers must handle a null
			// result.
			if (mechanicalDevice != null)
			{
				// Type and linearity come from the interface at construction time, not from
				// parameter values.
				mechanicalDevice.EncoderType = EncoderType;
				mechanicalDevice.IsLinear = _isLinear;

				// Fill our parameters with some actually useful information
				foreach (var paramAssociation in ParameterAssociations)
				{
					paramAssociation.SetObjectPropertyFromParameter(mechanicalDevice);
				}
			}

			return mechanicalDevice;
		}
	}
}
