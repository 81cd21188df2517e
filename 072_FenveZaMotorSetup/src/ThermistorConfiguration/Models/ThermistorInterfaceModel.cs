/*
 * Represents one standard thermistor input whose on/off state is its fault-detection parameter:
 * the input is enabled whenever that value differs from the disabled value given at construction.
 * Disabling writes the disabled value, while enabling writes nothing. When the thermistor type
 * selects temperature mode, the trip and reset properties switch from the threshold parameters to
 * the temperature ones.
 */
using System.ComponentModel;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.ThermistorConfiguration.Models
{
	public class ThermistorInterfaceModel : BindableBase, IThermistorInterfaceModel, INotifyPropertyChanged
	{
		private readonly int _disabledValue;

		public string Name { get; }

		public ThermistorInterfaceType Type { get; }

		public bool IsEnabled
		{
			get
			{
				IParameter faultDetection = FaultDetection;
				int? faultDetectionValue = faultDetection?.Value.AsInt;
				// A missing fault-detection parameter gives null, which never equals the disabled
				// value, so the input counts as enabled; e.g. with disabled value 0, a fault
				// detection of 2 also counts as enabled.
				return faultDetectionValue != _disabledValue;
			}
		}

		public IParameter FaultDetection { get; }

		public IParameter ThermistorType { get; }

		public IParameter TripThreshold
		{
			get
			{
				if (!IsTemperature)
				{
					return TripThresholdParameter;
				}
				return TripTemperatureParameter;
			}
		}

		public IParameter ResetThreshold
		{
			get
			{
				if (!IsTemperature)
				{
					return ResetThresholdParameter;
				}
				return ResetTemperatureParameter;
			}
		}

		private IParameter TripThresholdParameter { get; }

		private IParameter ResetThresholdParameter { get; }

		private IParameter TripTemperatureParameter { get; }

		private IParameter ResetTemperatureParameter { get; }

		public bool IsTemperature
		{
			get
			{
				bool result = false;
				// Temperature mode needs type value 5 and both temperature parameters, so inputs
				// built without them, such as the analogue inputs and digital 5, never switch.
				if (ThermistorType != null && TripTemperatureParameter != null && ResetTemperatureParameter != null && ThermistorType.Value.AsInt == 5)
				{
					result = true;
				}
				return result;
			}
		}

		public ThermistorInterfaceModel(string name, ThermistorInterfaceType type, int disabledValue, IParameter faultDetection, IParameter thermistorType, IParameter tripThreshold, IParameter resetThreshold, IParameter tripTemperature, IParameter resetTemperature)
		{
			Name = name;
			Type = type;
			_disabledValue = disabledValue;
			FaultDetection = faultDetection;
			ThermistorType = thermistorType;
			TripThresholdParameter = tripThreshold;
			ResetThresholdParameter = resetThreshold;
			TripTemperatureParameter = tripTemperature;
			ResetTemperatureParameter = resetTemperature;
			if (FaultDetection != null)
			{
				FaultDetection.PropertyChanged += FaultDetection_PropertyChanged;
			}
		}

		private void FaultDetection_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				// FaultDetection is raised as well so the configuration model can auto-select this
				// input.
				RaisePropertyChanged("IsEnabled");
				RaisePropertyChanged("FaultDetection");
			}
		}

		public void Enable()
		{
		}

		public void Disable()
		{
			FaultDetection?.SetValue(_disabledValue);
		}
	}
}
