/*
 * Derives the symmetric range of the speed/frequency reference from the drive mode and its
 * reference clamp parameters. Maximum starts from a mode default and replaces it with a
 * clamp-based value when the needed parameters are readable. It then bounds the result, and
 * Minimum is simply its negation. The keypad, unipolar and user reference extensions build on this
 * Maximum for their own limits. Modes outside open loop, RFC-A and RFC-S yield 0 for both limits.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
using System;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>Calculate the variable min and max for the VM_SPEED_FREQ_REF type.</summary>
  [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF")]
  public class SpeedFrequencyReference : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>Gets the minimum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device) => -Maximum(device);

    /// <summary>Gets the maximum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      decimal value = default(decimal);
      long mode = device.Mode.Value;
      if (mode == GT8Mode.OpenLoop || mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
      {
        if (mode == GT8Mode.OpenLoop)
        {
            value = 599;
        }
        else
        {
            // Inside this block the mode must be RFC-A or RFC-S, and both default to 33000.
            value = 33000;
        }
        IParameter clampEnableParam = device?.Parameter("NegReferenceClampEnable");
        IParameter motor2Param = device?.Parameter("SelectMotor2Parameters");
        // The clamp flag and the motor selector must both be readable; otherwise the default stays
        // and a warning is logged.
        if (clampEnableParam != null && clampEnableParam.Value.StatusOk && motor2Param != null && motor2Param.Value.StatusOk)
        {
          IParameter minClampParam;
          IParameter maxClampParam;
          // With the negative clamp enabled, the range must cover both clamps, so the larger
          // magnitude wins: a min of -80 and a max of 50 give 80.
          if (clampEnableParam.Value.AsBool)
          {
            if (motor2Param.Value.AsBool)
            {
              minClampParam = device?.Parameter("M2MinReferenceClamp");
              maxClampParam = device?.Parameter("M2MaxReferenceClamp");
              if (minClampParam != null && minClampParam.Value.StatusOk && maxClampParam != null && maxClampParam.Value.StatusOk)
              {
                // The comparison order differs from the motor 1 branch, but the result is the
                // same: the greater absolute value.
                value = ((Math.Abs(minClampParam.Value.AsDecimal) > Math.Abs(maxClampParam.Value.AsDecimal)) ? Math.Abs(minClampParam.Value.AsDecimal) : Math.Abs(maxClampParam.Value.AsDecimal));
              }
              else
              {
                Log.Warn("Parameter M2MinReferenceClamp or M2MaxReferenceClamp do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
              }
            }
            else
            {
              minClampParam = device?.Parameter("MinReferenceClamp");
              maxClampParam = device?.Parameter("MaxReferenceClamp");
              if (minClampParam != null && minClampParam.Value.StatusOk && maxClampParam != null && maxClampParam.Value.StatusOk)
              {
                value = ((Math.Abs(maxClampParam.Value.AsDecimal) > Math.Abs(minClampParam.Value.AsDecimal)) ? Math.Abs(maxClampParam.Value.AsDecimal) : Math.Abs(minClampParam.Value.AsDecimal));
              }
              else
              {
                Log.Warn("Parameter MinimumReferenceClamp or MaxReferenceClamp do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
              }
            }
          }
          else if (motor2Param.Value.AsBool)
          {
            maxClampParam = device?.Parameter("M2MaxReferenceClamp");
            if (maxClampParam != null && maxClampParam.Value.StatusOk)
            {
              value = maxClampParam.Value.AsDecimal;
            }
            else
            {
              Log.Warn("Parameter M2MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
            }
          }
          else
          {
            maxClampParam = device?.Parameter("MaxReferenceClamp");
            if (maxClampParam != null && maxClampParam.Value.StatusOk)
            {
              value = maxClampParam.Value.AsDecimal;
            }
            else
            {
              Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
            }
          }
        }
        else
        {
          Log.Warn("Parameter NegReferenceClampEnable or SelectMotor2Parameters do not exist, cannot evaluate VM_SPEED_FREQ_REF, using default range");
        }
        if (mode == GT8Mode.OpenLoop)
        {
          // The clamp-derived value is held between 0 and the mode ceiling of 599; the RFC modes
          // use 33000 below.
          MathsExtensions.Clamp(ref value, 599, 0);
        }
        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
        {
          MathsExtensions.Clamp(ref value, 33000, 0);
        }
      }
      // Minimum negates this value, so a result of 80 gives the range -80 to 80.
      return value;
    }
  }
}
