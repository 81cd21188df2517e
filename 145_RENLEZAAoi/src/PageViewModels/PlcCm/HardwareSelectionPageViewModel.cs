/*
 * Drives a three-tier hardware choice (PLC type, then control type, then machine type) and writes
 * each checked choice into the axis configuration. Initialize rebuilds all three tiers in that
 * order, at construction, on every online-state change of the connected device and after a
 * settings import. The order matters because the machine tier reads the control type that the
 * control tier has just stored. While Initialize runs, the _initializing flag stops each checked
 * handler from rebuilding the tiers below it. Once Initialize has finished, a user check cascades
 * downward: a PLC check rebuilds the control and machine tiers, and a control check rebuilds the
 * machine tier and switches the PLC image.
 */
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.Repositories;
using FenveZa.Common.Utils.MVVM.Commands;
using System.Collections.Generic;
using RENLEZA.Aoi.ViewModels.PlcCm;
using System.Collections.ObjectModel;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.DataModel.SelectionDataModel.PlcCm;
using RENLEZA.Aoi.Services.AggregateService;
using FenveZa.Devices;
using System;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Common.Devices;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    /// <summary>
    /// Hardware selection view-model
    /// </summary>
    public sealed class HardwareSelectionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// True only while Initialize runs; the Checked handlers read it to skip their downward
        /// rebuild.
        /// </summary>
        private bool _initializing;
        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly IDataRepository _dataRepository;
        /// <summary>
        /// One image view-model for each control-type/machine-type map entry. A null entry falls
        /// back to FrequencyShaftControl. The list is built once and is not refreshed by
        /// Initialize.
        /// </summary>
        private readonly List<PlcImagesViewModel> _plcImagesViewModels;
        /// <summary>
        /// The machine map for the stored control type, or null when no map matches it.
        /// </summary>
        private ControlTypeMachineTypeMap _currentControlTypeMachineTypeMap;

        /// <summary>
        /// Collection of plc selection data models
        /// </summary>
        public ObservableCollection<PlcSelectionDataModel> PlcSelectionDataModels { get;} = new ObservableCollection<PlcSelectionDataModel>();

        /// <summary>
        /// Collection of control selection data models
        /// </summary>
        public ObservableCollection<SelectionDataModel<ControlType>> ControlSelectionDataModels { get; } = new ObservableCollection<SelectionDataModel<ControlType>>();

        /// <summary>
        /// Collection of machine selection data models
        /// </summary>
        public ObservableCollection<SelectionDataModel<MachineType>> MachineSelectionDataModels { get; } = new ObservableCollection<SelectionDataModel<MachineType>>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService">The page view model aggregate service</param>
        /// <param name="axisConfiguration">The axis configuration</param>
        /// <param name="settingsProviderImportExport">The settings import/export provider</param>
        /// <param name="dataRepository">The data repository</param>
        public HardwareSelectionPageViewModel(IPageViewModelAggregateService aggregateService,
            IAxisConfiguration axisConfiguration,
            ISettingsProviderImportExport settingsProviderImportExport,
            IDataRepository dataRepository)
            : base(aggregateService)
        {
            _connectDevice = aggregateService.ConnectDevice;
            _axisConfiguration = axisConfiguration;
            _dataRepository = dataRepository;
            _plcImagesViewModels =
                dataRepository.GetControlTypeMachineTypeMap()
                    .Select(x => new PlcImagesViewModel(dataRepository, x?.ControlType ?? ControlType.FrequencyShaftControl))
                    .ToList();

            // Re-running Initialize after an import makes the three tiers reflect the imported
            // axis configuration.
            settingsProviderImportExport.ImportComplete += AxisConfigurationOnRestoreFromSettingsFromSettingsComplete;
            // The available control types depend on the connected drive's modes and family, so a
            // change in online state rebuilds everything.
            _connectDevice.OnlineStateChanged += 
                (sender, args) =>
                {
                    Initialize();
                };

            Initialize();
        }

        private void Initialize()
        {
            try
            {
                // The try/finally clears the flag even if a step throws, for example when the
                // repository returns no drive-mode maps and First fails.
                _initializing = true;

                // The machine step reads CurrentControlType, which the control step writes, so
                // these calls must keep this order.
                InitializePlcTypes();
                InitializeControlTypes();
                InitializeMachineTypes();
            }
            finally
            {
                _initializing = false;
            }            
        }

        private void InitializePlcTypes()
        {
            // Each model's commands capture that same model, so Checked and Unchecked act on the
            // item that raised them.
            var rockwell = new PlcSelectionDataModel(PlcType.Rockwell);

            rockwell.CommandChecked =
                new DelegateCommand(() =>
                {
                    PlcChecked(rockwell);
                });

            rockwell.CommandUnchecked =
                new DelegateCommand(() =>
                {
                    PlcUnchecked(rockwell);
                });

            var siemens = new PlcSelectionDataModel(PlcType.Siemens);

            siemens.CommandChecked =
                new DelegateCommand(() =>
                {
                    PlcChecked(siemens);
                });

            siemens.CommandUnchecked =
                new DelegateCommand(() =>
                {
                    PlcUnchecked(siemens);
                });

            PlcSelectionDataModels.Reset(new List<PlcSelectionDataModel>
            {
                rockwell,
                siemens,
            });

            // Prefers the enabled model matching the stored PLC type, then the first enabled one.
            // If neither PLC is enabled, plc is null and PlcChecked leaves the configuration
            // unchanged.
            var plc =
                PlcSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.PlcType == _axisConfiguration.CurrentPlcType) ??
                PlcSelectionDataModels.FirstOrDefault(x => x.IsEnabled);

            PlcChecked(plc);
        }

        private void InitializeControlTypes()
        {
            // The first map's ControlTypeMap keys set which control types are listed. The other
            // maps only decide whether each type is enabled.
            var maps = _dataRepository.GetDriveModeControlTypeMap().ToList();
            var map = maps.First();

            // Reads the connected device's modes as DriveModes values so they can be compared with
            // each map's DriveMode.
            var driveModes = 
                _connectDevice.UnderlyingDevice.Modes.Select(x => (DriveModes)x.Value).ToList();

            var driveFamilyId = _connectDevice.UnderlyingDevice.Classifier.Family.Value;

            // A map counts only if the device supports its drive mode and its family ID matches.
            // The buildMap dictionary is then true for a control type when any such map flags that
            // type. When no map matches, every entry is false.
            var availableMaps = 
                maps
                    .Where(x => driveModes.Contains(x.DriveMode) && x.DriveFamilyID == driveFamilyId);

            // dictionary to check if control type is available
            var buildMap =
                map.ControlTypeMap
                    .ToDictionary(x => x.Key, 
                        x => availableMaps
                            .Any(m => m.ControlTypeMap[x.Key]));

            // only task_axis supports these control types
            if (_connectDevice.Classifier.IsOneOf(Products.UnidriveM700))
            {
                // These overrides run after the dictionary is built, so on this product the three
                // types stay disabled whatever the maps say.
                buildMap[ControlType.SpeedShaftControl] = false;
                buildMap[ControlType.PositionShaftControl] = false;
                buildMap[ControlType.ElectronicGearBox] = false;
            }

            ControlSelectionDataModels
                .Reset(map.ControlTypeMap
                    .Select(x =>
                    {
                        // Each model receives the whole availability dictionary as well as its own
                        // control type.
                        var dataModel = new ControlTypeSelectionDataModel(x.Key ,buildMap);

                        dataModel.CommandChecked =
                            new DelegateCommand(() =>
                            {
                                ControlSelectionChecked(dataModel);
                            });

                        dataModel.CommandUnchecked =
                            new DelegateCommand(() =>
                            {
                                ControlSelectionUnchecked(dataModel);
                            });

                        return dataModel;
                    }));

            // Fallback order: the stored control type, then SpeedShaftControl, then the first
            // enabled type. If none is enabled, control is null and the stored type becomes
            // NoSelection.
            var control =
                ControlSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _axisConfiguration.CurrentControlType) ??
                ControlSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == ControlType.SpeedShaftControl) ??
                ControlSelectionDataModels.FirstOrDefault(x => x.IsEnabled);

            ControlSelectionChecked(control);
        }

        private void InitializeMachineTypes()
        {
            var maps = _dataRepository.GetControlTypeMachineTypeMap();

            // SingleOrDefault throws if two maps share a control type, and returns null when the
            // stored type (for example NoSelection) has no map.
            _currentControlTypeMachineTypeMap = maps.SingleOrDefault(x => x.ControlType == _axisConfiguration.CurrentControlType);

            if (_currentControlTypeMachineTypeMap == null)
            {
                // Returning early leaves the previous machine list and CurrentMachineType as they
                // were.
                return;
            }

            MachineSelectionDataModels
                .Reset(_currentControlTypeMachineTypeMap.MachineTypeMap
                    .Select(x =>
                    {
                        // Each machine model receives the full machine map of the current control
                        // type.
                        var dataModel = new MachineTypeSelectionDataModel(x.Key, _currentControlTypeMachineTypeMap.MachineTypeMap);

                        dataModel.CommandChecked =
                            new DelegateCommand(() =>
                            {
                                MachineSelectionChecked(dataModel);
                            });

                        dataModel.CommandUnchecked =
                            new DelegateCommand(() =>
                            {
                                MachineSelectionUnchecked(dataModel);
                            });

                        return dataModel;
                    }));

            var machine = 
                MachineSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _axisConfiguration.CurrentMachineType);

            // With no enabled model matching the stored machine type, a default is chosen per
            // control type: speed shaft prefers StandardGearboxRatio, while position shaft and
            // electronic gearbox prefer BallScrewLinearSlide.
            if (machine == null)
            {
                switch (_axisConfiguration.CurrentControlType)
                {
                    case ControlType.SpeedShaftControl:
                        machine = MachineSelectionDataModels.FirstOrDefault(x => x.IsEnabled && x.SelectionControlType == MachineType.StandardGearboxRatio);
                        break;
                    case ControlType.PositionShaftControl:
                    case ControlType.ElectronicGearBox:
                        machine = MachineSelectionDataModels.FirstOrDefault(x => x.IsEnabled && x.SelectionControlType == MachineType.BallScrewLinearSlide);
                        break;
                }

                // Other control types, and any preferred default that is not enabled, fall back to
                // the first enabled machine type.
                machine = machine ?? MachineSelectionDataModels.FirstOrDefault(x => x.IsEnabled);
            }

            // A null machine here stores NoSelection.
            MachineSelectionChecked(machine);
        }

        private void PlcChecked(PlcSelectionDataModel dataModel)
        {
            if (dataModel == null)
            {
                return;
            }

            dataModel.IsChecked = true;

            // The configuration is written before the _initializing check, so it is updated during
            // Initialize too.
            _axisConfiguration.CurrentPlcType = dataModel.PlcType;

            if (_initializing)
            {
                return;
            }

            // When the user changes the PLC type, the control tier is rebuilt first. Its
            // ControlSelectionChecked call already rebuilds the machine tier, and this call then
            // rebuilds that tier again.
            InitializeControlTypes();
            InitializeMachineTypes();
        }

        private void PlcUnchecked(PlcSelectionDataModel dataModel)
        {
            if (dataModel == null)
            {
                return;
            }

            // Unchecking only clears the flag; the configuration keeps the last checked value
            // until another item is checked.
            dataModel.IsChecked = false;
        }

        private void ControlSelectionChecked(SelectionDataModel<ControlType> dataModel)
        {
            if (dataModel == null)
            {
                // Null means no control type is enabled; the stored type becomes NoSelection and
                // the image is left unchanged.
                _axisConfiguration.CurrentControlType = ControlType.NoSelection;
                return;
            }

            dataModel.IsChecked = true;

            // The image switches before the configuration is written. ShowPlcImage returns early
            // if that type's image is already shown.
            ShowPlcImage(dataModel.SelectionControlType);

            _axisConfiguration.CurrentControlType = dataModel.SelectionControlType;

            if (_initializing)
            {
                return;
            }

            // After a user-driven control change, the machine list is rebuilt for the newly stored
            // control type.
            InitializeMachineTypes();
        }

        private void ControlSelectionUnchecked(SelectionDataModel<ControlType> dataModel)
        {
            if (dataModel == null)
            {
                return;
            }

            dataModel.IsChecked = false;
        }

        private void MachineSelectionChecked(SelectionDataModel<MachineType> dataModel)
        {
            if (dataModel == null)
            {
                _axisConfiguration.CurrentMachineType = MachineType.NoSelection;
                return;
            }

            dataModel.IsChecked = true;
            // Only the configuration is updated; the machine tier has nothing below it to rebuild.
            _axisConfiguration.CurrentMachineType = dataModel.SelectionControlType;
        }

        private void MachineSelectionUnchecked(SelectionDataModel<MachineType> dataModel)
        {
            if (dataModel == null)
            {
                return;
            }

            dataModel.IsChecked = false;
        }

        #region PlcImages

        /// <summary>
        /// Set to the image view-model for the shown control type, or null when no image is shown.
        /// </summary>
        private PlcImagesViewModel _plcImageViewModel;
        public bool IsPlcImageVisible
        {
            get
            {
                return _isPlcImageVisible;
            }
            set
            {
                SetProperty(ref _isPlcImageVisible, value);
            }
        }

        private bool _isPlcImageVisible;

        /// <summary>
        /// The current plc image viewmodel
        /// </summary>
        public PlcImagesViewModel PlcImageViewModel
        {
            get { return _plcImageViewModel; }
            set { SetProperty(ref _plcImageViewModel, value); }
        }

        /// <summary>
        /// Shows the plc image from the selected/specified control type.
        /// </summary>
        /// <param name="controlType">The new cotrol type</param>
        public void ShowPlcImage(ControlType? controlType)
        {
            // already set
            if (PlcImageViewModel?.ControlType == controlType)
            {
                // Comparing nullable values means a null controlType together with a null
                // view-model also returns here.
                return;
            }

            // note: this needs to be here because of control|machine comboboxes that don't use
            // the datamodels and instead use dependent values and bindings
            var selected = ControlSelectionDataModels.SingleOrDefault(x => x.IsChecked);

            // we are clearing.
            if (controlType == null && selected == null)
            {
                // Clears only when no type is given and no control model is checked.
                PlcImageViewModel = null;
                IsPlcImageVisible = false;
                return;
            }
            else
            {
                // The image becomes visible whenever a type is given or a control model is
                // checked, even if the lookup below then finds no image model.
                IsPlcImageVisible = true;
            }

            // An explicit type wins over the checked model's type. The result is null when no
            // image view-model exists for that type.
            PlcImageViewModel = 
                _plcImagesViewModels.SingleOrDefault(x => x.ControlType == (controlType ?? selected?.SelectionControlType));
        }

        #endregion

        #region Events

        /// <summary>
        /// Event fired when settings import is complete.
        /// </summary>
        /// <param name="sender">The event source</param>
        /// <param name="e">The event arguments</param>
        private void AxisConfigurationOnRestoreFromSettingsFromSettingsComplete(object sender, EventArgs e)
        {
            // Rebuilds every tier from the imported configuration.
            Initialize();
        }

        #endregion
    }
}
