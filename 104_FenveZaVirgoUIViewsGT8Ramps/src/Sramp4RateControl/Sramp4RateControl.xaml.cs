using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampAccelControl;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampDecelControl;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Sramp4RateControl
{
    /// <summary>
    /// Interaction logic for Sramp4RateControl.xaml
    /// </summary>
    public partial class Sramp4RateControl
    {
        /// <summary>
        /// Opens the accel control dialogue
        /// </summary>
        public SrampAccelControl AccelControlDlg;

        /// <summary>
        /// Opens  the decel control dialogue
        /// </summary>
        public SrampDecelControl DecelControlDlg;

        /// <summary>
        /// Animation value for accelrate
        /// </summary>
        private double _accelrate;
        
        /// <summary>
        /// Animation value for decelrate
        /// </summary>
        private double _decelrate;


        /// <summary>
        /// Backing field for MaxAccelRate1
        /// </summary>
        private double _maxAccelRate1;
        /// <summary>
        /// Backing field for MaxAccelRate2
        /// </summary>
        private double _maxAccelRate2;
        /// <summary>
        /// Backing field for MaxAccelRate3
        /// </summary>
        private double _maxAccelRate3;
        /// <summary>
        /// Backing field for MaxAccelRate4
        /// </summary>
        private double _maxAccelRate4;

        /// <summary>
        /// Initializes a new instance of the <see cref="Sramp4RateControl"/> class.
        /// </summary>
        public Sramp4RateControl()
        {
            // Runs before InitializeComponent. AccelControlDlg and DecelControlDlg are still null,
            // so only the fields are set.
            this.DecelRate = 0.00;  // These properties must be assigned to constructors
            this.AccelRate = 0.00;  // so TextBlocks are correctly set later in Initialize function
            this.RateUnits = 0;

            this.InitializeComponent();
            this.DataContext = this;
            SrImage = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/LocalResources/sramp3notext.png"));
        }

        /// <summary>
        /// Gets or sets SrampImage path
        /// </summary>
        public BitmapImage SrImage { get; set; }

        /// <summary>
        /// Gets or sets the ramp title.
        /// </summary>
        /// <value>The ramp title.</value>
        public string RampTitle { get; set; }

        /// <summary>
        /// Gets or sets the drive mode.
        /// </summary>
        /// <value>The drive mode.</value>
        public int DriveMode { get; set; }

        /// <summary>
        /// Maximum rate of change of speed reference
        /// </summary>
        public double AccelRate
        {
            set
            {
                _accelrate = value;
                // The curve is redrawn only while the dialog is open. A closed dialog takes the
                // stored value when it is next created.
                if (AccelControlDlg != null)
                {
                    if (AccelControlDlg.IsVisible)
                    {
                        AccelControlDlg.sramp.RampRate = _accelrate;
                        AccelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }

            get
            {
                return _accelrate;
            }
        }

        /// <summary>
        /// Maximum rate of change of speed reference
        /// </summary>
        public double AccelRateMax { get; set; }

        /// <summary>
        /// Maximum rate of change of speed reference
        /// </summary>
        public double DecelRate
        {
            set
            {
                _decelrate = value;
                // Same as acceleration: only a visible deceleration dialog is updated live.
                if (DecelControlDlg != null)
                {
                    if (DecelControlDlg.IsVisible)
                    {
                        DecelControlDlg.sramp.RampRate = _decelrate;
                        DecelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }

            get
            {
                return _decelrate;
            }
        }

        /// <summary>
        /// Maximum rate of change of speed reference
        /// </summary>
        public double DecelRateMax { get; set; }

        /// <summary>
        /// Gets or sets the Rate units
        /// </summary>
        /// <value>The rate units.</value>
        public int RateUnits { get; set; }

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
        /// Gets or sets the max accel rate1.
        /// </summary>
        /// <value>The max accel rate1.</value>
        public double MaxAccelRate1
        {
            // MaxAccelRate1 and MaxAccelRate2 feed the acceleration dialog as MaxRateChangeAccel
            // and SrampPercentage.
            get { return _maxAccelRate1; }
            set
            {
                _maxAccelRate1 = value;
                if (AccelControlDlg != null)
                {
                    if (AccelControlDlg.IsVisible)
                    {
                        AccelControlDlg.sramp.MaxRateChangeAccel = _maxAccelRate1;
                        AccelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the max accel rate2.
        /// </summary>
        /// <value>The max accel rate2.</value>
        public double MaxAccelRate2 
        {
            get { return _maxAccelRate2; }
            set
            {
                _maxAccelRate2 = value;
                if (AccelControlDlg != null)
                {
                    if (AccelControlDlg.IsVisible)
                    {
                        // MaxAccelRate2 is passed as the percentage, not as a rate.
                        AccelControlDlg.sramp.SrampPercentage = _maxAccelRate2;
                        AccelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the max accel rate3.
        /// </summary>
        /// <value>The max accel rate3.</value>
        public double MaxAccelRate3 
        {
            // MaxAccelRate3 and MaxAccelRate4 go to the deceleration dialog, not the acceleration
            // one.
            get { return _maxAccelRate3; }
            set
            {
                _maxAccelRate3 = value;
                if (DecelControlDlg != null)
                {
                    if (DecelControlDlg.IsVisible)
                    {
                        DecelControlDlg.sramp.MaxRateChangeDecel = _maxAccelRate3;
                        DecelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the max accel rate4.
        /// </summary>
        /// <value>The max accel rate4.</value>
        public double MaxAccelRate4 
        {
            get { return _maxAccelRate4; }
            set
            {
                _maxAccelRate4 = value;
                if (DecelControlDlg != null)
                {
                    if (DecelControlDlg.IsVisible)
                    {
                        // MaxAccelRate4 is passed as the deceleration percentage.
                        DecelControlDlg.sramp.SrampPercentage = _maxAccelRate4;
                        DecelControlDlg.sramp.UpdateSrampCanvas(SrampMode, DriveMode, RateUnits);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the Sramp control by setting the correct units.
        /// </summary>
        public void Initialize()
        {
            // Same unit choice as SrampControl, but written to Label.Content instead of
            // TextBlock.Text.
            if (this.DriveMode > (int)Enums.DRIVEMODES.rfc_a)
            {
                this.accSecs.Content = this.RateUnits == 0 ? SR.AccSecs1 : SR.AccSecs4;
                this.decSecs.Content = this.RateUnits == 0 ? SR.AccSecs1 : SR.AccSecs4;
            }
            else
            {
                this.accSecs.Content = this.RateUnits == 0 ? SR.AccSecs2 : SR.AccSecs3;
                this.decSecs.Content = this.RateUnits == 0 ? SR.AccSecs2 : SR.AccSecs3;
            }
        }

        /// <summary>
        /// Handles the OnClick event of the Button control and Calls the 
        /// OnBtnAccInfoDialogClickEvent
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void OnBtnAccInfoDialogClick(object sender, RoutedEventArgs e)
        {
            // A dialog that is already visible is left in place. A closed or missing one is
            // rebuilt from current values, so a hidden instance is never reused.
            if ((AccelControlDlg == null) || !AccelControlDlg.IsVisible)
            {
                AccelControlDlg = new SrampAccelControl(this.DriveMode, this.MaxReference, this.MinReference, this.AccelRate, this.MaxAccelRate1, this.MaxAccelRate2, this.SrampMode, this.RateUnits);
            }
            else
            {
                return;
            }

            AccelControlDlg.Show();
        }

        /// <summary>
        /// Handles the OnClick event of the Button control and Calls the 
        /// OnBtnDecInfoDialogClickEvent
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void OnBtnDecInfoDialogClick(object sender, RoutedEventArgs e)
        {
            if ((this.DecelControlDlg == null) || !this.DecelControlDlg.IsVisible)
            {
                // Pairs DecelRate with MaxAccelRate3 and MaxAccelRate4, matching what the property
                // setters forward.
                this.DecelControlDlg = new SrampDecelControl(this.DriveMode, this.MaxReference, this.MinReference, this.DecelRate, this.MaxAccelRate3, this.MaxAccelRate4, this.SrampMode, this.RateUnits);
            }
            else
            {
                return;
            }

            this.DecelControlDlg.Show();
        }

    }
}
