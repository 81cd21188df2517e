/*
 * Represents one thermistor input on an elevator drive, where a single input-select parameter
 * chooses which input is active. Enabling writes this entry's input value to input select, while
 * disabling writes nothing. Any Value change on input select raises IsEnabled, so every entry
 * sharing that parameter updates.
 */
using System.ComponentModel;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.ThermistorConfiguration.Models
{
	public class ThermistorInterfaceElevatorModel : BindableBase, IThermistorInterfaceModel, INotifyPropertyChanged
	{
		private readonly ElevatorThermistorInput _inputSelectValue;

		public string Name { get; }

		public ThermistorInterfaceType Type { get; }

		/// <summary>
		/// The None entry is never enabled; any other entry is enabled when input select currently
		/// holds that entry's value.
		/// </summary>
		public bool IsEnabled => _inputSelectValue == ElevatorThermistorInput.None ? false : ((int)_inputSelectValue == InputSelect.Value.AsInt);

		private IParameter InputSelect { get; }

		public IParameter FaultDetection => null;

		public IParameter ThermistorType { get; }

		public IParameter TripThreshold { get; }

		public IParameter ResetThreshold { get; }

		public ThermistorInterfaceElevatorModel(string name, ThermistorInterfaceType type, IParameter inputSelect, ElevatorThermistorInput inputSelectValue, IParameter thermistorType, IParameter tripThreshold, IParameter resetThreshold)
		{
			Name = name;
			Type = type;
			_inputSelectValue = inputSelectValue;
			InputSelect = inputSelect;
			ThermistorType = thermistorType;
			TripThreshold = tripThreshold;
			ResetThreshold = resetThreshold;
			// The constructor dereferences inputSelect, so it must not be null.
			InputSelect.PropertyChanged += InputSelect_PropertyChanged;
		}

		private void InputSelect_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				RaisePropertyChanged("IsEnabled");
			}
		}

		public void Enable()
		{
			InputSelect?.SetValue((decimal)_inputSelectValue);
		}

		public void Disable()
		{
		}
	}
}
