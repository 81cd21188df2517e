/*
 * Builds two selectable option lists, one of pump control types and one of motor control types,
 * and keeps the pump configuration's current choices in step with them and with drive parameters.
 * The constructor subscribes to configuration property changes, settings import completion and
 * device online-state changes, then rebuilds both lists and writes the current selections out.
 * Checking a pump option stores it in the configuration and, outside initialization, rebuilds the
 * motor list; checking a motor option stores that choice. Configuration changes then drive the
 * drive mode and feedback parameter for the motor type, and the control mode parameter for the
 * pump type.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.DataModel.SelectionDataModel.F600;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.DriveModeService;
using ControlMode = RENLEZA.Aoi.Fields.F600.PumpingMode.RfcFeedbackModeField;

namespace RENLEZA.Aoi.Coordinators.PumpingMode.F600
{
	public class PumpingModeCoordinator : CoordinatorBase, IPumpingModeCoordinator
	{
		/// <summary>
		/// True only while Initialize runs, so a pump selection made during initialization does not
		/// rebuild the motor list that Initialize is about to build anyway.
		/// </summary>
		private bool _initializing;
		private readonly IPumpConfiguration _pumpConfiguration;
		private readonly ICachedParameterRepository _parameterRepository;
		private readonly IDriveModeService _driveModeService;
		public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; } = new ObservableCollection<SelectionDataModel<MotorControlType>>();
		public ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; } = new ObservableCollection<SelectionDataModel<PumpControlType>>();

		public PumpingModeCoordinator(IPumpConfiguration pumpConfiguration, IConnectDevice connectDevice, ISettingsProviderImportExport settingsProviderImportExport, ICachedParameterRepository parameterRepository, IDriveModeService driveModeService)
		{
			_pumpConfiguration = pumpConfiguration;
			_parameterRepository = parameterRepository;
			_driveModeService = driveModeService;
			pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
			settingsProviderImportExport.ImportComplete += PumpConfigurationOnRestoreFromSettingsFromSettingsComplete;
			// Rebuilds both lists on every online-state change, going online or offline.
			connectDevice.OnlineStateChanged += (sender, args) => { Initialize(); };

			// The explicit calls below write the drive mode, feedback and control mode at least
			// once at construction, whether or not Initialize raised a change event.
			Initialize();
			SetDriveModeAndFeedbackValue();
			SetControlMode();
		}

		private void Initialize()
		{
			try
			{
				_initializing = true;
				InitializePumpModeTypes();
				InitializeDriveOperatingModeTypes();
			}
			finally
			{
				// Cleared in finally so a failed rebuild cannot leave later user selections unable
				// to rebuild the motor list.
				_initializing = false;
			}
		}

		private void InitializePumpModeTypes()
		{
			// Every enum value except NoSelection, each mapped to true; this one dictionary is
			// handed to every data model.
			var controlModes = EnumHelper.GetEnumReferences<PumpControlType>().Where(x => x != PumpControlType.NoSelection).
				ToDictionary(x => x, x => true);
			PumpControlTypeDataModels.Reset(
				controlModes.Select(x =>
				{
					var result = new ControlModeSelectionDataModel(x.Key, controlModes);
					result.CommandChecked = new DelegateCommand(() => ControlModeSelectionChecked(result));
					result.CommandUnchecked = new DelegateCommand(() => ControlModeSelectionUnchecked(result));
					return result;
				}));
			// Fallback chain: the stored type if its model is enabled, else SinglePump, else the
			// first enabled model, else null.
			var resultDataModel = PumpControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _pumpConfiguration.CurrentPumpControlType) ??
									   PumpControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == PumpControlType.SinglePump) ??
									   PumpControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

			// A null result stores NoSelection in the configuration.
			ControlModeSelectionChecked(resultDataModel);
		}

		private void ControlModeSelectionChecked(SelectionDataModel<PumpControlType> result)
		{
			if (result == null)
			{
				_pumpConfiguration.CurrentPumpControlType = PumpControlType.NoSelection;
				return;
			}
			// Only this model is marked checked; other models are not unchecked here.
			result.IsChecked = true;
			_pumpConfiguration.CurrentPumpControlType = result.SelectionControlType;

			// During Initialize the motor list is rebuilt right after this, so rebuilding here
			// would do it twice.
			if (_initializing)
				return;
			// A user pick rebuilds the motor list, reapplying the stored motor type or its
			// fallback.
			InitializeDriveOperatingModeTypes();
		}

		private void ControlModeSelectionUnchecked(SelectionDataModel<PumpControlType> result)
		{
			if (result == null)
				return;
			result.IsChecked = false;
		}

		private void InitializeDriveOperatingModeTypes()
		{
			var driveOperatingModes = EnumHelper.GetEnumReferences<MotorControlType>().Where(x => x != MotorControlType.NoSelection).
				ToDictionary(x => x, x => true);
			MotorControlTypeDataModels.Reset(
				driveOperatingModes.Select(x =>
				{
					var result = new MotorControlTypeSelectionDataModel(x.Key, driveOperatingModes);
					result.CommandChecked = new DelegateCommand(() => MotorTypeSelectionChecked(result));
					result.CommandUnchecked = new DelegateCommand(() => MotorTypeSelectionUnchecked(result));
					return result;
				}));
			// Same fallback chain as the pump list, with InductionOpenLoop as the default.
			var resultDataModel = MotorControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _pumpConfiguration.CurrentMotorControlType) ??
								  MotorControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == MotorControlType.InductionOpenLoop) ??
								  MotorControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

			MotorTypeSelectionChecked(resultDataModel);
		}

		private void MotorTypeSelectionChecked(SelectionDataModel<MotorControlType> result)
		{
			if (result == null)
			{
				_pumpConfiguration.CurrentMotorControlType = MotorControlType.NoSelection;
				return;
			}
			result.IsChecked = true;
			_pumpConfiguration.CurrentMotorControlType = result.SelectionControlType;
		}

		private void MotorTypeSelectionUnchecked(SelectionDataModel<MotorControlType> result)
		{
			if (result == null)
				return;
			result.IsChecked = false;
		}

		private void PumpConfigurationOnRestoreFromSettingsFromSettingsComplete(object sender, System.EventArgs e)
		{
			Initialize();
		}

		private void PumpConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// nameof yields only the member name, which is what PropertyName carries.
			if (Equals(e.PropertyName, nameof(_pumpConfiguration.CurrentMotorControlType)))
				SetDriveModeAndFeedbackValue();
			if (Equals(e.PropertyName, nameof(_pumpConfiguration.CurrentPumpControlType)))
				SetControlMode();
		}

		private void SetDriveModeAndFeedbackValue()
		{
			DriveModes mode;
			// Feedback stays 0 unless a sensorless type sets it to 1; for example
			// PermanentMagnetSensorless gives PermanentMagnetSensorLess with 1, while
			// PermanentMagnetWithFeedback gives the same drive mode with 0.
			int fbackValue = 0;
			switch (_pumpConfiguration.CurrentMotorControlType)
			{
				case MotorControlType.NoSelection:
					mode = DriveModes.NoSelection;
					break;
				case MotorControlType.InductionOpenLoop:
					mode = DriveModes.InductionOpenLoop;
					break;
				case MotorControlType.InductionSensorless:
					mode = DriveModes.InductionSensorLess;
					fbackValue = 1;
					break;
				case MotorControlType.PermanentMagnetSensorless:
					mode = DriveModes.PermanentMagnetSensorLess;
					fbackValue = 1;
					break;
				case MotorControlType.InductionWithFeedback:
					mode = DriveModes.InductionSensorLess;
					break;
				case MotorControlType.PermanentMagnetWithFeedback:
					mode = DriveModes.PermanentMagnetSensorLess;
					break;
				default:
					// Any enum value not listed above throws instead of changing the drive mode.
					throw new ArgumentOutOfRangeException();
			}
			_driveModeService.ChangeDriveMode(mode);

			// If the repository returns no parameter, the feedback write is skipped without error.
			_parameterRepository.Parameter(ControlMode.RfcFbckMode)?.SetValue((PValue)fbackValue);
		}

		private void SetControlMode()
		{
			// The enum's integer value is written as is, so NoSelection is written too.
			var currentPumpControlType = (int) _pumpConfiguration.CurrentPumpControlType;
			_parameterRepository.Parameter(RENLEZA.Aoi.Fields.F600.PumpingMode.PumpingModeSetupField.CmdqControlMode)?.SetValue((PValue)currentPumpControlType);
		}
	}
}
