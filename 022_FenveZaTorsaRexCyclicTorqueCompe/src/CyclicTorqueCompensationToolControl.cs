/*
 * Hosts the Cyclic Torque Compensation tool: one WPF control holds the drive connection, a chart
 * data source, and two test controllers, and exposes them to the host through ToolInterface. The
 * host supplies comms settings and an online flag. The start buttons pass the shared DriveAccess
 * to whichever test is run, and both tests write their results into the same ChartData that the
 * chart is bound to. The selected test, plot limits and controller gains are stored in application
 * settings: they are loaded in the constructor and saved in Close. Text-box and checkbox events
 * are only forwarded to the test controllers, apart from the generic clamp helper
 * RangeCheckTextBox.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using C1.WPF.Chart;
using FenveZa.TorsaRex.CyclicTorqueCompensationTool.Properties;
using FenveZa.TorsaRex.Common;
using System.Windows.Controls;

namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool
{
    // Object for the plot data
    public class SeriesPoints
    {
        public SeriesPoints(double x1, double y1, double x2, double y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }
        /// <summary>
        /// Each point holds two x/y pairs, so one row can feed two plotted series; which pair
        /// drives which series depends on the chart bindings, not on this class.
        /// </summary>
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }
    /// <summary>
    /// Chart binding source: the constructor sets it as flexChart1's DataContext, and both test
    /// controllers get this same instance.
    /// </summary>
    public class ChartData
    {
        private FastObservableCollection<SeriesPoints> _seriesData = new FastObservableCollection<SeriesPoints>();
        public FastObservableCollection<SeriesPoints> SeriesData
        {
            get { return _seriesData; }
            set { _seriesData = value; }
        }
        /// <summary>
        /// Clear raises its own Reset notification, and AddArray raises one more at the end, so the
        /// chart is notified twice per refresh instead of once per point; for 1000 points that is 2
        /// notifications instead of 1001.
        /// </summary>
        public void SetWithArray(SeriesPoints[] x)
        {
            _seriesData.Clear(); //Clear the data
            _seriesData.AddArray(x); //Add in the new data
        }
    }
    /// <summary>
    /// The type parameter is named SeriesPoints, so inside this class that name is a generic
    /// placeholder, not the SeriesPoints class declared above.
    /// </summary>
    public class FastObservableCollection<SeriesPoints> : System.Collections.ObjectModel.ObservableCollection<SeriesPoints>
    {
        /// <summary>
        /// While true, only CollectionChanged is held back; ObservableCollection still raises its
        /// property-change notices for Count and the indexer on each Add.
        /// </summary>
        private bool _suppressNotification = false;
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
                base.OnCollectionChanged(e);
        }
        /// <summary>
        /// Each per-item Add event is swallowed, so the single Reset raised afterwards is the only
        /// signal telling a bound view to re-read the whole collection; leaving it out would leave
        /// the chart stale.
        /// </summary>
        public void AddArray(SeriesPoints[] array)
        {
            _suppressNotification = true;
            for (int index = 0; index < array.Length; index++)
                base.Add(array[index]);
            _suppressNotification = false;
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset)); // Reset means to make it recreate the whole collection
        }
    }
    /// <summary>
    /// Interaction logic for the Cyclic Torque Compensation Tool
    /// </summary>
    public partial class CyclicTorqueCompensationToolControl : UserControl, ToolInterface
    {
        /// <summary>
        /// A single connection object is shared by both tests; DriveOnLine sets its
        /// DriveOnlineInConnect flag, and the start handlers check that flag.
        /// </summary>
        private DriveAccess _comms = new DriveAccess();
        private ChartData _chartData1 = new ChartData();
        HarmonicTestControl _harmonicTestControl;
        PhaseShiftTestControl _phaseShiftTestControl;

        #region Tool Interface
        public void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate, int nodeAddress)
        {
            _comms.DefineCommsSettings(EthernetConnection, IPAddress, ComPortNumber, BaudRate, nodeAddress);
        }
        public void DriveOnLine(Boolean OnLine)
        {
            // if drive is on-line connect to it
            _comms.DriveOnlineInConnect = OnLine;
        }
        /// <summary>
        /// The null checks allow Close before the test controls exist; the settings are saved last,
        /// after both tests have been closed.
        /// </summary>
        public void Close()
        {
            if (_harmonicTestControl!=null)
                _harmonicTestControl.Close();
            if (_phaseShiftTestControl!=null)
                _phaseShiftTestControl.Close();
            SaveSettings();
        }
        /// <summary>
        /// Reports only the harmonic test's Active flag; the phase-shift test is not consulted.
        /// </summary>
        public Boolean IsApplicationActive()
        {
            return _harmonicTestControl.Active;
        }
        /// <summary>
        /// Reads the file version resource of the assembly containing this control, not of the host
        /// executable.
        /// </summary>
        public string GetVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
        public void SetCommandLineArguments(string[] Arg)
        {
            
        }
        #endregion
        /// <summary>
        /// Field initialisers run first, so _componentInitialised is still false when SelectedIndex
        /// is set below; any SelectionChanged this raises hits the early return in TestSetUp,
        /// before the text boxes hold their saved values.
        /// </summary>
        public CyclicTorqueCompensationToolControl()
        {
            InitializeComponent();
            // Initialize the controls for each test 
            _harmonicTestControl = new HarmonicTestControl(this, _chartData1);
            _phaseShiftTestControl = new PhaseShiftTestControl(this, _chartData1);
            // Link the graph data 
            flexChart1.DataContext = _chartData1;
            // finally load the previous test selection and building up the relevant set of controls
            TestSelect.SelectedIndex = Settings.Default.SelectedTest;
            // load the old settings 
            PlotMinHarmonic.Text = Settings.Default.PlotMinHarmonic;
            PlotMaxHarmonic.Text = Settings.Default.PlotMaxHarmonic;
            PlotMagnitudeRange.Text = Settings.Default.PlotMagnitudeRange;
            Kp_Position.Text = Settings.Default.Kp_Position;
            PositionControlEnabled.IsChecked = Settings.Default.PositionControlEnabled;
            Kp_Speed.Text = Settings.Default.Kp_Speed;
            Ki_Speed.Text = Settings.Default.Ki_Speed;
            Kd_Speed.Text = Settings.Default.Kd_Speed;
            FilterTC.Text = Settings.Default.FilterTC;
            Inertia.Text = Settings.Default.Inertia;
            Kt.Text = Settings.Default.Kt;
            Kc.Text = Settings.Default.Kc;
            // Only now may a selection change build a test's interface; the explicit TestSetUp
            // call then builds it for the loaded selection.
            _componentInitialised = true;
            TestSetUp();
        }
        /// <summary>
        /// Mirrors the loading in the constructor field by field; any setting added there needs a
        /// matching line here, or its edits are lost on the next start.
        /// </summary>
        private void SaveSettings()
        {
            Settings.Default.SelectedTest = TestSelect.SelectedIndex;
            Settings.Default.PlotMinHarmonic = PlotMinHarmonic.Text;
            Settings.Default.PlotMaxHarmonic = PlotMaxHarmonic.Text;
            Settings.Default.PlotMagnitudeRange = PlotMagnitudeRange.Text;
            Settings.Default.Kp_Position = Kp_Position.Text;
            Settings.Default.PositionControlEnabled = (bool)PositionControlEnabled.IsChecked;
            Settings.Default.Kp_Speed = Kp_Speed.Text;
            Settings.Default.Ki_Speed = Ki_Speed.Text;
            Settings.Default.Kd_Speed = Kd_Speed.Text;
            Settings.Default.FilterTC = FilterTC.Text;
            Settings.Default.Inertia = Inertia.Text;
            Settings.Default.Kt = Kt.Text;
            Settings.Default.Kc = Kc.Text;
            Settings.Default.Save();
        }
        private void TestSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TestSetUp();
        }
        /// <summary>
        /// Index 0 selects the harmonic test and every other index the phase-shift test; the other
        /// test's controls are cleared before the chosen one is set up.
        /// </summary>
        private void TestSetUp()
        {
            if (!_componentInitialised) return;
            if (TestSelect.SelectedIndex==0)
            {                
                _phaseShiftTestControl.ClearUserInterface();
                _harmonicTestControl.SetUpUserInterface();
                return;
            }
            _harmonicTestControl.ClearUserInterface();
            _phaseShiftTestControl.SetUpUserInterface();
        }
        Boolean _componentInitialised = false; // its possible the Test Select combo box gets set before the SetUpUserInterefaces functions are called
        private void StartHarmonic_Click(object sender, RoutedEventArgs e)
        {
            // The online flag comes only from the host via DriveOnLine; no connection attempt is
            // made here.
            if (!_comms.DriveOnlineInConnect)
            {
                MessageBox.Show("Drive is not online");
                return;
            }
            _harmonicTestControl.Start(_comms);
        }

        /// <summary>
        /// No online check is needed to stop, so a running test can be stopped after the drive goes
        /// offline.
        /// </summary>
        private void StopHarmonic_Click(object sender, RoutedEventArgs e)
        {
            _harmonicTestControl.Stop();
        }

        private void StartPhaseShift_Click(object sender, RoutedEventArgs e)
        {
            if (!_comms.DriveOnlineInConnect)
            {
                MessageBox.Show("Drive is not online");
                return;
            }
            _phaseShiftTestControl.Start(_comms);
        }

        /// <summary>
        /// Each plot field is applied both on losing focus and on Return, so an edit takes effect
        /// whichever way the user leaves the box.
        /// </summary>
        private void PlotMinHarmonic_LostFocus(object sender, RoutedEventArgs e)
        {
            _harmonicTestControl.UpdateHarmonicRange(false);
        }
        private void PlotMinHarmonic_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _harmonicTestControl.UpdateHarmonicRange(false);
        }
        private void PlotMaxHarmonic_LostFocus(object sender, RoutedEventArgs e)
        {
            _harmonicTestControl.UpdateHarmonicRange(false);
        }
        private void PlotMaxHarmonic_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _harmonicTestControl.UpdateHarmonicRange(false);
        }
        private void PlotMagnitudeRange_LostFocus(object sender, RoutedEventArgs e)
        {
            _harmonicTestControl.UpdateMagnitudeRange();
        }
        private void PlotMagnitudeRange_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _harmonicTestControl.UpdateMagnitudeRange();
        }

        /// <summary>
        /// The phase-shift handlers pass the sender, so the controller can read or reformat the
        /// text box that raised the event.
        /// </summary>
        private void Kp_Position_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Kp_Position_Update(sender);
        }

        private void Kp_Position_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Kp_Position_Update(sender);
        }

        private void PositionControlEnabled_Click(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.PositionControlEnabled_Update(sender);
        }

        private void Kp_Speed_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Kp_Speed_Update(sender);
        }

        private void Kp_Speed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Kp_Speed_Update(sender);
        }

        private void Ki_Speed_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Ki_Speed_Update(sender);
        }

        private void Ki_Speed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Ki_Speed_Update(sender);
        }

        private void Kd_Speed_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Kd_Speed_Update(sender);
        }

        private void Kd_Speed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Kd_Speed_Update(sender);
        }
        private void FilterTC_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.FilterTC_Update(sender);
        }
        private void FilterTC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.FilterTC_Update(sender);
        }

        private void Inertia_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Inertia_Update(sender);
        }

        private void Inertia_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Inertia_Update(sender);
        }
        private void Kt_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Kt_Update(sender);
        }

        private void Kt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Kt_Update(sender);
        }

        private void Kc_LostFocus(object sender, RoutedEventArgs e)
        {
            _phaseShiftTestControl.Kc_Update(sender);
        }

        private void Kc_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
                _phaseShiftTestControl.Kc_Update(sender);
        }
        /// <summary>
        /// Called when a text value is entered into a text box that is known to contain a value between min and max
        /// It recovers the value from the text, checks the limits and resets the textbox if necessary
        /// </summary>
        /// <param name="t"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static double RangeCheckTextBox(TextBox t, double min, double max, int dp)
        {
            double outputValue;
            // The default TryParse style accepts thousands separators, so text this method wrote
            // in "N" format parses again on the next check.
            if (double.TryParse(t.Text,out outputValue))
            {
                if (outputValue<min) outputValue = min;
                else if (outputValue>max) outputValue = max;
            }
            else
            {
                // Empty or unparsable text falls back to min rather than keeping the previous
                // value.
                outputValue = min;
            }
            // Example with min 0, max 10, dp 2: "12.5" is clamped to 10 and shown as "10.00";
            // "abc" becomes 0 and "0.00". The "N" format adds culture group separators, such as
            // 1,234.50.
            t.Text = outputValue.ToString("N" + dp.ToString());
            return outputValue;
        }
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // The PDF path is built relative to the folder of the executing assembly, as
            // HelpFiles/CyclicTorqueCompensationToolHelp.pdf, and passed to Process.Start.
            Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HelpFiles", "CyclicTorqueCompensationToolHelp.pdf"));
        }

        
    }
}
