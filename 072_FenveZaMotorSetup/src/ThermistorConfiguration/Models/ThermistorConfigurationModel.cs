/*
 * Builds the list of thermistor inputs a drive offers and keeps one of them selected as the active
 * input. When the parameter source changes, the whole list is rebuilt: a None entry on elevator
 * drives, four P1 inputs, three analogue inputs and digital input 5. Each input is kept only if
 * its parameters exist and its thermistor type reads with a good status. Selecting an interface
 * disables the previous one, enables the new one and moves change subscriptions to it, and an
 * interface whose fault detection turns on becomes selected automatically. Changing the selected
 * thermistor type writes default trip and reset thresholds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FenveZa.MotorSetup.ThermistorConfiguration.Assets;
using FenveZa.DeviceSelectionControls.Extensions;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.MotorSetup.ThermistorConfiguration.Models
{
	public class ThermistorConfigurationModel : ParametersModelBase, IThermistorConfigurationModel, IParametersModel, INotifyPropertyChanged
	{
		/// <summary>
		/// Set while the list is rebuilt so that choosing the initial selection writes no Enable,
		/// Disable or input-select values to the device.
		/// </summary>
		private bool _isUpdatingInterfaces;

		private const int P1FaultDetectionNone = 0;

		private const int AnalogInputModeNone = 6;

		private const int DigitalInputModeNone = 0;

		public IList<IThermistorInterfaceModel> Interfaces { get; } = new List<IThermistorInterfaceModel>();


		/// <summary>
		/// True whenever the parameter source returns the elevator input-select parameter; the
		/// lookup is repeated on each read.
		/// </summary>
		public bool IsElevatorDrive => ElevatorThermistorInputSelect != null;

		public IParameter ElevatorThermistorInputSelect => base.ParameterSource.Parameter("Ex00ThermistorInputSelect");

		public IThermistorInterfaceModel SelectedInterface
		{
			get
			{
				return Get<IThermistorInterfaceModel>("SelectedInterface");
			}
			set
			{
				if (value == SelectedInterface)
				{
					return;
				}
				// Outside a rebuild, leaving an interface writes its disabled state: a standard
				// interface sets its fault detection to the disabled value, while an elevator one
				// does nothing.
				if (!_isUpdatingInterfaces)
				{
					SelectedInterface?.Disable();
				}
				if (SelectedInterface?.FaultDetection != null)
				{
					SelectedInterface.FaultDetection.PropertyChanged -= FaultDetectionParameterOnParameterValueChanged;
				}
				if (SelectedInterface?.ThermistorType != null)
				{
					SelectedInterface.ThermistorType.PropertyChanged -= ThermistorTypeParameterOnParameterValueChanged;
				}
				// Moving from an elevator entry to a standard one writes 0 to the elevator input
				// select, since the elevator Disable writes nothing.
				if (!_isUpdatingInterfaces && SelectedInterface is ThermistorInterfaceElevatorModel && value is ThermistorInterfaceModel)
				{
					ElevatorThermistorInputSelect?.SetValue(0m);
				}
				Set(value, "SelectedInterface");
				// Calls GetValue on each of the new interface's four parameters after the field is
				// set and before Enable runs.
				SelectedInterface?.FaultDetection?.GetValue();
				SelectedInterface?.ThermistorType?.GetValue();
				SelectedInterface?.TripThreshold?.GetValue();
				SelectedInterface?.ResetThreshold?.GetValue();
				if (!_isUpdatingInterfaces)
				{
					SelectedInterface?.Enable();
				}
				if (SelectedInterface?.FaultDetection != null)
				{
					SelectedInterface.FaultDetection.PropertyChanged += FaultDetectionParameterOnParameterValueChanged;
				}
				if (SelectedInterface?.ThermistorType != null)
				{
					SelectedInterface.ThermistorType.PropertyChanged += ThermistorTypeParameterOnParameterValueChanged;
				}
			}
		}

		/// <summary>
		/// 0 when nothing is selected or the selection is an elevator interface, whose
		/// FaultDetection is null.
		/// </summary>
		public long FaultDetectionValue => SelectedInterface?.FaultDetection?.Value.AsLong ?? 0;

		protected override void ParameterSourceChanged(IDeviceParameterAccessor newValue)
		{
			base.ParameterSourceChanged(newValue);
			UpdateParametersFromParameterSource();
		}

		private void UpdateParametersFromParameterSource()
		{
			UpdateAllInterfaces();
		}

		private void UpdateAllInterfaces()
		{
			ElevatorThermistorInputSelect?.GetValue();
			// Parameters and Interfaces are emptied together so that after the rebuild both
			// describe the same set of inputs.
			base.Parameters.Clear();
			Interfaces.Clear();
			if (IsElevatorDrive)
			{
				AddNoneInterface();
			}
			AddP1Interfaces();
			AddAnalogInterfaces();
			AddDigitalInterface5();
			_isUpdatingInterfaces = true;
			// Picks the first interface that reports itself enabled, otherwise the first in the
			// list, or null when the list is empty; e.g. with Drive P1 disabled and Analogue 2
			// enabled, Analogue 2 is selected.
			SelectedInterface = Interfaces.FirstOrDefault((IThermistorInterfaceModel thermistorInterface) => thermistorInterface.IsEnabled) ?? Interfaces.FirstOrDefault();
			_isUpdatingInterfaces = false;
		}

		private void AddNoneInterface()
		{
			ThermistorInterfaceElevatorModel item = new ThermistorInterfaceElevatorModel(ThermistorStrings.None, ThermistorInterfaceType.None, ElevatorThermistorInputSelect, ElevatorThermistorInput.None, null, null, null);
			Interfaces.Add(item);
		}

		private void AddP1Interfaces()
		{
			int p1InputCount = 4;
			// Index 0 is the drive's own P1 input and indices 1 to 3 are the slot inputs, named
			// "Slot 1 P1" to "Slot 3 P1".
			for (int i = 0; i < p1InputCount; i++)
			{
				string name = ((i == 0) ? "Drive P1" : $"Slot {i} P1");
				IParameter faultDetection = base.ParameterSource.Parameter("P1ThermistorFaultDetect", i);
				IParameter thermistorType = base.ParameterSource.Parameter("P1ThermistorType", i);
				IParameter tripThreshold = base.ParameterSource.Parameter("P1ThermistorTripThreshold", i);
				IParameter resetThreshold = base.ParameterSource.Parameter("P1ThermistorResetThreshold", i);
				IParameter tripTemperature = base.ParameterSource.Parameter("P1ThermistorTripTemperature", i);
				IParameter resetTemperature = base.ParameterSource.Parameter("P1ThermistorResetTemperature", i);
				bool isDriveP1 = i == 0;
				// On an elevator drive only the drive's own P1 becomes an elevator entry driven by
				// input select; the slot inputs stay standard.
				if (IsElevatorDrive && isDriveP1)
				{
					ValidateAndAddElevatorInterface(ThermistorInterfaceType.P1, ElevatorThermistorInputSelect, ElevatorThermistorInput.P1, thermistorType, tripThreshold, resetThreshold);
				}
				else
				{
					ValidateAndAddInterface(name, ThermistorInterfaceType.P1, P1FaultDetectionNone, faultDetection, thermistorType, tripThreshold, resetThreshold, tripTemperature, resetTemperature);
				}
			}
		}

		private void AddAnalogInterfaces()
		{
			// The six lookups by menu and index run before the analogue parameters are looked up
			// by name; their results are discarded.
			IncompleteParameterMapWorkaround();
			int analogueInputCount = 3;
			for (int i = 1; i <= analogueInputCount; i++)
			{
				string name = $"Analogue {i}";
				IParameter faultDetection = base.ParameterSource.Parameter($"AnalogueInput{i}Mode");
				IParameter thermistorType = base.ParameterSource.Parameter($"AnalogueInput{i}ThermistorType");
				IParameter tripThreshold = base.ParameterSource.Parameter($"An{i}ThermistorTripThreshold");
				IParameter resetThreshold = base.ParameterSource.Parameter($"An{i}ThermistorResetThreshold");
				// On elevator drives each analogue input that passes validation becomes an
				// elevator entry with the Analog input value and no fault-detection parameter.
				if (IsElevatorDrive)
				{
					ValidateAndAddElevatorInterface(ThermistorInterfaceType.Analog, ElevatorThermistorInputSelect, ElevatorThermistorInput.Analog, thermistorType, tripThreshold, resetThreshold);
					continue;
				}
				// Keeps mode values below 6 or equal to 9 as the allowed choices; e.g. a list of 0
				// to 10 becomes 0 to 5 and 9. The result is null when the mode parameter is
				// missing, and the interface is then skipped.
				IEnumerable<long> restrictedFaultDetectionValues = faultDetection?.MnemonicCaptionList.Select((IEnum mnemonic) => mnemonic.Value).Where((long value) => value < 6 || value == 9);
				ValidateAndAddInterface(name, ThermistorInterfaceType.Analog, AnalogInputModeNone, faultDetection, thermistorType, tripThreshold, resetThreshold, null, null, restrictedFaultDetectionValues);
			}
		}

		private void AddDigitalInterface5()
		{
			IParameter faultDetection = base.ParameterSource.Parameter("Di05Mode");
			IParameter thermistorType = base.ParameterSource.Parameter("ThermistorType");
			IParameter tripThreshold = base.ParameterSource.Parameter("ThermistorTripThreshold");
			IParameter resetThreshold = base.ParameterSource.Parameter("ThermistorResetThreshold");
			// Keeps only mode values above 2 as allowed choices, so the disabled value 0 is not
			// among them.
			IEnumerable<long> restrictedFaultDetectionValues = faultDetection?.MnemonicCaptionList.Select((IEnum mnemonic) => mnemonic.Value).Where((long value) => value > 2);
			ValidateAndAddInterface("Digital 5", ThermistorInterfaceType.Digital, DigitalInputModeNone, faultDetection, thermistorType, tripThreshold, resetThreshold, null, null, restrictedFaultDetectionValues);
		}

		private void IncompleteParameterMapWorkaround()
		{
			base.ParameterSource.Parameter(7, 53);
			base.ParameterSource.Parameter(7, 55);
			base.ParameterSource.Parameter(7, 56);
			base.ParameterSource.Parameter(7, 58);
			base.ParameterSource.Parameter(7, 60);
			base.ParameterSource.Parameter(7, 61);
		}

		private void ValidateAndAddInterface(string name, ThermistorInterfaceType type, int disabledValue, IParameter faultDetection, IParameter thermistorType, IParameter tripThreshold, IParameter resetThreshold, IParameter tripTemperature, IParameter resetTemperature, IEnumerable<long> restrictedFaultDetectionValues = null)
		{
			// An interface is skipped if its name or any of the four core parameters is missing,
			// or if its thermistor type does not read with a good status; the temperature
			// parameters are optional.
			if (string.IsNullOrEmpty(name) || faultDetection == null || thermistorType == null || tripThreshold == null || resetThreshold == null)
			{
				return;
			}
			thermistorType.GetValue();
			if (thermistorType.Value.StatusOk)
			{
				CachedParameterViewModel tripTemperatureViewModel = null;
				if (tripTemperature != null)
				{
					tripTemperatureViewModel = new CachedParameterViewModel(tripTemperature);
				}
				CachedParameterViewModel resetTemperatureViewModel = null;
				if (resetTemperature != null)
				{
					resetTemperatureViewModel = new CachedParameterViewModel(resetTemperature);
				}
				ThermistorInterfaceModel thermistorInterfaceModel = new ThermistorInterfaceModel(name, type, disabledValue, new CachedParameterViewModel(faultDetection, null, restrictedFaultDetectionValues), new CachedParameterViewModel(thermistorType), new CachedParameterViewModel(tripThreshold), new CachedParameterViewModel(resetThreshold), tripTemperatureViewModel, resetTemperatureViewModel);
				// TripThreshold and ResetThreshold are read at this point, so when the type
				// already selects temperature mode the temperature parameters are registered
				// instead of the threshold ones.
				base.Parameters.Add(thermistorInterfaceModel.FaultDetection);
				base.Parameters.Add(thermistorInterfaceModel.ThermistorType);
				base.Parameters.Add(thermistorInterfaceModel.TripThreshold);
				base.Parameters.Add(thermistorInterfaceModel.ResetThreshold);
				Interfaces.Add(thermistorInterfaceModel);
				thermistorInterfaceModel.PropertyChanged += FaultDetectionOnPropertyChanged;
			}
		}

		/// <summary>
		/// When a listed interface's fault detection changes and the interface is now enabled, it
		/// becomes the selection, which disables the previous one. For example, turning on Analogue
		/// 1 while Drive P1 is selected writes 0 to Drive P1's fault detection.
		/// </summary>
		private void FaultDetectionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FaultDetection")
			{
				foreach (IThermistorInterfaceModel @interface in Interfaces)
				{
					if (@interface.Equals(sender) && @interface.IsEnabled)
					{
						SelectedInterface = @interface;
						break;
					}
				}
			}
		}

		private void ValidateAndAddElevatorInterface(ThermistorInterfaceType type, IParameter inputSelect, ElevatorThermistorInput inputSelectValue, IParameter thermistorType, IParameter trip, IParameter reset, IEnumerable<long> restrictedFaultDetectionValues = null)
		{
			// Elevator entries need input select, thermistor type and both thresholds; they have
			// no fault-detection or temperature parameters, so only three parameters are
			// registered.
			if (inputSelect != null && thermistorType != null && trip != null && reset != null)
			{
				thermistorType.GetValue();
				if (thermistorType.Value.StatusOk)
				{
					ThermistorInterfaceElevatorModel item = new ThermistorInterfaceElevatorModel(ElevatorInterfaceNameFromInputSelectParameter(inputSelect, inputSelectValue), type, new CachedParameterViewModel(inputSelect), inputSelectValue, new CachedParameterViewModel(thermistorType), new CachedParameterViewModel(trip), new CachedParameterViewModel(reset));
					base.Parameters.Add(item.ThermistorType);
					base.Parameters.Add(item.TripThreshold);
					base.Parameters.Add(item.ResetThreshold);
					Interfaces.Add(item);
				}
			}
		}

		private static string ElevatorInterfaceNameFromInputSelectParameter(IParameter inputSelectParameter, ElevatorThermistorInput interfaceValue)
		{
			if (inputSelectParameter == null)
			{
				return null;
			}
			// Takes the caption of the input-select option whose value equals the interface's enum
			// value; null when no option matches.
			return inputSelectParameter.MnemonicCaptionList.FirstOrDefault((IEnum mnemonic) => mnemonic.Value == (int)interfaceValue)?.Name;
		}

		private void FaultDetectionParameterOnParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				RaisePropertyChanged("FaultDetectionValue");
			}
		}

		private void ThermistorTypeParameterOnParameterValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				// Defaults are queued on the UI dispatcher rather than written inside the change
				// notification; with no dispatcher, nothing is queued.
				Application.Current.Dispatcher?.BeginInvoke((Action)delegate
				{
					SetDefaultValuesForSelectedThermistorType();
				});
			}
		}

		private void SetDefaultValuesForSelectedThermistorType()
		{
			// Type values 0 and 2 give thresholds 3300/1800, values 1, 3 and 4 give 1223/729, and
			// 5 gives 145/60; any other value leaves both untouched. For a P1 input with
			// temperature parameters, type 5 writes to the temperature parameters because
			// TripThreshold switches to them.
			PValue value = SelectedInterface.ThermistorType.Value;
			bool isType0 = value == 0;
			bool isType1 = value == 1;
			bool isType2 = value == 2;
			bool isType3 = value == 3;
			bool isType4 = value == 4;
			bool isType5 = value == 5;
			if (isType0 || isType2)
			{
				SelectedInterface.TripThreshold.Value = 3300;
				SelectedInterface.ResetThreshold.Value = 1800;
			}
			else if (isType1 || isType3)
			{
				SelectedInterface.TripThreshold.Value = 1223;
				SelectedInterface.ResetThreshold.Value = 729;
			}
			else if (isType4)
			{
				SelectedInterface.TripThreshold.Value = 1223;
				SelectedInterface.ResetThreshold.Value = 729;
			}
			else if (isType5)
			{
				SelectedInterface.TripThreshold.Value = 145;
				SelectedInterface.ResetThreshold.Value = 60;
			}
		}
	}
}
