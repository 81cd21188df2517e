/*
 * Gives the AccelerationRate range with a minimum of 0. The maximum is 32000, scaled by the active
 * motor's maximum reference clamp unless RampRateUnits reads below 1. SelectMotor2Parameters picks
 * motor 1 or motor 2, and the matching clamp parameter supplies a percentage. Any missing or
 * unreadable parameter leaves 32000 and logs a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// <summary>
    /// Extension class that determines the minimum and maximum range for 
    /// the AccelerationRate variable according to parameters on a Olympian device.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_ACCEL_RATE", DeviceVersion.Base)]
    public class AccelerationRate : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            // 32000 is kept whenever a parameter lookup fails or RampRateUnits reads below 1.
            decimal maxRange = 32000;

            if (device?.Parameter("RampRateUnits") is Parameters.IParameter rampRateUnitsParameter && rampRateUnitsParameter.Value.StatusOk)
            {
                if (rampRateUnitsParameter.Value.AsInt < 1) // ref. RampRateUnit Value Hz/sec
                {
                    maxRange = 32000;
                }
                else
                {
                    // Defaults to motor 1, so a device without SelectMotor2Parameters, or one
                    // whose value reads badly, scales by MaxReferenceClamp.
                    bool secondMotorSelected = false;
                    // Does device support two motors
                    if (device?.Parameter("SelectMotor2Parameters") is Parameters.IParameter selectMotor2Parameters && selectMotor2Parameters.Value.StatusOk)
                    {
                        // Is the second motor activated
                        secondMotorSelected = selectMotor2Parameters.Value.AsBool;
                    }
                    
                    Parameters.IParameter referenceClampParameter;
                    if (secondMotorSelected)
                    {
                        referenceClampParameter = device?.Parameter("M2MaxReferenceClamp");
                        if (referenceClampParameter != null && referenceClampParameter.Value.StatusOk)
                        {
                            // The clamp is a percentage of 32000, so an M2MaxReferenceClamp of 50
                            // gives 32000 * 50 / 100 = 16000.
                            maxRange = 32000 * referenceClampParameter.Value.AsDecimal / 100;
                        }
                        else
                        {
                            Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_ACCELERATION_RATE, using default range");
                        }
                    }
                    else
                    {
                        referenceClampParameter = device?.Parameter("MaxReferenceClamp");
                        if (referenceClampParameter != null && referenceClampParameter.Value.StatusOk)
                        {
                            // Motor 1 uses the same scaling; for example, a MaxReferenceClamp of
                            // 25 gives 8000.
                            maxRange = 32000 * referenceClampParameter.Value.AsDecimal / 100;
                        }
                        else
                        {
                            Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_ACCELERATION_RATE, using default range");
                        }
                    }
                }
            }
            else
            {
                // Reached when RampRateUnits is absent or its value status is not OK; the inner
                // warnings cover the clamp parameters.
                Log.Warn("Parameter RampRateUnits does not exist, cannot evaluate VM_ACCELERATION_RATE, using default range");
            }

            maxRange.Clamp(32000, 0);
            return maxRange;
        }
    }
}
