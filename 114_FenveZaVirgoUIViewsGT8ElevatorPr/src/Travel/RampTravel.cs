using System;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Travel
{
    /// <summary>
    /// The time and distance of a ramp from one speed to another: the acceleration rises at the first jerk, holds
    /// and falls at the second jerk (an S-curve); when the speeds are too close for the acceleration to be reached,
    /// the acceleration peaks where the two jerks meet. Drive units: mm/s, mm/s², mm/s³; times in s, distances in mm.
    /// </summary>
    public class RampTravel
    {
        public RampTravel(double speed1, double speed2, double acceleration, double jerk1, double jerk2)
        {
            double speedChange = Math.Abs(speed2 - speed1);
            double direction = Math.Sign(speed2 - speed1);
            acceleration = Math.Abs(acceleration);
            if (speedChange == 0)
            {
                return;
            }

            // The speed the two jerk phases change by at full acceleration; below that the peak is lower.
            double jerkSpeedChange = acceleration * acceleration / 2 * (1 / jerk1 + 1 / jerk2);
            double peak = jerkSpeedChange <= speedChange ? acceleration : Math.Sqrt(2 * speedChange / (1 / jerk1 + 1 / jerk2));
            double time1 = peak / jerk1;
            double time3 = peak / jerk2;
            double time2 = jerkSpeedChange <= speedChange ? (speedChange - jerkSpeedChange) / peak : 0;

            double distance1 = speed1 * time1 + direction * jerk1 * time1 * time1 * time1 / 6;
            double speedA = speed1 + direction * peak * time1 / 2;
            double distance2 = speedA * time2 + direction * peak * time2 * time2 / 2;
            double speedB = speedA + direction * peak * time2;
            double distance3 = speedB * time3 + direction * (peak * time3 * time3 / 2 - jerk2 * time3 * time3 * time3 / 6);

            Time = time1 + time2 + time3;
            Distance = distance1 + distance2 + distance3;
        }

        /// <summary>
        /// The ramp's time in seconds.
        /// </summary>
        public double Time { get; private set; }

        /// <summary>
        /// The distance travelled during the ramp in mm.
        /// </summary>
        public double Distance { get; private set; }
    }
}
