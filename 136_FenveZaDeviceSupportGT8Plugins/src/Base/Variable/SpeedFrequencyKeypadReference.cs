/*
 * Computes the lower and upper limits of the keypad speed/frequency reference. Maximum is
 * delegated to SpeedFrequencyReference. Minimum starts from a mode default, narrows it using the
 * bipolar, negative-clamp and motor-select parameters, and then applies fixed per-mode bounds.
 * Modes other than open loop, RFC-A and RFC-S get 0 for the minimum. Missing or unreadable
 * parameters are logged as warnings and leave the mode default in place.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_SPEED_FREQ_KEYPAD_REF type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_KEYPAD_REF")]
  internal class SpeedFrequencyKeypadReference : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Starts at 0, which is what callers get for any mode outside the three handled below.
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
        // Both flags must be readable; if either is missing, the mode default (-599 or -33000) is
        // kept.
        if (clampEnableParam != null && clampEnableParam.Value.StatusOk && biPolarParam != null && biPolarParam.Value.StatusOk)
        {
          // Bipolar takes precedence over the clamp flag, and the minimum mirrors the bipolar
          // maximum, so a maximum of 50 gives -50.
          if (biPolarParam.Value.AsBool)
          {
            SpeedFrequencyReference bipolarRef = new SpeedFrequencyReference();
            value = -(bipolarRef.Maximum(device));
          }
          else if (clampEnableParam.Value.AsBool)
          {
            // With bipolar off and the negative clamp on, the minimum is pinned at 0.
            value = 0;
          }
          else
          {
            IParameter motor2 = device?.Parameter("SelectMotor2Parameters");
            if (motor2 != null && motor2.Value.StatusOk)
            {
              IParameter minClampParam;
              // The motor 2 selector picks which clamp parameter supplies the minimum, and the
              // clamp value is used as read, sign included.
              if (motor2.Value.AsBool)
              {
                minClampParam = device?.Parameter("M2MinReferenceClamp");
                if (minClampParam != null && minClampParam.Value.StatusOk)
                {
                  value = minClampParam.Value.AsDecimal;
                }
                else
                {
                  Log.Warn("Parameter M2MinReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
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
                  Log.Warn("Parameter MinimumReferenceClamp does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
                }
              }
            }
            else
            {
              Log.Warn("Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
            }
          }
        }
        else
        {
          Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable do not exist, cannot evaluate VM_SPEED_FREQ_KEYPAD_REF, using default range");
        }
        if (mode == GT8Mode.OpenLoop)
        {
          // Whatever value the branches produced is bounded by the mode's fixed limits: 0 and -599
          // here, and 0 and -33000 for the RFC modes below.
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
      // The keypad reference shares its upper limit with SpeedFrequencyReference, so a change
      // there affects both.
      SpeedFrequencyReference bipolarRef = new SpeedFrequencyReference();
      return bipolarRef.Maximum(device);
    }
  }
}
