using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>
  /// Calculate the variable min and max for the VM_SUPPLY_LOSS_LEVEL type.
  /// </summary>
  [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL")]
  public class SupplyLossLevel : IDeviceVariableExtension
  {
    /// <summary>
    /// Gets the minimum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Unlisted ratings fall back to 410, the value for 400. Ratings 575 and 690 both give 540.
      decimal value = 410;
      switch (device.Model.Voltage)
      {
        case 200:
          value = 205;
          break;
        case 400:
          value = 410;
          break;
        case 575:
          value = 540;
          break;
        case 690:
          value = 540;
          break;
      }
      return value;
    }

    /// <summary>
    /// Gets the maximum supported value for this drive
    /// </summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      decimal value;
      DcVoltageSet volt = new DcVoltageSet();
      // Unlike VM_STD_UNDER_VOLTS, the DC voltage set maximum is used without the 1.1 divisor. It
      // is then kept within 0..1150.
      value = volt.Maximum(device);
      MathsExtensions.Clamp(ref value, 1150, 0);
      return value;
    }
  }
}
