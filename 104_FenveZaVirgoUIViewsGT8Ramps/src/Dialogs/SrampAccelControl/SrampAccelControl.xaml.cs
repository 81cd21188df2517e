/*
 * Shows an S-ramp acceleration window: the parameterized constructor stores eight drive and ramp
 * values, then OnWindowLoaded copies them onto the embedded sramp control. It picks unit strings
 * from the drive mode and the rate-units setting, redraws the ramp canvas and shows or hides the
 * max-rate text rows by S-ramp mode. The parameterless constructor leaves every field at zero and
 * sets no DataContext.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampAccelControl
{
    using System.Windows;

    using FenveZa.ActivityShell.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;

    /// <summary>
    /// Interaction logic for SrampAccelControl.xaml
    /// </summary>
    public partial class SrampAccelControl : Window
    {
        readonly int _srampMode;

        readonly int _driveMode;

        readonly int _rateUnits;

        readonly double _maxReference;

        readonly double _minReference;

        readonly double _rampRate;

        readonly double _maxRateChangeAccel;

        readonly double _srampPercentage;

        /// <summary>
        /// Fields are assigned before InitializeComponent. Setting DataContext to the window itself
        /// lets XAML bindings resolve against this instance.
        /// </summary>
        public SrampAccelControl(int driveMode, double maxReference, double minReference, double rampRate, double maxRateChangeAccel, double srampPercentage, int srampMode, int rateUnits)
        {
            this._driveMode = driveMode;
            this._maxReference = maxReference;
            this._minReference = minReference;
            this._rampRate = rampRate;
            this._maxRateChangeAccel = maxRateChangeAccel;
            this._srampPercentage = srampPercentage;
            this._srampMode = srampMode;
            this._rateUnits = rateUnits;

            this.InitializeComponent();

            this.DataContext = this;
        }

        /// <summary>
        /// With this constructor every stored value is zero, so the load handler takes the
        /// non-open-loop unit strings and the rateUnits-zero branch.
        /// </summary>
        public SrampAccelControl()
        {
            this.InitializeComponent();
        }

        void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.sramp.MaxReference = this._maxReference;
            this.sramp.MinReference = this._minReference;

            // OpenLoop casts to 1, so only driveMode 1 gets the first string. Any other value,
            // including 0 for None or 3 for RfcS, gets the second.
            string refUnits = this._driveMode == (int)DriveModes.OpenLoop ? SR.AccUnits2 : SR.AccUnits4;
            this.sramp.RefUnits = refUnits;

            // Only zero selects this unit set. Any nonzero value, such as 1 or -1, falls to the
            // else branch.
            if (this._rateUnits == 0)
            {
                string rateUnits = this._driveMode == (int)DriveModes.OpenLoop ? SR.AccSecs2 : SR.AccSecs1;
                this.sramp.RateUnits = rateUnits;

                string rateChangeUnits = this._driveMode == (int)DriveModes.OpenLoop ? SR.AccUnits1 : SR.AccUnits3;
                this.sramp.RateChangeUnits = rateChangeUnits;
            }
            else
            {
                string rateUnits = this._driveMode == (int)DriveModes.OpenLoop ? SR.AccSecs3 : SR.AccSecs4;
                this.sramp.RateUnits = rateUnits;

                string rateChangeUnits = this._driveMode == (int)DriveModes.OpenLoop ? SR.AccUnits5 : SR.AccUnits6;
                this.sramp.RateChangeUnits = rateChangeUnits;
            }

            this.sramp.RampRate = this._rampRate;
            this.sramp.MaxRateChangeAccel = this._maxRateChangeAccel;
            this.sramp.SrampPercentage = this._srampPercentage;

            // The mode is kept as text, and the visibility checks below compare the strings "0",
            // "1" and "2". For example, mode 2 becomes "2".
            this.sramp.SrampMode = this._srampMode.ToString();

            // The canvas receives the raw integer mode, drive mode and rate units, not the string
            // form.
            this.sramp.UpdateSrampCanvas(this._srampMode, this._driveMode, this._rateUnits);

            // Modes 0 and 1 both hide the paired max-rate rows. Only mode 0 then shows the single
            // row, so mode 1 leaves it at whatever visibility it already had.
            if (this.sramp.SrampMode == "0" || this.sramp.SrampMode == "1")
            {
                TbMaxRate1.Visibility = Visibility.Hidden;
                TbMaxRate1Value.Visibility = Visibility.Hidden;
                TbMaxRate1Units.Visibility = Visibility.Hidden;

                TbMaxRate2.Visibility = Visibility.Hidden;
                TbMaxRate2Value.Visibility = Visibility.Hidden;
                TbMaxRate2Units.Visibility = Visibility.Hidden;

                if (this.sramp.SrampMode == "0")
                {
                    TbMaxRate.Visibility = Visibility.Visible;
                    TbMaxRateValue.Visibility = Visibility.Visible;
                    TbMaxRateUnits.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Mode 2 swaps the display to the paired rows. Any other value, such as 3, changes
                // no visibility at all.
                if (this.sramp.SrampMode == "2")
                {
                    TbMaxRate1.Visibility = Visibility.Visible;
                    TbMaxRate1Value.Visibility = Visibility.Visible;
                    TbMaxRate1Units.Visibility = Visibility.Visible;

                    TbMaxRate2.Visibility = Visibility.Visible;
                    TbMaxRate2Value.Visibility = Visibility.Visible;
                    TbMaxRate2Units.Visibility = Visibility.Visible;

                    TbMaxRate.Visibility = Visibility.Hidden;
                    TbMaxRateValue.Visibility = Visibility.Hidden;
                    TbMaxRateUnits.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
