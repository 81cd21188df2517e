using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.DeviceSupport;
using System.ComponentModel;

namespace FenveZa.FeedbackSetup.Models
{
	/// <summary>
	/// Maps the RFC feedback mode parameter onto a single Sensorless flag, choosing between the two
	/// value pairs according to the parameter's default.
	/// </summary>
	public class RfcFeedbackModeConfigurationModel
		: ParametersModelBase, IEncoderConfigurationModel
	{
		public IParameter RfcFeedbackModeParameter
		{
			get => Get<IParameter>();
			set => Set(value);
		}

		public IParameter SensorlessModeFilterParameter
		{
			get => Get<IParameter>();
			set => Set(value);
		}

		// Feedback and Sensorless options for parameters which have a 'minimise time' option available when keypad opening motor
		private readonly List<int> _feedbackSelection = new List<int> { 0, 2 };
		/// <summary>
		/// Selection values come in pairs at matching positions: First() is the option with the
		/// 'minimise time' choice, and Last() is the 'maximise settings time' choice.
		/// </summary>
		private readonly List<int> _sensorlessSelection = new List<int> { 1, 3 };

		// Reduced feedback/sensorless options for parameters which don't have a 'minimise time' option available when keypad opening motor. This list should only contain 2 and 3, which are
		// the indexes of the 'maximise settings time' options for Feedback (2) and (3) Sensorless.
		private readonly List<int> _noMaxSelection = new List<int> {2, 3};
		/// <summary>
		/// Set when the parameter's default is 2 or 3, which means that drive offers only the
		/// 'maximise settings time' options.
		/// </summary>
		private bool _noMaxPreference;
		
		public bool Sensorless
		{
			// A missing parameter reads as sensorless.
			get => RfcFeedbackModeParameter == null || _sensorlessSelection.Contains(RfcFeedbackModeParameter.Value.AsInt);
			set
			{
				if (_noMaxPreference)
				{
					// Writes 3 for sensorless and 2 for feedback.
					RfcFeedbackModeParameter?.SetValue(value ? _sensorlessSelection.Last() : _feedbackSelection.Last());
				}
				else
				{
					// Writes 1 for sensorless and 0 for feedback.
					RfcFeedbackModeParameter?.SetValue(value ? _sensorlessSelection.First() : _feedbackSelection.First());
				}
			}
		}


		protected override void ParameterSourceChanged(IDeviceParameterAccessor newValue)
		{
			// Clear existing parameters from collection
			Parameters.Clear();

			// Fetch updated parameters from ParameterSource
			var feedbackModeParameter = ParameterSource?.Parameter("RfcFbckMode");
			if (feedbackModeParameter != null && feedbackModeParameter.Visible)
			{
				Parameters.Add(RfcFeedbackModeParameter = feedbackModeParameter);
				// The default value decides which option pair Sensorless writes for as long as
				// this parameter is in use.
				_noMaxPreference = _noMaxSelection.Contains(feedbackModeParameter.Default.AsInt);
			}

			var sensorlessFilterParameter = ParameterSource?.Parameter("SensorlessModeFilter");
			if (sensorlessFilterParameter != null && sensorlessFilterParameter.Visible)
			{
				Parameters.Add(SensorlessModeFilterParameter = sensorlessFilterParameter);
			}

			if (RfcFeedbackModeParameter != null)
			{
				// Subscribes without first unsubscribing, so a repeated source change adds another
				// handler to the same parameter.
				RfcFeedbackModeParameter.PropertyChanged += OnRfcFeedbackModeParameterPropertyChanged;
			}

		}

		private void OnRfcFeedbackModeParameterPropertyChanged(object sender, PropertyChangedEventArgs eventInfo)
		{
			if (eventInfo.PropertyName == nameof(IParameter.Value))
			{
				RaisePropertyChanged(nameof(Sensorless));
			}
		}


		public EncoderType EncoderType { get; set; }
		public int InterfaceNumber { get; }
		public bool IsLinear { get; set; }
		public bool IsSiEncoder { get; }
		public int SlotNumber { get; }

		public void UndoChangesToParameters()
		{
			throw new NotSupportedException();
		}
	}
}
