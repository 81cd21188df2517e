/*
 * Keeps a motor stall current for each device and derives the iron-loss percentage parameter from
 * it. When the device changes, the outgoing device's stall current is written to its settings
 * provider. For the incoming device, the provider, the stored stall current and three drive
 * parameters (iron loss percentage, rated current, heavy-duty maximum) are then fetched in that
 * order. The stall current can also be copied from a permanent-magnet servo motor. The calculation
 * squares the ratio of a scaled rated current to the stall current, and it writes the result only
 * when that result is not negative.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using FenveZa.Devices;
    using FenveZa.Mechanical.Motors;
    using FenveZa.Parameters;
    using FenveZa.Setup.Controls.Devices;
    using FenveZa.Setup.Controls.MotorAndFeedback.ViewModels;
    using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
    using static FenveZa.Setup.Core;
    using FenveZa.Setup.Settings;

    /// <summary>
    /// Interaction logic for IronLossConfig.xaml
    /// </summary>
    public partial class IronLossConfig : DeviceControlBase
    {
        /// <summary>
        /// Key under which the stall current is stored in the device settings; it is also the
        /// property name raised when the value changes.
        /// </summary>
        private const string StallCurrentSettingName = "MotorStallCurrent";
        private decimal _motorStallCurrent;
        private IParameter _ironLossAsAPercentage;
        private IParameter _ratedCurrent;
        private IParameter _maxHeavyDutyRating;

        #region public members

        /// <summary>
        /// Negative input is stored as 0, and a notification is raised only when the stored value
        /// actually changes.
        /// </summary>
        public decimal MotorStallCurrent
        {
            get
            {
                return _motorStallCurrent;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value.Equals(_motorStallCurrent))
                {
                    return;
                }

                _motorStallCurrent = value;
                OnPropertyChanged(StallCurrentSettingName);
            }
        }

        public IParameter IronLossAsAPercentage
        {
            get
            {
                return _ironLossAsAPercentage;
            }
            set
            {
                if (Equals(value, _ironLossAsAPercentage))
                {
                    return;
                }
                _ironLossAsAPercentage = value;
                OnPropertyChanged("IronLossAsAPercentage");
            }
        }

        public IParameter RatedCurrent
        {
            get
            {
                return _ratedCurrent;
            }
            set
            {
                if (Equals(value, _ratedCurrent))
                {
                    return;
                }
                _ratedCurrent = value;
                OnPropertyChanged("RatedCurrent");
            }
        }

        public IParameter MaxHeavyDutyRating
        {
            get
            {
                return _maxHeavyDutyRating;
            }
            set
            {
                if (Equals(value, _maxHeavyDutyRating))
                {
                    return;
                }
                _maxHeavyDutyRating = value;
                OnPropertyChanged("MaxHeavyDutyRating");
            }
        }

        public IronLossConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the stall current only from a permanent-magnet servo motor that has a stall
        /// current set; a null or other motor leaves the value untouched. A recalculation started
        /// here shows no warnings.
        /// </summary>
        public void TryGetStallCurrent(MotorViewModel motor, bool autoCalculateIronLosses)
        {
            if (motor != null)
            {
                var servomotor = motor.Motor as IPermanentMagnetServoMotor;

                if (servomotor != null && servomotor.CurrentStall != null)
                {
                    MotorStallCurrent = servomotor.CurrentStall.Value;
                    if (autoCalculateIronLosses)
                    {
                        CalculateIronLosses();
                    }
                }
            }
        }

        #endregion

        #region protected members
        /// <summary>
        /// Order matters here. The old stall current is saved while the old provider is still
        /// assigned, and the new provider is fetched before LoadSettings reads from it. Monitoring
        /// starts only after the parameters are fetched, because it acts on the iron loss
        /// parameter.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                SaveSettings();
                SetMonitoring(false);
                ClearParameters();
                ClearSettingsProvider();
            }

            if (newDevice != null)
            {
                GetSettingsProvider(newDevice);     
                LoadSettings(newDevice);
                GetSetupParameters(newDevice);
                SetMonitoring(true);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// Only the iron loss parameter is monitored; when it is null, nothing happens.
        /// </summary>
        private void SetMonitoring(bool monitoring)
        {
            if (IronLossAsAPercentage != null)
            {
                IronLossAsAPercentage.SetMonitoring(this, monitoring);
            }
        }

        /// <summary>
        /// Moves the Reset subscription to the new provider, so a reset reloads the stall current
        /// only from the current provider.
        /// </summary>
        protected override Task OnSettingsProviderChanged(ISettingsProvider oldProvider, ISettingsProvider newProvider)
        {
            if (oldProvider != null)
            {
                oldProvider.Reset -= OnSettingsProviderReset;
            }
            if (newProvider != null)
            {
                newProvider.Reset += OnSettingsProviderReset;
            }

            return base.OnSettingsProviderChanged(oldProvider, newProvider);
        }
        #endregion

        #region private functions
        private void ClearSettingsProvider()
        {
            if (SettingsProvider != null)
            {
                SettingsProvider = null;
            }
        }

        private void GetSettingsProvider(IDevice device)
        {
            if (device != null)
            {
                SettingsProvider = SettingsManager.GetDeviceSettings(device);
            }
        }

        private void OnSettingsProviderReset(object sender, SettingsProviderResetEventArgs e)
        {
            if (Device != null)
            {
                LoadSettings(Device);
            }
        }

        private void SaveSettings()
        {
            if (SettingsProvider != null)
            {
                SettingsProvider.WriteSetting(StallCurrentSettingName, MotorStallCurrent, SettingContext.Feature);
            }
        }

        /// <summary>
        /// With a provider but no stored value, the stall current falls back to 0 instead of
        /// keeping the previous device's value; with no provider, the value is left as it is.
        /// </summary>
        private void LoadSettings(IDevice newDevice)
        {
            if (SettingsProvider != null)
            {
                if (SettingsProvider.HasSetting(StallCurrentSettingName, SettingContext.Feature))
                {
                    MotorStallCurrent = SettingsProvider.ReadSetting(StallCurrentSettingName, 0m, SettingContext.Feature);
                }
                else
                {
                    MotorStallCurrent = 0;
                }
            }
        }

        private void GetSetupParameters(IDevice newDevice)
        {
            IronLossAsAPercentage = Device.Parameter("PercentageIronLossesAtRatedSpeed");
            RatedCurrent = Device.Parameter("RatedCurrent");
            MaxHeavyDutyRating = Device.Parameter("MaxHeavyDutyRating");
        }

        private void ClearParameters()
        {
            IronLossAsAPercentage = null;
            RatedCurrent = null;
            MaxHeavyDutyRating = null;
        }

        /// <summary>
        /// A zero stall current would be a divisor in the ratio below, so the button shows a
        /// message instead. Calculations started here report negative results to the user.
        /// </summary>
        private void CalculateIronLosses_OnClick(object sender, RoutedEventArgs e)
        {
            if (MotorStallCurrent == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.InvalidStallCurrent, Properties.Resources.InvalidStallCurrentHeader);
                return;
            }

            CalculateIronLosses(true);
        }

        /// <summary>
        /// Does nothing unless both the iron loss and rated current parameters exist. The loss
        /// factor is 1.05 when the rated current is within the maximum current and 1.01 otherwise.
        /// </summary>
        private void CalculateIronLosses(bool warnFailures=false)
        {
            if ((IronLossAsAPercentage != null) && (RatedCurrent != null))
            {
                //Calculate maximum current
                int maximumCurrent = -1;
                // Without a heavy-duty parameter, the maximum comes from the model's rated-current
                // text. It stays -1 when there is no model, and a failed parse sets it to 0, so
                // any positive rated current then takes the 1.01 factor.
                if (MaxHeavyDutyRating == null)
                {
                    if ((Device != null) && (Device.Model != null))
                    {
                        int.TryParse(Device.Model.HDDriveRatedCurrentA, out maximumCurrent);
                    }
                }
                else
                {
                    maximumCurrent = MaxHeavyDutyRating.Value.AsInt;
                }

                //Calculate percentage
                double lossFactor = (double)RatedCurrent.Value <= maximumCurrent ? 1.05 : 1.01;
                double ratedCurrentValue = (double)RatedCurrent.Value;
                double motorStallCurrentValue = (double)MotorStallCurrent;

                // Example: rated 10, stall 12 and maximum 20 give factor 1.05. Then 1.05*10/12 =
                // 0.875, squared is 0.765625, minus 1 is -0.234375, and times -100 is 23.4375,
                // which is stored as 23 after truncation. The result is negative whenever the
                // scaled rated current exceeds the stall current.
                double percentageLosses = (Math.Pow(lossFactor*ratedCurrentValue/motorStallCurrentValue, 2) - 1)* -100;

                // Negative results are never written to the parameter.
                if (percentageLosses >= 0)
                {
                    IronLossAsAPercentage.Value = (int)percentageLosses;
                }
                else
                {
                    if (warnFailures)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.InvalidIronLossResultWarning + percentageLosses,
                                         Properties.Resources.InvalidOperandWarningHeader);
                    }
                }
            }
        }
        #endregion
    }
}
