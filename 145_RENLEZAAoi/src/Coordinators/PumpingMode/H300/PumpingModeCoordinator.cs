/*
 * Keeps two selection lists, one of pump control types and one of motor control types, in step
 * with the pump configuration, and turns the chosen motor control type into a drive mode. Both
 * lists are rebuilt from their enum values, minus NoSelection, when the object is built, when the
 * device's online state changes and when a settings import completes. Each rebuild picks the
 * configuration's current value if it is enabled, then a fixed default, then the first enabled
 * item. Checking an item writes its value to the configuration, and a change to the motor control
 * type then passes a new drive mode to the drive mode service.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.Configuration.H300;
using RENLEZA.Aoi.DataModel.SelectionDataModel.H300;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.DriveModeService;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;

namespace RENLEZA.Aoi.Coordinators.PumpingMode.H300
{
    public class PumpingModeCoordinator : CoordinatorBase, IPumpingModeCoordinator
    {
        public ObservableCollection<DataModel.SelectionDataModel.SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; }
            = new ObservableCollection<DataModel.SelectionDataModel.SelectionDataModel<MotorControlType>>();

        public ObservableCollection<DataModel.SelectionDataModel.SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; }
            = new ObservableCollection<DataModel.SelectionDataModel.SelectionDataModel<PumpControlType>>();

        /// <summary>
        /// True only while Initialize runs, so that selecting a pump control type does not rebuild
        /// the motor list, which Initialize rebuilds right after.
        /// </summary>
        private bool _initializing;

        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IDriveModeService _driveModeService;

        public PumpingModeCoordinator(IPumpConfiguration pumpConfiguration, IConnectDevice connectDevice, Configuration.ISettingsProviderImportExport settingsProviderImportExport,
            IDriveModeService driveModeService)
        {
            _pumpConfiguration = pumpConfiguration;
            _driveModeService = driveModeService;
            pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
            settingsProviderImportExport.ImportComplete += PumpConfigurationOnRestoreFromSettingsFromSettingsComplete;

            // The event arguments are ignored; every online-state change rebuilds both lists and
            // reselects from the configuration.
            connectDevice.OnlineStateChanged += (_, __) =>
            {
                Initialize();
            };

            Initialize();

            // Applies the drive mode for the motor control type the configuration holds after
            // Initialize, whether or not the handler on PropertyChanged already ran.
            SetDriveModeAndFeedbackValue();
        }

        /// <summary>
        /// The finally block clears the flag even if a rebuild throws, so later pump selections
        /// still rebuild the motor list.
        /// </summary>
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
                _initializing = false;
            }
        }

        private void InitializePumpModeTypes()
        {
            // Every enum value maps to true, and this one dictionary is passed to each data model
            // made below.
            var controlModes = EnumHelper.GetEnumReferences<PumpControlType>().Where(x => x != PumpControlType.NoSelection).ToDictionary(x => x, x => true);

            PumpControlTypeDataModels.Reset(controlModes.Select(x =>
            {
                var dataModel = new ControlModeSelectionDataModel(x.Key, controlModes);

                dataModel.CommandChecked = new DelegateCommand(() => ControlModeSelectionChecked(dataModel));
                dataModel.CommandUnchecked = new DelegateCommand(() => ControlModeSelectionUnchecked(dataModel));

                return dataModel;
            }));

            // Each enum value appears once, so SingleOrDefault matches at most one item. For
            // example, if the configuration holds NoSelection, which is not in the list, the Hvac
            // item is chosen; if that is not enabled, the first enabled item is chosen. If nothing
            // is enabled, null is passed on.
            var dataModelToSelect = PumpControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && (x.SelectionControlType == _pumpConfiguration.CurrentPumpControlType)) ??
                                    PumpControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && (x.SelectionControlType == PumpControlType.Hvac)) ??
                                    PumpControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

            ControlModeSelectionChecked(dataModelToSelect);
        }

        /// <summary>
        /// On null the configuration is set to NoSelection and nothing is checked. Otherwise the
        /// item is checked, its value is stored and, outside Initialize, the motor list is rebuilt
        /// and a motor type is selected again.
        /// </summary>
        private void ControlModeSelectionChecked(DataModel.SelectionDataModel.SelectionDataModel<PumpControlType> result)
        {
            if(result == null)
            {
                _pumpConfiguration.CurrentPumpControlType = PumpControlType.NoSelection;
                return;
            }

            result.IsChecked = true;

            _pumpConfiguration.CurrentPumpControlType = result.SelectionControlType;

            if (_initializing)
            {
                return;
            }

            InitializeDriveOperatingModeTypes();
        }

        /// <summary>
        /// Unchecking only clears the item's flag; the configuration keeps the value it had.
        /// </summary>
        private void ControlModeSelectionUnchecked(DataModel.SelectionDataModel.SelectionDataModel<PumpControlType> result)
        {
            if(result == null)
            {
                return;
            }

            result.IsChecked = false;
        }

        private void InitializeDriveOperatingModeTypes()
        {
            var driveOperatingModes = EnumHelper.GetEnumReferences<MotorControlType>().Where(x => x != MotorControlType.NoSelection).ToDictionary(x => x, x => true);

            MotorControlTypeDataModels.Reset(driveOperatingModes.Select(x =>
            {
                var dataModel = new MotorControlTypeSelectionDataModel(x.Key, driveOperatingModes);

                dataModel.CommandChecked = new DelegateCommand(() => MotorTypeSelectionChecked(dataModel));
                dataModel.CommandUnchecked = new DelegateCommand(() => MotorTypeSelectionUnchecked(dataModel));

                return dataModel;
            }));

            // Same fallback order as the pump list, with InductionOpenLoop as the fixed default.
            var dataModelToSelect = MotorControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && (x.SelectionControlType == _pumpConfiguration.CurrentMotorControlType)) ??
                                    MotorControlTypeDataModels.SingleOrDefault(x => x.IsEnabled && (x.SelectionControlType == MotorControlType.InductionOpenLoop)) ??
                                    MotorControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

            MotorTypeSelectionChecked(dataModelToSelect);
        }

        /// <summary>
        /// The drive mode is not set here; it follows from the configuration's PropertyChanged
        /// handler reacting to the stored motor control type.
        /// </summary>
        private void MotorTypeSelectionChecked(DataModel.SelectionDataModel.SelectionDataModel<MotorControlType> result)
        {
            if (result == null)
            {
                _pumpConfiguration.CurrentMotorControlType = MotorControlType.NoSelection;
                return;
            }

            result.IsChecked = true;

            _pumpConfiguration.CurrentMotorControlType = result.SelectionControlType;
        }

        private void MotorTypeSelectionUnchecked(DataModel.SelectionDataModel.SelectionDataModel<MotorControlType> result)
        {
            if (result == null)
            {
                return;
            }

            result.IsChecked = false;
        }

        private void PumpConfigurationOnRestoreFromSettingsFromSettingsComplete(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Only a change of CurrentMotorControlType updates the drive mode; other properties are
        /// ignored.
        /// </summary>
        private void PumpConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IPumpConfiguration.CurrentMotorControlType)))
            {
                SetDriveModeAndFeedbackValue();
            }
        }

        /// <summary>
        /// Maps NoSelection to HighSpeed, InductionOpenLoop to Induction and
        /// PermanentMagnetSensorless to PermanentMagnet. Any other motor control type throws, from
        /// the constructor or from the property change handler, before the service is called.
        /// </summary>
        private void SetDriveModeAndFeedbackValue()
        {
            DriveModes driveMode;
            switch (_pumpConfiguration.CurrentMotorControlType)
            {
                case MotorControlType.NoSelection:
                    driveMode = DriveModes.HighSpeed;
                    break;
                case MotorControlType.InductionOpenLoop:
                    driveMode = DriveModes.Induction;
                    break;
                case MotorControlType.PermanentMagnetSensorless:
                    driveMode = DriveModes.PermanentMagnet;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _driveModeService.ChangeDriveMode(driveMode);
        }
    }
}
