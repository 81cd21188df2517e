/*
 * Drives a setup page where the user picks a PLC type, then a control type, then a machine type,
 * and writes each choice into the shared axis configuration. Each list is rebuilt from the
 * configuration, the connected device and the repository maps, and then a default entry is
 * checked. Checking a PLC rebuilds the control and machine lists, and checking a control type
 * rebuilds the machine list, so a choice cascades downstream. The _initializing flag stops that
 * cascade while Initialize runs the three steps in order itself. Initialize runs again when the
 * device's online state changes and when a settings import completes.
 */
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.SelectionDataModel;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class HardwareSelectionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// True only while Initialize runs. The Checked handlers read it to skip rebuilding the
        /// downstream lists, because Initialize already rebuilds them in sequence.
        /// </summary>
        private bool _initializing;

        private readonly IConnectDevice _connectDevice;
        private readonly IAxisConfiguration _axisConfiguration;

        private readonly IControlTypeMapDataRepository _dataRepository;

        /// <summary>
        /// Holds one image view model per control-type/machine-type map entry, built once here.
        /// ShowPlcImage picks from it with SingleOrDefault, so two entries with the same control
        /// type would make that call throw.
        /// </summary>
        private readonly List<PlcImagesViewModel> _plcImagesViewModels;

        public ObservableCollection<PlcSelectionDataModel> PlcSelectionDataModels { get; } = new ObservableCollection<PlcSelectionDataModel>();

        public ObservableCollection<SelectionDataModel<ControlType>> ControlSelectionDataModels { get; } = new ObservableCollection<SelectionDataModel<ControlType>>();

        public ObservableCollection<SelectionDataModel<MachineType>> MachineSelectionDataModels { get; } = new ObservableCollection<SelectionDataModel<MachineType>>();

        /// <summary>
        /// Set by InitializeMachineTypes. It is null when no map matches the configured control
        /// type.
        /// </summary>
        private ControlTypeMachineTypeMap _currentControlTypeMachineTypeMap;

        public HardwareSelectionPageViewModel(IPageViewModelAggregateService aggregateService, IAxisConfiguration axisConfiguration, ISettingsProviderImportExport settingsProviderImportExport, IControlTypeMapDataRepository dataRepository)
            : base(aggregateService)
        {
            _connectDevice = aggregateService.ConnectDevice;
            _axisConfiguration = axisConfiguration;
            _dataRepository = dataRepository;

            // A null map entry falls back to FrequencyShaftControl for its image model.
            _plcImagesViewModels = dataRepository.GetControlTypeMachineTypeMap().Select(x =>
                new PlcImagesViewModel(dataRepository, x?.ControlType ?? ControlType.FrequencyShaftControl)).ToList();

            settingsProviderImportExport.ImportComplete += AxisConfigurationOnRestoreFromSettingsFromSettingsComplete;
            _connectDevice.OnlineStateChanged += (sender, args) =>
            {
                Initialize();
            };

            // Builds all three lists once at construction. The two handlers above repeat this on
            // later events.
            Initialize();
        }



        private void Initialize()
        {
            // The finally block clears the flag even if a step throws, so later user clicks still
            // cascade.
            try
            {
                _initializing = true;
                // Order matters: InitializeMachineTypes reads CurrentControlType, which
                // InitializeControlTypes has just written.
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
            // Creates new models and commands on every call, so selection state from earlier lists
            // is not carried over.
            var rockwellDataModel = new PlcSelectionDataModel(PlcType.Rockwell);
            rockwellDataModel.CommandChecked = new DelegateCommand(() => PlcChecked(rockwellDataModel));
            rockwellDataModel.CommandUnchecked = new DelegateCommand(() => PlcUnchecked(rockwellDataModel));
            var siemensDataModel = new PlcSelectionDataModel(PlcType.Siemens);
            siemensDataModel.CommandChecked = new DelegateCommand(() => PlcChecked(siemensDataModel));
            siemensDataModel.CommandUnchecked = new DelegateCommand(() => PlcUnchecked(siemensDataModel));
            var codesysEipDataModel = new PlcSelectionDataModel(PlcType.CodesysEip);
            codesysEipDataModel.CommandChecked = new DelegateCommand(() => PlcChecked(codesysEipDataModel));
            codesysEipDataModel.CommandUnchecked = new DelegateCommand(() => PlcUnchecked(codesysEipDataModel));
            var codesysEcatDataModel = new PlcSelectionDataModel(PlcType.CodesysEcat);
            codesysEcatDataModel.CommandChecked = new DelegateCommand(() => PlcChecked(codesysEcatDataModel));
            codesysEcatDataModel.CommandUnchecked = new DelegateCommand(() => PlcUnchecked(codesysEcatDataModel));

            PlcSelectionDataModels.Reset(new List<PlcSelectionDataModel>
            {
                rockwellDataModel,
                siemensDataModel,
                codesysEipDataModel,
                codesysEcatDataModel
            });

            // Prefers the enabled entry for the configured PLC type, else the first enabled entry.
            // If none is enabled, selected is null and PlcChecked leaves the configuration
            // unchanged.
            var selected = PlcSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.PlcType == _axisConfiguration.CurrentPlcType) ?? PlcSelectionDataModels.FirstOrDefault(x => x.IsEnabled);
            PlcChecked(selected);
        }

        private void InitializeControlTypes()
        {
            // The first map acts as the template for the control-type keys. First throws if the
            // repository returns no maps.
            var driveModeControlTypeMaps = _dataRepository.GetDriveModeControlTypeMap().ToList();

            var map = driveModeControlTypeMaps.First();

            // Converts each device mode value through int into a DriveModes value, so it can be
            // compared with the maps' DriveMode.
            var driveModes = _connectDevice.UnderlyingDevice.Modes.Select(x => (DriveModes)(int)x.Value);

            var driveFamilyId = _connectDevice.UnderlyingDevice.Classifier.Family.Value;

            // A lazy query that is evaluated again for each key while buildMap is built.
            var availableMaps =
                driveModeControlTypeMaps.Where(x => driveModes.Contains(x.DriveMode) && x.DriveFamilyID == driveFamilyId);

            // A key is enabled when any map matching the device's modes and family marks it true.
            // For example, take keys A and B and one matching map {A: true, B: false}: the result
            // is {A: true, B: false}. With no matching maps, every key is false. The indexer
            // throws if a matching map lacks a template key.
            var buildMap = map.ControlTypeMap.ToDictionary(x => x.Key, x => availableMaps.Any(m => m.ControlTypeMap[x.Key]));

            // Sigue con el HEXAFLEX NO soportado aunque ahora tenga modos
            if (_connectDevice.Classifier.IsOneOf(Products.Hexaflex))
            {
                buildMap[ControlType.SpeedShaftControl] = false;
                buildMap[ControlType.PositionShaftControl] = false;
                buildMap[ControlType.ElectronicGearBox] = false;
            }

            ControlSelectionDataModels.Reset(map.ControlTypeMap.Select(x =>
            {
                var result = new ControlTypeSelectionDataModel(x.Key, buildMap);
                result.CommandChecked = new DelegateCommand(() => ControlSelectionChecked(result));
                result.CommandUnchecked = new DelegateCommand(() => ControlSelectionUnchecked(result));
                return result;
            }));

            // Fallback order is the configured control type, then SpeedShaftControl, then the
            // first enabled entry. A null result makes ControlSelectionChecked record NoSelection.
            var selected = ControlSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _axisConfiguration.CurrentControlType) ??
                            ControlSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == ControlType.SpeedShaftControl) ??
                            ControlSelectionDataModels.FirstOrDefault(x => x.IsEnabled);
            ControlSelectionChecked(selected);
        }

        private void InitializeMachineTypes()
        {
            var controlTypeMachineTypeMaps = _dataRepository.GetControlTypeMachineTypeMap();
            // Uses the control type just set by ControlSelectionChecked. If no map matches, the
            // method returns and leaves the machine list and the configured machine type as they
            // were.
            _currentControlTypeMachineTypeMap = controlTypeMachineTypeMaps.SingleOrDefault(x => x.ControlType == _axisConfiguration.CurrentControlType);
            if (_currentControlTypeMachineTypeMap == null)
                return;

            MachineSelectionDataModels.Reset(_currentControlTypeMachineTypeMap.MachineTypeMap.Select(x =>
            {
                var result = new MachineTypeSelectionDataModel(x.Key, _currentControlTypeMachineTypeMap.MachineTypeMap);
                result.CommandChecked = new DelegateCommand(() => MachineSelectionChecked(result));
                result.CommandUnchecked = new DelegateCommand(() => MachineSelectionUnchecked(result));
                return result;
            }));

            // When the configured machine type is not available, the default depends on the
            // control type. SpeedShaftControl prefers StandardGearboxRatio, PositionShaftControl
            // and ElectronicGearBox prefer BallScrewLinearSlide, and any other type or a missing
            // entry falls to the first enabled one.
            var selected = MachineSelectionDataModels.SingleOrDefault(x => x.IsEnabled && x.SelectionControlType == _axisConfiguration.CurrentMachineType);
            if (selected == null)
            {
                switch (_axisConfiguration.CurrentControlType)
                {
                    case ControlType.SpeedShaftControl:
                        selected = MachineSelectionDataModels.FirstOrDefault(x =>
                            x.IsEnabled && x.SelectionControlType == MachineType.StandardGearboxRatio);
                        break;
                    case ControlType.PositionShaftControl:
                    case ControlType.ElectronicGearBox:
                        selected = MachineSelectionDataModels.FirstOrDefault(x =>
                            x.IsEnabled && x.SelectionControlType == MachineType.BallScrewLinearSlide);
                        break;
                }

                selected = selected ?? MachineSelectionDataModels.FirstOrDefault(x => x.IsEnabled);
            }

            MachineSelectionChecked(selected);
        }

        /// <summary>
        /// Only marks the given model as checked. Other models are cleared only through their
        /// Unchecked commands.
        /// </summary>
        private void PlcChecked(PlcSelectionDataModel dataModel)
        {
            if (dataModel == null)
                return;

            dataModel.IsChecked = true;
            _axisConfiguration.CurrentPlcType = dataModel.PlcType;
            if (!_initializing)
            {
                // Outside Initialize, a PLC change rebuilds the control list and then the machine
                // list, in that order.
                InitializeControlTypes();
                InitializeMachineTypes();
            }
        }

        private void PlcUnchecked(PlcSelectionDataModel dataModel)
        {
            if (dataModel == null)
                return;
            dataModel.IsChecked = false;
        }

        private void ControlSelectionChecked(SelectionDataModel<ControlType> dataModel)
        {
            if (dataModel == null)
            {
                // Null means no enabled control type was found, so the configuration records
                // NoSelection instead of keeping a stale value.
                _axisConfiguration.CurrentControlType = ControlType.NoSelection;
                return;
            }

            dataModel.IsChecked = true;
            // Updates the image before the configuration is written. ShowPlcImage takes the type
            // from its argument, not from the configuration.
            ShowPlcImage(dataModel.SelectionControlType);
            _axisConfiguration.CurrentControlType = dataModel.SelectionControlType;
            if (!_initializing)
                InitializeMachineTypes();
        }

        private void ControlSelectionUnchecked(SelectionDataModel<ControlType> dataModel)
        {
            if (dataModel == null)
                return;
            dataModel.IsChecked = false;
        }

        private void MachineSelectionChecked(SelectionDataModel<MachineType> dataModel)
        {
            if (dataModel == null)
            {
                // As with control types, a null model records NoSelection.
                _axisConfiguration.CurrentMachineType = MachineType.NoSelection;
                return;
            }

            dataModel.IsChecked = true;
            _axisConfiguration.CurrentMachineType = dataModel.SelectionControlType;
        }

        private void MachineSelectionUnchecked(SelectionDataModel<MachineType> dataModel)
        {
            if (dataModel == null)
                return;
            dataModel.IsChecked = false;
        }


        private bool _isPlcImageVisible;
        public bool IsPlcImageVisible
        {
            get => _isPlcImageVisible;
            set => SetProperty(ref _isPlcImageVisible, value);
        }

        private PlcImagesViewModel _plcImageViewModel;
        public PlcImagesViewModel PlcImageViewModel
        {
            get => _plcImageViewModel;
            set => SetProperty(ref _plcImageViewModel, value);
        }
        /// <summary>
        /// Returns at once when the shown image already has this control type. If no image is shown
        /// and controlType is null, the two nulls compare equal, so it also returns.
        /// </summary>
        public void ShowPlcImage(ControlType? controlType)
        {
            if (PlcImageViewModel?.ControlType == controlType)
                return;

            // SingleOrDefault throws if more than one control model is checked at once.
            var selected = ControlSelectionDataModels.SingleOrDefault(x => x.IsChecked);

            // Hides the image only when there is neither a requested type nor a checked model to
            // fall back on.
            if (!controlType.HasValue && selected == null)
            {
                PlcImageViewModel = null;
                IsPlcImageVisible = false;
                return;
            }

            IsPlcImageVisible = true;
            // A null controlType falls back to the checked model's type. For example, a checked
            // PositionShaftControl model picks the image for PositionShaftControl. If no image
            // model matches, the property becomes null while IsPlcImageVisible stays true.
            PlcImageViewModel = _plcImagesViewModels.SingleOrDefault(x => x.ControlType == (controlType ?? selected?.SelectionControlType));
        }

        /// <summary>
        /// After an import, rebuilds all three lists so they reflect the restored configuration
        /// values.
        /// </summary>
        private void AxisConfigurationOnRestoreFromSettingsFromSettingsComplete(object sender, EventArgs e)
        {
            Initialize();
        }
    }
}
