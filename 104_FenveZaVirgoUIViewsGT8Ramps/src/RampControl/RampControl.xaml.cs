/*
 * Code-behind for a ramp settings control that holds acceleration and deceleration rates. Each set
 * value is copied into the attached RampsViewModel, and DrawCanvas then recomputes the rate
 * maxima, unit labels and rounding. The control is its own DataContext, so XAML bindings read its
 * properties directly. When RateUnits is nonzero, the maximum comes from Vm.MaxRef, so Vm is read
 * at that point. DriveMode chooses between open-loop scaling and the scaling used by every other
 * mode.
 */
using System.Windows.Controls;
using FenveZa.Common.Utils;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;
using FenveZa.Virgo.UI.Views.GT8.Ramps.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.RampControl
{
    /// <summary>
    /// Interaction logic for RampControl.xaml
    /// </summary>
    public partial class RampControl : UserControl
    {
        #region Private members
        /// <summary>
        /// These are the backing fields for AccelRate and DecelRate. DrawCanvas rounds them in
        /// place, so the getters return the rounded value.
        /// </summary>
        private double _accelrate;
        private double _decelrate;
        #endregion

        #region Public Members
        /// <summary>
        /// Gets the ramp rate units
        /// </summary>
        public int RateUnits { get; set; }

        /// <summary>
        /// Gets the Drive Mode of Drive. 
        /// </summary>
        public DriveModes DriveMode { get; set; }

        /// <summary>
        /// Gets the ramp title. 
        /// </summary>
        public string RampTitle { get; set; }
        #endregion

        public RampControl()
        {
            DriveMode = DriveModes.None;
            RateUnits = 0;
            InitializeComponent();
            DataContext = this;
        }

        public double AccelRate
        {
            get { return _accelrate; }
            set
            {
                _accelrate = value;
                // The view model is optional here. When it is attached, it receives the value as
                // set, before DrawCanvas rounds the stored copy.
                if (Vm != null)
                {
                    Vm.AccelerationRate = value;
                }
                DrawCanvas();
            }
        }

        public double DecelRate
        {
            get { return _decelrate; }
            set
            {
                _decelrate = value;
                if (Vm != null)
                {
                    Vm.DecelerationRate = value;
                }
                DrawCanvas();
            }
        }

        public double AccelRateMax { get; set; }

        public double DecelRateMax { get; set; }

        public RampsViewModel Vm;

        public void DrawCanvas()
        {
            double maxValue;
            // With nonzero RateUnits, the maximum scales with Vm.MaxRef. Open loop divides by 100
            // and other modes by 1000, so MaxRef 50 gives 1600 or 160. Zero units keeps a fixed
            // 3200.
            if (DriveMode == DriveModes.OpenLoop)
            {
                maxValue = (RateUnits == 0) ? 3200 : (3200.00 * Vm.MaxRef / 100.00);
            }
            else
            {
                maxValue = (RateUnits == 0) ? 3200 : (3200.00 * Vm.MaxRef / 1000.00);
            }

            AccelRateMax = maxValue;
            DecelRateMax = maxValue;

            // Open loop keeps one decimal and other modes keep three, each with matching unit
            // text. The deceleration block repeats the same choice.
            if (DriveMode != DriveModes.OpenLoop)
            {
                accSecs.Text = (RateUnits == 0) ? SR.AccSecs1 : SR.AccSecs4;

                _accelrate = System.Math.Round(_accelrate, 3);
            }
            else
            {
                accSecs.Text = (RateUnits == 0) ? SR.AccSecs2 : SR.AccSecs3;

                _accelrate = System.Math.Round(_accelrate, 1);
            }

            if (DriveMode != DriveModes.OpenLoop)
            {
                decSecs.Text = (RateUnits == 0) ? SR.AccSecs1 : SR.AccSecs4;

                _decelrate = System.Math.Round(_decelrate, 3);
            }
            else
            {
                decSecs.Text = (RateUnits == 0) ? SR.AccSecs2 : SR.AccSecs3;

                _decelrate = System.Math.Round(_decelrate, 1);
            }            
        }
    }
}
