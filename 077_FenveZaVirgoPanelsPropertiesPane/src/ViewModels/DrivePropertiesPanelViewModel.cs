/*
 * Backs a properties panel for drive devices and exposes the selected drive's name, firmware,
 * power-module count, duty-dependent ratings and connection info for data binding. The host calls
 * IsApplicableForObject, and on a drive this assigns Device. The Device setter moves event
 * subscriptions from the old device and its power-modules parameter to the new one, then refreshes
 * every bound property. Device, parameter and online-state events then keep the derived values
 * current. Commands are looked up lazily from the imported command manager and always act on the
 * context of the current device.
 */
namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.Common.Devices;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Services.UI.Workspace;
    using FenveZa.Virgo.Panels.PropertiesPanel;
    using Services.Devices.Connections;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using Properties;

    [ExportPropertiesPanel]
    public class DrivePropertiesPanelViewModel : ViewModelBase, IPropertiesPanel
    {
        /// <summary>
        /// The getter-only collection is cleared and refilled in place by PopulateAdditionalInfo,
        /// so bindings to this one instance stay valid across device changes.
        /// </summary>
        public ObservableCollection<AdditionalConnectionInfo> AdditionalConnectionInfo { get; } = new ObservableCollection<AdditionalConnectionInfo>();

        [Import]
        private ICommandManager _commandManager;
        private IDevice _device;
        private readonly Guid _guid = new Guid("{9BB87E4A-0A7A-4b09-8B19-3140D4892257}");
        /// <summary>
        /// Starts true so the first ChangeModeCommand read attempts the lookup, and the Device
        /// setter sets it back to true for each new device.
        /// </summary>
        private bool _canChangeMode = true;
        private bool _canChangeDriveModel;
        private DelegateCommand _renameCommand;
        private DelegateCommand _changeModeCommand;
        private DelegateCommand _changeDriveModelCommand;
        /// <summary>
        /// True whenever the device is absent or in any state other than Online;
        /// IsNumberOfPowerModulesEditable reads it.
        /// </summary>
        private bool _offline;
        private CommandContext _deviceCommandContext;
        /// <summary>
        /// Name of the device parameter looked up in the Device setter and watched for value
        /// changes.
        /// </summary>
        private const string PowerModulesName = "NumberOfPowerModulesDetected";
        private IParameter _numberOfPowerModules;
        /// <summary>
        /// Model multiplier cached when the device is assigned, so
        /// NumberOfPowerModulesPropertyChanged can detect when a new module count changes it.
        /// </summary>
        private int _multiplier;
        private string _displayName;

        public DrivePropertiesPanelViewModel()
        {
            _offline = true;
            CommsSettings = new CommsSettingsViewModel();
        }

        public IDevice Device
        {
            get => _device;
            set
            {
                // Assigning the same device again does nothing, so handlers are never attached
                // twice.
                if (_device != value)
                {
                    if (_device != null)
                    {
                        // Old handlers are removed before the field is overwritten; otherwise the
                        // previous device would keep raising changes into this panel.
                        _device.OnlineStateChanged -= OnlineStateChanged;
                        _device.PropertyChanged -= DevicePropertyChanged;
                    }

                    //Detach the property changed event for the number of power modules parameter
                    if (_numberOfPowerModules != null)
                    {
                        _numberOfPowerModules.SetMonitoring(this, false);
                        _numberOfPowerModules.PropertyChanged -= NumberOfPowerModulesPropertyChanged; 
                    }

                    _device = value;
                    CanChangeMode = true;
                    // Drive-model changes need the device to be exactly Offline, while _offline
                    // below treats every non-Online state as offline, so a device in some third
                    // state is offline here but cannot change model.
                    CanChangeDriveModel = _device != null && _device.OnlineState.Equals(OnlineState.Offline);
                    _offline = _device == null || _device.OnlineState != OnlineState.Online;

                    // A context is built even for a null device. The command lambdas read this
                    // field on every call, so existing commands follow each new device.
                    _deviceCommandContext = new CommandContext(this, _device);
                    if (_device != null)
                    {
                        _device.OnlineStateChanged += OnlineStateChanged;
                        _device.PropertyChanged += DevicePropertyChanged;
                        _multiplier = Device.Model.Multiplier;

                        //Attach the property changed event to the number of power modules parameter selected
                        _numberOfPowerModules = Device.Parameter(PowerModulesName);

                        if (_numberOfPowerModules != null)
                        {
                            _numberOfPowerModules.SetMonitoring(this, true);
                            _numberOfPowerModules.PropertyChanged += NumberOfPowerModulesPropertyChanged;
                        }
                    }
                    // CommsSettings is kept on the same device, including null on Reset.
                    CommsSettings.Device = value;

                    // Raised only after the fields and subscriptions above are in place, so
                    // bindings that re-read see the new device.
                    RaiseAllPropertiesChanged();

                    //Populate the additional info grid
                    PopulateAdditionalInfo();
                }
            }
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a model change alters frame size, ratings and name, so other device properties
            // are ignored.
            if (Device != null && e.PropertyName == "Model")
            {
                //HACK. There a limit in the number of power modules some FrameSize 7-8 support.
                // Ensure the value is set properly if the drive model is changed.
                if (Device.Model.FrameSize < 9 && NumberOfPowerModules > MaximumNumberOfPowerModules)
                {
                    // Below frame size 9 both limits return 1, so for example a value of 3 on a
                    // frame size 8 model is greater than the maximum of 1 and is reset to 1.
                    NumberOfPowerModules = MinimumNumberOfPowerModules;
                }

                RaisePropertyChanged(() => MaximumNumberOfPowerModules);
                RaisePropertyChanged(() => IsNumberOfPowerModulesEditable);
                RaisePropertyChanged(() => MotorShaftPowerkW);
                RaisePropertyChanged(() => DriveRatedCurrentA);
                RaisePropertyChanged(() => DisplayName);
            }
        }
        private void NumberOfPowerModulesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Value")
            {
                RaisePropertyChanged(() => NumberOfPowerModules);
                RaisePropertyChanged(() => MotorShaftPowerkW);
                RaisePropertyChanged(() => DriveRatedCurrentA);

                // When the new module count has changed the model's multiplier, the cache is
                // updated first, so the next Value change compares against the new multiplier.
                if(Device.Model.Multiplier != _multiplier)
                {
                    _multiplier = Device.Model.Multiplier;
                    // The current model is assigned to the device again after the multiplier
                    // changes.
                    Device.Model = Device.Model;
                }
            }
        }

        private void OnlineStateChanged(object sender, OnlineState state)
        {
            _offline = state != OnlineState.Online;
            RaisePropertyChanged(() => IsNumberOfPowerModulesEditable);

            // Any state change updates editability, but the connection grid and firmware version
            // are refreshed only on reaching Online or Offline.
            if (state == OnlineState.Online || state == OnlineState.Offline)
            {
                PopulateAdditionalInfo();
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        private void PopulateAdditionalInfo()
        {
            // Only value providers that expose connection info fill the grid. Otherwise the
            // grid is left empty.
            AdditionalConnectionInfo.Clear();
            var connectionInfo = Device?.ValueProvider as IConnectionAdditionalInfo;
            if (connectionInfo != null)
            {
                // Only the NetworkNodeName entry is shown and any other keys are skipped, so the
                // grid holds at most one row per entry with that key.
                foreach (var item in connectionInfo.AdditionalInfo)
                {
                    if (item.Key == "NetworkNodeName")
                    {
                        AdditionalConnectionInfo.Add(new AdditionalConnectionInfo(Strings.SR.AdditionInfo_NetworkName, item.Value));
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Reads 0 when no device is set or the device gives no firmware version.
        /// </summary>
        public int FirmwareVersion => _device?.FirmwareVersion ?? 0;
        public CommsSettingsViewModel CommsSettings { get; private set; }

        public bool CanChangeMode
        {
            get => _canChangeMode;
            private set
            {
                _canChangeMode = value;
                RaisePropertyChanged(() => CanChangeMode);
            }
        }

        public bool CanChangeDriveModel
        {
            get => _canChangeDriveModel;
            private set
            {
                _canChangeDriveModel = value;
                RaisePropertyChanged(() => CanChangeDriveModel);
            }
        }

        public ICommand RenameCommand
        {
            get
            {
                // Created once and reused for later devices; the execute and can-execute lambdas
                // go through the current command context.
                if (_renameCommand == null)
                {
                    string commandName = "RenameObject";
                    var command = _commandManager.Commands[commandName];
                    _renameCommand = new DelegateCommand(() => command.Execute(_deviceCommandContext), () => command.CanExecute(_deviceCommandContext));
                }

                return _renameCommand;
            }
        }

        public ICommand ChangeModeCommand
        {
            get
            {
                // If the command manager has no mode command, CanChangeMode becomes false and
                // later reads skip the lookup until a new device resets the flag.
                if (_changeModeCommand == null && CanChangeMode)
                {
                    if (_commandManager != null && _commandManager.Commands.Contains("ChangeDeviceModeCommand"))
                    {
                        var command = _commandManager.Commands["ChangeDeviceModeCommand"];
                        _changeModeCommand = new DelegateCommand(() => command.Execute(_deviceCommandContext), () => command.CanExecute(_deviceCommandContext));
                    }

                    CanChangeMode = _changeModeCommand != null;
                }

                return _changeModeCommand;
            }
        }

        public ICommand ChangeDriveModelCommand
        {
            get
            {
                // The lookup is tried only while the device is Offline, and a missing command sets
                // CanChangeDriveModel to false.
                if (_changeDriveModelCommand == null && CanChangeDriveModel)
                {
                    if (_commandManager != null)
                    {
                        FenveZa.ActivityShell.Commands.Command command = _commandManager.Commands["ChangeDriveModelCommand"];
                        if (command != null)
                        {
                            _changeDriveModelCommand = new DelegateCommand(() => command.Execute(_deviceCommandContext), () => command.CanExecute(_deviceCommandContext));
                        }
                    }

                    CanChangeDriveModel = _changeDriveModelCommand != null;
                }

                return _changeDriveModelCommand;
            }
        }

        public string DisplayName
        {
            get
            {
                if (Device?.Classifier == null)
                {
                    return string.Empty;
                }

                // Virtual products in the Apollo family show the model's InternalName string
                // property, or an empty string when the model or property is absent. Every other
                // device shows the model name.
                if (Device.Classifier.Family.Value == Device.Classifier.Families.Apollo)
                {
                    if (Device.Classifier.Product.Value == Device.Classifier.Products.Aarch64Virt
                        || Device.Classifier.Product.Value == Device.Classifier.Products.X86Virt)
                    {
                        var model = Device.Model;
                        var iName = model?.Property("InternalName") as IStringProperty;
                        _displayName = (model != null && iName != null) ? iName.Value : "";
                    }
                    else
                    {
                       _displayName = Device.Model.Name;
                    }
                }
                else
                {
                    _displayName = Device.Model.Name;
                }

                return _displayName;
            }
        }

        public bool IsNumberOfPowerModulesEditable
        {
            get
            {              
                bool editable = false;

                if (_offline)
                {
                    // Editing needs an offline device and a real range. Below frame size 9 both
                    // limits are 1, so the count is never editable there.
                    editable = MaximumNumberOfPowerModules > MinimumNumberOfPowerModules;
                }

                return editable;
            }
        }

        public int NumberOfPowerModules
        {
            get
            {
                // Falls back to one module when the device has no power-modules parameter.
                int val = 1;
                if (_numberOfPowerModules != null)
                {
                    val = _numberOfPowerModules.Value.AsInt;
                }

                return val;
            }

            set
            {
                // Without the parameter the assignment is dropped silently.
                if (_numberOfPowerModules != null)
                {
                    _numberOfPowerModules.SetValue(new Parameters.Values.PValue(value));
                    RaisePropertyChanged(() => NumberOfPowerModules);
                }
            }
        }

        public int MinimumNumberOfPowerModules
        {
            get
            {
                int val = 1;
                // The parameter's own minimum is used only for frame size 9 and above; otherwise,
                // or with no parameter or model, the minimum is 1.
                if (Device != null && _numberOfPowerModules != null)
                {
                    if (Device.Model?.FrameSize >= 9)
                    {
                        val = _numberOfPowerModules.Minimum.AsInt;
                    }
                }

                return val;
            }
        }

        public int MaximumNumberOfPowerModules
        {
            get
            {
                int val = 1;
                if (Device != null && _numberOfPowerModules != null)
                {
                    // Same rule as the minimum: the parameter's maximum applies only from frame
                    // size 9, otherwise the cap is 1.
                    if (Device.Model?.FrameSize >= 9)
                    {
                        val = _numberOfPowerModules.Maximum.AsInt;
                    }
                }

                return val;
            }
        }

        public decimal MotorShaftPowerkW
        {
            get
            {
                if (Device != null)
                {
                    // Heavy-duty devices read the HD model property and others the ND one. The
                    // value is 0 when there is no device, or the model lacks that property, or the
                    // property is not a constant value.
                    if (Device.IsHeavyDuty())
                    {
                        if (Device.Model?.Property("HDMotorShaftPowerkW") is IConstantValueProperty property)
                        {
                            return property.Value.AsDecimal;
                        }
                    }
                    else
                    {
                        if (Device.Model?.Property("NDMotorShaftPowerkW") is IConstantValueProperty property)
                        {
                            return property.Value.AsDecimal;
                        }
                    }
                }

                return 0.0m;
            }
        }

        public decimal DriveRatedCurrentA
        {
            get
            {
                if (Device != null)
                {
                    // Chosen like MotorShaftPowerkW, with the HD or ND rated-current property, and
                    // also 0 when the property cannot be read.
                    if (Device.IsHeavyDuty())
                    {
                        if (Device.Model?.Property("HDDriveRatedCurrentA") is IConstantValueProperty property)
                        {
                            return property.Value.AsDecimal;
                        }   
                    }
                    else
                    {
                        if (Device.Model?.Property("NDDriveRatedCurrentA") is IConstantValueProperty property)
                        {
                            return property.Value.AsDecimal;
                        }
                    }
                }

                return 0.0m;
            }
        }

        #region IPropertiesPanel Members

        /// <summary>
        /// Reading Category throws NotSupportedException.
        /// </summary>
        public string Category => throw new NotSupportedException();

        public Guid Guid => _guid;

        public string InternalName => "DrivePropertiesPanel";

        /// <summary>
        /// The title switches to the unknown-device text whenever no device is assigned.
        /// </summary>
        public string Title => _device != null ? Strings.SR.DrivePropertiesPanelTitle : Strings.SR.DevicePropertiesPanelTitleUnknown;

        public object Content => this;

        /// <summary>
        /// Accepting an object is not side-effect free: a matching drive is assigned to Device at
        /// once, which rewires all subscriptions.
        /// </summary>
        public bool IsApplicableForObject(object obj)
        {
            // Only devices whose classifier reports the Drive type are accepted. Objects with no
            // classifier are rejected without touching the current device.
            if (obj is IDevice device && device.Classifier != null && device.Classifier.DeviceType == DeviceType.Drive)
            {
                Device = device;
                return true;
            }

            return false;
        }

        public bool Validate() => true;

        /// <summary>
        /// Clearing the device runs the full setter, which detaches all handlers and empties the
        /// connection grid.
        /// </summary>
        public void Reset() => Device = null;

        #endregion
    }
}
