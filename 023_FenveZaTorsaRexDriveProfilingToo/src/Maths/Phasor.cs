/*
 * Represents a 2-D vector by Cartesian X and Y, derives its magnitude and its angle in radians
 * from them, rotates it in place and forms dot products; the static helpers pull magnitudes or
 * angles out of an array of phasors.
 */
using System;

namespace FenveZa.TorsaRex.DriveProfilingTool.Maths
{
    public class Phasor
    {
        public Phasor(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Magnitude
        {
            get { return Math.Sqrt((X * X) + (Y * Y)); }
        }
        
        public double Phase
        {
            get { return Math.Atan2(Y, X); }
        }
        
        /// <summary>
        /// Rotates in place by the angle in radians through polar form, keeping the magnitude; a
        /// zero phasor stays zero.
        /// </summary>
        public void Advance(double AdvanceAngle)
        {
            double m = Magnitude;
            double p = Phase + AdvanceAngle;
            X = m * Math.Cos(p);
            Y = m * Math.Sin(p);
        }
        public double DotProduct(Phasor p)
        {
            return (X * p.X) + (Y * p.Y);
        }
        
        /// <summary>
        /// Reads only the first numOfSamples entries, as Phases does, so the array must hold at
        /// least that many non-null phasors.
        /// </summary>
        public static double[] Magnitudes(Phasor[] phasors, int numOfSamples)
        {
            double[] justMagnitudes = new double[numOfSamples];
            for (int i = 0; i < numOfSamples; i++)
            {
                justMagnitudes[i] = phasors[i].Magnitude;
            }
            return justMagnitudes;
        }

        public static double[] Phases(Phasor[] phasors, int numOfSamples)
        {
            double[] justPhases = new double[numOfSamples];
            for (int i = 0; i < numOfSamples; i++)
            {
                justPhases[i] = phasors[i].Phase;
            }
            return justPhases;
        }
    }
}
