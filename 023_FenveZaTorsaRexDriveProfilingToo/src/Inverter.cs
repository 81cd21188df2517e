/*
 * Turns a per-sample voltage reference into three per-phase duty cycles by space-vector
 * modulation. Initialise must run first: it stores the mode flags, sizes every per-sample array
 * and fixes each sample's modulation index M from the reference magnitude and DC voltage.
 * Modulator then reads M[sample] and the reference phase, splits the angle into a 60° segment and
 * an angle within it, and computes two active times and a zero time whose placement depends on bus
 * clamping and phase feedback. It writes duty cycles and diagnostics into the arrays at that
 * sample index.
 */
using FenveZa.TorsaRex.DriveProfilingTool.Maths;
using System;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    public class Inverter
    {
        public enum PHASE { U, V, W }

        /// <summary>
        /// Modulation index per sample, capped at 1 by Initialise and read by Modulator.
        /// </summary>
        public double[] M { get; private set; }
        public double[] VMag { get; private set; }
        public double[][] DutyCycles { get; private set; }

        /// <summary>
        /// Both are multiplied by swFreq × 1000 in Modulator before being compared with the
        /// per-unit times; Modulator ignores them when pulse dropping is disabled.
        /// </summary>
        public double MinimumPulseWidth { get; set; }
        public double MaximumDeadTimeCompensation { get; set; }


        private bool _busClampingEnabled;
        private bool _phaseFeedbackUsed;
        private bool _pulseDroppingDisabled;

        // Diagnostics
        public double[] T0 { get; private set; }
        /// <summary>
        /// Zero time before placement; T0 holds it after halving, zeroing or the Ey shift.
        /// </summary>
        public double[] T0_unadjusted { get; private set; }
        public double[] T1 { get; private set; }
        public double[] T2 { get; private set; }
        public double[] Segment { get; private set; }
        public double[] Alpha { get; private set; }

        public void Initialise(Phasor[] vRef, double[] vdc,
            bool busClampingEnabled, bool phaseFeedback,
            bool pulseDroppingDisabled, int numOfSamples)
        {
            _busClampingEnabled = busClampingEnabled;
            _phaseFeedbackUsed = phaseFeedback;
            _pulseDroppingDisabled = pulseDroppingDisabled;

            VMag = new double[numOfSamples];
            DutyCycles = new double[numOfSamples][];
            M = new double[numOfSamples];

            T0 = new double[numOfSamples];
            T0_unadjusted = new double[numOfSamples];
            T1 = new double[numOfSamples];
            T2 = new double[numOfSamples];
            Segment = new double[numOfSamples];
            Alpha = new double[numOfSamples];

            // vRef and vdc need at least numOfSamples entries. Example: magnitude 300 and vdc 600
            // give M = 0.866 and VMag 300; magnitude 400 gives 1.155, which is capped to 1, so
            // VMag becomes 600/√3 ≈ 346.41.
            for (int i = 0; i < numOfSamples; i++)
            {
                M[i] = (vRef[i].Magnitude * Math.Sqrt(3)) / vdc[i];
                if (M[i] > 1)
                    M[i] = 1.0;

                VMag[i] = Math.Round(M[i] * (vdc[i] / Math.Sqrt(3)), 3);
            }
        }

        public double[] Modulator(Phasor vRef, int swFreq, int sample)
        {
            double minimumPulseWidth, maximumDeadTimeCompensation;

            minimumPulseWidth = MinimumPulseWidth * swFreq * 1000;
            maximumDeadTimeCompensation = MaximumDeadTimeCompensation * swFreq * 1000;

            // With dropping disabled both limits are 0, so the ≤ tests below pass only for zero
            // active time, and the final limiting only moves values outside 0..1.
            if (_pulseDroppingDisabled)
            {
                minimumPulseWidth = 0.0;
                maximumDeadTimeCompensation = 0.0;
            }
            double totalMinimumPulse = minimumPulseWidth + maximumDeadTimeCompensation;

            var m = M[sample];
            var theta = vRef.Phase;
            if (theta < 0)
                theta += Math.PI * 2.0;

            // Convert to number from 0 to 6 x scale factor (Q16)
            var segmentAndSectorIndex = (int)(((theta / (Math.PI * 2.0)) * 6 * 65536));
            // 6 × 65536 = 393216 would give segment 6, so the index is capped to keep segment in
            // 0..5. Example: θ = π/2 gives 98304, which is segment 1 with a minor angle of
            // 32768/65536 of 60°, i.e. π/6.
            if (segmentAndSectorIndex > 393210)
                segmentAndSectorIndex = 393210;
            else if (segmentAndSectorIndex < 0)
                segmentAndSectorIndex = 0;
            var segment = segmentAndSectorIndex >> 16;
            var minorAngleInternal = segmentAndSectorIndex - (segment << 16);     // In Q16 fromat
            var minorAngle = minorAngleInternal * ((Math.PI / 3.0) / 65536.0);     // In actual format

            Segment[sample] = segment;
            Alpha[sample] = minorAngle;

            // ta + tb equals m·cos(π/6 − α), never above m, so t0 stays ≥ 0 for 0 ≤ m ≤ 1.
            // Example: m = 0.866 and α = π/6 give ta = tb = 0.433 and t0 = 0.134.
            var ta = m * Math.Sin((Math.PI / 3.0) - minorAngle);
            var tb = m * Math.Sin(minorAngle);
            var t0 = 1.0 - (ta + tb);
            T0_unadjusted[sample] = t0;
            T1[sample] = ta;
            T2[sample] = tb;

            // With bus clamping, t0 is set to 0 on alternating halves of each segment, but it is
            // split evenly when the relevant active time is within the pulse limit; without bus
            // clamping it is always split evenly.
            if (_phaseFeedbackUsed)
            {
                if( _busClampingEnabled)
                {
                    if (minorAngle >= (Math.PI / 6))
                    {
                        if (tb <= totalMinimumPulse)
                        {
                            t0 /= 2;
                        }
                        else if ((segment & 1) != 0)
                            t0 = 0;
                    }
                    else
                    {
                        if (ta <= totalMinimumPulse)
                        {
                            t0 /= 2;
                        }
                        else if ((segment & 1) == 0)
                            t0 = 0;
                    }
                }
                else
                {
                    t0 /= 2;
                }
            }
            else
            {
                // If the relevant active time is within the pulse limit, t0 is halved. Otherwise
                // bus clamping leaves t0 whole, so the phase that gets ta + tb reaches exactly 1.
                // Without clamping, t0 is halved or shifted down by Ey; at α = π/6 both give (1 −
                // m)/2, which is 0.067 for m = 0.866.
                var Ey = (1.0 - m) / 2.0;

                if (minorAngle >= (Math.PI / 6))
                {
                    if (tb <= totalMinimumPulse)
                        t0 /= 2;
                    else
                    {
                        if ((segment & 1) != 0)
                        {
                            if (!_busClampingEnabled)
                                t0 /= 2;
                        }
                        else
                        {
                            if (!_busClampingEnabled)
                                t0 -= Ey;
                        }
                    }
                }
                else
                {
                    if (ta <= totalMinimumPulse)
                        t0 /= 2;
                    else
                    {
                        if ((segment & 1) == 0)
                        {
                            if (!_busClampingEnabled)
                                t0 /= 2;
                        }
                        else
                        {
                            if (!_busClampingEnabled)
                                t0 -= Ey;
                        }
                    }
                }
            }

            T0[sample] = t0;

            var dutyCycleA = t0;
            var dutyCycleB = t0;
            var dutyCycleC = t0;
            // Each segment adds ta and tb to a different pair of phases: the phase with nothing
            // added stays at t0, and the phase with both gets t0 + ta + tb. Example for segment 0,
            // with t0 halved to 0.067 and ta = tb = 0.433: A = 0.067, B = 0.5, C = 0.933.
            switch (segment)
            {
                case 0:
                    dutyCycleB += ta;
                    dutyCycleC += ta + tb;
                    break;
                case 1:
                    dutyCycleA += tb;
                    dutyCycleC += tb + ta;
                    break;
                case 2:
                    dutyCycleA += ta + tb;
                    dutyCycleC += ta;
                    break;
                case 3:
                    dutyCycleA += tb + ta;
                    dutyCycleB += tb;
                    break;
                case 4:
                    dutyCycleA += ta;
                    dutyCycleB += ta + tb;
                    break;

                // Segment 5, since segment is limited to 0..5 above.
                default:
                    dutyCycleB += tb + ta;
                    dutyCycleC += tb;
                    break;
            }

            // Any duty within minimumPulseWidth of 0 or 1 is forced to that edge.
            var max = minimumPulseWidth;
            var min = 1.0 - max;
            if (dutyCycleA < max)
                dutyCycleA = 0.0;
            else if (dutyCycleA > min)
                dutyCycleA = 1.0;

            if (dutyCycleB < max)
                dutyCycleB = 0.0;
            else if (dutyCycleB > min)
                dutyCycleB = 1.0;

            if (dutyCycleC < max)
                dutyCycleC = 0.0;
            else if (dutyCycleC > min)
                dutyCycleC = 1.0;

            // The returned values are inverted to 1 minus each duty, so the segment 0 example
            // becomes 0.933, 0.5, 0.067; the same array is stored in DutyCycles.
            var pattern = new[] { 1 - dutyCycleA, 1 - dutyCycleB, 1 - dutyCycleC };
            DutyCycles[sample] = pattern;

            return pattern;
        }
    }
}
