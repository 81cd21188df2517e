/*
 * Gives a torque range that starts at 0. The top of the range is the power maximum divided by a
 * speed built from the rated frequency and a pole figure. The pole figure is read from
 * NumberOfMotorPoles, or derived from rated frequency and rated speed when that parameter is 0.
 * Any unreadable or non-positive input leaves the 50000 default, and the result is passed through
 * a 50000/0 clamp.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_TORQUE_UNIPOLAR type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_TORQUE_UNIPOLAR")]
  internal class TorqueUnipolar : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      return 0;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      decimal value = 50000;
      int pole = 0;
      IParameter polesParam = device?.Parameter("NumberOfMotorPoles");
      if (polesParam != null && polesParam.Value.StatusOk)
      {
        IParameter frequency = device?.Parameter("RatedFrequency");
        if (frequency != null && frequency.Value.StatusOk)
        {
          if (polesParam.Value.AsInt == 0)
          {
            IParameter speed = device?.Parameter("RatedSpeed");
            if (speed != null && speed.Value.StatusOk && speed.Value.AsDecimal != 0)
            {
              // The result is truncated to an int: 50 Hz at 1500 rpm gives 60*50/1500 = 2, and a
              // result that truncates to 0 becomes 1.
              pole = (int)(60 * frequency.Value.AsDecimal / speed.Value.AsDecimal);
              if (pole == 0)
              {
                pole = 1;
              }
            }
            else
            {
              Log.Warn("Parameter RatedSpeed does not exist, cannot evaluate VM_TORQUE_UNIPOLAR, using default range");
            }
          }
          else
          {
            pole = polesParam.Value.AsInt;
          }
          // A missing or zero rated speed leaves pole at 0, so this check fails and a second
          // warning is logged.
          if (pole > 0 && frequency.Value.AsDecimal > 0)
          {
            Power pr = new Power();
            // With pole 2 and 50 Hz, the divisor is 2π·50/2 ≈ 157.08, and the power maximum is
            // divided by it.
            value = pr.Maximum(device) / (6.283185307m * frequency.Value.AsDecimal / pole);
          }
          else
          {
            Log.Warn("Parameter PolePairs or RatedFrequency is zero, cannot evaluate VM_TORQUE_UNIPOLAR, using default range");
          }
        }
        else
        {
          Log.Warn("Parameter RatedFrequency does not exist, cannot evaluate VM_TORQUE_UNIPOLAR, using default range");
        }
      }
      else
      {
        Log.Warn("Parameter NumberOfMotorPoles does not exist, cannot evaluate VM_TORQUE_UNIPOLAR, using default range");
      }
      MathsExtensions.Clamp(ref value, 50000, 0);
      return value;
    }
  }
}
