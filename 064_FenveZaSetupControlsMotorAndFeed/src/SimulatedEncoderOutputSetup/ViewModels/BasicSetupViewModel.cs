/*
 * Backs the basic encoder-simulation output page by binding four device parameters from the main
 * view model's source menu to view state. These are the simulation-source pointer, the drive
 * encoder type, the simulation mode and the output mode. It keeps the chosen output format, the
 * list of allowed simulation modes and the output-mode parameter in step with each other.
 * Initialise looks the parameters up, starts monitoring them and subscribes to their change
 * events, and ClearMonitoring undoes that. After that, changes travel through property-change
 * handlers: a new source selection or source slot type rebuilds the mode list, and a drive encoder
 * type change decides whether output may be switched on. A format change rebuilds the modes,
 * writes the output mode and saves the format in the device settings.
 */
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Setup.Controls.Parameters;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Settings;
using FenveZa.Setup.ViewModels;
using NLog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using FenveZa.Slots;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels
{
	// The part's own strings, not the FenveZa.Setup.Resources namespace that 'Resources' would find first.
	using Resources = FenveZa.Setup.Controls.MotorAndFeedback.Properties.Resources;

    #region BasicSetupViewModel
    /// <summary>
    /// View model for the basic card; most paths read back through the EncoderMainViewModel given
    /// at construction, so little runs until Initialise has been called with that model present.
    /// </summary>
    public sealed class BasicSetupViewModel : PropertyChangedBase
    {
        #region Fields

        /// <summary>
        /// Marked for MEF composition; if nothing fills it, Initialise creates the wrapper itself
        /// and subscribes to its selection changes.
        /// </summary>
        [Import]
        private ParameterSelectionWrapper _simulationSourceParameterWrapper;
        private IParameter _simulationOutputModeParameter;
        private IParameter _simulationModeParameter;
        private IParameter _driveEncoderType;

        private readonly EncoderMainViewModel _mainViewModel;

        /// <summary>
        /// Backs the output on/off checkbox: unchecking it clears the simulation parameters on the
        /// device through UpdateOutputAreaUI.
        /// </summary>
        private bool _encoderSimulationOutputOnCheckedState;
        /// <summary>
        /// Whether the checkbox may be used; RefreshOutputAvailability turns it off for drive
        /// encoder types that hardware simulation cannot serve.
        /// </summary>
        private bool _encoderSimulationOutputOnEnabledState;

        private ISettingsProvider _settingsProvider;
        private ICommand _simulationModesSelectionChangedCommand;
        private ICommand _encoderTypeSelectionChangedCommand;

        private Visibility _outputAreaVisibility;
        private Visibility _outputModeVisibility;
        
        private IDevice _device;
        private EncoderSimulationFormat _selectedEncoderSimulationFormat;
        /// <summary>
        /// Stays null until PopulateSimulationModes has run for a known format.
        /// </summary>
        private List<EncoderSimulationModes> _validSimulationModes;
        /// <summary>
        /// The slot type parameter currently subscribed to, kept so EditDeviceTypeMonitors(false)
        /// can remove that same subscription.
        /// </summary>
        private IParameter _sourceEncoderType;
        private bool _hasMultipleAvailableModes;


        private readonly List<String> _outputOptions = new List<string> { Resources.ABGray, Resources.FDBinary, Resources.FRBinary };

        //no absolute encoders supported on hardware
        private List<int> _p1HardwareSupportedEncoderTypes = new List<int>() { 0, 1, 2, 6, 7, 9, 11, 17 };

        #endregion Fields        

        #region Properties
        /// <summary>
        /// Key under which SaveFormat stores the format and LoadSelectedFormat reads it back, in
        /// device context.
        /// </summary>
        private static String _formatSettingName = "EncoderSimulationOutputFormat";

        public IDevice Device
        {
            get { return _device; }
            private set
            {
                if (Equals(value, _device))
                    return;
                _device = value;
                OnPropertyChanged(nameof(Device));
            }
        }        


        /// <summary>
        /// The setter derives HasMultipleAvailableModes: [LinesPerRevolution, Ratio] gives true,
        /// while [SSI] or null gives false.
        /// </summary>
        public List<EncoderSimulationModes> ValidSimulationModes
        {
            get
            {
                return _validSimulationModes;
            }
            set
            {
                if (Equals(value, _validSimulationModes))
                    return;
                _validSimulationModes = value;
                if (_validSimulationModes != null && _validSimulationModes.Count > 1)
                {
                    this.HasMultipleAvailableModes = true;
                }
                else
                {
                    this.HasMultipleAvailableModes = false;
                }
                OnPropertyChanged(nameof(ValidSimulationModes));
            }
        }

        public bool HasMultipleAvailableModes
        {
            get { return _hasMultipleAvailableModes; }
            set
            {                
                if (value == _hasMultipleAvailableModes)
                    return;
                _hasMultipleAvailableModes = value;
                OnPropertyChanged(nameof(HasMultipleAvailableModes));
            }
        }

        /// <summary>
        /// The getter reads the live device value and falls back to Hardware when no parameter is
        /// bound. The setter first lets FindValidEncoderSimulationFormat switch the format, which
        /// itself rebuilds the mode list, and only then writes the mode. With no parameter bound,
        /// the value is neither stored nor notified.
        /// </summary>
        public EncoderSimulationModes SelectedEncoderSimulationMode
        {
            get
            {
                if(SimulationModeParameter != null)
                    return (EncoderSimulationModes)SimulationModeParameter.Value.AsInt;
                return EncoderSimulationModes.Hardware;
            }
            set
            {                                                
                FindValidEncoderSimulationFormat(value);                
                if(SimulationModeParameter != null)
                {
                   // The enum is converted to decimal and then to PValue before it is written to
                   // the device.
                   SimulationModeParameter.Value = (PValue)(Decimal)value;
                   OnPropertyChanged(nameof(SelectedEncoderSimulationMode));
                }
            }
        }

        /// <summary>
        /// The equality guard matters here, because the setter's chain (PopulateSimulationModes,
        /// then the mode setter, then FindValidEncoderSimulationFormat) can set the format again.
        /// Order after a real change: notify, rebuild modes and output mode, update the main view
        /// model's format-dependent visuals, then persist.
        /// </summary>
        public EncoderSimulationFormat SelectedEncoderSimulationFormat
        {
            get { return _selectedEncoderSimulationFormat; }
            set
            {
                if (value == _selectedEncoderSimulationFormat)
                    return;
                _selectedEncoderSimulationFormat = value;
                OnPropertyChanged(nameof(SelectedEncoderSimulationFormat));
                UpdateBasicUi(); 
                if(_mainViewModel != null)
                {
                    _mainViewModel.UpdateFormatDependentVisualisationUI(value);
                }                
                if(_settingsProvider != null)
                {
                    SaveFormat(_formatSettingName, value);
                }
            }
        }

        /// <summary>
        /// There is no equality guard, so every assignment reruns UpdateOutputAreaUI, including an
        /// assignment of false that resets device parameters again.
        /// </summary>
        public bool EncoderSimulationOutputOnCheckedState
        {
            get
            {
                return _encoderSimulationOutputOnCheckedState;
            }
            set
            {
                _encoderSimulationOutputOnCheckedState = value;
                UpdateOutputAreaUI();
                OnPropertyChanged(nameof(EncoderSimulationOutputOnCheckedState));                
            }
        }

        public bool EncoderSimulationOutputOnEnabledState
        {
            get
            {
                return _encoderSimulationOutputOnEnabledState;
            }
            set
            {                
                _encoderSimulationOutputOnEnabledState = value;                
                OnPropertyChanged(nameof(EncoderSimulationOutputOnEnabledState));
            }
        }

        /// <summary>
        /// Reads the value once when there is no main view model, then re-evaluates whether output
        /// can be enabled for the new encoder type.
        /// </summary>
        public IParameter DriveEncoderType
        {
            get { return _driveEncoderType; }
            private set
            {
                _driveEncoderType = value;
                if (_mainViewModel == null)
                {
                    _driveEncoderType.GetValue();
                }
                this.RefreshOutputAvailability();
                OnPropertyChanged(nameof(DriveEncoderType));
            }
        }

        /// <summary>
        /// Assigning the parameter immediately refreshes the default simulation source and the main
        /// view model's advanced settings visibility.
        /// </summary>
        public IParameter SimulationModeParameter
        {
            get { return _simulationModeParameter; }
            set
            {
                _simulationModeParameter = value;
                if (_mainViewModel == null)
                {
                    _simulationModeParameter.GetValue();
                }
                this.RefreshAvailableSimulationSources();
                OnPropertyChanged(nameof(SimulationModeParameter));
            }
        }

        public IParameter SimulationOutputModeParameter
        {
            get { return _simulationOutputModeParameter; }
            set
            {
                if (Equals(value, _simulationOutputModeParameter))
                    return;
                _simulationOutputModeParameter = value;
                OnPropertyChanged(nameof(SimulationOutputModeParameter));
            }
        }

        public ParameterSelectionWrapper SimulationSourceParameterWrapper
        {
            get { return _simulationSourceParameterWrapper; }
            set
            {
                _simulationSourceParameterWrapper = value;
            }
        }        

        /// <summary>
        /// Created once on first access; its handler runs RefreshOutputAvailability, which takes no
        /// arguments, so the parameter passed to Execute is not used by it.
        /// </summary>
        public ICommand EncoderTypeSelectionChangedCommand
        {
            get
            {
                if (_encoderTypeSelectionChangedCommand == null)
                {
                    _encoderTypeSelectionChangedCommand = new DelegateCommand(this.RefreshOutputAvailability);
                }
                return _encoderTypeSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Created once on first access and wraps RefreshAvailableSimulationSources;
        /// DriveEncoderType and SimulationModeParameter changes reach these methods through the two
        /// commands.
        /// </summary>
        public ICommand SimulationModesSelectionChangedCommand
        {
            get
            {
                return _simulationModesSelectionChangedCommand ?? (_simulationModesSelectionChangedCommand = new DelegateCommand(this.RefreshAvailableSimulationSources));
            }
        }

        public Visibility OutputAreaVisibility
        {
            get { return _outputAreaVisibility; }
            set
            {
                _outputAreaVisibility = value;
                OnPropertyChanged(nameof(OutputAreaVisibility));
            }
        }

        public Visibility OutputModeVisibility
        {
            get { return _outputModeVisibility; }
            set
            {
                _outputModeVisibility = value;
                OnPropertyChanged(nameof(OutputModeVisibility));
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Each slot must implement INotifyPropertyChanged or the explicit cast throws. Removing
        /// the handler before adding it keeps a slot from getting it twice.
        /// </summary>
        public BasicSetupViewModel(IDevice device, EncoderMainViewModel encoderMainViewModel)
        {
            _mainViewModel = encoderMainViewModel;
            Device = device;
            foreach (var slot in Device.Slots)
            {
                var inpc = (INotifyPropertyChanged)slot;
                inpc.PropertyChanged -= Slot_PropertyChanged;
                inpc.PropertyChanged += Slot_PropertyChanged;
            }
            // The settings provider is fetched per device and later used for loading and saving
            // the format.
            _settingsProvider = SettingsManager.GetDeviceSettings(device);
        }

        #endregion Constructors
        #region Methods

        #region Public

        /// <summary>
        /// Returns a new collection holding only those numbered parameters the device actually has.
        /// </summary>
        public ObservableCollection<IParameter> CreateFavoriteParameters(IDevice device, List<ParameterNumber> parameterNumbers)
        {
            var favoriteParameters = new ObservableCollection<IParameter>();
            AddFavoriteParameters(device, favoriteParameters, parameterNumbers);
            return favoriteParameters;
        }

        /// <summary>
        /// Parameters the device lacks are skipped with a trace entry. An exception stops the loop,
        /// but entries already added stay in the collection, and the error is only logged, not
        /// rethrown.
        /// </summary>
        public void AddFavoriteParameters(IDevice device, ObservableCollection<IParameter> favoriteParameters, List<ParameterNumber> parameterNumbers)
        {
            var logger = LogManager.GetCurrentClassLogger();
            try
            {
                foreach (ParameterNumber pNumber in parameterNumbers)
                {
                    var favoriteParameter = device.Parameter(pNumber.Menu, pNumber.Parameter);
                    if (favoriteParameter != null)
                    {
                        favoriteParameters.Add(favoriteParameter);
                        logger.Trace("Added favourite parameter '{0}'", favoriteParameter.Caption);
                    }
                    else
                    {
                        logger.Trace("Omitted non-existent parameter 'Pr{0}.{1}' from favourites", pNumber.Menu, pNumber.Parameter);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Failed to add favourite parameters: " + ex.Message);
            }
        }

        /// <summary>
        /// Reverses the monitoring and subscriptions made by Initialise. Every step is
        /// null-checked, so it also runs when Initialise found nothing or never ran.
        /// </summary>
        public void ClearMonitoring()
        {
            if(SimulationSourceParameterWrapper != null)
            {
                SimulationSourceParameterWrapper.StopMonitoring();
                SimulationSourceParameterWrapper.PropertyChanged -= SimulationSourceParameterWrapper_PropertyChanged;
            }            
            if(DriveEncoderType != null)
            {
                DriveEncoderType.SetMonitoring(this, false);
                DriveEncoderType.PropertyChanged -= DriveEncoderType_PropertyChanged;
            }
            if(SimulationModeParameter != null)
            {
                SimulationModeParameter.SetMonitoring(this, false);
                SimulationModeParameter.PropertyChanged -= SimulationModeParameter_PropertyChanged;
            }
            EditDeviceTypeMonitors(false);
        }

        #endregion Public

        #region Internal

        /// <summary>
        /// Does nothing without a main view model. The wrapper must exist first because the pointer
        /// parameter is needed for the checkbox and the favourites. The format is loaded after
        /// SimulationModeParameter is bound because LoadSelectedFormat requires it. Modes are
        /// populated last so they reflect both the loaded format and the current source selection.
        /// </summary>
        internal void Initialise(IDevice device)
        {
            if (_mainViewModel != null)
            {
                if (SimulationSourceParameterWrapper == null)
                {
                    SimulationSourceParameterWrapper = new ParameterSelectionWrapper();
                    SimulationSourceParameterWrapper.PropertyChanged += SimulationSourceParameterWrapper_PropertyChanged;
                }

                // Parameter 85 of the source menu becomes the pointer; a nonzero value ticks the
                // output checkbox when the page opens.
                var pointerParameter = device.Parameter(_mainViewModel.SourceMenu, 85);
                SimulationSourceParameterWrapper.PointerParameter = pointerParameter;
                if (SimulationSourceParameterWrapper.PointerParameter != null && SimulationSourceParameterWrapper.PointerParameter.Value != 0)
                {
                    EncoderSimulationOutputOnCheckedState = true;
                }
                // Each of these assignments runs its setter's refresh logic immediately, before
                // monitoring has been switched on.
                DriveEncoderType = device.Parameter(_mainViewModel.SourceMenu, 38);
                SimulationModeParameter = device.Parameter(_mainViewModel.SourceMenu, 88);
                SimulationOutputModeParameter = device.Parameter(_mainViewModel.SourceMenu, 98);
                SetupFavouriteParameters(device, SimulationSourceParameterWrapper.PointerParameter);
                LoadSelectedFormat();
                // The output mode row is hidden when the main view model reports an elevator
                // setup.
                OutputModeVisibility = _mainViewModel.IsElevator() ? Visibility.Collapsed : Visibility.Visible;
                if (DriveEncoderType != null)
                {
                    DriveEncoderType.SetMonitoring(this, true);
                    DriveEncoderType.PropertyChanged += DriveEncoderType_PropertyChanged;
                }
                if (SimulationModeParameter != null)
                {
                    SimulationModeParameter.SetMonitoring(this, true);
                    SimulationModeParameter.PropertyChanged += SimulationModeParameter_PropertyChanged;
                }
                PopulateSimulationModes();
            }
        }

        #endregion Internal

        #region Private

        #region Event Handling

        /// <summary>
        /// A new source selection moves the slot-type subscription: the old one is dropped before
        /// the new one is added. The mode list is then rebuilt, because hardware-mode support
        /// depends on which source is selected.
        /// </summary>
        private void SimulationSourceParameterWrapper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ParameterSelectionWrapper && e.PropertyName == nameof(ParameterSelectionWrapper.ParameterSelection))
            {
                EditDeviceTypeMonitors(false);
                EditDeviceTypeMonitors(true);                
                PopulateSimulationModes();
            }
        }

        /// <summary>
        /// A slot's device change can add or remove FM037 sources, so the favourite list is rebuilt
        /// when a pointer is bound.
        /// </summary>
        private void Slot_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Device))
            {
                if ((SimulationSourceParameterWrapper != null) && (SimulationSourceParameterWrapper.PointerParameter != null))
                {
                    SetupFavouriteParameters(Device, SimulationSourceParameterWrapper.PointerParameter);
                }
            }
        }

        /// <summary>
        /// Only value changes with an OK status repopulate the modes; other property changes and
        /// bad-status values are ignored.
        /// </summary>
        private void SelectedInterfaceDeviceType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var parameter = sender as IParameter;
            if (parameter != null && e.PropertyName == nameof(IParameter.Value))
            {
                if (parameter.Value.StatusOk)
                {
                    PopulateSimulationModes();
                }
            }
        }
        #endregion Event Handling

        #region Basic Card helper methods

        /// <summary>
        /// Rebuilds the source choices from the current device mode and slots, then marks the
        /// target as valid.
        /// </summary>
        private void SetupFavouriteParameters(IDevice device, IParameter simulationSourceParameter)
        {
            ObservableCollection<IParameter> favoriteParameters = this.CreateSimulationSourceFavoriteParameters(device);
            SimulationSourceParameterWrapper.Initialise(device, simulationSourceParameter, favoriteParameters);
            SimulationSourceParameterWrapper.IsTargetParameterValid = true;
        }
        /// <summary>
        /// Subscribing only happens when the selected parameter is one of the favourites. The
        /// watched type parameter sits 9 numbers above the selection in the same menu, so a
        /// selection of parameter 29 watches parameter 38 there. Unsubscribing does not clear
        /// _sourceEncoderType.
        /// </summary>
        private void EditDeviceTypeMonitors(bool monitor)
        {
            if (monitor)
            {
                var selection = SimulationSourceParameterWrapper.ParameterSelection.ParameterNumber;
                var selectedSlotDevice = Device.Parameter(selection.Menu, selection.Parameter);

                if (SimulationSourceParameterWrapper.FavoriteParameters.Contains(selectedSlotDevice))
                {
                    var slotTypeParameter = Device.Parameter(selection.Menu, selection.Parameter + 9);
                    if (slotTypeParameter != null)
                    {
                        slotTypeParameter.PropertyChanged += SelectedInterfaceDeviceType_PropertyChanged;
                        _sourceEncoderType = slotTypeParameter;
                    }
                }
            }
            else
            {
                if(_sourceEncoderType != null)
                {
                    _sourceEncoderType.PropertyChanged -= SelectedInterfaceDeviceType_PropertyChanged;
                }                
            }
        }

        /// <summary>
        /// Reads only the first stored entry and parses it through its string form; a value that is
        /// not an integer leaves the format unchanged.
        /// </summary>
        private void LoadSelectedFormat()
        {
            if (_settingsProvider.HasSetting(_formatSettingName, SettingContext.Device) && SimulationModeParameter != null)
            {
                var settings = _settingsProvider.GetSettings(_formatSettingName, SettingContext.Device);
                if (settings.Count > 0)
                {
                    var keyPair = settings.FirstOrDefault();
                    int intValue;
                    if (int.TryParse(keyPair.Value.ToString(), out intValue))
                    {
                        // Goes through the property setter, so a loaded format also rebuilds
                        // modes, writes the output mode and is saved back.
                        SelectedEncoderSimulationFormat = (EncoderSimulationFormat)intValue;
                    }
                }
            }
        }

        /// <summary>
        /// Every property change on the mode parameter runs the refresh command. Only Value changes
        /// realign the format to the new mode and re-notify the bound mode.
        /// </summary>
        private void SimulationModeParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SimulationModesSelectionChangedCommand.Execute(this.SimulationModeParameter);
            if(e.PropertyName == nameof(SimulationModeParameter.Value))
            {
                FindValidEncoderSimulationFormat(this.SelectedEncoderSimulationMode);
                OnPropertyChanged(nameof(SelectedEncoderSimulationMode));                
            }
        }        

        private void DriveEncoderType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.EncoderTypeSelectionChangedCommand.Execute(this.DriveEncoderType);
        }

        /// <summary>
        /// The format is stored as a decimal. LoadSelectedFormat's int.TryParse reads it back, so a
        /// format whose value is 2 is written as 2 and restored as 2.
        /// </summary>
        private void SaveFormat(String settingName, EncoderSimulationFormat format)
        {
            decimal decimalValue = (decimal)format;
            _settingsProvider.WriteSetting<decimal>(_formatSettingName, decimalValue, SettingContext.Device);
        }

        #endregion Basic Card helper methods

        #region Basic Card UI Methods

        /// <summary>
        /// The source list depends on the drive mode. Mode 1 gives one entry; any other mode gives
        /// two fixed entries plus two more for each slot whose device is classified FM037. Those
        /// two are built from slot.Number + 14 and slot.Number + 24 with 29, so slot 2 adds entries
        /// built from 16 and 26.
        /// </summary>
        private ObservableCollection<IParameter> CreateSimulationSourceFavoriteParameters(IDevice device)
        {
            var favorites = new List<ParameterNumber>();
            if(device.Mode.Value == 1) //Open-loop modes already store a position/revolved count
            {
                favorites.Add(new ParameterNumber(0, 3, 16));
            }
            else
            {
                favorites.Add(new ParameterNumber(0, 3, 29));
                favorites.Add(new ParameterNumber(0, 3, 129));                

                foreach (ISlot slot in device.Slots)
                {
                    if (slot.Device != null && (slot.Device.Classifier.IsOneOf(DeviceClassifier.FM037)))
                    {
                        favorites.Add(new ParameterNumber(0, slot.Number + 14, 29));
                        favorites.Add(new ParameterNumber(0, slot.Number + 24, 29));
                    }
                }
            }            

            return CreateFavoriteParameters(device, favorites);
        }

        /// <summary>
        /// Picks a default source if none is set, then lets the main view model update its advanced
        /// settings visibility.
        /// </summary>
        private void RefreshAvailableSimulationSources()
        {
            this.UpdatedSourceAreaUI();
            this._mainViewModel.RefreshAdvancedSettingsVisibility();
        }

        /// <summary>
        /// Reads the encoder type through the main view model's BasicSetup rather than this
        /// instance's field. A null type makes every comparison below false, so output stays
        /// enabled.
        /// </summary>
        private void RefreshOutputAvailability()
        {
            //check for relevant incompatibilities between DriveEncoderType and SimulationMode
            int? driveEncoderType = this._mainViewModel.BasicSetup.DriveEncoderType?.Value.AsInt;            
            if (SimulationModeParameter != null)
            {
                if (SimulationModeParameter.Value.AsInt == 0) //hardware
                {
                    // In hardware mode, type 16 fails this check and turns output off and disables
                    // the checkbox, while type 2 keeps it enabled. Unchecking the box clears the
                    // simulation parameters through UpdateOutputAreaUI.
                    if ((driveEncoderType == 3) || (driveEncoderType == 4) || (driveEncoderType == 5) || (driveEncoderType == 12) || (driveEncoderType >= 15))
                    {
                        EncoderSimulationOutputOnEnabledState = false;                        
                        EncoderSimulationOutputOnCheckedState = false;
                    }                                
                    else
                    {
                        EncoderSimulationOutputOnEnabledState = true;
                    }
                }
                else
                {
                    EncoderSimulationOutputOnEnabledState = true;
                }
            }
            else
            {
                EncoderSimulationOutputOnEnabledState = true;
            }            
            UpdateOutputAreaUI();            
        }

        /// <summary>
        /// Does nothing unless BasicSetup's drive encoder type is bound. When the box is checked,
        /// the output area shows and a default source is picked. When unchecked, the area collapses
        /// and the mode, the pointer, and the named hardware divider and marker lock parameters on
        /// the device are reset.
        /// </summary>
        private void UpdateOutputAreaUI()
        {
            var driverEncoderType = _mainViewModel?.BasicSetup?.DriveEncoderType;
            if (driverEncoderType != null)
            {
                PValue v = _mainViewModel.BasicSetup.DriveEncoderType.Value;
                int driverEncoderTypeValue = v.AsInt;

                this.OutputAreaVisibility = EncoderSimulationOutputOnCheckedState ? Visibility.Visible : Visibility.Collapsed;

                if (EncoderSimulationOutputOnCheckedState)
                {
                    this.RefreshAvailableSimulationSources();
                }
                else
                {
                    if (this.SimulationModeParameter != null)
                    {                        
                        // Writing the default value clears the mode on the device; the
                        // notification makes bindings reread the parameter.
                        this.SimulationModeParameter.Value = default(PValue);
                        OnPropertyChanged(nameof(SimulationModeParameter));
                    }

                    if (this.SimulationSourceParameterWrapper != null && this.SimulationSourceParameterWrapper.PointerParameter != null)
                    {                        
                        this.SimulationSourceParameterWrapper.PointerParameter.Value = default(PValue);
                        OnPropertyChanged(nameof(SimulationSourceParameterWrapper));
                    }
                                        
                    // These parameters are looked up by name and reset only if the device has
                    // them.
                    IParameter hardwareDivider = Device.Parameter("EncSimulationHardwareDivider");
                    if(hardwareDivider != null)
                    {
                        hardwareDivider.Value = 0;
                    }

                    IParameter hardwareMarkerLock = Device.Parameter("EncSimulationHardwareMarkerLock");
                    if(hardwareMarkerLock != null)
                    {
                        hardwareMarkerLock.Value = false;
                    }                    
                }
            }
        }

        /// <summary>
        /// Collapses the output area and clears the mode and pointer values, without the encoder
        /// type check or the named hardware parameters that UpdateOutputAreaUI handles.
        /// </summary>
        private void DisableOutputAreaUI()
        {
            this.OutputAreaVisibility = Visibility.Collapsed;

            if (this.SimulationModeParameter != null)
            {                
                this.SimulationModeParameter.Value = default(PValue);
                OnPropertyChanged(nameof(SimulationModeParameter));
            }

            if (this.SimulationSourceParameterWrapper != null)
            {                
                this.SimulationSourceParameterWrapper.PointerParameter.Value = default(PValue);
                OnPropertyChanged(nameof(SimulationSourceParameterWrapper));
            }
        }
        /// <summary>
        /// Acts only while output is checked and a mode parameter exists. When the pointer is still
        /// 0, it selects parameter 16 of the source menu in drive mode 1 and parameter 29
        /// otherwise, matching the favourites built for each mode.
        /// </summary>
        private void UpdatedSourceAreaUI()
        {            
            if (this._mainViewModel != null && EncoderSimulationOutputOnCheckedState == true)
            {

                if (SimulationModeParameter != null)
                {
                    if (SimulationSourceParameterWrapper?.PointerParameter != null && (SimulationSourceParameterWrapper.PointerParameter.Value == 0))
                    {
                        int sourceParameterNumber = Device.Mode.Value == 1 ? 16 : 29;
                        SimulationSourceParameterWrapper.SelectTargetParameter(_mainViewModel.SourceMenu, sourceParameterNumber);
                        OnPropertyChanged(nameof(SimulationSourceParameterWrapper));                        
                    }                                       
                }
            }
        }

        private void UpdateBasicUi()
        {
            this.PopulateSimulationModes();
            this.SetOutputMode();
        }

        /// <summary>
        /// Clearing the list first resets HasMultipleAvailableModes, and a format outside the
        /// switch leaves the list null. The current mode is then realigned: with SSIBinaryFormat
        /// and mode Hardware, the list is [SSI], so the mode becomes SSI. A mode already in the
        /// list is reassigned to itself, which rewrites the parameter and raises a notification.
        /// </summary>
        private void PopulateSimulationModes()
        {
            ValidSimulationModes = null;
            switch (this.SelectedEncoderSimulationFormat)
            {
                case EncoderSimulationFormat.ABQuadratureSignals:
                case EncoderSimulationFormat.FrequencyDirectionSignals:
                    // Hardware appears only when the selected source and drive encoder type allow
                    // it, so the list can shrink from three modes to two.
                    if (this.EncoderSupportsHardwareMode())
                    {
                        ValidSimulationModes = new List<EncoderSimulationModes> { EncoderSimulationModes.Hardware, EncoderSimulationModes.LinesPerRevolution, EncoderSimulationModes.Ratio };
                    }
                    else
                    {
                        ValidSimulationModes = new List<EncoderSimulationModes> { EncoderSimulationModes.LinesPerRevolution, EncoderSimulationModes.Ratio };
                    }
                    break;
                case EncoderSimulationFormat.ForwardReverseSignals:
                    ValidSimulationModes = new List<EncoderSimulationModes> { EncoderSimulationModes.LinesPerRevolution, EncoderSimulationModes.Ratio };
                    break;
                case EncoderSimulationFormat.SSIGrayCodeFormat:
                case EncoderSimulationFormat.SSIBinaryFormat:
                    ValidSimulationModes = new List<EncoderSimulationModes> { EncoderSimulationModes.SSI };
                    break;                
                default:
                    break;
            }

            if (ValidSimulationModes != null)
            {
                if (ValidSimulationModes.Count > 0 && !ValidSimulationModes.Contains(SelectedEncoderSimulationMode))
                {
                    SelectedEncoderSimulationMode = ValidSimulationModes.FirstOrDefault();
                }
                else if (ValidSimulationModes.Contains(SelectedEncoderSimulationMode))
                {
                    SelectedEncoderSimulationMode = ValidSimulationModes[ValidSimulationModes.IndexOf(SelectedEncoderSimulationMode)];
                }
            }            
        }

        /// <summary>
        /// True only when the selected source is parameter 29 of the source menu and that menu's
        /// parameter 38 holds a listed encoder type. Type 14 also counts when the source menu is
        /// above 3, so type 14 in menu 3 gives false and in menu 4 gives true.
        /// </summary>
        private bool EncoderSupportsHardwareMode()
        {
            if (this.Device != null)
            {
                if (SimulationSourceParameterWrapper?.ParameterSelection != null)
                {
                    var selection = SimulationSourceParameterWrapper.ParameterSelection.ParameterNumber;
                    if (selection.Menu != _mainViewModel.SourceMenu || selection.Parameter != 29)
                    {
                        return false;
                    }
                    IParameter parameter = this.Device.Parameter(_mainViewModel.SourceMenu, 38);
                    if (parameter != null)
                    {
                        return _p1HardwareSupportedEncoderTypes.Contains(parameter.Value.AsInt) || (_mainViewModel.SourceMenu > 3 && parameter.Value == 14);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the output-mode parameter from the format: AB and SSI gray code give 0,
        /// frequency/direction and SSI binary give 1, forward/reverse gives 2. Any other format
        /// leaves it unchanged.
        /// </summary>
        private void SetOutputMode()
        {
            switch (this.SelectedEncoderSimulationFormat)
            {
                case EncoderSimulationFormat.ABQuadratureSignals:
                case EncoderSimulationFormat.SSIGrayCodeFormat:
                    this.SimulationOutputModeParameter.Value = 0;
                    break;
                case EncoderSimulationFormat.FrequencyDirectionSignals:
                case EncoderSimulationFormat.SSIBinaryFormat:
                    this.SimulationOutputModeParameter.Value = 1;
                    break;
                case EncoderSimulationFormat.ForwardReverseSignals:
                    this.SimulationOutputModeParameter.Value = 2;
                    break;
            }
        }
        /// <summary>
        /// Only when the requested mode is outside the current list does it switch to a format
        /// whose list can hold it. Selecting Hardware under ForwardReverseSignals switches to
        /// ABQuadratureSignals, and SSI switches to SSIGrayCodeFormat. The format setter then
        /// rebuilds the list, and NotSelected, which no list contains, ends up on the first mode of
        /// the AB list.
        /// </summary>
        private void FindValidEncoderSimulationFormat(EncoderSimulationModes value)
        {
            if (!ValidSimulationModes.Contains(value))
            {
                switch (value)
                {
                    case EncoderSimulationModes.NotSelected:
                    case EncoderSimulationModes.LinesPerRevolution:
                    case EncoderSimulationModes.Ratio:
                    case EncoderSimulationModes.Hardware:
                        SelectedEncoderSimulationFormat = EncoderSimulationFormat.ABQuadratureSignals;
                        break;
                    case EncoderSimulationModes.SSI:
                        SelectedEncoderSimulationFormat = EncoderSimulationFormat.SSIGrayCodeFormat;
                        break;                    
                    default:
                        break;
                }
            }
        }

        #endregion Basic Card UI Methods

        #endregion Private

        #endregion Methods
    }
    #endregion BasicSetupViewModel
}
