using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_USER_CURRENT type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_USER_CURRENT")]
  public class UserCurrent : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Symmetric range: the minimum is always the negated maximum, so a scale of 250 gives
      // -250..250.
      return -Maximum(device);
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // The default of 1000 applies only when UserCurrentMaxScale is missing or unreadable. A
      // readable value is kept within 0..1000.
      decimal value = 1000;
      IParameter maxScale = device?.Parameter("UserCurrentMaxScale");
      if (maxScale != null && maxScale.Value.StatusOk)
      {
        value = maxScale.Value.AsDecimal;
        MathsExtensions.Clamp(ref value, 1000, 0);
      }
      else
      {
        Log.Warn("Parameter UserCurrentMaxScale does not exist, cannot evaluate VM_USER_CURRENT, using default range");
      }
      return value;
    }
  }
}
