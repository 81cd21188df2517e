/*
 * Holds one recorded trace as parallel X and Y arrays and checks whether they form a usable trace.
 */
using System;

namespace FenveZa.Scope
{
    // Stores recorded trace data (time and value pairs) for a series
    public class ScopeTraceData
    {
        public double[] Xs { get; set; }
        public double[] Ys { get; set; }

        public ScopeTraceData()
        {
            Xs = Array.Empty<double>();
            Ys = Array.Empty<double>();
        }

        /// <summary>
        /// Valid is true only when both arrays have equal length and the X values strictly
        /// increase; for example, Xs {1, 2, 2} fails at the second 2. Null arrays are first
        /// replaced with empty ones, so two nulls become a valid empty trace.
        /// </summary>
        public bool Valid
        {
            get
            {
                bool valid = true;

                if (Xs == null || Ys == null)
                {
                    Xs = Array.Empty<double>();
                    Ys = Array.Empty<double>();
                }

                if (Xs.Length != Ys.Length)
                    valid = false;
                else
                {
                    double lastX = Double.MinValue;
                    if (Xs.Length > 0)
                    {
                        foreach (var x in Xs)
                        {
                            //Validate that the xs are in chronological order
                            if (x <= lastX)
                            {
                                valid = false;
                                break;
                            }
                            lastX = x;
                        }
                    }
                }
                return valid;
            }
        }
    }
}
