/*
 * Runs a thermal model of a three-phase inverter over a sampled drive profile, producing
 * per-sample losses and junction temperatures. For each sample, Run reads the switching frequency
 * from monitoring, gets the phase duty cycles from the inverter's modulator, and turns them into
 * per-node losses with CalculatePowerLoss. Matrix then converts those losses into temperature
 * rises through the junction-to-case and case-to-ambient impedance data. A repeatRun of zero or
 * more steps sample by sample and calls monitoring.Run after each one. A negative repeatRun
 * computes all losses first and then the steady-state temperatures in bulk.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using System;
using System.Threading;

namespace FenveZa.TorsaRex.DriveProfilingTool.ThermalModelling
{
    public class ThermalModel
    {
        public enum NODE
        {
             /// <summary>
             /// The first twelve values index the measured IGBT and diode nodes, as
             /// CalculatePowerLoss uses them. RECTIFIER shares the value 12 with
             /// TOTAL_MEASURED_NODES, BRAKE_IGBT is 13, and TOTAL_CONTRIBUTING_NODES (14) is the
             /// size of each loss vector.
             /// </summary>
             IUU, IUL, IVU, IVL, IWU, IWL, DUU, DUL, DVU, DVL, DWU, DWL, TOTAL_MEASURED_NODES, RECTIFIER = TOTAL_MEASURED_NODES, BRAKE_IGBT, TOTAL_CONTRIBUTING_NODES
        }

        public enum DATASET
        {
            /// <summary>
            /// TOTAL equals 2, the count of the preceding members.
            /// </summary>
            FAN_MAX, FAN_MIN, TOTAL
        }


        /// <summary>
        /// One entry per sample, in kHz, since CalculatePowerLoss multiplies it by 1000 to get Hz.
        /// </summary>
        public int[] Fsw { get; private set; }

        /// <summary>
        /// Each row has TOTAL_CONTRIBUTING_NODES entries indexed by NODE; the temperature rows come
        /// from Matrix, and Tj rows hold the twelve measured nodes.
        /// </summary>
        public double[][] PLoss { get; private set; }
        public double[][] Tjc { get; private set; }
        public double[][] Tca { get; private set; }
        public double[][] Tj { get; private set; }
        public int Ta { get; private set; }

        /// <summary>
        /// iRef, vRef, vdc, pOut and brakeOn are indexed per sample and need at least numOfSamples
        /// entries each.
        /// </summary>
        public void Run(Phasor[] iRef, Phasor[] vRef, double[] vdc, double[] pOut, bool[] brakeOn, double ta, int repeatRun,
            int numOfSamples, ThermalData data, ThermalMonitoring monitoring, Inverter inverter, CancellationToken ct, IProgress<string> taskRunning, IProgress<int> taskPercent)
        {
            PLoss = new double[numOfSamples][];
            Tjc = new double[numOfSamples][];
            Tca = new double[numOfSamples][];
            Tj = new double[numOfSamples][];
            Fsw = new int[numOfSamples];

            taskRunning.Report("Thermal model running...");

            #region Repeat run for longer profiles
            // Each of the repeatRun + 1 passes overwrites the same result arrays, so only the last
            // pass is kept. Zjc and Zca are zeroed once, before the first pass, so any state
            // Matrix keeps in them carries across passes.
            if (repeatRun >= 0) // allow the user to do one pass only
            {
                Matrix.Zero(data.Zjc);
                Matrix.Zero(data.Zca);
                int old_percentage = 0;
                for (int r = 0; r <= repeatRun; r++)
                {
                    for (int i = 0; i < numOfSamples; i++)
                    {
                        Fsw[i] = monitoring.Fsw;
                        var modulation = inverter.Modulator(vRef[i], Fsw[i], i);
                        double dU = modulation[0]; double dV = modulation[1]; double dW = modulation[2];
                        PLoss[i] = CalculatePowerLoss(iRef[i], vdc[i], dU, dV, dW, pOut[i], brakeOn[i], Fsw[i], data);
                        Tjc[i] = Matrix.CalculateTemperature(data.Zjc, PLoss[i], 0);
                        double[] tca = Matrix.CalculateTemperature(data.Zca, PLoss[i], 0);
                        Tca[i] = tca;
                        // Only the twelve measured nodes get a junction temperature; the rectifier
                        // and brake losses affect them only through the impedance matrices.
                        Tj[i] = new double[12]; // Jagged array, different length index
                        for (int p = 0; p < 12; p++)
                        {
                            Tj[i][p] = ta + Tca[i][p] + Tjc[i][p] + data.FixedTemperatureAdjustment;
                        }
                        monitoring.Run(Tj[i], Tca[i], iRef[i], vdc[i], i);
                        // With 100 samples and repeatRun 1, the first pass ends at 100*100*1/200 =
                        // 50. The second pass gives i + 1, so it reports nothing new until i
                        // exceeds 49.
                        int new_percentage = 100 * (i + 1) * (r + 1) / (numOfSamples * (repeatRun + 1));
                        if (old_percentage < new_percentage)
                        {
                            // The assignment inside the call means only rising values are ever
                            // reported.
                            taskPercent.Report(old_percentage = new_percentage);
                        }
                        // Checked after each sample, so cancellation stops the run with an
                        // OperationCanceledException partway through.
                        ct.ThrowIfCancellationRequested();
                    }
                }
                return;
            }
            #endregion

            #region Standard repeat run ignored - Single run
            // monitoring.Run is not called in this loop, so it cannot react to these samples
            // before their losses are computed.
            for (int i = 0; i < numOfSamples; i++)
            {
                Fsw[i] = monitoring.Fsw;
                var modulation = inverter.Modulator(vRef[i], Fsw[i], i);
                double dU = modulation[0]; double dV = modulation[1]; double dW = modulation[2];
                PLoss[i] = CalculatePowerLoss(iRef[i], vdc[i], dU, dV, dW, pOut[i], brakeOn[i], Fsw[i], data);
            }
            
            taskRunning.Report("1: Tjc calculation");
            taskPercent.Report(1);
            // A null progress reporter is passed here, so only the Tca step reports percentages.
            Tjc = Matrix.CalculateSteadyStateTemperatures(data.Zjc, PLoss, numOfSamples, ct, null, 0);

            taskRunning.Report("2: Tca calculation");
            double[][] steadyStateTca = Matrix.CalculateSteadyStateTemperatures(data.Zca, PLoss, numOfSamples, ct, taskPercent, 0);
            Tca = steadyStateTca;
         
            for (int i = 0; i < numOfSamples; i++)
            {
                // Tj itself was allocated at the start of Run, and only its rows are created here.
                Tj[i] = new double[12];
                for (int p = 0; p < 12; p++)
                {
                    Tj[i][p] = ta + Tca[i][p] + Tjc[i][p] + data.FixedTemperatureAdjustment;
                }
                monitoring.Run(Tj[i], Tca[i], iRef[i], vdc[i], i);
            }
            #endregion
        }

        /// <summary>
        /// Returns a 14-entry loss vector indexed by NODE, and any node not written below stays 0.
        /// </summary>
        public double[] CalculatePowerLoss(Phasor iRef, double vdc, double du, double dv, double dw, double pOut, bool brakeOn, int fsw, ThermalData data)
        {
            double Ia = iRef.X;
            double Ib = iRef.Y;
            // These lines turn the two-axis current into three phase currents. For example, Ia =
            // 10 and Ib = 0 give Iu = 10, Iv = -5 and Iw = -5, which sum to zero.
            double Iu = Ia;
            double Iv = (-Ia + Math.Sqrt(3) * Ib) / 2;
            double Iw = (-Ia - Math.Sqrt(3) * Ib) / 2;

            // Calculate switching loss at rated voltage
            double PsUIGBT = GetLoss(Iu, data.SwLoss_I);
            double PsVIGBT = GetLoss(Iv, data.SwLoss_I);
            double PsWIGBT = GetLoss(Iw, data.SwLoss_I);
            double PsUDoide = GetLoss(Iu, data.SwLoss_D);
            double PsVDoide = GetLoss(Iv, data.SwLoss_D);
            double PsWDoide = GetLoss(Iw, data.SwLoss_D);

            // Scale switching losses for operating voltage
            double swLossRatio_I, swLossRatio_D;
            // At or below VdcNom the configured ratio is used as is, and between VdcNom and VdcMax
            // it rises linearly to 1. For example, a ratio of 0.6 with VdcNom 560, VdcMax 800 and
            // vdc 680 gives 0.6 + 0.4*120/240 = 0.8.
            if (vdc <= data.VdcNom)
            {
                swLossRatio_I = data.SwLossRatio_I;
                swLossRatio_D = data.SwLossRatio_D;
            }
            else if (vdc < data.VdcMax)
            {
                swLossRatio_I = data.SwLossRatio_I + (1 - data.SwLossRatio_I) * (vdc - data.VdcNom) / (data.VdcMax - data.VdcNom);
                swLossRatio_D = data.SwLossRatio_D + (1 - data.SwLossRatio_D) * (vdc - data.VdcNom) / (data.VdcMax - data.VdcNom);
            }
            else
            {
                swLossRatio_I = swLossRatio_D = 1;
            }

            // The loss per switching cycle times the frequency in Hz gives switching power.
            int fswHz = fsw * 1000;
            double psuigbt = PsUIGBT * swLossRatio_I * fswHz;
            double psvigbt = PsVIGBT * swLossRatio_I * fswHz;
            double pswigbt = PsWIGBT * swLossRatio_I * fswHz;
            double psudiode = PsUDoide * swLossRatio_D * fswHz;
            double psvdiode = PsVDoide * swLossRatio_D * fswHz;
            double pswdiode = PsWDoide * swLossRatio_D * fswHz;

            // Avoid singularity at 0% or 100% when there are no switching losses
            if (du < 0.001 || du > 0.999) psuigbt = psudiode = 0;
            if (dv < 0.001 || dv > 0.999) psvigbt = psvdiode = 0;
            if (dw < 0.001 || dw > 0.999) pswigbt = pswdiode = 0;

            // Calculate conduction loss at rated current
            double PcUIGBT = GetLoss(Iu, data.CondLoss_I);
            double PcVIGBT = GetLoss(Iv, data.CondLoss_I);
            double PcWIGBT = GetLoss(Iw, data.CondLoss_I);
            double PcUDoide = GetLoss(Iu, data.CondLoss_D);
            double PcVDoide = GetLoss(Iv, data.CondLoss_D);
            double PcWDoide = GetLoss(Iw, data.CondLoss_D);


            double[] loss = new double[(int)NODE.TOTAL_CONTRIBUTING_NODES];

            // With positive current, the upper IGBT conducts for du and the lower diode for 1 -
            // du; negative current swaps these roles. A phase current of exactly zero leaves all
            // four of that phase's nodes at 0, including switching loss.
            if (Iu > 0)
            {
                loss[(int)NODE.IUU] = psuigbt + du * PcUIGBT;
                loss[(int)NODE.DUL] = psudiode + (1 - du) * PcUDoide;
            }
            else if (Iu < 0)
            {
                loss[(int)NODE.DUU] = psudiode + du * PcUDoide;
                loss[(int)NODE.IUL] = psuigbt + (1 - du) * PcUIGBT;
            }

            if (Iv > 0)
            {
                loss[(int)NODE.IVU] = psvigbt + dv * PcVIGBT;
                loss[(int)NODE.DVL] = psvdiode + (1 - dv) * PcVDoide;
            }
            else if (Iv < 0)
            {
                loss[(int)NODE.DVU] = psvdiode + dv * PcVDoide;
                loss[(int)NODE.IVL] = psvigbt + (1 - dv) * PcVIGBT;
            }

            if (Iw > 0)
            {
                loss[(int)NODE.IWU] = pswigbt + dw * PcWIGBT;
                loss[(int)NODE.DWL] = pswdiode + (1 - dw) * PcWDoide;
            }
            else if (Iw < 0)
            {
                loss[(int)NODE.DWU] = pswdiode + dw * PcWDoide;
                loss[(int)NODE.IWL] = pswigbt + (1 - dw) * PcWIGBT;
            }

            // Rectifier loss scales with output power by VdcTestRect / vdc and is 0 while power
            // flows back (pOut < 0). Brake loss uses the negated power only while brakeOn is set.
            loss[(int)NODE.RECTIFIER] = pOut < 0 ? 0 : data.VdcTestRect / vdc * pOut;
            loss[(int)NODE.BRAKE_IGBT] = brakeOn ? data.VdcTestBrake / vdc * (-pOut) : 0;

            return loss;
        }

        // evaluates y = ax^2 + bx + c at |i|, with lossPolynomial = [a,b,c]
        double GetLoss(double i, double[] lossPolynomial)
        {
            // Taking the absolute value makes the loss the same for either current direction; the
            // polynomial needs at least three coefficients.
            i = Math.Abs(i);
            return lossPolynomial[0] * i * i + lossPolynomial[1] * i + lossPolynomial[2];
        }

        /// <summary>
        /// Copies entry arrayIndex from every row into one flat array, for example a single node's
        /// trace over all samples. numOfSamples must be at least arrayOfArrays.Length, and any
        /// extra slots stay 0.
        /// </summary>
        public static double[] JaggedArrayConverter(double[][] arrayOfArrays, int arrayIndex, int numOfSamples)
        {
            double[] arrayToReturn = new double[numOfSamples];
            for (int i = 0; i < arrayOfArrays.Length; i++)
            {
                arrayToReturn[i] = arrayOfArrays[i][arrayIndex];
            }
            return arrayToReturn;
        }
    }
}
