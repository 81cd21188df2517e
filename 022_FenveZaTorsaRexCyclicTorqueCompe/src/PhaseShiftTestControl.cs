/*
 * Models the phase response of the drive's speed loop from gains, filter, inertia and torque
 * constants, and plots it against frequency with a fixed limit line. The nine *_Update handlers
 * each read one control into a field and replot. Start fetches the same quantities from the drive
 * through PhaseShiftTest, writes them into the text boxes, and then UpdateAllControls reads every
 * control back. While it does so, replotting is held off until the last step, so the plot is
 * recalculated once.
 */
namespace FenveZa.TorsaRex.CyclicTorqueCompensationTool
{
    using System;
    using System.Numerics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using FenveZa.TorsaRex.Common;

    internal class PhaseShiftTestControl
    {
        private CyclicTorqueCompensationToolControl _tc;
        private ChartData _chartData;

        private bool _holdOffCalculateAndPlot = false;        //used to control many calculate and plot calls while updating all controls
        private CancellationTokenSource _cancelToken;

        /// <summary>
        /// Model inputs are set only by the *_Update handlers, from the range-checked control
        /// values.
        /// </summary>
        double _kv;
        bool _positionControlEnable;
        double _kp;
        double _ki;
        double _kd;
        double _filterTC;
        double _inertia;
        double _kt;
        double _kcd;

        private PhaseShiftTest _phaseShiftTest = new PhaseShiftTest();

        public PhaseShiftTestControl(CyclicTorqueCompensationToolControl TC, ChartData chartData)
        {
            _tc = TC;
            _chartData = chartData;
        }

        public void Close()
        {
            try
            {
                _cancelToken?.Cancel();
            }
            catch (ObjectDisposedException) { }
        }


        public void SetUpUserInterface()
        {
            _tc.LabelStackPanel_PhaseShiftTest.Visibility = Visibility.Visible;
            _tc.ControlStackPanel_PhaseShiftTest.Visibility = Visibility.Visible;
            _tc.flexChart1.AxisX.Min = 1;
            _tc.flexChart1.AxisX.Max = 250;
            _tc.flexChart1.AxisX.LogBase = 10;
            _tc.flexChart1.AxisX.Title = "Frequency (Hz)";
            _tc.flexChart1.AxisX.MajorUnit = 1;
            _tc.flexChart1.AxisX.MajorGrid = true;
            _tc.flexChart1.AxisX.Origin = 0;

            _tc.flexChart1.AxisY.Min = -270;
            _tc.flexChart1.AxisY.Max = 90;
            _tc.flexChart1.AxisY.Title = "Phase (deg)";
            _tc.flexChart1.AxisY.MajorUnit = 10;
            _tc.flexChart1.AxisY.MajorGrid = true;

            _tc.flexChart1.Series[0].SeriesName = "Estimated characteristic";
            _tc.flexChart1.Series[1].SeriesName = "Limit";

            // A single zero point replaces whatever the previous test left in the chart data
            // before the first calculation.
            SeriesPoints[] seriesPt = new SeriesPoints[1] { new SeriesPoints(0, 0, 0, 0) };
            _chartData.SetWithArray(seriesPt);

            UpdateAllControls();
        }

        public void ClearUserInterface()
        {
            _tc.LabelStackPanel_PhaseShiftTest.Visibility = Visibility.Hidden;
            _tc.ControlStackPanel_PhaseShiftTest.Visibility = Visibility.Hidden;
        }



        public async void Start(DriveAccess Comms)
        {
            _tc.PhaseShiftTestStatus.Text = "Active";

            _cancelToken = new CancellationTokenSource();

            string status = "";

            // Task.Run frees the UI thread during the drive reads; the await resumes on the UI
            // context, so the control writes below are allowed.
            await Task.Run(() => status = _phaseShiftTest.Read(Comms, _cancelToken.Token));

            // Runs whatever status Read returned.
            _phaseShiftTest.Disconnect(Comms);

            _tc.PhaseShiftTestStatus.Text = status;

            // A later Stop or Close hits a disposed source; Close catches the
            // ObjectDisposedException this causes.
            _cancelToken.Dispose();

            // On any other status the text boxes keep their previous values.
            if (status != "Success")
                return;

            // Only the text boxes are written here; the model fields change when UpdateAllControls
            // reads each control back through its range check.
            _tc.Kp_Position.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.AMCPositionControlLoopKpGain).ToString();
            _tc.PositionControlEnabled.IsChecked = (_phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.AMCSampleRate) > 0.5);
            _tc.Kp_Speed.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.SpeedControllerProportionalGainKp1).ToString();
            _tc.Ki_Speed.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.SpeedControllerIntegralGainKi1).ToString();
            _tc.Kd_Speed.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.SpeedControllerDifferentialFeedbackGainKd1).ToString();
            _tc.FilterTC.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.CurrentReferenceFilter1TimeConstant).ToString();
            _tc.Inertia.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.MotorAndLoadInertia).ToString();
            _tc.Kt.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.TorquePerAmp).ToString();
            _tc.Kc.Text = _phaseShiftTest.GetParameterValue(PhaseShiftTest.DriveParam.FullScaleCurrentKc).ToString();

            UpdateAllControls();
        }

        private void CalculateAndPlot()
        {
            if (_holdOffCalculateAndPlot)
                return;

            const int CentiDecadesFreq = 250;  // upper limit of frequency range (Hz)

            // (int)(log10(250) × 100) + 2 = (int)239.79 + 2 = 241 samples.
            int nPlotSamples = (int)(Math.Log10(CentiDecadesFreq) * 100) + 2;

            SeriesPoints[] seriesPt = new SeriesPoints[nPlotSamples];

            for (int i = 0; i < nPlotSamples; i++)
            {
                // Spacing is 100 samples per decade: i = 0 gives 1 Hz, i = 100 gives 10 Hz, and i
                // = 240 gives about 251 Hz.
                double omegaHz = Math.Pow(10, i / 100.0);       //log spaced frequencies

                double omega = 2 * Math.PI * omegaHz;

                // a is purely imaginary and falls as 1/omega.
                Complex a = new Complex(0.0, _kcd * _kt / (_inertia * omega));

                // The position gain enters b only while the checkbox is ticked.
                double kv = _positionControlEnable ? _kv : 0.0;

                Complex b = new Complex(_kp + _kd * _ki - kv * _ki / (omega * omega), -((_ki + kv * _kp) / omega));
                Complex theta = new Complex(1.0, omega * _filterTC);

                // The plotted phase is the angle of theta / (a·b) − 1, converted from radians to
                // degrees.
                Complex phase = theta / (a * b) - new Complex(1.0, 0.0);
                double plotPhasedeg1kHz = phase.Phase * 360.0 / (2 * Math.PI);

                // At 100 Hz this gives 0.05 delays, adding 18 degrees.
                double totalDelays = (omegaHz * 500e-6);          // number of 500us delays at this frequency
                double compensation = totalDelays * 360;                //360 deg for each 500us delay
                double plotPhasedeg = plotPhasedeg1kHz + compensation;

                if (plotPhasedeg > 90.0)            // ensure no roll over (only works for down to -270 deg)
                {
                    // For example, 100 degrees becomes −260.
                    plotPhasedeg -= 360.0;
                }

                // The second series has Y fixed at −150 at every frequency, forming the limit
                // line.
                seriesPt[i] = new SeriesPoints(omegaHz, plotPhasedeg, omegaHz, -150);
            }

            _chartData.SetWithArray(seriesPt);
        }

        public void Kp_Position_Update(object sender)
        {
            // Each control passes its own bounds and last argument to RangeCheckTextBox; here the
            // bounds are 0 to 500.
            _kv = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 500, 3);
            CalculateAndPlot();
        }

        public void PositionControlEnabled_Update(object sender)
        {
            _positionControlEnable = ((System.Windows.Controls.CheckBox)sender).IsChecked.GetValueOrDefault();
            CalculateAndPlot();
        }

        public void Kp_Speed_Update(object sender)
        {
            _kp = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 200, 4);
            CalculateAndPlot();
        }

        public void Ki_Speed_Update(object sender)
        {
            _ki = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 655.35, 2);
            CalculateAndPlot();
        }

        public void Kd_Speed_Update(object sender)
        {
            _kd = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 0.65535, 5);
            CalculateAndPlot();
        }

        public void FilterTC_Update(object sender)
        {
            // Scaled by 1e-3 before use: an entry of 2 gives 0.002.
            _filterTC = 1e-3 * CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 25, 1);
            CalculateAndPlot();
        }

        public void Inertia_Update(object sender)
        {
            _inertia = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 1000, 5);
            CalculateAndPlot();
        }

        public void Kt_Update(object sender)
        {
            _kt = CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 500, 2);
            CalculateAndPlot();
        }

        public void Kc_Update(object sender)
        {
            // Scaled by 0.45: an entry of 10 gives 4.5.
            _kcd = 0.45 * CyclicTorqueCompensationToolControl.RangeCheckTextBox((System.Windows.Controls.TextBox)sender, 0, 99999.999, 3);
            CalculateAndPlot();
        }

        private void UpdateAllControls()
        {
            // With the flag set, the nine updates below refresh their fields but skip the
            // 241-point calculation; clearing it allows one final plot once every field is
            // current.
            _holdOffCalculateAndPlot = true;

            Kp_Position_Update(_tc.Kp_Position);
            PositionControlEnabled_Update(_tc.PositionControlEnabled);
            Kp_Speed_Update(_tc.Kp_Speed);
            Ki_Speed_Update(_tc.Ki_Speed);
            Kd_Speed_Update(_tc.Kd_Speed);
            FilterTC_Update(_tc.FilterTC);
            Inertia_Update(_tc.Inertia);
            Kt_Update(_tc.Kt);
            Kc_Update(_tc.Kc);


            _holdOffCalculateAndPlot = false;
            CalculateAndPlot();
        }
    }
}
