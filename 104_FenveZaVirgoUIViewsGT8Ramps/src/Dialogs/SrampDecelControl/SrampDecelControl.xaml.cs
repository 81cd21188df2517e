/*
 * Shows an S-ramp deceleration view in a WPF window. The parameterized constructor stores the
 * drive mode, reference limits, ramp rate, maximum deceleration rate change, S-ramp percentage,
 * mode and rate-unit selector in read-only fields. OnWindowLoaded then copies these into the
 * `sramp` control and picks unit labels from the string table. The S-ramp mode finally decides
 * which max-rate text-block rows are shown.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampDecelControl
{
    #region Using Directives

    using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;

    #endregion

    /// <summary>
    /// Interaction logic for SrampDecelControl.xaml
    /// </summary>
    public partial class SrampDecelControl : Window
    {
        /// <summary>
        /// Only the parameterized constructor sets these fields, so a window built with the
        /// parameterless constructor loads zeros, which OnWindowLoaded turns into mode "0".
        /// </summary>
        private readonly int _srampMode;
        private readonly int _driveMode;
        private readonly int _rateUnits;
        private readonly double _maxReference;
        private readonly double _minReference;
        private readonly double _rampRate;
        private readonly double _maxRateChangeDecel;
        private readonly double _srampPercentage;

        public SrampDecelControl(int driveMode, double maxReference, double minReference, double rampRate,double maxRateChangeDecel,
                                 double srampPercentage, int srampMode, int rateUnits)
        {
            _driveMode = driveMode;
            _maxReference = maxReference;
            _minReference = minReference;
            _rampRate = rampRate;
            _maxRateChangeDecel = maxRateChangeDecel;
            _srampPercentage = srampPercentage;   
            _srampMode = srampMode;
            _rateUnits = rateUnits;

            InitializeComponent();
            // Lets XAML bindings on this window resolve against its own members; the parameterless
            // constructor does not set this.
            DataContext = this;
            
        }

        public SrampDecelControl()
        {
            InitializeComponent();
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            sramp.MaxReference = _maxReference;
			sramp.MinReference = _minReference;

            // Drive mode 1 picks the first string of each pair and any other value picks the
            // second; for example, driveMode 2 gives AccUnits4 for the reference units.
            string unit = (_driveMode == 1) ? SR.AccUnits2 : SR.AccUnits4;
            sramp.RefUnits = unit;
            
            // A rateUnits of 0 selects one set of rate and rate-change labels, and any nonzero
            // value selects the other set.
            if (_rateUnits == 0)
            {
                unit = (_driveMode == 1) ? SR.AccSecs2 : SR.AccSecs1;
                sramp.RateUnits = unit;
                unit = (_driveMode == 1) ? SR.AccUnits1 : SR.AccUnits3;
                sramp.RateChangeUnits = unit;
            }
            else
            {
                unit = (_driveMode == 1) ? SR.AccSecs3 : SR.AccSecs4;
                sramp.RateUnits = unit;
                unit = (_driveMode == 1) ? SR.AccUnits5 : SR.AccUnits6;
                sramp.RateChangeUnits = unit;
            }
            
            sramp.RampRate = _rampRate;

            sramp.MaxRateChangeDecel = _maxRateChangeDecel;
            sramp.SrampPercentage = _srampPercentage;
            
			// The mode is stored as text, so the checks below compare strings; mode 3, for
			// example, matches no branch and leaves every row as the XAML set it.
			sramp.SrampMode = _srampMode.ToString();
            // Passes the numeric mode, drive mode and unit selector to the control's canvas
            // update.
            sramp.UpdateSrampCanvas(_srampMode, _driveMode, _rateUnits);

            if (sramp.SrampMode == "0" || sramp.SrampMode == "1")
            {
                // Hide the extra two controls
                TbMaxRate3.Visibility = Visibility.Collapsed;
                TbMaxRate3Value.Visibility = Visibility.Collapsed;
                TbMaxRate3Units.Visibility = Visibility.Collapsed;
                TbMaxRate4.Visibility = Visibility.Collapsed;
                TbMaxRate4Value.Visibility = Visibility.Collapsed;
                TbMaxRate4Units.Visibility = Visibility.Collapsed;
                
                // Mode 1 leaves the primary max-rate row in its XAML state, while mode 0 forces it
                // visible.
                if (sramp.SrampMode == "0")
                {
                    TbMaxRate.Visibility = Visibility.Visible;
                    TbMaxRateValue.Visibility = Visibility.Visible;
                    TbMaxRateUnits.Visibility = Visibility.Visible;
                }
            }
            else if (sramp.SrampMode == "2")
            {
                // Display the extra two controls
                TbMaxRate3.Visibility = Visibility.Visible;
                TbMaxRate3Value.Visibility = Visibility.Visible;
                TbMaxRate3Units.Visibility = Visibility.Visible;
                TbMaxRate4.Visibility = Visibility.Visible;
                TbMaxRate4Value.Visibility = Visibility.Visible;
                TbMaxRate4Units.Visibility = Visibility.Visible;
                
                // Other Values should be hidden.
                TbMaxRate.Visibility = Visibility.Collapsed;
                TbMaxRateValue.Visibility = Visibility.Collapsed;
                TbMaxRateUnits.Visibility = Visibility.Collapsed;
            }   
        }
    }
}
