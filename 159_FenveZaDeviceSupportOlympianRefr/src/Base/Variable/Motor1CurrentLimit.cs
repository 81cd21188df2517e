/*
 * Computes the upper bound of the motor 1 current limit variable as a percentage derived from the
 * motor rating parameters, with 0 as the lower bound. When all six needed parameters exist and
 * report good status, it works out the drive's rated output current and combines it with the
 * motor's power factor. Otherwise, or if the maths fails, the bound stays at 1000. TorqueCurrent,
 * and through it TorqueCurrentUnipolar, reuse this maximum.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using System;

    using FenveZa.Devices;
    using FenveZa.Extensions;
    using FenveZa.Parameters;

    using NLog;

    using Math = System.Math;

    [DeviceVariableMetadataAttributes("VM_MOTOR_1_CURRENT_LIMIT", 3)]
    public class Motor1CurrentLimit : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // Maximum of possible range
            var max = new decimal(1000);

            // Get relevant parameter
            IParameter ratedCurrent = device?.Parameter("RatedCurrent");
            IParameter maxHdCurrent = device?.Parameter("MaxHeavyDutyRating");
            IParameter maxRatedCurrent = device?.Parameter("MaxRatedCurrent");
            IParameter motorKC = device?.Parameter("FullScaleCurrentKc");
            IParameter motorPf = device?.Parameter("RatedPowerFactor");
            IParameter controlMode = device?.Parameter("ControlMode");

            // Use the relevant parameter
            if (ratedCurrent != null && maxHdCurrent != null && maxRatedCurrent != null
                && motorKC != null && motorPf != null && controlMode != null)
            {
                // All six parameters must exist and each must report StatusOk. A parameter that
                // exists but has bad status also drops through to the warning below.
                if (ratedCurrent.Value.StatusOk)
                {
                    if (maxHdCurrent.Value.StatusOk)
                    {
                        if (maxRatedCurrent.Value.StatusOk)
                        {
                            if (motorKC.Value.StatusOk)
                            {
                                if (motorPf.Value.StatusOk)
                                {
                                    if (controlMode.Value.StatusOk)
                                    {
                                        try
                                        {
                                            // The overload factor is 1.75, or 1.8 when ControlMode
                                            // is 7 or more. The output current is olf ×
                                            // FullScaleCurrentKc / 2.2, so a Kc of 22 with factor
                                            // 1.75 gives 17.5.
                                            var olf = 1.75;
                                            if (controlMode.Value.AsInt >= 7)
                                            {
                                                olf = 1.8;
                                            }

                                            var ratedOutCurrent = olf * motorKC.Value.AsDouble / 2.2;
                                            // When the motor's rated current exceeds the heavy
                                            // duty rating, the output current is capped at 110% of
                                            // MaxRatedCurrent if that is smaller.
                                            if (ratedCurrent.Value.AsDouble > maxHdCurrent.Value.AsDouble)
                                            {
                                                var tempOutCurrent = maxRatedCurrent.Value.AsDouble * 1.1;
                                                if (tempOutCurrent < ratedOutCurrent)
                                                {
                                                    ratedOutCurrent = tempOutCurrent;
                                                }
                                            }

                                            // Calculate torque Ratio
                                            var power = ratedCurrent.Value.AsDouble * motorPf.Value.AsDouble;
                                            // Worked example: rated current 10, power factor 0.8
                                            // and output current 17.5 give power 8 and a reactive
                                            // part of 6. Then 6 / 17.5 = 0.343 and cos(asin) ≈
                                            // 0.939, so max ≈ 17.5 × 0.939 / 8 × 100 ≈ 205.5.
                                            var phi = Math.Acos(motorPf.Value.AsDouble);
                                            var reActivePower = ratedCurrent.Value.AsDouble * Math.Sin(phi);
                                            max = (decimal)((ratedOutCurrent * Math.Cos(Math.Asin(reActivePower / ratedOutCurrent))) / power * 100);
                                        }
                                        catch (Exception e)
                                        {
                                            // Double maths returns NaN or infinity instead of
                                            // throwing, for example when the reactive part exceeds
                                            // the output current or when power is 0. Casting such
                                            // a value to decimal throws OverflowException, which
                                            // lands here and leaves max at 1000.
                                            Log.Warn(
                                                $"Maths exception {e.Message}, cannot evaluate VM_MOTOR_1_CURRENT_LIMIT, using default range");
                                        }

                                        // Clamp is given the upper bound 1000 first and the lower
                                        // bound 0 second.
                                        max.Clamp(
                                            new decimal(1000),
                                            0);
                                        return max;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Log.Warn(
                "Parameters RatedCurrent, MaxHeavyDutyRating, MaxRatedCurrent, FullScaleCurrentKc, RatedPowerFactor or ControlMode does not exist, cannot evaluate VM_MOTOR_1_CURRENT_LIMIT, using default range");

            max.Clamp(
                new decimal(1000),
                0);
            return max;
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
