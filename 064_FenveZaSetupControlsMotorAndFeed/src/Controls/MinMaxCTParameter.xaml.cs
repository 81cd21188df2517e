/*
 * Shows one drive parameter as a double kept between a minimum and a maximum. The min and max
 * dependency properties are used only when max is greater than min; otherwise the parameter's own
 * limits apply. Assigning Parameter subscribes to its PropertyChanged, so value changes on the
 * device side are re-raised as ParameterAsDouble. When the device or drive mode changes, the
 * parameter with the same menu and number is looked up on the device and replaces the current one.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.ComponentModel;

    using FenveZa.Setup.Controls.Devices;
    using static FenveZa.Setup.Core;
    using FenveZa.Parameters;
    using FenveZa.Devices;


    /// <summary>
    /// Interaction logic for MinMaxCTParameter.xaml
    /// </summary>
    public partial class MinMaxCTParameter : DeviceControlBase
    {
        #region Dependency properties

        /// <summary>
        /// Dependency property for FenveZa Parameter.
        /// </summary>
        public static DependencyProperty ParameterProperty = DependencyProperty.Register(
                                          "Parameter",
                                          typeof(IParameter),
                                          typeof(MinMaxCTParameter),
                                          new PropertyMetadata(OnParameterPropertyChanged));

        /// <summary>
        /// Dependency property for text for the label above the content slider.
        /// </summary>
        public static DependencyProperty CaptionProperty = DependencyProperty.Register(
                                          "Caption",
                                          typeof(string),
                                          typeof(MinMaxCTParameter));


        /// <summary>
        /// No default value is given, so Max and Min both start at 0, and the getters fall back to
        /// the parameter's limits until a valid range is set.
        /// </summary>
        public static DependencyProperty MaxProperty = DependencyProperty.Register(
                                           "ParameterMax",
                                           typeof(int),
                                           typeof(MinMaxCTParameter));

        public static DependencyProperty MinProperty = DependencyProperty.Register(
                                           "ParameterMin",
                                           typeof(int),
                                           typeof(MinMaxCTParameter));

        /// <summary>
        /// Dependency property for text for the label below the content slider.
        /// </summary>
        public static DependencyProperty UnitSymbolProperty = DependencyProperty.Register(
                                          "UnitSymbol",
                                          typeof(string),
                                          typeof(MinMaxCTParameter));
        #endregion

        #region private fields

        private int _parameterMax;
        private int _parameterMin;
        private string _unitSymbol;

        #endregion

        #region public properties
        /// <summary>
        /// Parameter value to get / set. 
        /// </summary>
        public IParameter Parameter
        {
            get => (IParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        /// <summary>
        /// Caption.
        /// </summary>
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public string UnitSymbol
        {
            get => (string)GetValue(UnitSymbolProperty);
            set => SetValue(UnitSymbolProperty, value);
        }

        /// <summary>
        /// Example: Max 100 and Min 20 return 100; Max 0 and Min 0 return the parameter's maximum,
        /// or 10 when there is no parameter.
        /// </summary>
        public int ParameterMax
        {
            get
            {
                int tempmax = (int)GetValue(MaxProperty);
                int tempmin = (int)GetValue(MinProperty);

                if(tempmax > tempmin)
                {
                    return tempmax;
                }
                else
                {
                    return Parameter != null ? Parameter.Maximum.AsInt : 10;
                }
            }
            // After the new limit is stored, a current value above it is pulled down through
            // ParameterAsDouble, which clamps again against both limits.
            set
            {
                SetValue(MaxProperty, value);
                if (Parameter != null && ParameterAsDouble > value)
                {
                    ParameterAsDouble = value;
                }
            }
        }

        /// <summary>
        /// Mirrors ParameterMax: Min 20 with Max 100 returns 20; otherwise it returns the
        /// parameter's minimum, or 0 when there is no parameter.
        /// </summary>
        public int ParameterMin
        {
            get
            {
                int tempmax = (int)GetValue(MaxProperty);
                int tempmin = (int)GetValue(MinProperty);

                if (tempmin < tempmax)
                {
                    return tempmin;
                }
                else
                {
                    return Parameter != null ? Parameter.Minimum.AsInt : 0;
                }
            }
            // A current value below the new limit is raised to it through ParameterAsDouble.
            set
            {
                SetValue(MinProperty, value);
                if (Parameter != null && ParameterAsDouble < value)
                {
                    ParameterAsDouble = value;
                }
            }
        }

        /// <summary>
        /// Property to expose the CT Parameter value as a double.
        /// </summary>
        public double ParameterAsDouble
        {
            get 
            {
                if (Parameter != null)
                {
                    return Parameter.Value.AsDouble;
                }
                else
                {
                    return 0;
                }
            }
            // Unlike the getter, the setter reads Parameter without a null check; the Max and Min
            // setters check it before calling. An equal value returns without writing or
            // notifying. Example with range 0 to 100: 150 is stored as 100, and -5 is stored as 0.
            set
            {
                if ((double)Parameter.Value == value)
                {
                    return;
                }

                Parameter.Value = (decimal)Math.Min(ParameterMax, Math.Max(ParameterMin, value));
                OnPropertyChanged("ParameterAsDouble");              
            }
        }
        #endregion

        public MinMaxCTParameter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolves Parameter again against the current device after the drive mode changes, in the
        /// same way as a device change.
        /// </summary>
        public override Task OnDriveModeChanged()
        {
            this.GetParameters(Device);
            return base.OnDriveModeChanged();
        }

        /// <summary>
        /// For the old device, only the current parameter's handler is detached. GetParameters then
        /// swaps in the new device's instance before monitoring starts on it.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                SetMonitoring(false);
            }
            if (newDevice != null)
            {
                GetParameters(newDevice);
                SetMonitoring(true);
            }
            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        private static void OnParameterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MinMaxCTParameter minMaxSlider = d as MinMaxCTParameter;
            if (minMaxSlider != null)
            {
                // The old value's handler is removed from the outgoing instance directly, because
                // the current Parameter is by now already the new value.
                if (e.OldValue is IParameter)
                {
                    ((IParameter)e.OldValue).PropertyChanged -= minMaxSlider.Parameter_PropertyChanged;
                }
                // Subscribing goes through SetMonitoring, which reads the Parameter property that
                // already holds the new value.
                if (e.NewValue is IParameter)
                {
                    minMaxSlider.SetMonitoring(true);
                    // If this is a new parameter the property will probably be set when control loaded,
                    // but in case the property is not set this property will never be set, so do this here for min/max
                    minMaxSlider.OnPropertyChanged("ParameterAsDouble");
                }
            }
        }

        /// <summary>
        /// Does nothing while Parameter is unset, because the menu and number to look up come from
        /// it. If the device has no such parameter, the existing instance is kept.
        /// </summary>
        private void GetParameters(IDevice newDevice)
        {
            if (Parameter != null)
            {
                IParameter parameterToUpdate = newDevice.Parameter(Parameter.MenuNumber, Parameter.Number);
                if (parameterToUpdate != null)
                {
                    // Ensure "Parameter" property refers to the instance of the Parameter held by this device.
                    Parameter = parameterToUpdate;
                    OnPropertyChanged("ParameterAsDouble");
                    OnPropertyChanged("Caption");
                }
            }
        }

        private void SetMonitoring(bool setMonitoring)
        {
            if (setMonitoring)
            {
                if (Parameter != null)
                {
                    Parameter.PropertyChanged += Parameter_PropertyChanged;
                }
            }
            else
            {
                if (Parameter != null)
                {
                    Parameter.PropertyChanged -= Parameter_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only Value changes are forwarded; other parameter property changes do not refresh the
        /// displayed value.
        /// </summary>
        private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                OnPropertyChanged("ParameterAsDouble");
            }
        }
    }
}
