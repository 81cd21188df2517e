/*
 * Provides a developer window that runs the host tool through a callback and plots its internal
 * results. The host passes in the shared model objects (UI data, profile generator, DC link,
 * inverter, thermal model, monitoring, drive selection) and two callbacks. The run buttons ask the
 * host to run the profiler or the thermal model, and only after it reports success do they bind
 * arrays read from those same objects to the charts. The code-table buttons read a .bin file into
 * the drive selection, process it into the shared objects, and re-enable the profiler only on
 * success. A separate embedded-model path runs its own interface object on the profiler output and
 * plots that object's debug series.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling;
using FenveZa.TorsaRex.DriveProfilingTool.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static FenveZa.TorsaRex.DriveProfilingTool.DriveProfilingToolControl;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    public partial class DevControl : Window
    {
        /// <summary>
        /// UI data object shared with the host. It is also the window's DataContext, and its flags
        /// (PlottingEnabled, ProfilerEnabled, IsHelium, the switching frequency settings) steer
        /// most handlers below.
        /// </summary>
        private readonly DriveProfilingTool.Configuration.DataFromUI _dataFromUI;
        /// <summary>
        /// Source of the per-sample profile arrays. Its NumOfSamples sets the length of every
        /// series this window extracts or builds.
        /// </summary>
        private readonly ProfileGenerator _profileGenerator;
        /// <summary>
        /// DC link results. Vdc is plotted directly, and it is also read sample by sample to turn
        /// duty cycles into phase voltages in the thermal handler.
        /// </summary>
        private readonly DCLink _dcLink;
        /// <summary>
        /// Inverter results: voltage magnitude, modulation, SVM timings, segment, angle, and
        /// per-phase duty cycles. It is passed to code table processing and to the embedded model
        /// run.
        /// </summary>
        private readonly Inverter _inverter;
        private readonly FanControl _fanControl;
        /// <summary>
        /// Thermal model results. Tj, PLoss, Tjc and Tca are jagged arrays with one row per sample
        /// and twelve columns, where column k feeds the chart with the same device suffix in every
        /// group.
        /// </summary>
        private readonly ThermalModel _thermalModel;
        /// <summary>
        /// Only model object this window creates itself. One instance is reused across embedded
        /// runs, and its DebugData, HighestTj, DriveTripped and Fsw are read straight after Run
        /// fills them.
        /// </summary>
        private readonly ThermalModelEmbeddedInterface _thermalModelEmbeddedInterface = new ThermalModelEmbeddedInterface();
        /// <summary>
        /// Supplies the HighestTj and DriveTripped series, and is also filled by code table
        /// processing.
        /// </summary>
        private readonly ThermalMonitoring _monitoring;
        private readonly ThermalData _thermalData;
        /// <summary>
        /// Holds the raw code table bytes. Each processing attempt sets it to null and refills it
        /// only when the file passes the checks, so the embedded model receives whatever the last
        /// attempt left, possibly null.
        /// </summary>
        private readonly DriveSelection _driveSelection;
        /// <summary>
        /// Host callback that performs the requested TOOL_CONTROL action. The run handlers await it
        /// and treat true as a finished run whose results can now be read from the shared objects.
        /// </summary>
        private readonly Func<TOOL_CONTROL, System.Threading.Tasks.Task<bool>> _RunToolFromDevPanel;
        /// <summary>
        /// Host callback invoked from Window_Closing.
        /// </summary>
        private readonly Action _DevWindowClosingCallback;

        /// <summary>
        /// Every model object is supplied by the host, so the arrays plotted here are the ones the
        /// host's runs wrote. The only object this window creates itself is the embedded interface.
        /// </summary>
        public DevControl(
            DriveProfilingTool.Configuration.DataFromUI dataFromUI,
            ProfileGenerator profileGenerator,
            ThermalData thermalData,
            DriveSelection driveSelection,
            ThermalMonitoring monitoring,
            DCLink dcLink,
            Inverter inverter,
            FanControl fanControl,
            ThermalModel thermalmodel,
            Func<TOOL_CONTROL, System.Threading.Tasks.Task<bool>> ToolControlCallback,
            Action DevWindowClosingCallback)
        {
            // Must run first, so that the named chart and text controls exist before any handler
            // touches them.
            InitializeComponent();
            _RunToolFromDevPanel = ToolControlCallback;
            _DevWindowClosingCallback = DevWindowClosingCallback;
            this._dataFromUI = dataFromUI;
            this._profileGenerator = profileGenerator;
            this._thermalData = thermalData;
            this._driveSelection = driveSelection;
            this._monitoring = monitoring;
            this._dcLink = dcLink;
            this._inverter = inverter;
            this._fanControl = fanControl;
            this._thermalModel = thermalmodel;
            // Setting the DataContext to the shared UI data makes bindings in this window read and
            // write the same settings object the host uses.
            this.DataContext = this._dataFromUI;
        }

        /// <summary>
        /// The close is not cancelled, so this window still closes after the host callback returns.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //we use a different callback to close the standard window because we may click the close button 
            //in this window but still want the tool to be running/keep the treeview open
            _DevWindowClosingCallback();
        }

        /// <summary>
        /// Handles a profiler run started from this window. It clears the profiler charts, awaits
        /// the host run, and binds results only if the run returned true and plotting is enabled.
        /// On a false result the charts stay empty rather than showing the previous run.
        /// </summary>
        private async void RunProfiler_Click(object sender, RoutedEventArgs e)
        {
            ClearProfilerDevPlots(); //as we not clearing from the host, only needs to be cleared here

            // The host performs the actual run. Only a true result means the shared arrays now
            // hold output from this run.
            if (await _RunToolFromDevPanel(TOOL_CONTROL.RUN_PROFILER))
            {
                // With plotting off the run still happens, but the charts stay cleared. The
                // explicit comparison means any value other than true counts as off.
                if (_dataFromUI.PlottingEnabled == true)
                {
                    #region Profiler Outputs

                    //frequency profile plot
                    FrequencyPlot.ValuesSource = _profileGenerator.Frequency;

                    //load profile plot
                    LoadPlot.ValuesSource = _profileGenerator.Load;

                    //phase voltage profile plot
                    OutputVoltagePlot.ValuesSource = _inverter.VMag;

                    //dc link voltage profile plot
                    DcBusVoltagePlot.ValuesSource = _dcLink.Vdc;

                    //current magnitude plot
                    CurrentMagPlot.ValuesSource = Phasor.Magnitudes(_profileGenerator.Current, _profileGenerator.NumOfSamples);

                    //voltage magnitude plot
                    VoltageMagPlot.ValuesSource = Phasor.Magnitudes(_profileGenerator.Vref, _profileGenerator.NumOfSamples);

                    //current phase plot
                    CurrentPhasePlot.ValuesSource = Phasor.Phases(_profileGenerator.Current, _profileGenerator.NumOfSamples);

                    //voltage phase plot
                    VoltagePhasePlot.ValuesSource = Phasor.Phases(_profileGenerator.Vref, _profileGenerator.NumOfSamples);

                    //power plot
                    PowerPlot.ValuesSource = _profileGenerator.Power;

                    //ref-frame acc plot
                    RefFrameAcc.ValuesSource = _profileGenerator.ThetaRefAcc;

                    //ref-frame angle plot
                    RefFrameAngle.ValuesSource = _profileGenerator.ThetaRefAngle;

                    //DC link voltage plot
                    DCVoltage.ValuesSource = _dcLink.Vdc;

                    //braking IGBT on plot
                    BrakeOn.ValuesSource = _dcLink.BrakingIGBTOn;

                    //modulation plot
                    ModulationPlot.ValuesSource = _inverter.M;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Handles a thermal model run in the same order as the profiler handler: clear, await,
        /// then bind. Besides the thermal arrays, it reads profiler outputs (Current, NumOfSamples)
        /// and the inverter and DC link arrays that the run leaves in the shared objects.
        /// </summary>
        private async void RunThermalModel_Click(object sender, RoutedEventArgs e)
        {
            ClearThermalModelDevPlots(); //as we not clearing from the host, only needs to be cleared here

            // Binding happens only after the awaited run reports true, so the thermal, inverter
            // and monitoring arrays read below come from this run.
            if (await _RunToolFromDevPanel(TOOL_CONTROL.RUN_THERMAL_MODEL))
            {
                if (_dataFromUI.PlottingEnabled == true)
                {
                    #region Thermal Model Outputs

                    // HighestTj and DriveTripped are per-sample series on the same sample axis as
                    // the junction temperature charts.
                    Tj_max.ValuesSource = _monitoring.HighestTj;
                    Tj_trip.ValuesSource = _monitoring.DriveTripped;

                    //Fsw plot
                    Fsw.ValuesSource = _thermalModel.Fsw;

                    //TikUU plot
                    Tj_IUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 0, _profileGenerator.NumOfSamples);

                    //TikUL plot
                    Tj_IUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 1, _profileGenerator.NumOfSamples);

                    //TikVU plot
                    Tj_IVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 2, _profileGenerator.NumOfSamples);

                    //TikVL plot
                    Tj_IVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 3, _profileGenerator.NumOfSamples);

                    //TikWU plot
                    Tj_IWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 4, _profileGenerator.NumOfSamples);

                    //TikWL plot
                    Tj_IWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 5, _profileGenerator.NumOfSamples);

                    //TdkUU plot
                    Tj_DUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 6, _profileGenerator.NumOfSamples);

                    //TdkUL plot
                    Tj_DUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 7, _profileGenerator.NumOfSamples);

                    //TdkVU plot
                    Tj_DVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 8, _profileGenerator.NumOfSamples);

                    //TdkVL plot
                    Tj_DVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 9, _profileGenerator.NumOfSamples);

                    //TdkWU plot
                    Tj_DWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 10, _profileGenerator.NumOfSamples);

                    //TdkWL plot
                    Tj_DWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 11, _profileGenerator.NumOfSamples);

                    //TikUU plot
                    Tj_IUU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 0, _profileGenerator.NumOfSamples);

                    //TdkUU plot
                    Tj_DUU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 6, _profileGenerator.NumOfSamples);

                    //TikUL plot
                    Tj_IUL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 1, _profileGenerator.NumOfSamples);

                    //TdkUL plot
                    Tj_DUL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 7, _profileGenerator.NumOfSamples);

                    //TikVU plot
                    Tj_IVU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 2, _profileGenerator.NumOfSamples);

                    //TdkVU plot
                    Tj_DVU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 8, _profileGenerator.NumOfSamples);

                    //TikVL plot
                    Tj_IVL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 3, _profileGenerator.NumOfSamples);

                    //TdkVL plot
                    Tj_DVL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 9, _profileGenerator.NumOfSamples);

                    //TikWU plot
                    Tj_IWU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 4, _profileGenerator.NumOfSamples);

                    //TdkWU plot
                    Tj_DWU_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 10, _profileGenerator.NumOfSamples);

                    //TikWL plot
                    Tj_IWL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 5, _profileGenerator.NumOfSamples);

                    //TdkWL plot
                    Tj_DWL_Ph.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tj, 11, _profileGenerator.NumOfSamples);

                    //iT0 plot
                    t0.ValuesSource = _inverter.T0;

                    //iT1 plot
                    t1.ValuesSource = _inverter.T1;

                    //iT2 plot
                    t2.ValuesSource = _inverter.T2;

                    //iT0_unadj plot
                    t0_unadj.ValuesSource = _inverter.T0_unadjusted;

                    //du plot
                    du.ValuesSource = ThermalModel.JaggedArrayConverter(_inverter.DutyCycles, 0, _profileGenerator.NumOfSamples);

                    //dv plot
                    dv.ValuesSource = ThermalModel.JaggedArrayConverter(_inverter.DutyCycles, 1, _profileGenerator.NumOfSamples);

                    //dw plot
                    dw.ValuesSource = ThermalModel.JaggedArrayConverter(_inverter.DutyCycles, 2, _profileGenerator.NumOfSamples);

                    //SVM Segment plot
                    Segment.ValuesSource = _inverter.Segment;

                    //SVM angle plot
                    Angle.ValuesSource = _inverter.Alpha;

                    //current phases derived from alpha beta
                    List<double> Iu = new List<double>(), Iv = new List<double>(), Iw = new List<double>();

                    // Inverse Clarke transform of each alpha/beta current phasor into three phase
                    // currents. For example, alpha 1 and beta 0 give Iu = 1, Iv = -0.5, Iw = -0.5,
                    // and the three always sum to zero apart from rounding.
                    for (int n = 0; n < _profileGenerator.NumOfSamples; ++n)
                    {
                        // X and Y of each current phasor are taken as the alpha and beta
                        // components.
                        var Ialpha = _profileGenerator.Current[n].X;
                        var Ibeta = _profileGenerator.Current[n].Y;
                        Iu.Add(Ialpha);
                        // With alpha 0 and beta 1, Iv = sqrt(3)/2 ≈ 0.866 and Iw ≈ -0.866, while
                        // Iu = 0.
                        Iv.Add((-Ialpha + Math.Sqrt(3) * Ibeta) / 2);
                        Iw.Add((-Ialpha - Math.Sqrt(3) * Ibeta) / 2);
                    }

                    // The same list instances are bound again to iu, iv and iw further down, so
                    // two charts show identical data.
                    IuPlot.ValuesSource = Iu;
                    IvPlot.ValuesSource = Iv;
                    IwPlot.ValuesSource = Iw;

                    // Phase voltages are built from the duty cycles and the DC link voltage at
                    // each sample. Only the line-to-line differences are plotted, and Vu, Vv and
                    // Vw serve as intermediates.
                    List<double> Vu = new List<double>(), Vv = new List<double>(), Vw = new List<double>();
                    List<double> Vuv = new List<double>(), Vvw = new List<double>(), Vwu = new List<double>();

                    for (int n = 0; n < _profileGenerator.NumOfSamples; ++n)
                    {
                        // Maps a duty of d to Vdc*(2d - 1), so a duty of 0 gives -Vdc, 0.5 gives
                        // 0, and 1 gives +Vdc. For example, d = 0.75 with Vdc = 600 gives 300.
                        // Each DutyCycles row must have at least three entries.
                        Vu.Add(((_inverter.DutyCycles[n][0] * 2 * _dcLink.Vdc[n]) - _dcLink.Vdc[n]));
                        Vv.Add(((_inverter.DutyCycles[n][1] * 2 * _dcLink.Vdc[n]) - _dcLink.Vdc[n]));
                        Vw.Add(((_inverter.DutyCycles[n][2] * 2 * _dcLink.Vdc[n]) - _dcLink.Vdc[n]));
                        // Uses index n of lists just filled in this iteration. The three
                        // differences add up to zero, so any one is the negative sum of the other
                        // two.
                        Vuv.Add(Vu[n] - Vv[n]);
                        Vvw.Add(Vv[n] - Vw[n]);
                        Vwu.Add(Vw[n] - Vu[n]);
                    }

                    // Line-to-line voltages go to their own charts, and the current lists built
                    // above are reused for the second current charts.
                    vuv.ValuesSource = Vuv;
                    vvw.ValuesSource = Vvw;
                    vwu.ValuesSource = Vwu;
                    iu.ValuesSource = Iu;
                    iv.ValuesSource = Iv;
                    iw.ValuesSource = Iw;

                    //Ploss_UU_I plot
                    Ploss_UU_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 0, _profileGenerator.NumOfSamples);
                    //Ploss_UU_D plot
                    Ploss_UU_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 6, _profileGenerator.NumOfSamples);
                    //Ploss_UL_I plot
                    Ploss_UL_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 1, _profileGenerator.NumOfSamples);
                    //Ploss_UL_D plot
                    Ploss_UL_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 7, _profileGenerator.NumOfSamples);

                    //Ploss_VU_I plot
                    Ploss_VU_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 2, _profileGenerator.NumOfSamples);

                    //Ploss_VU_D plot
                    Ploss_VU_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 8, _profileGenerator.NumOfSamples);
                    //Ploss_VL_I plot
                    Ploss_VL_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 3, _profileGenerator.NumOfSamples);
                    //Ploss_VL_D plot
                    Ploss_VL_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 9, _profileGenerator.NumOfSamples);

                    //Ploss_WU_I plot
                    Ploss_WU_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 4, _profileGenerator.NumOfSamples);
                    //Ploss_WU_D plot
                    Ploss_WU_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 10, _profileGenerator.NumOfSamples);
                    //Ploss_WL_I plot
                    Ploss_WL_I.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 5, _profileGenerator.NumOfSamples);
                    //Ploss_WL_D plot
                    Ploss_WL_D.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.PLoss, 11, _profileGenerator.NumOfSamples);

                    //Tjc_IUU plot
                    Tjc_IUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 0, _profileGenerator.NumOfSamples);
                    //Tjc_DUU plot
                    Tjc_DUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 6, _profileGenerator.NumOfSamples);
                    //Tjc_IUL plot
                    Tjc_IUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 1, _profileGenerator.NumOfSamples);
                    //Tjc_DUL plot
                    Tjc_DUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 7, _profileGenerator.NumOfSamples);

                    //Tjc_IVU plot
                    Tjc_IVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 2, _profileGenerator.NumOfSamples);
                    //Tjc_DVU plot
                    Tjc_DVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 8, _profileGenerator.NumOfSamples);
                    //Tjc_IVL plot
                    Tjc_IVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 3, _profileGenerator.NumOfSamples);
                    //Tjc_DVL plot
                    Tjc_DVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 9, _profileGenerator.NumOfSamples);

                    //Tjc_IWU plot
                    Tjc_IWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 4, _profileGenerator.NumOfSamples);
                    //Tjc_DWU plot
                    Tjc_DWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 10, _profileGenerator.NumOfSamples);
                    //Tjc_IWL plot
                    Tjc_IWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 5, _profileGenerator.NumOfSamples);
                    //Tjc_DWL plot
                    Tjc_DWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tjc, 11, _profileGenerator.NumOfSamples);

                    //Tca_IUU plot
                    Tca_IUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 0, _profileGenerator.NumOfSamples);
                    //Tca_DUU plot
                    Tca_DUU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 6, _profileGenerator.NumOfSamples);
                    //Tca_IUL plot
                    Tca_IUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 1, _profileGenerator.NumOfSamples);
                    //Tca_DUL plot
                    Tca_DUL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 7, _profileGenerator.NumOfSamples);

                    //Tca_IVU plot
                    Tca_IVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 2, _profileGenerator.NumOfSamples);
                    //Tca_DVU plot
                    Tca_DVU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 8, _profileGenerator.NumOfSamples);
                    //Tca_IVL plot
                    Tca_IVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 3, _profileGenerator.NumOfSamples);
                    //Tca_DVL plot
                    Tca_DVL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 9, _profileGenerator.NumOfSamples);

                    //Tca_IWU plot
                    Tca_IWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 4, _profileGenerator.NumOfSamples);
                    //Tca_DWU plot
                    Tca_DWU.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 10, _profileGenerator.NumOfSamples);
                    //Tca_IWL plot
                    Tca_IWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 5, _profileGenerator.NumOfSamples);
                    //Tca_DWL plot
                    Tca_DWL.ValuesSource = ThermalModel.JaggedArrayConverter(_thermalModel.Tca, 11, _profileGenerator.NumOfSamples);

                    //devmode plots
                    double[] Tj_IUU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_IUL_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_IVU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_IVL_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_IWU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_IWL_dev = new double[_profileGenerator.NumOfSamples];

                    double[] Tj_DUU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_DUL_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_DVU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_DVL_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_DWU_dev = new double[_profileGenerator.NumOfSamples];
                    double[] Tj_DWL_dev = new double[_profileGenerator.NumOfSamples];

                    // Holds the highest junction temperature with the same scaling as the twelve
                    // device arrays.
                    double[] Tj_max_dev = new double[_profileGenerator.NumOfSamples];

                    // Multiplies every junction temperature by 10 before plotting, so a Tj of 85.3
                    // becomes 853. Column indices match the JaggedArrayConverter extracts above,
                    // with column 0 going to the IUU array and column 11 to the DWL array.
                    for (int n = 0; n < _profileGenerator.NumOfSamples; ++n)
                    {
                        Tj_IUU_dev[n] = _thermalModel.Tj[n][0] * 10;
                        Tj_IUL_dev[n] = _thermalModel.Tj[n][1] * 10;
                        Tj_IVU_dev[n] = _thermalModel.Tj[n][2] * 10;
                        Tj_IVL_dev[n] = _thermalModel.Tj[n][3] * 10;
                        Tj_IWU_dev[n] = _thermalModel.Tj[n][4] * 10;
                        Tj_IWL_dev[n] = _thermalModel.Tj[n][5] * 10;

                        Tj_DUU_dev[n] = _thermalModel.Tj[n][6] * 10;
                        Tj_DUL_dev[n] = _thermalModel.Tj[n][7] * 10;
                        Tj_DVU_dev[n] = _thermalModel.Tj[n][8] * 10;
                        Tj_DVL_dev[n] = _thermalModel.Tj[n][9] * 10;
                        Tj_DWU_dev[n] = _thermalModel.Tj[n][10] * 10;
                        Tj_DWL_dev[n] = _thermalModel.Tj[n][11] * 10;

                        // Applying the same ×10 factor keeps Tj_max_float on the same scale as
                        // DevOutput1 to DevOutput12.
                        Tj_max_dev[n] = _monitoring.HighestTj[n] * 10;
                    }

                    //IUU IGBT devmode plot
                    DevOutput1.ValuesSource = Tj_IUU_dev;

                    //IUL IGBT devmode plot
                    DevOutput2.ValuesSource = Tj_IUL_dev;

                    //IVU IGBT devmode plot
                    DevOutput3.ValuesSource = Tj_IVU_dev;

                    //IVL IGBT devmode plot
                    DevOutput4.ValuesSource = Tj_IVL_dev;

                    //IWU IGBT devmode plot
                    DevOutput5.ValuesSource = Tj_IWU_dev;

                    //IWL IGBT devmode plot
                    DevOutput6.ValuesSource = Tj_IWL_dev;

                    //DUU diode devmode plot
                    DevOutput7.ValuesSource = Tj_DUU_dev;

                    //DUL diode devmode plot
                    DevOutput8.ValuesSource = Tj_DUL_dev;

                    //DVU diode devmode plot
                    DevOutput9.ValuesSource = Tj_DVU_dev;

                    //DVL diode devmode plot
                    DevOutput10.ValuesSource = Tj_DVL_dev;

                    //DWU diode devmode plot
                    DevOutput11.ValuesSource = Tj_DWU_dev;

                    //DWL diode devmode plot
                    DevOutput12.ValuesSource = Tj_DWL_dev;

                    //Thermal monitoring plot
                    Tj_max_float.ValuesSource = Tj_max_dev;
                    // The trip flag and switching frequency are plotted unscaled next to the
                    // scaled temperature.
                    Tj_trip_float.ValuesSource = _monitoring.DriveTripped;
                    Fsw_float.ValuesSource = _thermalModel.Fsw;
                    #endregion
                }
            }
        }

        /// <summary>
        /// Only records which file to use. Nothing is read until the process button runs
        /// CodeTableProcess_Click.
        /// </summary>
        private void CodeTableBrowse_Click(object sender, RoutedEventArgs e)
        {

            // The filter limits the dialog listing to .bin files. Processing still checks the
            // extension itself, because the stored path can come from saved settings.
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "BIN Files (*.bin)|*.bin"
            };

            //get the return value
            bool genRes = openFileDialog.ShowDialog().Value;

            // When the dialog is cancelled nothing changes, so the previously stored path stays in
            // effect.
            if (genRes == true)
            {
                // SafeFileName holds only the name, while FileName holds the full path. Processing
                // opens CodeTableFilePath, so that is the value that matters for loading.
                Settings.Default.CodeTableFileName = openFileDialog.SafeFileName;
                Settings.Default.CodeTableFilePath = openFileDialog.FileName;
                // Resetting the status text shows the chosen file still has to be processed before
                // the tool uses it.
                CodeTableStatus.Text = "File not processed";
            }
        }

        /// <summary>
        /// Loads and processes the code table at the stored path. It first clears every plot,
        /// disables the profiler, and drops the old table bytes. Then it reads the file, hands the
        /// bytes to CodeTableProcessing, and re-enables the tool only when the returned status is
        /// CODE_TABLE_PROCESSED.
        /// </summary>
        private void CodeTableProcess_Click(object sender, RoutedEventArgs e)
        {
            // Asks the host to clear its user plots, so no chart keeps results computed with the
            // previous code table.
            _RunToolFromDevPanel(TOOL_CONTROL.CLEAR_ALL_USER_PLOTS); //this will clear the user plots
            ClearProfilerDevPlots();         //this will clear the dev profiler plots
            ClearThermalModelDevPlots();     //this will clear the dev thermal plots

            // Disabled before anything is read. Only a CODE_TABLE_PROCESSED status sets it back to
            // true, so any failure leaves the tool unable to run.
            _dataFromUI.ProfilerEnabled = false;

            CodeTableProcessing.STATUS codeTableStatus;

            //open file and process it
            FileInfo existingFile = new FileInfo(Settings.Default.CodeTableFilePath);
            // Cleared before the checks, so a missing or wrongly named file leaves no stale table
            // for the embedded model.
            _driveSelection.CodeTable = null;

            // The extension test is an exact, case-sensitive string comparison. A path ending in
            // ".BIN" therefore gets CODE_TABLE_DOES_NOT_EXIST just like a missing file.
            if (existingFile.Exists == false || existingFile.Extension != ".bin")
            {
                codeTableStatus = CodeTableProcessing.STATUS.CODE_TABLE_DOES_NOT_EXIST;
            }
            else
            {
                // The file is opened read-only. The using block disposes the reader and its
                // underlying stream before processing begins.
                using (BinaryReader reader = new BinaryReader(File.Open(Settings.Default.CodeTableFilePath, FileMode.Open, FileAccess.Read)))
                {
                    // Reads the whole file in one call, with the byte count taken from the stream
                    // length.
                    _driveSelection.CodeTable = reader.ReadBytes((int)reader.BaseStream.Length);
                }

                if (_driveSelection.CodeTable != null)
                {   //load from memory stream containing code table binary data
                    // ProcessCodeTable fills the thermal data, monitoring, DC link, inverter and
                    // UI data objects from the bytes. The status it returns decides everything
                    // after this point.
                    codeTableStatus = CodeTableProcessing.ProcessCodeTable(_driveSelection.CodeTable, _thermalData, _monitoring, _dcLink, _inverter, _dataFromUI);
                }
                else
                {
                    codeTableStatus = CodeTableProcessing.STATUS.CODE_TABLE_CANNOT_BE_OPENED;
                }
            }

            // The success branch restores the profiler. Any other status, including the two set
            // locally, leaves it disabled and shows the red error text.
            if (codeTableStatus == CodeTableProcessing.STATUS.CODE_TABLE_PROCESSED)
            {
                // Defaults are loaded from the newly processed configuration first, then the
                // operation limits are updated, and only then is the profiler enabled.
                _dataFromUI.LoadDriveConfigDefaults();
                _dataFromUI.UpdateOperationDataLimits();
                _dataFromUI.ProfilerEnabled = true;

                ToolStatusDev.Text = "No issues, tool can now been ran.";
                ToolStatusDev.Foreground = Brushes.Green;
            }
            else
            {
                ToolStatusDev.Text = "ERROR: valid code table must be processed to enable the profiling tool to operate (see above for code table error and to process a valid file).";
                ToolStatusDev.Foreground = Brushes.Red;
            }

            //status update
            CodeTableStatus.Text = codeTableStatus.ToString();
        }

        /// <summary>
        /// Setting ValuesSource to null empties a chart. The list mirrors the fourteen charts bound
        /// in RunProfiler_Click, so a chart added there needs a matching line here.
        /// </summary>
        private void ClearProfilerDevPlots()
        {
            FrequencyPlot.ValuesSource = null;
            LoadPlot.ValuesSource = null;
            OutputVoltagePlot.ValuesSource = null;
            DcBusVoltagePlot.ValuesSource = null;
            CurrentMagPlot.ValuesSource = null;
            VoltageMagPlot.ValuesSource = null;
            CurrentPhasePlot.ValuesSource = null;
            VoltagePhasePlot.ValuesSource = null;
            PowerPlot.ValuesSource = null;
            RefFrameAcc.ValuesSource = null;
            RefFrameAngle.ValuesSource = null;
            DCVoltage.ValuesSource = null;
            BrakeOn.ValuesSource = null;
            ModulationPlot.ValuesSource = null;
        }

        /// <summary>
        /// Mirrors every chart assigned in RunThermalModel_Click. The _emb charts filled by
        /// RunEmbeddedModel_Click are cleared neither here nor in ClearProfilerDevPlots, so they
        /// keep their last results until the next embedded run.
        /// </summary>
        private void ClearThermalModelDevPlots()
        {
            Tj_max.ValuesSource = null;
            Tj_trip.ValuesSource = null;
            Fsw.ValuesSource = null;
            Tj_IUU.ValuesSource = null;
            Tj_IUL.ValuesSource = null;
            Tj_IVU.ValuesSource = null;
            Tj_IVL.ValuesSource = null;
            Tj_IWU.ValuesSource = null;
            Tj_IWL.ValuesSource = null;
            Tj_DUU.ValuesSource = null;
            Tj_DUL.ValuesSource = null;
            Tj_DVU.ValuesSource = null;
            Tj_DVL.ValuesSource = null;
            Tj_DWU.ValuesSource = null;
            Tj_DWL.ValuesSource = null;
            Tj_IUU_Ph.ValuesSource = null;
            Tj_DUU_Ph.ValuesSource = null;
            Tj_IUL_Ph.ValuesSource = null;
            Tj_DUL_Ph.ValuesSource = null;
            Tj_IVU_Ph.ValuesSource = null;
            Tj_DVU_Ph.ValuesSource = null;
            Tj_IVL_Ph.ValuesSource = null;
            Tj_DVL_Ph.ValuesSource = null;
            Tj_IWU_Ph.ValuesSource = null;
            Tj_DWU_Ph.ValuesSource = null;
            Tj_IWL_Ph.ValuesSource = null;
            Tj_DWL_Ph.ValuesSource = null;
            t0.ValuesSource = null;
            t1.ValuesSource = null;
            t2.ValuesSource = null;
            t0_unadj.ValuesSource = null;
            du.ValuesSource = null;
            dv.ValuesSource = null;
            dw.ValuesSource = null;
            Segment.ValuesSource = null;
            Angle.ValuesSource = null;
            IuPlot.ValuesSource = null;
            IvPlot.ValuesSource = null;
            IwPlot.ValuesSource = null;
            vuv.ValuesSource = null;
            vvw.ValuesSource = null;
            vwu.ValuesSource = null;
            iu.ValuesSource = null;
            iv.ValuesSource = null;
            iw.ValuesSource = null;
            Ploss_UU_I.ValuesSource = null;
            Ploss_UU_D.ValuesSource = null;
            Ploss_UL_I.ValuesSource = null;
            Ploss_UL_D.ValuesSource = null;
            Ploss_VU_I.ValuesSource = null;
            Ploss_VU_D.ValuesSource = null;
            Ploss_VL_I.ValuesSource = null;
            Ploss_VL_D.ValuesSource = null;
            Ploss_WU_I.ValuesSource = null;
            Ploss_WU_D.ValuesSource = null;
            Ploss_WL_I.ValuesSource = null;
            Ploss_WL_D.ValuesSource = null;
            Tjc_IUU.ValuesSource = null;
            Tjc_DUU.ValuesSource = null;
            Tjc_IUL.ValuesSource = null;
            Tjc_DUL.ValuesSource = null;
            Tjc_IVU.ValuesSource = null;
            Tjc_DVU.ValuesSource = null;
            Tjc_IVL.ValuesSource = null;
            Tjc_DVL.ValuesSource = null;
            Tjc_IWU.ValuesSource = null;
            Tjc_DWU.ValuesSource = null;
            Tjc_IWL.ValuesSource = null;
            Tjc_DWL.ValuesSource = null;
            Tca_IUU.ValuesSource = null;
            Tca_DUU.ValuesSource = null;
            Tca_IUL.ValuesSource = null;
            Tca_DUL.ValuesSource = null;
            Tca_IVU.ValuesSource = null;
            Tca_DVU.ValuesSource = null;
            Tca_IVL.ValuesSource = null;
            Tca_DVL.ValuesSource = null;
            Tca_IWU.ValuesSource = null;
            Tca_DWU.ValuesSource = null;
            Tca_IWL.ValuesSource = null;
            Tca_DWL.ValuesSource = null;
            DevOutput1.ValuesSource = null;
            DevOutput2.ValuesSource = null;
            DevOutput3.ValuesSource = null;
            DevOutput4.ValuesSource = null;
            DevOutput5.ValuesSource = null;
            DevOutput6.ValuesSource = null;
            DevOutput7.ValuesSource = null;
            DevOutput8.ValuesSource = null;
            DevOutput9.ValuesSource = null;
            DevOutput10.ValuesSource = null;
            DevOutput11.ValuesSource = null;
            DevOutput12.ValuesSource = null;
            Tj_max_float.ValuesSource = null;
            Tj_trip_float.ValuesSource = null;
            Fsw_float.ValuesSource = null;
        }

        /// <summary>
        /// Runs the embedded thermal model on the current profiler output and plots its debug
        /// series. It does not go through the host callback and does not clear any charts first;
        /// each _emb chart is simply overwritten.
        /// </summary>
        private void RunEmbeddedModel_Click(object sender, RoutedEventArgs e)
        {
            // Only Helium mode is accepted. The handler returns before reading any switching
            // frequency setting or touching the embedded interface.
            if (!_dataFromUI.IsHelium)
            {
                System.Windows.MessageBox.Show("Error: selected drive mode not compatible with running this embedded model, only Helium is supported.");
                return;
            }

            //extract required data from code table and user inputs (then pass this to the embedded drive model)
            byte maxFsw;
            byte minFsw;

            // An override of 0 means no override. In that case the range comes from the drive
            // settings.
            if (_dataFromUI.FswOverride == 0)
            {
                // With MinimumSwitchingFreq 4 and MaximumSwitchingFreq 16, index 0 sends 4 as both
                // maximum and minimum. Any other index sends 16 and 4.
                if (_dataFromUI.HeliumSwitchingFrequencyIndex == 0) //fixed Fsw cannot be overridden in helium (only controllable in HF)
                {
                    maxFsw = minFsw = (byte)_dataFromUI.MinimumSwitchingFreq;
                }
                else
                {
                    // The casts narrow both limits to byte, so the embedded interface always
                    // receives values from 0 to 255.
                    maxFsw = (byte)_dataFromUI.MaximumSwitchingFreq;
                    minFsw = (byte)_dataFromUI.MinimumSwitchingFreq;
                }
            }
            else
            {
                //all plots render the same result as Fsw comoes from override (over-ride means fixed switching frequency in Helium)
                maxFsw = minFsw = _dataFromUI.FswOverride;
            }

            // Consumes the profiler arrays, so a profiler run must have filled them for the
            // current settings. The code table passed in is whatever the last processing attempt
            // left in the drive selection.
            _thermalModelEmbeddedInterface.Run(_profileGenerator.Current, _profileGenerator.Vref, _dcLink.Vdc, _profileGenerator.Power, maxFsw, minFsw, _profileGenerator.NumOfSamples, _dataFromUI.AmbientTemp.Value, _driveSelection.CodeTable, _inverter, (int)_dataFromUI.NumberOfRepeatCycles.Value);

            // Columns 0 to 13 of DebugData go to fourteen charts. The unqualified call resolves to
            // this class's int converter below, not the thermal model's.
            DevOutput1_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 0, _profileGenerator.NumOfSamples);
            DevOutput2_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 1, _profileGenerator.NumOfSamples);
            DevOutput3_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 2, _profileGenerator.NumOfSamples);
            DevOutput4_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 3, _profileGenerator.NumOfSamples);
            DevOutput5_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 4, _profileGenerator.NumOfSamples);
            DevOutput6_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 5, _profileGenerator.NumOfSamples);
            DevOutput7_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 6, _profileGenerator.NumOfSamples);
            DevOutput8_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 7, _profileGenerator.NumOfSamples);
            DevOutput9_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 8, _profileGenerator.NumOfSamples);
            DevOutput10_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 9, _profileGenerator.NumOfSamples);
            DevOutput11_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 10, _profileGenerator.NumOfSamples);
            DevOutput12_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 11, _profileGenerator.NumOfSamples);
            DevOutput13_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 12, _profileGenerator.NumOfSamples);
            DevOutput14_emb.ValuesSource = JaggedArrayConverter(_thermalModelEmbeddedInterface.DebugData, 13, _profileGenerator.NumOfSamples);
            // The embedded model's highest temperature, trip flag and switching frequency are
            // plotted as returned, with no scaling.
            Tj_max_emb.ValuesSource = _thermalModelEmbeddedInterface.HighestTj;
            Tj_trip_emb.ValuesSource = _thermalModelEmbeddedInterface.DriveTripped;
            Fsw_float_emb.ValuesSource = _thermalModelEmbeddedInterface.Fsw;
        }

        /// <summary>
        /// Copies column arrayIndex of each row into an int array of length numOfSamples. For
        /// example, rows {1,2} and {3,4} with arrayIndex 1 and numOfSamples 2 give {2,4}. The loop
        /// bound is the number of rows, so with fewer rows than numOfSamples the remaining entries
        /// stay 0.
        /// </summary>
        public static int[] JaggedArrayConverter(int[][] arrayOfArrays, int arrayIndex, int numOfSamples)
        {
            int[] output = new int[numOfSamples];
            for (int n = 0; n < arrayOfArrays.Length; ++n)
            {
                output[n] = arrayOfArrays[n][arrayIndex];
            }

            return output;
        }

        /// <summary>
        /// Restores all saved settings to their defaults and empties the profile point table, then
        /// asks for a restart to finish the reset.
        /// </summary>
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Reverts every user setting, including the stored code table name and path used by
            // the browse and process handlers.
            Settings.Default.Reset();
            _dataFromUI.ProfilePoints.Clear();
            System.Windows.MessageBox.Show("Saved input data has been restored to the default values, please restart the application for this to complete.");
        }

        /// <summary>
        /// Empties only the profile point table. Saved settings and plotted results are left as
        /// they are.
        /// </summary>
        private void ClearDataGrid_Click(object sender, RoutedEventArgs e)
        {
            _dataFromUI.ProfilePoints.Clear();
        }

        /// <summary>
        /// Fires on every text change in the override box. It asks the host to clear its thermal
        /// user plots, so results computed with an earlier override are not left on screen. The
        /// developer thermal charts here are not cleared.
        /// </summary>
        private void OverrideFswBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _RunToolFromDevPanel(TOOL_CONTROL.CLEAR_THERMAL_USER_PLOTS); //this will clear the user plots if settings changed
        }
    }
}
