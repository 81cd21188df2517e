/*
 * Shows a harmonic test on the shared chart and keeps that chart up to date while the test runs.
 * Start runs HarmonicTest.Run on a worker task, and each progress report stores one harmonic's
 * sine and cosine values. Plot then rebuilds the full point array and hands it to ChartData. The
 * harmonic range and magnitude text boxes are read through SetUpPlot, which sets the chart axes
 * and copies the harmonic range into _harmonicTest. A CancellationTokenSource is created for each
 * run; Stop and Close share it with Start.
 */
namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using FenveZa.TorsaRex.Common;
    using HarmonicTestData = FenveZa.TorsaRex.CyclicTorqueCompensationTool.HarmonicTest.HarmonicData;

    internal class HarmonicTestControl
    {
        private CyclicTorqueCompensationToolControl _tc;
        private ChartData _chartData;

        private HarmonicTest _harmonicTest = new HarmonicTest();

        /// <summary>
        /// 122 slots: three per harmonic for 40 harmonics at indices 1 to 120, plus index 0 and
        /// index 121, which Plot never writes; ResetPlot gives index 121 an X2 of 40.1.
        /// </summary>
        private const int _maxPlotPoints = 40 * 3 + 2;
        private readonly SeriesPoints[] _chartDataArray = new SeriesPoints[_maxPlotPoints];

        private const int _maxHarmonics = 40;
        private readonly double[] _sinComponents = new double[_maxHarmonics];
        private readonly double[] _cosComponents = new double[_maxHarmonics];
        private readonly double[] _sinParameters = new double[_maxHarmonics];
        private readonly double[] _cosParameters = new double[_maxHarmonics];

        /// <summary>
        /// Each Start creates a new source and disposes it when that run ends; Stop and Close only
        /// cancel it.
        /// </summary>
        private CancellationTokenSource _cancelToken;

        public bool Active { get; private set; }

        public HarmonicTestControl(CyclicTorqueCompensationToolControl TC, ChartData chartData)
        {
            _tc = TC;
            _chartData = chartData;

            for (int i = 0; i < _maxPlotPoints; i++)
            {
                _chartDataArray[i] = new SeriesPoints(0, 0, 0, 0);
            }
        }

        public void Close()
        {
            try
            {
                // Once Start has disposed the source after a finished run, Cancel throws
                // ObjectDisposedException, so that case is ignored.
                _cancelToken?.Cancel();
            }
            catch (ObjectDisposedException) { }
        }

        public void SetUpUserInterface()
        {
            _tc.LabelStackPanel_HarmonicTest.Visibility = Visibility.Visible;
            _tc.ControlStackPanel_HarmonicTest.Visibility = Visibility.Visible;
            // Passing true clears the stored values as well as setting the axes, and pushes the
            // checked range into _harmonicTest.
            UpdateHarmonicRange(true);
            UpdateMagnitudeRange();
        }

        public void ClearUserInterface()
        {
            _tc.LabelStackPanel_HarmonicTest.Visibility = Visibility.Hidden;
            _tc.ControlStackPanel_HarmonicTest.Visibility = Visibility.Hidden;
        }

        public async void Start(DriveAccess Comms)
        {
            if (!Comms.DriveOnlineInConnect)
            {
                MessageBox.Show("Drive is not online");
                return;
            }

            // Progress captures the synchronization context current here, so reports made from the
            // Task.Run worker raise NewData_ProgressChanged back on that context.
            Progress<HarmonicTestData> newData = new Progress<HarmonicTestData>();
            newData.ProgressChanged += NewData_ProgressChanged;

            // Start and test selection stay disabled until the run ends, so neither a second run
            // nor a test switch can begin meanwhile.
            _tc.startHarmonic.IsEnabled = false;
            _tc.stopHarmonic.IsEnabled = true;
            _tc.TestSelect.IsEnabled = false;

            ResetPlot();

            _cancelToken = new CancellationTokenSource(); 

            // Shows the first harmonic before any report arrives; each report then replaces it
            // with NextHarmonic.
            _tc.Harmonic.Text = _tc.PlotMinHarmonic.Text;

            _tc.HarmonicTestStatus.Text = "Active";
            string status = "";

            //asynchronous version will free UI thread for progress bar update
            await Task.Run(() => status = _harmonicTest.Run(Comms, newData, _cancelToken.Token));

            // Runs after Run returns, whether it finished, was cancelled or reported a failure, so
            // comms are released in each of those cases.
            _harmonicTest.DisconnectComms(Comms);

            _tc.Harmonic.Text = "";
            _tc.HarmonicTestStatus.Text = status;

            _tc.stopHarmonic.IsEnabled = false;
            _tc.startHarmonic.IsEnabled = true;
            _tc.TestSelect.IsEnabled = true;

            _cancelToken.Dispose();
        }

        public void Stop()
        {
            try
            {
                _cancelToken?.Cancel();
            }
            catch (ObjectDisposedException) { }
        }

        private void NewData_ProgressChanged(object sender, HarmonicTestData e)
        {
            int i = e.Harmonic;
            // Harmonic is 1-based: harmonic 1 lands in index 0, and a value outside 1 to 40 would
            // throw IndexOutOfRangeException.
            _sinComponents[i - 1] = e.SinComponent;
            _cosComponents[i - 1] = e.CosComponent;
            _sinParameters[i - 1] = e.SinParameter;
            _cosParameters[i - 1] = e.CosParameter;

            // The whole array is rebuilt on every report, not just the new harmonic.
            Plot();

            _tc.Harmonic.Text = e.NextHarmonic.ToString();
        }

        public void UpdateHarmonicRange(bool ResetPlot = false)
        {
            // SetUpPlot must run first so the axis limits hold the range-checked values before
            // GetPlotXMin and GetPlotXMax read them.
            SetUpPlot(ResetPlot);

            _harmonicTest.MinHarmonic = GetPlotXMin();
            _harmonicTest.MaxHarmonic = GetPlotXMax();
        }

        public void UpdateMagnitudeRange()
        {
            SetUpPlot(false);
        }

        private void SetUpPlot(bool Reset = true)
        {
            double min = CyclicTorqueCompensationToolControl.RangeCheckTextBox(_tc.PlotMinHarmonic, 1, _maxHarmonics, 0);
            _tc.flexChart1.AxisX.Min = min;
            // The lower bound passed here is the checked minimum, so the maximum is kept at or
            // above it.
            double max = CyclicTorqueCompensationToolControl.RangeCheckTextBox(_tc.PlotMaxHarmonic, min, _maxHarmonics, 0);
            _tc.flexChart1.AxisX.Max = max + 0.1;    //point plotted at X2 needs to be out of range
            _tc.flexChart1.AxisX.MajorUnit = 1;
            _tc.flexChart1.AxisX.MajorGrid = true;

            _tc.flexChart1.AxisY.Min = 0;
            double magnitude = CyclicTorqueCompensationToolControl.RangeCheckTextBox(_tc.PlotMagnitudeRange, 1, 300, 0);
            _tc.flexChart1.AxisY.Max = magnitude;
            // Grid spacing is a tenth of the range, truncated: 300 gives 30, 25 gives 2, and
            // anything below 10 gives 0.
            _tc.flexChart1.AxisY.MajorUnit = (int)(magnitude / 10);
            _tc.flexChart1.AxisY.MajorGrid = true;

            _tc.flexChart1.AxisX.Title = "Harmonic";
            _tc.flexChart1.AxisY.Title = "Magnitude (%)";
            _tc.flexChart1.Series[0].SeriesName = "User parameters";
            _tc.flexChart1.Series[1].SeriesName = "Measured";
            _tc.flexChart1.AxisX.LogBase = double.NaN;

            // Without a reset the kept values are replotted against the new axes; that matters
            // because Plot's X offset depends on the axis width.
            if (Reset)
                ResetPlot();
            else
                Plot();
        }

        private Int32 GetPlotXMin()
        {
            return (Int32)_tc.flexChart1.AxisX.Min;
        }

        private Int32 GetPlotXMax()
        {
            // The cast truncates the 0.1 added in SetUpPlot: an axis maximum of 20.1 returns 20.
            return (Int32)_tc.flexChart1.AxisX.Max;
        }

        private void ResetPlot()
        {
            for (int i = 0; i < _maxHarmonics; i++)
            {
                _sinComponents[i] = _cosComponents[i] = 0d;
                _sinParameters[i] = _cosParameters[i] = 0d;
            }

            for (int i = 0; i < _maxPlotPoints; i++)
            {
                _chartDataArray[i].X1 = 0;
                _chartDataArray[i].Y1 = 0;
                _chartDataArray[i].X2 = 0;
                _chartDataArray[i].Y2 = 0;
            }


            // Places the final point at 40.1, just past the highest harmonic.
            _chartDataArray[_maxPlotPoints - 1].X2 = _maxHarmonics + 0.1;

            _chartData.SetWithArray(_chartDataArray);
        }

        private void Plot()
        {
            for (int i = 1; i <= _maxHarmonics; i++)
            {
                //3 points plotted per harmonic to give access to individual series through UI thread
                //the display is done through a multi-series scatter plot
                int iArr = 3 * (i - 1) + 1;
                // Harmonic 1 uses indices 1, 2 and 3; harmonic 40 uses indices 118, 119 and 120.
                int iHarm = i - 1;
                // The three X values are 1e-6 apart so the points stay distinct; only the middle
                // one gets a nonzero Y, and the outer two keep Y at 0 from ResetPlot.
                _chartDataArray[iArr].X2 = i;
                _chartDataArray[iArr + 1].X2 = i + 0.000001;
                _chartDataArray[iArr + 2].X2 = i + 0.000002;

                // only plotted Y2 for unknown component..
                _chartDataArray[iArr + 1].Y2 = Math.Sqrt(_sinComponents[iHarm] * _sinComponents[iHarm] + _cosComponents[iHarm] * _cosComponents[iHarm]);

                // offset slightly by a fraction of the plot width
                double offset = (0.10 * (_tc.flexChart1.AxisX.Max - _tc.flexChart1.AxisX.Min)) / _maxHarmonics;
                // With the axis at 1 to 40.1 the offset is 0.1 × 39.1 / 40 = 0.09775, so harmonic
                // 5's X1 points sit near 5.098. Magnitudes are the vector length of sine and
                // cosine: 3 and 4 give 5.
                _chartDataArray[iArr].X1 = i + offset;
                _chartDataArray[iArr + 1].X1 = i + offset + 0.000001;
                _chartDataArray[iArr + 2].X1 = i + offset + 0.000002;

                // only plotted Y1 (Y coordinate for X2 not used)
                _chartDataArray[iArr + 1].Y1 = Math.Sqrt(_sinParameters[iHarm] * _sinParameters[iHarm] + _cosParameters[iHarm] * _cosParameters[iHarm]);
            }

            _chartData.SetWithArray(_chartDataArray);
        }
    }
}
