using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_USER_CURRENT_HIGH_RES type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_USER_CURRENT_HIGH_RES")]
  public class UserCurrentHighResolution : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Always the negated maximum, so the range is symmetric about zero. A scale of 400 gives
      // -400..400.
      return -Maximum(device);
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // Reads the same UserCurrentMaxScale as VM_USER_CURRENT, so both types share one range. 1000
      // is used when the parameter is missing or unreadable.
      decimal value = 1000;
      IParameter maxScale = device?.Parameter("UserCurrentMaxScale");
      if (maxScale != null && maxScale.Value.StatusOk)
      {
        value = maxScale.Value.AsDecimal;
        MathsExtensions.Clamp(ref value, 1000, 0);
      }
      else
      {
        Log.Warn("Parameter UserCurrentMaxScale does not exist, cannot evaluate VM_USER_CURRENT_HIGH_RES, using default range");
      }
      return value;
    }
  }
}
