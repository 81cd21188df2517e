using FenveZa.Devices;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_TORQUE_CURRENT_UNIPOLAR type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR")]
  public class TorqueCurrentUnipolar : IDeviceVariableExtension
  {
    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Never negative.
      return 0;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // The upper bound comes from VM_TORQUE_CURRENT, so it follows the active motor's current
      // limit and its 0..1000 bound.
      TorqueCurrent torque = new TorqueCurrent();
      return torque.Maximum(device);
    }
  }
}
