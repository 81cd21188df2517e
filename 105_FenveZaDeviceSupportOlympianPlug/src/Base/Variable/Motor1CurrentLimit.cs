/*
 * Gives the Motor1CurrentLimit range with a minimum of 0. The maximum is the percentage of motor
 * 1's active current that the drive's current ceiling can still supply alongside its reactive
 * current. It needs five parameters that are present and read OK, plus the device mode; otherwise,
 * or when the arithmetic fails, it keeps 1000 and logs a warning.
 */
using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the Motor1CurrentLimit variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_MOTOR1_CURRENT_LIMIT", DeviceVersion.Base)]
    public class Motor1CurrentLimit : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maxRange = 1000;
            // Every lookup must succeed before any status is read.
            if (device?.Parameter("RatedCurrent") is Parameters.IParameter ratedCurrentParameter
                && device?.Parameter("MaxHeavyDutyRating") is Parameters.IParameter maxHeavyDuty
                && device?.Parameter("MaxRatedCurrent") is Parameters.IParameter maxRated
                && device?.Parameter("FullScaleCurrentKc") is Parameters.IParameter fullScale
                && device?.Parameter("RatedPowerFactor") is Parameters.IParameter powerFactor)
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
                        // Open-loop mode uses a 1.75 multiplier on full-scale current, and every
                        // other mode uses 1.8.
                        double ratio = (mode == OlympianMode.OpenLoop) ? 1.75 : 1.8;
                        double imax = (ratio * fullScale.Value.AsDouble) / 2.2;
                        // When rated current exceeds the heavy-duty rating, the ceiling is further
                        // capped at 110% of MaxRatedCurrent.
                        if (ratedCurrentParameter.Value.AsDouble > maxHeavyDuty.Value.AsDouble)
                        {
                            double llimit = maxRated.Value.AsDouble * 1.1;
                            if (llimit < imax)
                            {
                                imax = llimit;
                            }
                        }
                        // p and q split rated current into active and reactive parts using the
                        // power factor: a rated current of 10 with factor 0.8 gives p 8 and q 6.
                        double p = ratedCurrentParameter.Value.AsDouble * powerFactor.Value.AsDouble;
                        double fai = Math.Acos(powerFactor.Value.AsDouble);
                        double q = ratedCurrentParameter.Value.AsDouble * Math.Sin(fai);

                        // Equals sqrt(imax² - q²) / p * 100. For example, FullScaleCurrentKc 22 in
                        // a non-open-loop mode gives imax = 1.8 * 22 / 2.2 = 18; with p 8 and q 6
                        // the result is sqrt(288) / 8 * 100 ≈ 212.1.
                        maxRange = (decimal)((imax * Math.Cos(Math.Asin(q / imax))) / (p) * 100);
                    }
                    catch (Exception ex)
                    {
                        // A q above imax makes Asin return NaN, and a p of zero gives an infinity.
                        // Casting either to decimal throws OverflowException, which lands here
                        // with 1000 kept.
                        Log.Warn("Maths exception " + ex.Message + ", cannot evaluate VM_MOTOR1_CURRENT_LIMIT, using default range");
                    }
                }
                else
                {
                    Log.Warn("Parameters RatedCurrent, MaxHeavyDutyRating, MaxRatedCurrent, FullScaleCurrentKc or RatedPowerFactor does not exist, cannot evaluate VM_MOTOR1_CURRENT_LIMIT, using default range");
                }
            }
            else
            {
                Log.Warn("Parameters RatedCurrent, MaxHeavyDutyRating, MaxRatedCurrent, FullScaleCurrentKc or RatedPowerFactor does not exist, cannot evaluate VM_MOTOR1_CURRENT_LIMIT, using default range");
            }

            maxRange.Clamp(1000, 0);
            return maxRange;
        }
    }
}
