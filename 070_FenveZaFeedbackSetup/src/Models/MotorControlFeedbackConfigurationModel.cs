/*
 * Exposes a device's motor-control feedback parameter. Each time the parameter source changes, the
 * Parameters list is emptied and then refilled with that parameter only if the source supplies it
 * and it is visible. Otherwise the list stays empty and MotorControlFeedbackParameter keeps
 * whatever value it held before.
 */
using System;
using System.Linq;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.DeviceSupport;

namespace FenveZa.FeedbackSetup.Models
{
	public class MotorControlFeedbackConfigurationModel
		: ParametersModelBase, IEncoderConfigurationModel
	{
		public IParameter MotorControlFeedbackParameter
		{
			get => Get<IParameter>();
			set => Set(value);
		}


		protected override void ParameterSourceChanged(IDeviceParameterAccessor newValue)
		{
			// Clear existing parameters from collection
			Parameters.Clear();

			// Fetch updated parameters from ParameterSource
			var feedbackModeParameter = ParameterSource?.Parameter("MotorControlFbck");
			if (feedbackModeParameter != null && feedbackModeParameter.Visible)
			{
				Parameters.Add(MotorControlFeedbackParameter = feedbackModeParameter);
			}
		}


		public EncoderType EncoderType { get; set; }
		public int InterfaceNumber { get; }
		public bool IsLinear { get; set; }
		public bool IsSiEncoder { get; }
		public int SlotNumber { get; }

		public void UndoChangesToParameters()
		{
			// Undo is not supported here, and any call throws.
			throw new NotSupportedException();
		}
	}
}
