using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Devices;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    /// <summary>
    /// Interaction logic for AccelDecelCTParameter.xaml
    /// </summary>
    public partial class AccelDecelCTParameter : DeviceControlBase
    {
        #region Fields

        /// <summary>
        /// Identifies the Parameter dependency property.
        /// </summary>
        public static DependencyProperty ParameterProperty = DependencyProperty.Register(nameof(Parameter),
            typeof(IParameter), typeof(AccelDecelCTParameter));

        /// <summary>
        /// The _ramp rate units
        /// </summary>
        private IParameter _rampRateUnits;

        /// <summary>
        /// The _caption
        /// </summary>
        private string _caption;

        /// <summary>
        /// The _unit symbol
        /// </summary>
        private string _unitSymbol;

        /// <summary>
        /// The _parameter minimum
        /// </summary>
        private string _parameterMin;

        /// <summary>
        /// The _parameter maximum
        /// </summary>
        private string _parameterMax;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the ramp rate units.
        /// </summary>
        /// <value>The ramp rate units.</value>
        public IParameter RampRateUnits
        {
            get { return _rampRateUnits; }
            set
            {
                // Equals compares the parameter references, so setting the same instance raises no
                // notification.
                if (Equals(value, _rampRateUnits)) return;
                _rampRateUnits = value;
                OnPropertyChanged(nameof(RampRateUnits));
            }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get { return _caption; }
            set
            {
                if (value == _caption) return;
                _caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }

        /// <summary>
        /// Gets or sets the unit symbol.
        /// </summary>
        /// <value>The unit symbol.</value>
        public string UnitSymbol
        {
            get { return _unitSymbol; }
            set
            {
                if (value == _unitSymbol) return;
                _unitSymbol = value;
                OnPropertyChanged(nameof(UnitSymbol));
            }
        }

        /// <summary>
        /// Gets or sets the parameter minimum.
        /// </summary>
        /// <value>The parameter minimum.</value>
        public string ParameterMin
        {
            get { return _parameterMin; }
            set
            {
                if (value == _parameterMin) return;
                _parameterMin = value;
                OnPropertyChanged(nameof(ParameterMin));
            }
        }

        /// <summary>
        /// Gets or sets the parameter maximum.
        /// </summary>
        /// <value>The parameter maximum.</value>
        public string ParameterMax
        {
            get { return _parameterMax; }
            set
            {
                if (value == _parameterMax) return;
                _parameterMax = value;
                OnPropertyChanged(nameof(ParameterMax));
            }
        }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public IParameter Parameter
        {
            get { return (IParameter)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }
        #endregion Properties

        #region Constructors

        public AccelDecelCTParameter()
        {
            InitializeComponent();
        }
        #endregion Constructors

        /// <summary>
        /// Called when the drive mode changes.
        /// </summary>
        /// <returns></returns>
        public override Task OnDriveModeChanged()
        {
            // Monitoring is moved from the previous parameter instance to the re-read one.
            SetMonitoring(false);
            RefreshRampRateUnits(Device);
            SetMonitoring(true);
            ConfigureForRampRateUnits();
            return base.OnDriveModeChanged();
        }

        /// <summary>
        /// Called when the device changes.
        /// </summary>
        /// <param name="oldDevice">The old device.</param>
        /// <param name="newDevice">The new device.</param>
        /// <returns></returns>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            //if a device didn't exist before, then this would be the first load event, so parameters aren't refreshed here - OnDriveModeChanged will take care of that
            //otherwise, this is a true device change, so we need to clean up the old references, and setup new references

            if (oldDevice != null) //this is only relevant if a device existed previously
            {
                // Monitoring must be switched off while RampRateUnits still points at the old
                // drive's parameter. Clearing it first would leave the handler attached and
                // monitoring active on the old drive.
                SetMonitoring(false);
                CleanParameters();
            }

            if (newDevice != null)
            {
                // The new parameter must be fetched before SetMonitoring(true), which subscribes
                // to whatever RampRateUnits holds at that moment.
                RefreshRampRateUnits(newDevice);
                SetMonitoring(true);
                // Sets the caption straight away instead of waiting for the first value change.
                ConfigureForRampRateUnits();
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// Refreshes the ramp rate units.
        /// </summary>
        /// <param name="device">The device.</param>
        private void RefreshRampRateUnits(IDevice device)
        {
            // The lookup may return null when the drive lacks the parameter, and every reader of
            // RampRateUnits allows for that.
            RampRateUnits = device.Parameter("RampRateUnits");
        }

        /// <summary>
        /// Cleans the parameters.
        /// </summary>
        private void CleanParameters()
        {
            // Only the ramp units reference is released; UnitSymbol, Caption and the min/max
            // strings keep their last values.
            RampRateUnits = null;
        }

        /// <summary>
        /// Sets the monitoring.
        /// </summary>
        /// <param name="setMonitoring">if set to <c>true</c> [set monitoring].</param>
        private void SetMonitoring(bool setMonitoring)
        {
            // A null parameter is ignored, so switching off after CleanParameters, or on a drive
            // with no such parameter, does nothing.
            if (RampRateUnits != null)
            {
                if (setMonitoring)
                {
                    // Each call with true adds one more handler, so on and off calls must stay
                    // paired or the caption is recomputed more than once per change.
                    RampRateUnits.PropertyChanged += RampRateUnits_PropertyChanged;
                }
                else
                {
                    RampRateUnits.PropertyChanged -= RampRateUnits_PropertyChanged;
                }

                // Registers or unregisters this control as a monitor on the drive parameter. The
                // event subscription above only hears changes that monitoring brings in.
                RampRateUnits.SetMonitoring(this, setMonitoring);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the RampRateUnits control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void RampRateUnits_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Value re-selects the caption; other property notifications from the
            // parameter are ignored.
            if (e.PropertyName == nameof(RampRateUnits.Value))
            {
                ConfigureForRampRateUnits();
            }
        }

        /// <summary>
        /// Configures for ramp rate units.
        /// </summary>
        private void ConfigureForRampRateUnits()
        {
            // A true ramp-rate-units value selects captions per maximum speed; false selects per
            // fixed 1000 rpm or 100 Hz.
            var rampRateUnit = false;

            // With no device, nothing is changed and the last caption stays on screen.
            if (Device != null)
            {
                if (RampRateUnits != null)
                {
                    // Value is read only when RampRateUnits is non-null; if the drive has no such
                    // parameter, the flag stays false and the fixed 1000 rpm or 100 Hz caption is
                    // shown.
                    rampRateUnit = RampRateUnits.Value.AsBool;
                }

                if (rampRateUnit)
                {
                    if (Device.Parameter("PresetReference1") != null)
                    {
                        // The speed units are taken from the unit symbol of PresetReference1. Any
                        // symbol other than "rpm" or "Hz" matches no case, so UnitSymbol keeps its
                        // previous caption unchanged.
                        switch (Device.Parameter("PresetReference1").UnitSymbol)
                        {
                            case "rpm":
                                UnitSymbol = Properties.Resources.SpeedToMaxRpm;
                                break;

                            case "Hz":
                                UnitSymbol = Properties.Resources.SpeedToMaxHz;
                                break;
                        }
                    }
                    else
                    {
                        // With no PresetReference1 on the drive, the caption falls back to the Hz
                        // form.
                        UnitSymbol = Properties.Resources.SpeedToMaxHz;
                    }
                }
                else
                {
                    if (Device.Parameter("PresetReference1") != null)
                    {
                        switch (Device.Parameter("PresetReference1").UnitSymbol)
                        {
                            case "rpm":
                                UnitSymbol = Properties.Resources.SpeedTo1000rpm;
                                break;

                            case "Hz":
                                UnitSymbol = Properties.Resources.SpeedTo100Hz;
                                break;
                        }
                    }
                    else
                    {
                        UnitSymbol = Properties.Resources.SpeedTo100Hz;
                    }
                }
            }
        }
    }
}
