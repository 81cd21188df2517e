using FenveZa.Devices;
using FenveZa.Parameters;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_SWITCHING_FREQUENCY type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_SWITCHING_FREQUENCY")]
  public class SwitchingFrequency : IDeviceVariableExtension
  {
    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Regen is the only mode with a non-zero lower bound, which is 1. Every other mode allows 0.
      decimal value = default(decimal);
      if (device.Mode.Value == GT8Mode.Regen)
      {
        value = 1;
      }
      return value;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // Fixed upper bound of 6, whatever the mode or rating.
      return 6;
    }
  }
}
