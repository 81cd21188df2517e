using FenveZa.Devices;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_SPEED_FREQ_REF_UNIPOLAR type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR")]
  public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
  {
    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Never negative, whatever the mode or clamp settings.
      return 0;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // The upper bound is shared with VM_SPEED_FREQ_REF, so both types always agree on it.
      SpeedFrequencyReference speed = new SpeedFrequencyReference();
      return speed.Maximum(device);
    }
  }
}
