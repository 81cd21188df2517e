/*
 * Generates a motor drive operating profile sampled every 250 µs: a frequency and load-percent
 * series, then for each sample a voltage and current phasor, real power and the reference angle.
 * Run fills the public arrays and returns 0, −1 if cancelled, or −2 for a profile of 2,000,000 or
 * more samples or a zero continuous frequency. Profile mode ramps through user points; continuous
 * mode covers one electrical period at a fixed frequency.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Configuration;
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using System;
using System.Threading;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    public class ProfileGenerator
    {
        public double[] Frequency { get; private set; }

        public double[] Load { get; private set; }

        public Phasor[] Vref { get; private set; }

        public Phasor[] Current { get; private set; }

        public double[] Power { get; private set; }

        public int NumOfSamples { get; private set; }

        // Accumulated phasor angle in degrees.
        public double[] ThetaRefAcc { get; private set; }

        // Phasor angles within a circle.
        public double[] ThetaRefAngle { get; private set; }

        public int Run(DataFromUI inputData, bool profileMode, CancellationToken ct, IProgress<int> taskPercent)
        {
            taskPercent.Report(0);

            if (profileMode)
            {
                // Sample 0 holds the initial point, and each unit of a point's Time adds four 250
                // µs samples, one millisecond; e.g. Times 100 and 50 give 1 + 400 + 200 = 601.
                NumOfSamples = 1;
                foreach (ProfilePoint pp in inputData.ProfilePoints)
                {
                    NumOfSamples += pp.Time * 4;
                }

                if (NumOfSamples >= 2000000)
                {
                    return -2;
                }
            }
            else
            {
                // One electrical period at the continuous frequency, e.g. 50 Hz gives 1 / (50 *
                // 250e-6) = 80 samples; a zero frequency has no period and returns -2.
                if (inputData.OutputFrequencyContinuous == 0)
                {
                    return -2;
                }
                // The cast truncates: 60 Hz gives 66.67, so 66 samples.
                NumOfSamples = (Int32)(1 / (Math.Abs(inputData.OutputFrequencyContinuous) * 250e-6));
            }


            Frequency = new double[NumOfSamples];
            double[] Load_Percentage = new double[NumOfSamples];
            Load = new double[NumOfSamples];

            if (profileMode)
            {
                Frequency[0] = (double)inputData.ProfileInitialFreq;
                Load_Percentage[0] = (double)inputData.ProfileInitialLoad;
                double prevFreq = Frequency[0];
                int count = 1;
                foreach (ProfilePoint pp in inputData.ProfilePoints)
                {
                    double targetFreq = pp.OutputFrequency;
                    double targetLoad = pp.PercentOfRatedLoad;
                    int duration = pp.Time * 4;
                    // Frequency ramps linearly and reaches the target on the last sample while
                    // load steps at once; e.g. 0 to 50 Hz over 4 samples gives 12.5, 25, 37.5, 50.
                    // Time 0 adds nothing, and count ends at NumOfSamples.
                    for (int i = 1; i <= duration; i++)
                    {
                        Load_Percentage[count] = targetLoad;
                        Frequency[count] = prevFreq + (((targetFreq - prevFreq) * i) / duration);
                        ++count;
                    }
                    prevFreq = targetFreq;
                }
            }
            else
            {
                for (int i = 0; i < NumOfSamples; i++)
                {
                    Load_Percentage[i] = (double)inputData.ContinuousLoad;
                    Frequency[i] = inputData.OutputFrequencyContinuous;
                }
            }

            // Peak phase voltage from the rated line RMS voltage (√2/√3).
            double VB = Math.Sqrt(2.0 / 3.0) * (double)inputData.MotorRatedVoltage;                       //  V.
            double fn = (double)inputData.MotorRatedFrequency;                                               //  Hz.
            // Peak rated current split by power factor into a reactive part (sin φ) and an active
            // part (cos φ); hatIq caps the active part at the drive current limit percent.
            double hatIds = Math.Sqrt(2.0) * (double)inputData.MotorRatedCurrent * Math.Sin(Math.Acos((double)inputData.MotorRatedPowerFactor));                                    //  A.
            double hatIqs = Math.Sqrt(2.0) * (double)inputData.MotorRatedCurrent * (double)inputData.MotorRatedPowerFactor;                                                         //  A.
            double hatIq = hatIqs * ((double)inputData.DriveCurrentLimit / 100);
            // Normalises Load, so rated current at 100% load and rated frequency gives Load 100.
            double hatSN = hatIds * hatIqs;                                                                         //  VA.
            double ThetaRef = 0.0;                                                                                  //  Rad.

            Vref = new Phasor[NumOfSamples];
            Current = new Phasor[NumOfSamples];
            Power = new double[NumOfSamples];
            ThetaRefAcc = new double[NumOfSamples];
            ThetaRefAngle = new double[NumOfSamples];
            var percentReported = 0;
            for (int i = 0; i < NumOfSamples; i++)
            {
                if (i != 0)
                {
                    // Angle advances by 2πf·250 µs per sample, so sample 0 sits at zero.
                    ThetaRef += Frequency[i] * 250e-6 * 2.0 * Math.PI;  //4000 Hz sample rate
                }
                double hatF = 0;
                // Voltage scales with frequency, reaching VB at rated frequency, and is clamped to
                // ±VB.
                double hatue = VB / fn * Frequency[i];

                if (hatue > VB)
                {
                    hatue = VB;
                }
                else if (hatue < -VB)
                {
                    hatue = -VB;
                }

                Phasor TempPv = new Phasor(hatF, hatue);
                double hatie = hatIqs * (Load_Percentage[i] / 100);
                double idhat = hatIds;

                // Above rated frequency the reactive current falls as fn/|f| and the active
                // current rises by the inverse; e.g. twice rated frequency halves one and doubles
                // the other, before the clamp to hatIq.
                if (Math.Abs(Frequency[i]) > fn)
                {
                    idhat = idhat * (fn / Math.Abs(Frequency[i]));
                    if (idhat != 0)
                    {
                        hatie = hatie * (hatIds / idhat);
                    }
                }

                if (hatie > hatIq)
                {
                    hatie = hatIq;
                }
                else if (hatie < -hatIq)
                {
                    hatie = -hatIq;
                }

                Phasor Templd = new Phasor(idhat, hatie);

                if (hatSN == 0)
                {
                    Load[i] = 0.0;
                }
                else
                {
                    Load[i] = (idhat * hatie / hatSN) * 100;
                }

                // Voltage and active current both lie on Y, so this is 1.5·hatie·hatue, taken
                // before rotation.
                Power[i] = 1.5 * Templd.DotProduct(TempPv);

                // Both phasors turn by the same accumulated angle, keeping their relative angle.
                TempPv.Advance(ThetaRef);
                Templd.Advance(ThetaRef);
                Vref[i] = TempPv;
                Current[i] = Templd;

                // Reports only when the integer percent rises, so at most 100 reports.
                int calcPercent = (100 * (i + 1)) / NumOfSamples;   //Increment by 1% for UI progress bar
                if (percentReported < calcPercent)
                {
                    percentReported = calcPercent;
                    taskPercent.Report(percentReported);
                }

                // Returns −1 after this sample's Vref and Current are stored but before its
                // angles, leaving the rest unset.
                if (ct.IsCancellationRequested)
                {
                    return -1;
                }

                ThetaRefAcc[i] = (ThetaRef * 180.0) / Math.PI;
                // The C# remainder keeps the sign, so negative frequencies give angles in (−360,
                // 0].
                ThetaRefAngle[i] = ThetaRefAcc[i] % 360.0;
            }


            return 0;

        }
    }
}
