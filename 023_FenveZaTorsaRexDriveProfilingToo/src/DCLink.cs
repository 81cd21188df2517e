using System;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    /// <summary>
    /// The drive's d.c. link over a profile, one value a 250 µs sample as the profile generator's. The
    /// rectified supply (√2 × the line voltage) charges the link; regenerated power charges the link
    /// capacitance above it and motoring power draws it back down to the supply. The link is held at the
    /// upper threshold (standard ramp voltage): the standard ramp holds it there, or, with a braking
    /// resistor, the braking IGBT switches on. The capacitance comes from the drive's code table.
    /// </summary>
    public class DCLink
    {
        private const double SampleTime = 250e-6;

        /// <summary>D.c. link capacitance (F); 1000 µF until a code table gives the drive's own (chosen).</summary>
        public double Capacitance { get; set; } = 1000e-6;

        public double[] Vdc { get; private set; }

        public bool[] BrakingIGBTOn { get; private set; }

        /// <summary>
        /// Returns false, with no samples, when the upper threshold is below the rectified supply, so the
        /// link could never rise to it.
        /// </summary>
        public bool Run(double[] power, double supplyVoltage, double upperThreshold, bool brakingResistorUsed, int numOfSamples)
        {
            double rectified = Math.Sqrt(2.0) * supplyVoltage;
            Vdc = new double[numOfSamples];
            BrakingIGBTOn = new bool[numOfSamples];
            if (upperThreshold < rectified)
            {
                return false;
            }

            double vdc = rectified;
            for (int i = 0; i < numOfSamples; i++)
            {
                // Energy in the capacitance, ½CV², rises by the regenerated energy and falls by the
                // motoring energy, never below the supply's level.
                double squared = (vdc * vdc) - (2.0 * power[i] * SampleTime / Capacitance);
                vdc = Math.Max(rectified, Math.Sqrt(Math.Max(0.0, squared)));
                if (vdc >= upperThreshold)
                {
                    vdc = upperThreshold;
                    BrakingIGBTOn[i] = brakingResistorUsed && power[i] < 0;
                }
                Vdc[i] = vdc;
            }
            return true;
        }
    }
}
