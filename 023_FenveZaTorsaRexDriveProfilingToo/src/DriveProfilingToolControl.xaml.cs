/*
 * Hosts the drive profiling tool's WPF control. It sets up an eight-series chart, binds the entry
 * fields to a DataFromUI instance, restores the last session or seeds an example profile, and
 * lists the drives read from a zip. Selecting a drive processes its code table into the shared
 * thermal-data, monitoring, DC-link, inverter and UI-data objects, then enables the profiler. A
 * profiler run generates the profile on a worker thread, checks the DC link, initialises the
 * inverter and plots the results; only that successful path enables the thermal model, which
 * reuses those same arrays. Both runs share one CancellationTokenSource field, which the cancel
 * buttons and Close trip.
 */
using C1.Chart;
using C1.WPF.Chart;
using FenveZa.TorsaRex.Common;
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    public partial class DriveProfilingToolControl : UserControl, ToolInterface
    {

        #region Private parameters

        /// <summary>
        /// Holds every user input. Its parameter objects act as DataContext for the entry fields,
        /// and Restore and Save persist it between sessions.
        /// </summary>
        private DataFromUI _dataFromUI = new DataFromUI();

        /// <summary>
        /// The model objects are created once and then shared. Drive selection fills several of
        /// them, the two runs chain their outputs through them, and the dev window receives these
        /// same instances.
        /// </summary>
        private ProfileGenerator _profileGenerator = new ProfileGenerator();
        private DCLink _dcLink = new DCLink();
        private Inverter _inverter = new Inverter();
        private FanControl _fanControl = new FanControl();
        private ThermalModel _thermalModel = new ThermalModel();
        private ThermalMonitoring _monitoring = new ThermalMonitoring();
        private ThermalData _thermalData = new ThermalData();
        private DriveSelection _driveSelection = new DriveSelection();
        /// <summary>
        /// Recreated at the start of each run and disposed on every exit path of that run, so
        /// between runs it is either null or disposed.
        /// </summary>
        private CancellationTokenSource _cts;

        /// <summary>
        /// The first four series show profiler output against the voltage axis; the last four show
        /// thermal results against the temperature axis.
        /// </summary>
        private PlotSeries _freqSeries;
        private PlotSeries _phaseVoltageSeries;
        private PlotSeries _actualLoadSeries;
        private PlotSeries _vdcSeries;
        private PlotSeries _tjHottestSeries;
        private PlotSeries _tjMaxSeries;
        private PlotSeries _tjSwitchDownSeries;
        private PlotSeries _fswSeries;

        /// <summary>
        /// Null whenever the dev window is closed; DevWindowClosing resets it so that
        /// OpenDevPanel_Click builds a new window.
        /// </summary>
        private DevControl _devControlWindow;

        #endregion

        #region Constructor

        public DriveProfilingToolControl()
        {
            // This call is required by the designer.
            InitializeComponent();

            // User plots set up
            UserPlot.BeginUpdate();
            // Every chart change between BeginUpdate and EndUpdate is applied as a single batch.
            UserPlot.RenderMode = RenderMode.SVG;
            UserPlot.AxisX.Title = "Time (seconds)";

            // Position.None gives this axis no drawn placement, yet the temperature and
            // switching-frequency series still use it as their Y axis.
            var tempYAxis = new Axis();
            tempYAxis.Position = Position.None;
            tempYAxis.Title = "Temperature (°C) / Switching Frequency (kHz)";

            var voltsYAxis = new Axis();
            voltsYAxis.Position = Position.Left;
            voltsYAxis.Title = "Voltage (V) / Load (%) / Output Frequency (Hz)";

            _freqSeries = new PlotSeries("Output Frequency (Hz)", LinePatternEnum.Solid, voltsYAxis, 0.00025);
            _phaseVoltageSeries = new PlotSeries("Output phase voltage (V)", LinePatternEnum.Solid, voltsYAxis, 0.00025);
            _actualLoadSeries = new PlotSeries("Actual load (%)", LinePatternEnum.Solid, voltsYAxis, 0.00025);
            _vdcSeries = new PlotSeries("D.c. link voltage (V)", LinePatternEnum.Solid, voltsYAxis, 0.00025);
            _tjHottestSeries = new PlotSeries("Inverter temperature (°C)", LinePatternEnum.Solid, tempYAxis, 0.00025);
            _tjMaxSeries = new PlotSeries("Maximum inverter temperature (°C)", LinePatternEnum.Dot, tempYAxis, 0.00025);
            _tjSwitchDownSeries = new PlotSeries("Switch-down temperature (°C)", LinePatternEnum.Dot, tempYAxis, 0.00025);
            _fswSeries = new PlotSeries("PWM switching frequency (kHz)", LinePatternEnum.Solid, tempYAxis, 0.00025);

            UserPlot.Series.Add(_freqSeries);
            UserPlot.Series.Add(_phaseVoltageSeries);
            UserPlot.Series.Add(_actualLoadSeries);
            UserPlot.Series.Add(_vdcSeries);
            UserPlot.Series.Add(_tjHottestSeries);
            UserPlot.Series.Add(_tjMaxSeries);
            UserPlot.Series.Add(_tjSwitchDownSeries);
            UserPlot.Series.Add(_fswSeries);

            UserPlot.EndUpdate();

            // Associated UI elements to variables that store relevant values
            // (This assists with numerical validation of entries)
            MotorRatedFreqEntry.DataContext = _dataFromUI.MotorRatedFrequency;
            // Each box gets its own parameter object as DataContext, so its bindings resolve
            // against that object's members rather than against DataFromUI.
            MotorRatedVoltageEntry.DataContext = _dataFromUI.MotorRatedVoltage;
            MotorRatedCurrentEntry.DataContext = _dataFromUI.MotorRatedCurrent;
            MotorRatedPowerFactorEntry.DataContext = _dataFromUI.MotorRatedPowerFactor;
            DriveCurrentLimitEntry.DataContext = _dataFromUI.DriveCurrentLimit;
            SupplyVoltageEntry.DataContext = _dataFromUI.SupplyVoltage;
            DCBusLimitEntryHelium.DataContext = _dataFromUI.DCLinkUpperThreshold;
            LoadCont.DataContext = _dataFromUI.ContinuousLoad;
            LoadInit.DataContext = _dataFromUI.ProfileInitialLoad;
            OutputFreqInit.DataContext = _dataFromUI.ProfileInitialFreq;
            AmbientTemperatureEntry.DataContext = _dataFromUI.AmbientTemp;
            RepeatRunEntry.DataContext = _dataFromUI.NumberOfRepeatCycles;
            // The control as a whole binds to DataFromUI for any binding not covered by the
            // per-field contexts above.
            DataContext = _dataFromUI;


            // Read user config from most recent session
            // If there is no existing config, add example operation profile and default load/freq back to first page
            if (!_dataFromUI.Restore())
            {
                // With no saved session, initial frequency and load start at zero and both limit
                // fields of each example point get the largest double.
                const double UPPER_LIMIT = Double.MaxValue;

                _dataFromUI.ProfileInitialFreq.Value = 0;
                _dataFromUI.ProfileInitialLoad.Value = 0;

                // The example profile has three points: Time 3000 at 100% and 50 Hz, then Time
                // 1000 at the same values, then Time 2000 at -10% and 0 Hz.
                _dataFromUI.ProfilePoints.Add(new ProfilePoint { OutputFreqLimit = UPPER_LIMIT, LoadLimit = UPPER_LIMIT, Time = 3000, PercentOfRatedLoad = 100, OutputFrequency = 50 });
                _dataFromUI.ProfilePoints.Add(new ProfilePoint { OutputFreqLimit = UPPER_LIMIT, LoadLimit = UPPER_LIMIT, Time = 1000, PercentOfRatedLoad = 100, OutputFrequency = 50 });
                _dataFromUI.ProfilePoints.Add(new ProfilePoint { OutputFreqLimit = UPPER_LIMIT, LoadLimit = UPPER_LIMIT, Time = 2000, PercentOfRatedLoad = -10, OutputFrequency = 0 });
            }


            // Read drives from zip, display them in drive selection schemes and pre-select last used drive
            if (_driveSelection.GetDrivesFromZip())
            {
                // If the last used drive is not in the list, index 0 is selected, which changes
                // the selection and so loads the first drive.
                DriveSelector.ItemsSource = _driveSelection.DriveNames;
                if (!_driveSelection.DriveNames.Contains(_dataFromUI.ActiveDriveName))
                { DriveSelector.SelectedIndex = 0; }
            }
            else
            {
                // No list is assigned and the selector is disabled, so no drive is ever processed
                // and the profiler is never enabled by DriveSelector_SelectionChanged.
                DriveSelector.IsEnabled = false;
                AddToLog("ERROR: no drives could be loaded. Tool cannot run. Please reinstall the tool and if the issue persists, contact support.", false);
                Status.Foreground = Brushes.Red;
            }
        }

        #endregion

        #region Button click events

        /// <summary>
        /// Swaps the run button for the cancel button while the profiler is awaited, then swaps
        /// them back; the bool result is not used here.
        /// </summary>
        private async void RunProfiler_Click(object sender, RoutedEventArgs e)
        {
            RunProfileGenerator.Visibility = Visibility.Hidden;
            CancelProfileGeneratorButton.Visibility = Visibility.Visible;

            await RunProfiler();

            RunProfileGenerator.Visibility = Visibility.Visible;
            CancelProfileGeneratorButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same button swap as the profiler handler, around the thermal model run.
        /// </summary>
        private async void ThermalModelRun_Click(object sender, RoutedEventArgs e)
        {
            RunThermalModelButton.Visibility = Visibility.Hidden;
            CancelThermalModelButton.Visibility = Visibility.Visible;

            await RunThermalModel();

            RunThermalModelButton.Visibility = Visibility.Visible;
            CancelThermalModelButton.Visibility = Visibility.Hidden;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generate profiler and check DC link within range
        /// </summary>
        /// <returns></returns>
        private async Task<bool> RunProfiler()
        {
            // Both run flags are cleared for the duration; every exit path below sets
            // ProfilerEnabled back to true.
            _dataFromUI.ProfilerEnabled = false;
            _dataFromUI.ThermalModelEnabled = false;
            ProfileGeneratorProgress.Value = 0;
            ThermalModelProgress.Value = 0;

            _cts = new CancellationTokenSource();
            // Progress<int> captures the UI thread's context here, so its handler runs on the UI
            // thread and may set the progress bar.
            var taskPercent = new Progress<int>();
            taskPercent.ProgressChanged += ProfileGeneratorProgress_ProgressChanged;

            ClearOperationProfilePlot();
            ClearThermalModelUserPlots();

            AddToLog("Profiler running...", true);

            // The checkbox is read on the UI thread before Task.Run, because the worker thread
            // must not touch WPF controls.
            bool profileMode = ProfileMode.IsChecked.Value;

            // Generate profile
            int status = -1;
            // A return of 0 means success. -2 logs a too-long profile and -1 logs a cancellation;
            // any other nonzero value still fails, but without a specific message.
            await Task.Run(() => status = _profileGenerator.Run(_dataFromUI, profileMode, _cts.Token, taskPercent));

            if (status != 0)
            {
                if (status == -2)
                    AddToLog("Fail: profile time too long."); 
                else if (status == -1)
                    AddToLog("Fail: profile generation was cancelled.");
                Status.Foreground = Brushes.Red;
                _dataFromUI.ProfilerEnabled = true;
                ProfileGeneratorProgress.Value = 0;
                // Disposing here leaves _cts disposed, which CancelTask tolerates if cancel is
                // pressed later.
                _cts.Dispose();
                return false;
            }


            // Run DC Link check 
            bool brakingResistorUsed = false;
            if (_dataFromUI.IsHelium)
            { brakingResistorUsed = false; }

            bool dcLinkStatus = false;
            // Uses the generated Power and NumOfSamples, so it must follow a successful
            // generation; it produces the Vdc and BrakingIGBTOn arrays read later by the inverter
            // and the thermal model.
            await Task.Run(() => dcLinkStatus = _dcLink.Run(_profileGenerator.Power, _dataFromUI.SupplyVoltage.Value, _dataFromUI.DCLinkUpperThreshold.Value, brakingResistorUsed, _profileGenerator.NumOfSamples));

            if (!dcLinkStatus)
            {
                AddToLog("Fail: standard ramp voltage is less than the rectified supply voltage.");
                Status.Foreground = Brushes.Red;
                _dataFromUI.ProfilerEnabled = true;
                ProfileGeneratorProgress.Value = 0;
                _cts.Dispose();
                return false;
            }


            // The two developer flags are forwarded unchanged as Inverter.Initialise's fourth and
            // fifth arguments.
            bool i_input = _dataFromUI.DevFlag1;
            bool v_sine_derating = _dataFromUI.DevFlag2;

            // The inverter combines the profile's Vref with the DC link's Vdc; its VMag is plotted
            // below, and the same instance is handed to the thermal model.
            _inverter.Initialise(_profileGenerator.Vref, _dcLink.Vdc, _dataFromUI.BusClamping, i_input, v_sine_derating, _profileGenerator.NumOfSamples);


            // Update user plots
            AddToLog("Profiler run complete: results are being plotted...");
            UserPlot.BeginUpdate();
            _phaseVoltageSeries.PlotArray(_inverter.VMag, 0.01, 1);
            _freqSeries.PlotArray(_profileGenerator.Frequency, 0.01, 1);
            _actualLoadSeries.PlotArray(_profileGenerator.Load, 0.01, 1);
            _vdcSeries.PlotArray(_dcLink.Vdc, 0.01, 0);
            UserPlot.EndUpdate();


            AddToLog("Profiler run complete: thermal modelling can now be ran.");
            // This is the only place in this file where a profiler run enables the thermal model,
            // reached only after generation and the DC-link check both pass.
            _dataFromUI.ThermalModelEnabled = true;
            _dataFromUI.ProfilerEnabled = true;
            _cts.Dispose();
            return true;
        }

        /// <summary>
        /// Initialise thermal modelling and get results
        /// </summary>
        /// <returns></returns>
        private async Task<bool> RunThermalModel()
        {
            // Reads the profile generator, DC link and inverter state left by the latest
            // RunProfiler.
            _dataFromUI.ProfilerEnabled = false;
            _dataFromUI.ThermalModelEnabled = false;

            _cts = new CancellationTokenSource();
            AddToLog("Thermal modelling initiated...", true);
            var taskPercent = new Progress<int>();
            taskPercent.ProgressChanged += ThermalModelProgress_ProgressChanged;
            var taskRunning = new Progress<string>();
            taskRunning.ProgressChanged += taskRunning_ProgressChanged;


            // Initialise thermal model
            await Task.Run(() => _fanControl.Run(10));

            // Frequency choice: a nonzero FswOverride fixes both bounds. Otherwise index 0 fixes
            // both at the minimum, and any other index gives the min..max range. For example,
            // override 0, index 2, min 3, max 8 gives 3..8.
            int minSwFreq, maxSwFreq;
            int repeatNumber = 0;

            if (_dataFromUI.FswOverride == 0)
            {
                if (_dataFromUI.HeliumSwitchingFrequencyIndex == 0)
                {
                    maxSwFreq = minSwFreq = _dataFromUI.MinimumSwitchingFreq;
                }
                else
                {
                    maxSwFreq = _dataFromUI.MaximumSwitchingFreq;
                    minSwFreq = _dataFromUI.MinimumSwitchingFreq;
                }
            }
            else
            {
                minSwFreq = maxSwFreq = _dataFromUI.FswOverride;
            }

            // Steady state sets repeatNumber to -1 and raises the minimum to the maximum, so the
            // 3..8 example becomes a fixed 8. Repeat mode uses the cycle count, and otherwise
            // repeatNumber stays 0.
            if (SteadyStateRun.IsChecked.Value)
            {
                repeatNumber = -1;
                minSwFreq = maxSwFreq;
            }

            else if (RepeatProfileRun.IsChecked.Value)
                repeatNumber = (int)_dataFromUI.NumberOfRepeatCycles.Value;

            // Monitoring must be initialised before the model runs. The model writes into this
            // instance, and HighestTj, DriveTripped and SwitchDownHasOccurred are read from it
            // afterwards.
            _monitoring.Initialise(maxSwFreq, minSwFreq, _thermalData, _dataFromUI.AmbientTemp.Value, _profileGenerator.NumOfSamples);

            // Run thermal model and monitoring
            try
            {
                // The token goes to the model itself, and cancellation arrives here as an
                // OperationCanceledException rethrown by the await; no other exception is caught.
                await Task.Run(() => _thermalModel.Run(_profileGenerator.Current, _profileGenerator.Vref, _dcLink.Vdc, _profileGenerator.Power, _dcLink.BrakingIGBTOn,
                    _dataFromUI.AmbientTemp.Value, repeatNumber, _profileGenerator.NumOfSamples, _thermalData, _monitoring, _inverter, _cts.Token, taskRunning, taskPercent));
            }
            catch (OperationCanceledException)
            {
                // On cancel both flags return to true, so the model can be rerun without
                // regenerating the profile.
                _dataFromUI.ProfilerEnabled = true;
                _dataFromUI.ThermalModelEnabled = true;
                ThermalModelProgress.Value = 0;
                AddToLog("Thermal modelling cancelled.");
                _cts.Dispose();
                return false;
            }


            // Update user plots
            UserPlot.BeginUpdate();
            // PlotLine gets a single value plus the sample count. The switch-down level is TjMax
            // minus DeltaTjSwitchDown, so for example 150 and 10 give 140.
            _tjHottestSeries.PlotArray(_monitoring.HighestTj, 0.005, 2);
            _fswSeries.PlotArray(_thermalModel.Fsw, 0.01);
            _tjMaxSeries.PlotLine(_monitoring.TjMax, _profileGenerator.NumOfSamples);
            _tjSwitchDownSeries.PlotLine(_monitoring.TjMax - _monitoring.DeltaTjSwitchDown, _profileGenerator.NumOfSamples);
            UserPlot.EndUpdate();

            // Check for thermal trip and return status
            const bool TRIPPED = true;
            // A single true entry in DriveTripped counts as a trip, and a trip outranks the
            // switch-down warning. Status stays black from the log reset when neither occurs.
            if (_monitoring.DriveTripped.Contains(TRIPPED))
            {
                AddToLog("Failed: drive has got too hot. Please review operation profile, drive configuration and drive selection if needed.");
                Status.Foreground = Brushes.Red;
            }
            else if (_monitoring.SwitchDownHasOccurred)
            {
                AddToLog("Warning: auto-switching frequency control has reduced the switching frequency during this modelling to try and prevent the drive from getting too hot. It is advised to review the modelling to ensure the drive configuration and selection is correct for the application.");
                Status.Foreground = Brushes.Orange;
            }
            else
            {
                AddToLog("Thermal modelling complete with no warnings, please see plot for results.");
            }

            _dataFromUI.ProfilerEnabled = true;
            _dataFromUI.ThermalModelEnabled = true;
            _cts.Dispose();
            return true;
        }

        #endregion

        #region User action events

        // Method taken from ToolInterface interface
        public void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate, int nodeAddress)
        {
        }

        // Method taken from ToolInterface interface
        public void DriveOnLine(bool OnLine)
        {
        }

        // Method taken from ToolInterface interface
        public void Close()
        {
            // Closes the dev window, cancels any running task, and then saves the inputs for the
            // next session's Restore.
            if (_devControlWindow != null)
            { _devControlWindow.Close(); }

            CancelTask();
            _dataFromUI.Save();
        }

        // Method taken from ToolInterface interface
        public bool IsApplicationActive()
        {
            return false;
        }

        // Method taken from ToolInterface interface
        public string GetVersion()
        {
            // Reports the file version of the assembly containing this control.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        // Method taken from ToolInterface interface
        public void SetCommandLineArguments(string[] Arg)
        {
            // Only an exact, case-sensitive "-DevMode" argument has an effect; all other arguments
            // are ignored.
            foreach (string argument in Arg)
            {
                // Programmer mode
                if (argument == "-DevMode")
                    DevPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs on the UI thread through Progress&lt;string&gt; and appends each message reported
        /// by the thermal model to the log.
        /// </summary>
        private void taskRunning_ProgressChanged(object sender, string e)
        {
            AddToLog(e); 
        }

        private void ProfileGeneratorProgress_ProgressChanged(object sender, int e)
        {
            ProfileGeneratorProgress.Value = e;
        }

        private void ThermalModelProgress_ProgressChanged(object sender, int e)
        {
            ThermalModelProgress.Value = e;
        }

        private void CancelProfileGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Cancel here
            CancelTask();
        }

        private void CancelThermalModel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel here
            CancelTask();
        }

        private void ClearOperationProfilePlot()
        {
            _freqSeries.ClearPlot();
            _phaseVoltageSeries.ClearPlot();
            _actualLoadSeries.ClearPlot();
            _vdcSeries.ClearPlot();
            ProfileGeneratorProgress.Value = 0;
        }

        private void ClearThermalModelUserPlots()
        {
            _tjHottestSeries.ClearPlot();
            _tjMaxSeries.ClearPlot();
            _tjSwitchDownSeries.ClearPlot();
            _fswSeries.ClearPlot();
            ThermalModelProgress.Value = 0;
        }

        /// <summary>
        /// The optional parameters let this serve both as an event handler and as a direct call. It
        /// disables the thermal model because its results depend on the profile, so the profiler
        /// must run again; ProfilerEnabled is left unchanged.
        /// </summary>
        private void ProfileChanged(object sender = null, object e = null)
        {
            _dataFromUI.ThermalModelEnabled = false;
            ClearOperationProfilePlot();
            ClearThermalModelUserPlots();
            ProfileGeneratorProgress.Value = 0;
            ThermalModelProgress.Value = 0;
        }

        /// <summary>
        /// Clears only the thermal results and leaves the profile plots and the run flags as they
        /// are.
        /// </summary>
        private void ThermalModelChanged(object sender = null, object e = null)
        {
            ClearThermalModelUserPlots();
            ThermalModelProgress.Value = 0;
        }

        /// <summary>
        /// Cancel a task when closing the window, as we don't want it opening again when the drive model is loaded
        /// If cts is disposed from a previous run and a task is not running then catch the exception and continue
        /// </summary>
        private void CancelTask()
        {
            // A cancel requested here takes effect only where the running code observes
            // _cts.Token.
            try
            {
                if (_cts != null)
                    _cts.Cancel();
            }
            catch (ObjectDisposedException)
            { }
        }

        /// <summary>
        /// Clears all plots and disables the profiler until the code table is verified. DriveFamily
        /// is set to HELIUM on every selection. The status starts as invalid, so a failed zip read
        /// falls through to the error branch and the profiler stays disabled.
        /// </summary>
        private void DriveSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProfileChanged();
            _dataFromUI.ProfilerEnabled = false;
            int activeDriveIndex = DriveSelector.SelectedIndex;
            _dataFromUI.DriveFamily = DataFromUI.DRIVE_FAMILY.HELIUM;

            var driveStatus = CodeTableProcessing.STATUS.CODE_TABLE_MATRIX_INVALID;

            if (_driveSelection.ReadCodeTableFromZip(activeDriveIndex))
            {
                driveStatus = CodeTableProcessing.ProcessCodeTable(_driveSelection.CodeTable, _thermalData, _monitoring, _dcLink, _inverter, _dataFromUI);
            }

            if (driveStatus == CodeTableProcessing.STATUS.CODE_TABLE_PROCESSED)
            {
                // Drive defaults are loaded before the operation limits are recomputed, and the
                // profiler is enabled only after both.
                _dataFromUI.LoadDriveConfigDefaults();
                AddToLog("The selected drive has been loaded, please enter the drive configuration and operation profile before running the profiler.\r\n\r\nNote: drive configuration defaults have been loaded for the selected drive.", true);
                _dataFromUI.UpdateOperationDataLimits();
                _dataFromUI.ProfilerEnabled = true;
            }
            else
            {
                AddToLog("ERROR: the data for the selected drive could not be verified so this drive cannot be modelled. Please contact support.", true);
                Status.Foreground = Brushes.Red;
            }    
        }

        private void OpenHelpFile_Click(object sender, RoutedEventArgs e)
        {
            // The help PDF is resolved relative to the folder of this assembly.
            Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"HelpFiles\DriveProfilingToolHelp.pdf"));
        }

        /// <summary>
        /// When adding points to profile, fields are initialised with default values instead of zeroes
        /// </summary>
        private void ProfilePointsDataGrid_AddingNewItem(object sender, AddingNewItemEventArgs e)
        {
            // A new grid row starts from the motor rated frequency default, 100% load and Time 1,
            // with its limits taken from the maximums of the initial frequency and load
            // parameters.
            e.NewItem = new ProfilePoint { OutputFrequency = _dataFromUI.MotorRatedFrequency.Default, PercentOfRatedLoad = 100, Time = 1,
                OutputFreqLimit = _dataFromUI.ProfileInitialFreq.Maximum, LoadLimit = _dataFromUI.ProfileInitialLoad.Maximum };
        }

        private void ClearProfileData_Click(object sender, RoutedEventArgs e)
        {
            // Resets the profile to zero initial frequency and load with no points; other inputs
            // are kept.
            _dataFromUI.ProfileInitialFreq.Value = 0;
            _dataFromUI.ProfileInitialLoad.Value = 0;
            _dataFromUI.ProfilePoints.Clear();
        }

        /// <summary>
        /// Append a string to the log text and also scroll to end
        /// </summary>
        /// <param name="textToAdd"></param>
        /// <param name="resetLog">If this is true then also clear the log</param>
        private void AddToLog(string textToAdd, bool resetLog = false)
        {
            // A reset empties the log and turns the status back to black; otherwise a newline
            // separates entries. For example, reset "A" then "B" gives "A", a line break, a blank
            // line, and "B".
            if (resetLog)
            {
                LogText.Text = "";
                Status.Foreground = Brushes.Black;
            }
                
            else
                LogText.Text += "\n";

            LogText.Text += textToAdd;
            LogText.Text += Environment.NewLine;
            LogScrollViewer.ScrollToEnd();
        }

        private void OpenDevPanel_Click(object sender, RoutedEventArgs e)
        {
            // Only one dev window exists at a time; a later click brings the open one forward by
            // minimising and then restoring it.
            if (_devControlWindow == null)
            {
                // The window shares all model instances and gets two callbacks: one to run tool
                // operations and one to clear this reference when it closes.
                _devControlWindow = new DevControl(_dataFromUI, _profileGenerator, _thermalData, _driveSelection, _monitoring, 
                    _dcLink, _inverter, _fanControl, _thermalModel, RunToolFromDevPanel, DevWindowClosing);
                _devControlWindow.Show();
            }
            else
            {
                _devControlWindow.WindowState = WindowState.Minimized;
                _devControlWindow.WindowState = WindowState.Normal;
            }
        }

        private void DevWindowClosing()
        {
            _devControlWindow = null;
        }

        /// <summary>
        /// Returns the result of a run; the two clearing operations, or any unlisted value, return
        /// false.
        /// </summary>
        private async Task<bool> RunToolFromDevPanel(TOOL_CONTROL toolControl)
        {
            bool status = false;
            switch (toolControl)
            {
                case TOOL_CONTROL.RUN_PROFILER:
                    status = await RunProfiler();
                    break;
                case TOOL_CONTROL.RUN_THERMAL_MODEL:
                    status = await RunThermalModel();
                    break;
                case TOOL_CONTROL.CLEAR_ALL_USER_PLOTS:
                    ClearOperationProfilePlot();
                    ClearThermalModelUserPlots();
                    break;
                case TOOL_CONTROL.CLEAR_THERMAL_USER_PLOTS:
                    ClearThermalModelUserPlots();
                    break;
            }
            return status;
        }

        //Enum used to control various tool operations from dev panel
        public enum TOOL_CONTROL
        { RUN_PROFILER, RUN_THERMAL_MODEL, CLEAR_ALL_USER_PLOTS, CLEAR_THERMAL_USER_PLOTS }

        #endregion
    }
}
