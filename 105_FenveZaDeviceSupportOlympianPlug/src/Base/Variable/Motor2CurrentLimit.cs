/*
 * Gives the Motor2CurrentLimit range the same way as for motor 1. It uses motor 2's rated current
 * and power factor, while sharing the drive-wide heavy-duty rating, maximum rated current and
 * full-scale current. The minimum is 0; missing, unreadable or unusable inputs keep 1000 and log a
 * warning.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the Motor2CurrentLimit variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_MOTOR2_CURRENT_LIMIT", DeviceVersion.Base)]
    public class Motor2CurrentLimit : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 1000;
            // Mixes M2-prefixed parameters with drive-wide ones, so both sets feed the limit.
            if (device?.Parameter("M2RatedCurrent") is Parameters.IParameter ratedCurrentParameter
                && device?.Parameter("MaxHeavyDutyRating") is Parameters.IParameter maxHeavyDuty
                && device?.Parameter("MaxRatedCurrent") is Parameters.IParameter maxRated
                && device?.Parameter("FullScaleCurrentKc") is Parameters.IParameter fullScale
                && device?.Parameter("M2RatedPowerFactor") is Parameters.IParameter powerFactor)
            {
                if (ratedCurrentParameter.Value.StatusOk
                    && maxHeavyDuty.Value.StatusOk
                    && maxRated.Value.StatusOk
                    && fullScale.Value.StatusOk
                    && powerFactor.Value.StatusOk)
                {
                    try
                    {
                        long mode = device.Mode.Value;
                        // Mode decides the multiplier: 1.75 in open loop and 1.8 otherwise,
                        // applied to full-scale current divided by 2.2.
                        double ratio = (mode == OlympianMode.OpenLoop) ? 1.75 : 1.8;
                        double imax = (ratio * fullScale.Value.AsDouble) / 2.2;
                        // Rated current above the heavy-duty rating caps imax at 1.1 *
                        // MaxRatedCurrent when that is lower; for example, a MaxRatedCurrent of 15
                        // gives 16.5.
                        if (ratedCurrentParameter.Value.AsDouble > maxHeavyDuty.Value.AsDouble)
                        {
                            double llimit = maxRated.Value.AsDouble * 1.1;
                            if (llimit < imax)
                            {
                                imax = llimit;
                            }
                        }
                        // p is the active part of M2RatedCurrent, and q its reactive part, from
                        // the acos of the power factor.
                        double p = ratedCurrentParameter.Value.AsDouble * powerFactor.Value.AsDouble;
                        double fai = Math.Acos(powerFactor.Value.AsDouble);
                        double q = ratedCurrentParameter.Value.AsDouble * Math.Sin(fai);

                        // The percentage of p still available once q is drawn: imax 20, p 12 and q
                        // 9 give sqrt(400 - 81) / 12 * 100 ≈ 148.8.
                        maxRange = (decimal)((imax * Math.Cos(Math.Asin(q / imax))) / (p) * 100);
                    }
                    catch (Exception ex)
                    {
                        // Asin of a ratio beyond 1 yields NaN, and a zero power factor gives an
                        // infinity. The decimal cast then throws, which is caught here.
                        Log.Warn("Maths exception " + ex.Message + ", cannot evaluate VM_MOTOR2_CURRENT_LIMIT, using default range");
                    }
                }
                else
                {
                    Log.Warn("Parameters M2RatedCurrent, MaxHeavyDutyRating, MaxRatedCurrent, FullScaleCurrentKc or M2RatedPowerFactor does not exist, cannot evaluate VM_MOTOR2_CURRENT_LIMIT, using default range");
                }
            }
            else
            {
                Log.Warn("Parameters M2RatedCurrent, MaxHeavyDutyRating, MaxRatedCurrent, FullScaleCurrentKc or M2RatedPowerFactor does not exist, cannot evaluate VM_MOTOR2_CURRENT_LIMIT, using default range");
            }

            maxRange.Clamp(1000, 0);
            return maxRange;
        }
    }
}
