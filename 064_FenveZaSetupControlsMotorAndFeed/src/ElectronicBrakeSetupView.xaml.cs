/*
 * Shows braking resistor setup for a device and warns when the configured resistance is too low.
 * On a device or drive mode change it builds a list of three resistor parameters, subscribes to
 * the resistance parameter and compares its value with MinimumResistance to show or collapse
 * MinimumResistanceWarningPanel. MinimumResistance and the two power ratings come from
 * DeviceServices.GetBrakeRatingData and are read again when the device's Model property changes.
 * The fitted Yes/No radio choice is restored from the device's persistent settings on a device
 * change and written back by SavePersistentSettings. Live monitoring of the resistance parameter
 * is requested only while the device is online.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Services.Devices.Brake;
using FenveZa.Setup.Settings;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Interaction logic for ElectronicBrakeSetupView.xaml
    /// </summary>
    public partial class ElectronicBrakeSetupView : DeviceControlBase
    {
        #region Properties

        private FenveZa.Parameters.IParameter _brakingResistorResistance;
        private FenveZa.Parameters.IParameter _brakingResistorRatedPower;
        private FenveZa.Parameters.IParameter _brakingResistorThermalTimeConstant;
        /// <summary>
        /// Rating values from the drive data; MinimumResistance is the threshold that
        /// CheckBrakeResistance compares the resistance value against.
        /// </summary>
        private double _minimumResistance;
        private double _instantaneousPowerRating;
        private double _continuousPowerRating;

        #endregion

        /// <summary>
        /// Key under which the fitted choice is stored in the device's persistent settings, as
        /// decimal 1 for Yes and 0 for No.
        /// </summary>
        private const string _dynamicResistorSettingName = "DynamicBrakeResistorFitted";

        #region Fields

        /// <summary>
        /// Position matters: index 0 is the resistance, 1 the rated power and 2 the thermal time
        /// constant, and the monitoring code reads index 0. An entry is null when the device
        /// returns no parameter for that name.
        /// </summary>
        private List<FenveZa.Parameters.IParameter> _electronicBrakeParameters;
        /// <summary>
        /// Settings store of the current device, replaced on each device change; while it is null,
        /// SavePersistentSettings writes nothing.
        /// </summary>
        private FenveZa.Setup.Settings.ISettingsProvider _settingsProvider;
        /// <summary>
        /// Reset to false on each device change and set to true once a saved value has been parsed
        /// and applied.
        /// </summary>
        private bool _resistorSettingLoaded;

        #endregion

        #region Public Properties

        public IModel DeviceModel { get; set; }

        /// <summary>
        /// Notifies only when the list reference changes; GetElectronicBrakeSetupParameters builds
        /// a new list on every call, so each device or drive mode change raises a notification.
        /// </summary>
        public List<FenveZa.Parameters.IParameter> ElectronicBrakeParameters
        {
            get => _electronicBrakeParameters;
            set
            {
                if (Equals(value, _electronicBrakeParameters))
                {
                    return;
                }

                _electronicBrakeParameters = value;
                OnPropertyChanged(nameof(ElectronicBrakeParameters));
            }
        }

        /// <summary>
        /// The double Equals check suppresses notification when the same value is set again, for
        /// example when new rating data repeats the old numbers.
        /// </summary>
        public double MinimumResistance
        {
            get => _minimumResistance;
            set
            {
                if (value.Equals(_minimumResistance))
                {
                    return;
                }

                _minimumResistance = value;
                OnPropertyChanged(nameof(MinimumResistance));
            }
        }

        public double InstantaneousPowerRating
        {
            get => _instantaneousPowerRating;
            set
            {
                if (value.Equals(_instantaneousPowerRating))
                {
                    return;
                }

                _instantaneousPowerRating = value;
                OnPropertyChanged(nameof(InstantaneousPowerRating));
            }
        }

        public double ContinuousPowerRating
        {
            get => _continuousPowerRating;
            set
            {
                if (value.Equals(_continuousPowerRating))
                {
                    return;
                }

                _continuousPowerRating = value;
                OnPropertyChanged(nameof(ContinuousPowerRating));
            }
        }

        public FenveZa.Parameters.IParameter BrakingResistorResistance
        {
            get => _brakingResistorResistance;
            private set
            {
                if (Equals(value, _brakingResistorResistance))
                {
                    return;
                }

                _brakingResistorResistance = value;
                OnPropertyChanged(nameof(BrakingResistorResistance));
            }
        }

        public FenveZa.Parameters.IParameter BrakingResistorRatedPower
        {
            get => _brakingResistorRatedPower;
            private set
            {
                if (Equals(value, _brakingResistorRatedPower))
                {
                    return;
                }

                _brakingResistorRatedPower = value;
                OnPropertyChanged(nameof(BrakingResistorRatedPower));
            }
        }

        public FenveZa.Parameters.IParameter BrakingResistorThermalTimeConstant
        {
            get => _brakingResistorThermalTimeConstant;
            private set
            {
                if (Equals(value, _brakingResistorThermalTimeConstant))
                {
                    return;
                }

                _brakingResistorThermalTimeConstant = value;
                OnPropertyChanged(nameof(BrakingResistorThermalTimeConstant));
            }
        }

        #endregion

        public ElectronicBrakeSetupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Monitoring is stopped before the list is rebuilt, because StopMonitoringResistance
        /// detaches from ElectronicBrakeParameters[0] and afterwards that slot holds the new
        /// parameter, leaving the old one still subscribed.
        /// </summary>
        public override Task OnDriveModeChanged()
        {
            if (Device != null)
            {
                StopMonitoringResistance();
                SetNewDeviceParameters(Device);
                GetNewDriveModelInfo(Device);
            }

            return base.OnDriveModeChanged();
        }

        /// <summary>
        /// Writes 1 when Yes is checked and 0 otherwise, which includes an indeterminate (null)
        /// IsChecked. Nothing is written before a device has been set or before the radio exists.
        /// </summary>
        public void SavePersistentSettings()
        {
            if (_settingsProvider != null && dynamicBrakingResistorFittedYesRadio != null)
            {
                _settingsProvider.WriteSetting(_dynamicResistorSettingName, (decimal)(dynamicBrakingResistorFittedYesRadio.IsChecked == true ? 1 : 0), SettingContext.Persistent);
            }
        }

        /// <summary>
        /// The settings provider is assigned and the loaded flag reset before LoadDeviceSettings,
        /// which reads both and would dereference a null provider on the first device.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                StopMonitoringResistance();
            }

            if (newDevice != null)
            {
                SetNewDeviceParameters(newDevice);
                GetNewDriveModelInfo(newDevice);
                _settingsProvider = SettingsManager.GetDeviceSettings(newDevice);
                _resistorSettingLoaded = false;
                LoadDeviceSettings(newDevice);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// The saved choice is applied once for each device change. A missing, empty or unparsable
        /// setting leaves No checked.
        /// </summary>
        private void LoadDeviceSettings(IDevice newDevice)
        {
            if (!_resistorSettingLoaded && _settingsProvider.HasSetting(_dynamicResistorSettingName, SettingContext.Persistent))
            {
                var savedSetting = _settingsProvider.GetSettings(_dynamicResistorSettingName, SettingContext.Persistent);
                // Only the first entry is used. Its value goes through ToString and
                // decimal.TryParse: a stored 1 becomes "1" and checks Yes, while 0 or any other
                // number, such as 2, checks No.
                if (savedSetting.Count > 0)
                {
                    var setting = savedSetting.FirstOrDefault();
                    if (decimal.TryParse(setting.Value.ToString(), out var dynamicResistorFitted))
                    {
                        dynamicBrakingResistorFittedYesRadio.IsChecked = dynamicResistorFitted == 1;
                        // No is set as the inverse of Yes so that exactly one of the pair ends up
                        // checked.
                        dynamicBrakingResistorFittedNoRadio.IsChecked = !dynamicBrakingResistorFittedYesRadio.IsChecked;
                        _resistorSettingLoaded = true;
                        return;
                    }
                }
            }

            // Reached when the setting is absent, the list is empty, the value does not parse, or
            // the flag was already set.
            dynamicBrakingResistorFittedNoRadio.IsChecked = true;
        }

        protected override Task OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A model change can bring different rating data, so the minimum resistance and power
            // ratings are read again.
            if (e.PropertyName == nameof(Device.Model))
            {
                GetNewDriveModelInfo(Device);
            }

            return base.OnDevicePropertyChanged(sender, e);
        }

        /// <summary>
        /// Requests monitoring of the resistance parameter when the device goes online and turns it
        /// off for any other state.
        /// </summary>
        protected override Task OnOnlineStateChanged(object sender, OnlineState state)
        {
            if (ElectronicBrakeParameters[0] != null)
            {
                MonitorOnLoop(ElectronicBrakeParameters[0], state == OnlineState.Online);
            }

            return base.OnOnlineStateChanged(sender, state);
        }

        private void GetNewDriveModelInfo(IDevice newDevice)
        {
            GetDriveRatingData(newDevice);
        }

        private void GetDriveRatingData(IDevice newDevice)
        {
            // When no rating data is returned, the previous device's ratings stay in place.
            var driveData = DeviceServices.GetBrakeRatingData(newDevice);
            if (driveData != null)
            {
                MinimumResistance = driveData.MinimumResistance;
                InstantaneousPowerRating = driveData.InstantaneousPowerRating;
                ContinuousPowerRating = driveData.ContinuousPowerRating;
            }
        }

        /// <summary>
        /// The resistance is monitored and checked only when all three parameters exist; if any one
        /// is null, the warning panel keeps its last visibility.
        /// </summary>
        private void SetNewDeviceParameters(IDevice newDevice)
        {
            GetElectronicBrakeSetupParameters(newDevice);
            if (ResistorParametersRead(ElectronicBrakeParameters))
            {
                MonitorResistance(ElectronicBrakeParameters[0]);
            }
        }

        private void GetElectronicBrakeSetupParameters(IDevice newDevice)
        {
            ElectronicBrakeParameters = new List<FenveZa.Parameters.IParameter>
            {
                newDevice.Parameter("BrakingResistorResistance"),
                newDevice.Parameter("BrakingResistorPower"),
                newDevice.Parameter("BrakingResistorThermalTc"),
            };
        }

        /// <summary>
        /// Returns false for a null list or any null entry. An empty list returns true because the
        /// loop never runs.
        /// </summary>
        private bool ResistorParametersRead(List<FenveZa.Parameters.IParameter> resistorParameters)
        {
            var allRead = true;
            if (resistorParameters != null)
            {
                foreach (var par in resistorParameters)
                {
                    if (par == null)
                    {
                        allRead = false;
                    }
                }
            }
            else
            {
                allRead = false;
            }

            return allRead;
        }

        /// <summary>
        /// The handler is attached before monitoring starts so that value updates produced by
        /// monitoring reach it. The immediate check then evaluates the value the parameter already
        /// holds.
        /// </summary>
        private void MonitorResistance(FenveZa.Parameters.IParameter resistance)
        {
            resistance.PropertyChanged += BrakingResistorResistance_PropertyChanged;
            MonitorOnLoop(resistance, true);
            CheckBrakeResistance(resistance);
        }

        /// <summary>
        /// Monitoring is enabled only when it is requested and the device is online; passing false
        /// turns it off whatever the online state. This view is passed as the monitoring owner.
        /// </summary>
        private void MonitorOnLoop(FenveZa.Parameters.IParameter parameter, bool monitoringOn)
        {
            if (parameter != null && Device != null)
            {
                parameter.SetMonitoring(this, monitoringOn && Device.OnlineState == OnlineState.Online);
            }
        }

        /// <summary>
        /// Guards against the first device change, when no list has been built yet.
        /// </summary>
        private void StopMonitoringResistance()
        {
            if (ElectronicBrakeParameters != null && ElectronicBrakeParameters[0] != null)
            {
                ElectronicBrakeParameters[0].PropertyChanged -= BrakingResistorResistance_PropertyChanged;
                MonitorOnLoop(ElectronicBrakeParameters[0], false);
            }
        }

        /// <summary>
        /// Only changes to Value re-run the check; changes to other properties are ignored.
        /// </summary>
        private void BrakingResistorResistance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is FenveZa.Parameters.IParameter resistance)
            {
                if (e.PropertyName == nameof(IParameter.Value))
                {
                    CheckBrakeResistance(resistance);
                }
            }
        }

        /// <summary>
        /// Casts Value to double, and only a strictly lower value shows the panel. With
        /// MinimumResistance at 20, a value of 15 shows the warning, while 20 or 25 collapses it.
        /// </summary>
        private void CheckBrakeResistance(FenveZa.Parameters.IParameter resistance)
        {
            if ((double)resistance.Value < MinimumResistance)
            {
                MinimumResistanceWarningPanel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MinimumResistanceWarningPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
