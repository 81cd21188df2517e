using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;

using FenveZa.Virgo.UI.Views.GT8.Ramps.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.SrampControl
{
    /// <summary>
    /// SRamp Control Class for Modes 1,2 and 3
    /// </summary>
    public partial class SrampControl : UserControl
    {
        private int _currentTabSelection;

        /// <summary>
        /// max speed change rate
        /// </summary>
        private double _maxAccelRate;

        private double _accelrate;

        private double _decelrate;

        /// <summary>
        /// The ramps view model
        /// </summary>
        public RampsViewModel Vm;

        public SrampControl()
        {
            // RampNo defaults to 1 so a new control is usable without the caller setting it.
            RampNo = 1;      // Set RampNo to avoid setting after new created SrampControl

            // These setters run before InitializeComponent, so srAcctime, srDectime and Vm are
            // still null and only the backing fields change.
            DecelRate = 0.0; // These properties must be assigned to constructors
            AccelRate = 0.0; // so TextBlocks are correctly set later in Initialize function
            MaxAccelRate = 0.0;

            DriveMode = 0;
            RateUnits = 0;
            InitializeComponent();
            // The control binds to its own properties, so SrImage and the rate properties resolve
            // against this instance.
            this.DataContext = this;

            SrImage = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/LocalResources/sramp4notext.png"));
        }

        /// <summary>
        /// Gets or sets SrampImage path
        /// </summary>
        public BitmapImage SrImage { get; set; }

        /// <summary>
        /// Sets the DriveMode
        /// </summary>
        /// <value>The drive mode.</value>
        public int DriveMode { get; set; }

        /// <summary>
        /// RampNumber 1 or 2
        /// </summary>
        /// <value>The ramp no.</value>
        public int RampNo { get; set; }

        /// <summary>
        /// max speed change rate
        /// </summary>
        public double MaxAccelRate
        {
            set
            {
                _maxAccelRate = value;
            }
            get
            {
                return _maxAccelRate;
            }
        }

       /// <summary>
        /// Acceleration rate
        /// </summary>
        public double AccelRate
        {
            set
            {
                // Tiny positive values are set to zero before the time is shown and before they
                // are copied to the view model.
                _accelrate = FixInfinitesimalValue(value);
                if (null != srAcctime)
                {
                    // Transition time is MaxAccelRate divided by the rate, e.g. 3000 / 500 gives
                    // "6.000 s". A zero rate divides by zero and shows infinity.
                    srAcctime.Text = (MaxAccelRate / _accelrate).ToString("F3") + " s";
                }

                if (null != Vm)
                {
                    Vm.AccelerationRate = _accelrate;

                    // RampTab counts from 1 and SaveRates takes an index from 0, so tab 1 saves to
                    // slot 0.
                    _currentTabSelection = (Vm.RampTab - 1);
                    Vm.SaveRates(_currentTabSelection);
                }
            }
            get
            {
                return _accelrate;
            }
        }

        /// <summary>
        /// Acceleration rate
        /// </summary>
        public double AccelRateMax { get; set; }

        /// <summary>
        /// Deceleration rate
        /// </summary>
        public double DecelRate
        {
            set
            {
                _decelrate = FixInfinitesimalValue(value);
                if (null != srDectime)
                {
                    // Same formula as acceleration, e.g. 3000 / 1500 gives "2.000 s".
                    srDectime.Text = (MaxAccelRate / _decelrate).ToString("F3") + " s";
                }

                if (null != Vm)
                {
                    Vm.DecelerationRate = _decelrate;

                    _currentTabSelection = (Vm.RampTab - 1);
                    Vm.SaveRates(_currentTabSelection);
                }
            }
            get { return _decelrate; }
        }

        /// <summary>
        /// Deceleration rate
        /// </summary>
        public double DecelRateMax { get; set; }

        /// <summary>
        /// Gets or sets the Rate units
        /// </summary>
        /// <value>The rate units.</value>
        public int RateUnits { get; set; }

        /// <summary>
        /// Gets or sets the srampAcctime string.
        /// </summary>
        /// <value>The acctime</value>
        public string SrampAccTime { get; set; }

        /// <summary>
        /// dectime string
        /// </summary>
        /// <value>The dectime</value>
        public string SrampDecTime { get; set; }

        /// <summary>
        /// Name of this ramp
        /// </summary>
        /// <value>The ramp title.</value>
        public string RampTitle { get; set; }

        /// <summary>
        /// Peak Reference setting
        /// </summary>
        public double MaxReference { get; set; }

        /// <summary>
        /// Minimum Reference Setting
        /// </summary>
        public double MinReference { get; set; }

        /// <summary>
        /// Which Smart Ramp Mode
        /// </summary>
        public int SrampMode { get; set; }

        /// <summary>
        /// Percentage to be shown in smart Ramp Control
        /// </summary>
        public double SrampPercentage { get; set; }

        /// <summary>
        /// Initializes the Sramp control by setting the correct units.
        /// </summary>
        public void Initialize()
        {
            // Drive modes above rfc_a show the AccSecs1 or AccSecs4 units, and the rest show
            // AccSecs2 or AccSecs3. RateUnits 0 picks the first of each pair.
            if (this.DriveMode > (int)Enums.DRIVEMODES.rfc_a)
            {
                this.accSecs.Text = this.RateUnits == 0 ? SR.AccSecs1 : SR.AccSecs4;
                this.decSecs.Text = this.RateUnits == 0 ? SR.AccSecs1 : SR.AccSecs4;
            }
            else
            {
                this.accSecs.Text = this.RateUnits == 0 ? SR.AccSecs2 : SR.AccSecs3;
                this.decSecs.Text = this.RateUnits == 0 ? SR.AccSecs2 : SR.AccSecs3;
            }
        }

        /// <summary>
        /// Positive values below 1e-10 are treated as 0
        /// </summary>
        /// <param name="original">double</param>
        /// <returns>corrected value</returns>
        private static double FixInfinitesimalValue(double original)
        {
            // Zero and negative inputs pass through unchanged. Only values in the open range (0,
            // 1e-10) become 0.
            if (original > 0.0 && original < 1e-10)
            {
                return 0.0;
            }
            
            return original;
        }
    }
}
