/*
 * Computes the limits of the user speed/frequency references. Maximum comes from
 * SpeedFrequencyReference. Minimum picks between the mirrored bipolar maximum, zero, or the
 * selected motor's minimum clamp, then applies per-mode bounds. Unhandled drive modes produce a
 * minimum of 0, and unreadable parameters leave the mode default with a warning.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_SPEED_FREQ_USER_REFS type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS")]
  public class SpeedFrequencyUserReference : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Stays at 0 when the mode is not open loop, RFC-A or RFC-S.
      decimal value = default(decimal);
      long mode = device.Mode.Value;
      if (mode == GT8Mode.OpenLoop || mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
      {
        if (mode == GT8Mode.OpenLoop)
        {
          value = -599;
        }
        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
        {
          value = -33000;
        }
        IParameter clampEnableParam = device?.Parameter("NegReferenceClampEnable");
        IParameter biPolarParam = device?.Parameter("BipolarReferenceEnable");
        // If either flag cannot be read, the branch is skipped and the default of -599 or -33000
        // carries through to the final bounds.
        if (clampEnableParam != null && clampEnableParam.Value.StatusOk && biPolarParam != null && biPolarParam.Value.StatusOk)
        {
          // Bipolar is checked first, so the clamp flag is ignored whenever bipolar is set; a
          // bipolar maximum of 120 yields a minimum of -120.
          if (biPolarParam.Value.AsBool)
          {
            SpeedFrequencyReference bipolarRef = new SpeedFrequencyReference();
            value = -(bipolarRef.Maximum(device));
          }
          else if (clampEnableParam.Value.AsBool)
          {
            value = 0;
          }
          else
          {
            // This is reached only with bipolar and the negative clamp both off; the motor
            // selector chooses M2MinReferenceClamp or MinReferenceClamp.
            IParameter motor2 = device?.Parameter("SelectMotor2Parameters");
            if (motor2 != null && motor2.Value.StatusOk)
            {
              IParameter minClampParam;
              if (motor2.Value.AsBool)
              {
                minClampParam = device?.Parameter("M2MinReferenceClamp");
                if (minClampParam != null && minClampParam.Value.StatusOk)
                {
                  value = minClampParam.Value.AsDecimal;
                }
                else
                {
                  Log.Warn("Parameter M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                }
              }
              else
              {
                minClampParam = device?.Parameter("MinReferenceClamp");
                if (minClampParam != null && minClampParam.Value.StatusOk)
                {
                  value = minClampParam.Value.AsDecimal;
                }
                else
                {
                  Log.Warn("Parameter MinimumReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
                }
              }
            }
            else
            {
              Log.Warn("Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
            }
          }
        }
        else
        {
          Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_SPEED_FREQ_USER_REFS, using default range");
        }
        if (mode == GT8Mode.OpenLoop)
        {
          // The final bounds of 0 and -599 are applied even to a clamp value read from the drive,
          // such as a positive MinReferenceClamp.
          MathsExtensions.Clamp(ref value, 0, -599);
        }
        else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
        {
          MathsExtensions.Clamp(ref value, 0, -33000);
        }
      }
      return value;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // The upper limit is the same as the general speed/frequency reference maximum.
      SpeedFrequencyReference bipolarRef = new SpeedFrequencyReference();
      return bipolarRef.Maximum(device);
    }
  }
}
