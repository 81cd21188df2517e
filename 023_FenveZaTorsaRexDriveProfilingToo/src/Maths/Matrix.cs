/*
 * Models thermal impedance as first-order low-pass filters stepped every 250 µs, and combines a
 * grid of them into element temperatures from per-source power losses. Each instance holds one
 * thermal branch: a resistance, one or two weighted time constants, an optional fixed loss
 * prefilter, and the previous filter outputs that carry state from call to call.
 * CalculateTemperature advances one layer of the grid by one time step, so Zero must run before a
 * new sequence and calls must come in sample order. CalculateSteadyStateTemperatures instead
 * handles a whole periodic loss record with a discrete Fourier transform, scaling each harmonic by
 * the branch's frequency response.
 */
using System;
using System.Threading;

namespace FenveZa.TorsaRex.DriveProfilingTool.Maths
{
    public class Matrix
    {
        private readonly double _rth, _tc_1st, _tc_2nd;
        private readonly double _a0_1st, _b1_1st, _weight_1st;
        private readonly double _a0_2nd, _b1_2nd, _weight_2nd;
        private readonly bool _extraFilterRequired;
        /// <summary>
        /// Fixed first-order prefilter for the loss, used only when _extraFilterRequired; a0 = 1 −
        /// e^−x with b1 = −e^−x gives unit gain for a constant input.
        /// </summary>
        private readonly double _a0_ExtraFilter = 1.0 - (Math.Exp(-0.001953125));
        private readonly double _b1_ExtraFilter = -Math.Exp(-0.001953125);
        /// <summary>
        /// Previous filter outputs, updated by each CalculateElementTemperature call and reset only
        /// by Zero.
        /// </summary>
        private double outn_1_1st, outn_1_2nd, outn_1_ExtraFilter;

        public Matrix(double rth, double tc_1st, double tc_2nd, double weighting, bool extraFilterRequired)
        {
            // A zero Rth or first time constant leaves every field zero, so this element
            // contributes nothing to either temperature method.
            if (rth == 0.0 || tc_1st == 0.0)
            {
                return;
            }

            _rth = rth;
            _tc_1st = tc_1st;
            _tc_2nd = tc_2nd;
            _extraFilterRequired = extraFilterRequired;
            // Tuneable sample rate was 4000 Hz
            _a0_1st = 1.0 - Math.Exp(-250e-6 / _tc_1st);
            // With y = a0·x − b1·y_prev, each step moves a fraction a0 toward the input; e.g. tc =
            // 0.01 s gives e^−0.025 ≈ 0.975, so about 2.5% per step.
            _b1_1st = -Math.Exp(-250e-6 / _tc_1st);
            _weight_1st = weighting;
            // Without this branch its weight and coefficients stay zero; with it, a first weight
            // of 0.7 leaves 0.3 for the second.
            if (tc_2nd != 0 && _weight_1st != 1)
            {
                _a0_2nd = 1.0 - Math.Exp(-250e-6 / _tc_2nd);
                _b1_2nd = -Math.Exp(-250e-6 / _tc_2nd);
                _weight_2nd = 1.0 - _weight_1st;
            }
        }

        public double Rth
        {
            get { return _rth; }
        }

        /// <summary>
        /// One time step: row r sums its column elements' responses to pLoss[c] in one layer, so
        /// pLoss needs an entry per column; call once per sample, in order.
        /// </summary>
        public static double[] CalculateTemperature(Matrix[,,] zth, double[] pLoss, int dataSet = 0)
        {
            int numOfRows = zth.GetLength(0);
            int numOfColumns = zth.GetLength(1);
            double[] elementTemp = new double[numOfRows];

            for (int row = 0; row < numOfRows; row++)
            {
                for (int col = 0; col < numOfColumns; col++)
                {
                    elementTemp[row] += zth[row, col, dataSet].CalculateElementTemperature(pLoss[col]);
                }
            }

            return elementTemp;
        }

        /// <summary>
        /// Unlike CalculateTemperature this keeps no filter state; each element returns a full
        /// numOfSamples series and the rows add them sample by sample.
        /// </summary>
        public static double[][] CalculateSteadyStateTemperatures(Matrix[,,] zth, double[][] pLoss, int numOfSamples, CancellationToken ct, IProgress<int> taskPercent, int dataSet = 0)
        {
            int numOfRows = zth.GetLength(0);
            int numOfColumns = zth.GetLength(1);
            double[][] elementTemp = new double[numOfSamples][];

            for (int sample = 0; sample < numOfSamples; sample++)
            {
                elementTemp[sample] = new double[numOfRows];
            }

            for (int row = 0; row < numOfRows; row++)
            {
                for (int col = 0; col < numOfColumns; col++)
                {
                    double[] SSElementTemp = zth[row, col, dataSet].CalculateSteadyStateElementTemperatures(pLoss, col, numOfSamples, ct);
                    for (int sample = 0; sample < numOfSamples; sample++)
                    {
                        elementTemp[sample][row] += SSElementTemp[sample];
                    }

                    //Report progress - The calculation is O(Rth Components * node count^2) which is significantly slower than the first temp calculation.
                    //  Report progress at the element level with rows being the RC or SR component branch and columns being the node count. 
                    if (taskPercent != null)
                    {
                        // E.g. 2 rows by 3 columns after row 1, column 0 reports 100·4/6 = 66 with
                        // integer division.
                        taskPercent.Report(100 * (col + 1 + (row * numOfColumns)) / (numOfColumns * numOfRows));
                    }

                }
            }
            return elementTemp;
        }

        /// <summary>
        /// Needed before a new time-step run, since filter outputs carry over between calls; Rth
        /// and coefficients are untouched.
        /// </summary>
        public static void Zero(Matrix[,,] zth)
        {
            for (int row = 0; row < zth.GetLength(0); row++)
            {
                for (int col = 0; col < zth.GetLength(1); col++)
                {
                    for (int dataSet = 0; dataSet < zth.GetLength(2); dataSet++)
                    {
                        zth[row, col, dataSet].outn_1_1st = 0.0;
                        zth[row, col, dataSet].outn_1_2nd = 0.0;
                        zth[row, col, dataSet].outn_1_ExtraFilter = 0.0;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the optional prefilter, multiplies by Rth, splits by weight into the two filters
        /// and sums them; a constant loss P settles to P·Rth·(w1 + w2).
        /// </summary>
        private double CalculateElementTemperature(double pLoss)
        {
            if (_rth == 0.0)
            {
                return 0.0;
            }

            if (_extraFilterRequired)
            {
                pLoss = (_a0_ExtraFilter * pLoss) - (_b1_ExtraFilter * outn_1_ExtraFilter);
                outn_1_ExtraFilter = pLoss;
            }

            double junctionTemp = pLoss * _rth;
            double inputForFilter = junctionTemp * _weight_1st;
            double inputForEquation = _a0_1st * inputForFilter;
            double computedTemp = inputForEquation - (_b1_1st * outn_1_1st);
            outn_1_1st = computedTemp;
            double computedTemp2 = 0.0;
            if (_tc_2nd != 0.0)
            {
                double temp2 = junctionTemp * _weight_2nd;
                computedTemp2 = (_a0_2nd * temp2) - (_b1_2nd * outn_1_2nd);
                outn_1_2nd = computedTemp2;
            }

            return computedTemp + computedTemp2;
        }

        /// <summary>
        /// Direct discrete Fourier transform of the node's loss series, O(N²): DC and harmonics up
        /// to N/2 are each scaled by the branch's gain and shifted by its phase, then summed back
        /// at every sample.
        /// </summary>
        private double[] CalculateSteadyStateElementTemperatures(double[][] pLoss, int node, int numOfSamples, CancellationToken ct)
        {
            double[] elementTemp = new double[numOfSamples];

            if (_rth == 0.0)
            {
                return elementTemp;
            }

            double DCComponent = 0;
            // Harmonic n sits at index n − 1.
            double[] InPhaseComponent = new double[numOfSamples / 2];
            double[] QuadratureComponent = new double[numOfSamples / 2];
            double[] phase = new double[numOfSamples / 2];
            for (int n = 0; n <= numOfSamples / 2; n++)   //Set -ve frequencies and DC at n=0
            {
                for (int k = 0; k < numOfSamples; k++)
                {
                    double pcb = pLoss[k][node];
                    if (n == 0)
                    {
                        DCComponent += pcb;
                    }
                    else
                    {
                        InPhaseComponent[n - 1] += pcb * Math.Cos((2.0 * Math.PI * n * k) / numOfSamples);          //2 sine/cosine cycles. 1 cycle of the drive load frequency per 1 cycle in the FFT.
                        QuadratureComponent[n - 1] += pcb * Math.Sin((2.0 * Math.PI * n * k) / numOfSamples);
                    }

                    // Check for cancellation after each sample
                    ct.ThrowIfCancellationRequested();
                }

                if (n == 0)
                {
                    // At 0 Hz both filters have unit gain, so the DC rise is the mean loss times
                    // Rth.
                    DCComponent /= numOfSamples;

                }
                else
                {
                    InPhaseComponent[n - 1] *= 2.0 / numOfSamples;            //Positive frequency components are half of the value from the FFT.
                    QuadratureComponent[n - 1] *= 2.0 / numOfSamples;
                }

                if (n == 0)
                {
                    DCComponent *= _rth;                                      //Rth Time Constant with 0 Hz input results in 1.
                }
                else
                {
                    // E.g. N = 80 makes n = 1 equal 50 Hz; cornerFrequency then holds the angular
                    // frequency 2πf.
                    double frequency = n / (numOfSamples * 250e-6);
                    double cornerFrequency = 2.0 * Math.PI * frequency;
                    // Gain and phase of the weighted sum w1/(1+s*tc1) + w2/(1+s*tc2), matching the
                    // time-step filter.
                    double x1 = _tc_1st * cornerFrequency;
                    double x2 = _tc_2nd * cornerFrequency;
                    // Without a second branch _weight_2nd is 0, and this reduces to 1/(1 + jωτ1)
                    // at weight 1.
                    double re = (1.0 - _weight_2nd) / (1.0 + x1 * x1) + _weight_2nd / (1.0 + x2 * x2);
                    double im = -((1.0 - _weight_2nd) * x1 / (1.0 + x1 * x1) + _weight_2nd * x2 / (1.0 + x2 * x2));
                    double rthAtFrequency = _rth * Math.Sqrt(re * re + im * im);          //W Non-Inverted Sinusoidal part of equation
                    InPhaseComponent[n - 1] *= rthAtFrequency;
                    QuadratureComponent[n - 1] *= rthAtFrequency;
                    // Negative for a lag; added to both the cosine and sine terms when rebuilding.
                    phase[n - 1] = Math.Atan2(im, re);     //W Phase angle between plus and minus 90 degrees.
                }
            }

            //Sum the components to build back into the time domain.
            for (int k = 0; k < numOfSamples; k++)
            {
                for (int n = 0; n <= numOfSamples / 2; n++)   //Set -ve frequencies and DC at n=0
                {
                    if (n == 0)
                    {
                        // n = 0 runs first, so this assignment starts each sample afresh from the
                        // DC rise before harmonics are added.
                        elementTemp[k] = DCComponent;
                    }
                    else
                    {
                        elementTemp[k] += InPhaseComponent[n - 1] * Math.Cos((2.0 * Math.PI * n * k) / numOfSamples + phase[n - 1]) + QuadratureComponent[n - 1] * Math.Sin((2.0 * Math.PI * n * k) / numOfSamples + phase[n - 1]);
                    }

                    // Check for cancellation after each sample
                    ct.ThrowIfCancellationRequested();
                }
            }
            return elementTemp;
        }


    }
}
