using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>Calculate the variable min and max for the VM_TORQUE_CURRENT type.</summary>
  [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT")]
  public class TorqueCurrent : IDeviceVariableExtension
  {
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>Gets the minimum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device) => -Maximum(device);

    /// <summary>Gets the maximum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      // 1000 is kept, with a warning, when SelectMotor2Parameters is missing or unreadable.
      decimal value = 1000;
      IParameter selectMotor2Param = device?.Parameter("SelectMotor2Parameters");
      if (selectMotor2Param != null && selectMotor2Param.Value.StatusOk)
      {
        // The bound follows the current limit of whichever motor parameter set is active.
        if (selectMotor2Param.Value.AsBool)
        {
          Motor2CurrentLimit cur = new Motor2CurrentLimit();
          value = cur.Maximum(device);
        }
        else
        {
          Motor1CurrentLimit cur = new Motor1CurrentLimit();
          value = cur.Maximum(device);
        }
      }
      else
      {
        Log.Warn("Parameter SelectMotor2Parameters does not exist, cannot evaluate VM_TORQUE_CURRENT, using default range");
      }
      // Whichever source supplied it, the result stays within 0..1000. Minimum negates it to give
      // a symmetric range.
      MathsExtensions.Clamp(ref value, 1000, 0);
      return value;
    }
  }
}
