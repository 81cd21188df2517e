using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
  /// <summary>Calculate the variable min and max for the VM_STD_UNDER_VOLTS type.</summary>
  [DeviceVariableMetadataAttributes("VM_STD_UNDER_VOLTS")]
  public class StandardUnderVoltage : IDeviceVariableExtension
  {
    /// <summary>Gets the minimum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Minimum(IDevice device)
    {
      // Ratings not listed below keep 330, the figure for 400. Ratings 575 and 690 share 435.
      decimal value = 330;
      switch (device.Model.Voltage)
      {
        case 200:
          value = 175;
          break;
        case 400:
          value = 330;
          break;
        case 575:
          value = 435;
          break;
        case 690:
          value = 435;
          break;
      }
      return value;
    }

    /// <summary>Gets the maximum supported value for this drive</summary>
    /// <param name="device">Device object</param>
    public decimal Maximum(IDevice device)
    {
      decimal value;
      DcVoltageSet volt = new DcVoltageSet();
      // Sits 10% below the DC voltage set maximum. For example, 1100 gives 1000.
      value = volt.Maximum(device) / 1.1m;
      // Kept between 0 and 1150 whatever DcVoltageSet returns.
      MathsExtensions.Clamp(ref value, 1150, 0);
      return value;
    }
  }
}
